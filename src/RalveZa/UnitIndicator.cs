/*
 * Ties a unit model to two on-screen objects. Init instantiates a UnitIndicatorsOnTile UI object
 * from Resources under the match scene's indicator root; it holds the health bar. The second,
 * indicatorGO, is an optional object assigned from outside. Each LateUpdate, while the match
 * camera is enabled, the first follows this unit's position and the second is projected into
 * UI-camera space with a distance-based scale. Health, VIP and occupancy updates write into these
 * objects. OnDestroy destroys both, while CleanupCopy only drops the references.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class UnitIndicator : View
	{
		[Inject]
		public IMatchCameraService matchCameraService { get; set; }
		
		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IPlayerColorService playerColorService { get; set; }

		[Inject]
		public IBundledTexturesLibrary bundledTextureLib { get; set; }

		public GameObject indicatorGO;
		public Vector3 indicatorOffset = new Vector3(-0.2f, 0f);
		public UnitIndicatorContainerView indicatorContainer { get; set; }
		public UnitModel associatedUnit { get; private set; }
		public UnitIndicatorsOnTileView indicatorsOnTile { get; private set; }
		/// <summary>
		/// Reads through indicatorsOnTile, so it throws NullReferenceException before Init or after
		/// CleanupCopy.
		/// </summary>
		public UnitHealthBarView healthBar { get { return indicatorsOnTile.healthBar; } }

		public void Init(UnitModel unitModel)
		{
			associatedUnit = unitModel;

			var uiPrefabGO = Resources.Load<GameObject>("Prefabs/UI/UnitIndicatorsOnTile");
			var indicatorsOnTileGO = Object.Instantiate(uiPrefabGO);
			indicatorsOnTileGO.transform.parent = MatchSceneRoot.instance.unitIndicatorsParent;
			// Parked far off-screen until the first LateUpdate moves it onto the unit.
			indicatorsOnTileGO.transform.localPosition = new Vector3(-10000,-10000,0); // initially put it far away
			indicatorsOnTileGO.transform.localRotation = Quaternion.identity;
			indicatorsOnTileGO.transform.localScale = Vector3.one;
			indicatorsOnTileGO.name = string.Format("indicator_{0}_{1}", Localization.Get(unitModel.UnitVo.name), unitModel.id);

			indicatorsOnTile = indicatorsOnTileGO.GetComponent<UnitIndicatorsOnTileView>();

			var healthbarColor = playerColorService.GetHealthBarPlayerColor(currentMatchService.currentMatch, unitModel.owner);
			var armorComponentModel = unitModel.GetComponent<ArmorComponentModel>();
			// -1 charges and no recharge are passed when the unit has no armor component.
			int maxArmorCharges = armorComponentModel == null ? -1 : armorComponentModel.maxArmorCharges;
			int armorCharges = armorComponentModel == null ? -1 : armorComponentModel.armorCharges;
			var hasRecharge = armorComponentModel == null ? false : armorComponentModel.hasRecharge;
			healthBar.Init(unitModel, healthbarColor, maxArmorCharges, armorCharges, hasRecharge);
		}

		//thi sis for when the view moves. Just clear asset refereces, don't destroy
		public void CleanupCopy()
		{
			indicatorsOnTile = null;
			indicatorGO = null;
		}

		public void SetUnitIndicatorVisible(bool visible)
		{
			if(indicatorGO != null) {
				indicatorGO.SetActive(visible);
			}

			if(indicatorsOnTile != null) {
				indicatorsOnTile.SetVisible(visible);
			}
		}
		
		public void UpdateAllIndicators(int unitHp)
		{
			// UpdateHealthIndicator ignores its maxHp argument, so only unitHp reaches the health
			// bar.
			UpdateHealthIndicator(unitHp, associatedUnit.hpMax);
		}

		public void UpdateVipIndicator(bool isActive, bool isCurrentPlayer)
		{
			if (indicatorContainer != null)
			{
				// When active, exactly one of the two icons shows, chosen by isCurrentPlayer; when
				// inactive, both are hidden.
				indicatorContainer.vipIcon.SetActive(isActive&&isCurrentPlayer);
				indicatorContainer.vipIconEnemy.SetActive(isActive&&!isCurrentPlayer);
			}
		}

		public void UpdateHealthIndicator(int updatedHP, int maxHp)
		{
			healthBar.UpdateHealthBar(updatedHP);
		}

		public void RefreshOccupancyIndicator()
		{
			if (associatedUnit == null || indicatorContainer == null)
				return;

			// The occupancy icon shows while the unit carries at least one loaded unit.
			bool hasLoadedUnits = associatedUnit.loadedUnits.Count > 0;
			indicatorContainer.unitOccupancyIcon.gameObject.SetActive(hasLoadedUnits);
		}

		void LateUpdate()
		{
			Camera matchCamera = matchCameraService.matchCamera;
			if (matchCamera == null || !matchCamera.enabled)
				return;

			if(indicatorsOnTile != null) {
				indicatorsOnTile.transform.position = this.gameObject.transform.position;
			}

			if (indicatorGO == null)
				return;
		
			// Depth along the camera's forward axis. Example: at depth 100 the scale is 1 - 0.2 =
			// 0.8. From a depth of 250 on it stays at 0.5, and points behind the camera clamp to a
			// scale of 1.
			float distance = matchCamera.transform.InverseTransformPoint(transform.position).z;
			float scaleFactor = 1.0f - Mathf.Clamp(distance/500f,0f,0.5f);

			indicatorGO.transform.localScale = new Vector3(scaleFactor, scaleFactor);
			
			Vector3 offset = indicatorOffset;

			Vector2 screenPoint = matchCamera.WorldToScreenPoint(this.gameObject.transform.position + offset );
			// Snaps the projected point to whole screen pixels before converting it into UI space.
			screenPoint.x = Mathf.Round(screenPoint.x);
			screenPoint.y = Mathf.Round(screenPoint.y);

			Camera uiCamera = UISceneRoot.instance.uiCamera.GetComponent<Camera>();
			Vector3 position = uiCamera.ScreenToWorldPoint(screenPoint);

			// Only x and y come from the UI camera; the indicator keeps its own z.
			indicatorGO.transform.position = new Vector3(position.x, position.y, indicatorGO.transform.position.z);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Object.Destroy(indicatorGO);

			if(indicatorsOnTile != null) {
				Object.Destroy(indicatorsOnTile.gameObject);
			}
		}
	}
}
