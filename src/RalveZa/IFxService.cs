/*
 * Effects contract. It preloads prefabs from FxInfoVO, builds an FxInfo and then an FxHandle to
 * play it, and destroys handles at once or automatically after a time. It also sets effects up on
 * units and on buildings.
 */
using UnityEngine;

namespace RalveZa
{
		public interface IFxService
		{
				void ClearCache();

				void PreloadFxPrefab(FxInfoVO fxInfoVo);

				FxInfo CreateFxInfo(FxInfoVO fxInfoVo, Transform fallbackLocator = null, bool useAltVersion = false);

				FxHandle CreateFxHandle(FxInfo fxInfo, bool autoPlay = false, Transform overrideLocator = null, Vector3 position = default(Vector3));

				void DestroyFxHandle(FxHandle fxHandle);

				bool AutoDestroyFxHandle(FxHandle fxHandled);

				bool AutoDestroyFxHandle(FxHandle fxHandled, float afterTime);

				UnitEffectView SetupFXOnUnit(GameObject unitBaseGO, GameObject unitGO, UnitView unitView = null, bool isEnemy = false);

				UnitEffectView SetupFXOnBuilding(GameObject unitBaseGO, GameObject unitGO, BuildingView unitView, bool isEnemy = false);
		}
}
