/*
 * Spawns a unit model on a placement marker and plays its animations. Each enable subscribes to
 * the unit slot click signal and starts CreateUnit. CreateUnit picks a skin (the fixed skinId, or
 * the upgrade visual of the current deck's first class), loads its prefab and instantiates it
 * under a per-skin tweak node when one is named after the skin. It then sets the scale, effects,
 * animator, shader keyword and color. A click on the slot fires the configured animator trigger on
 * the spawned unit.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using System.Collections;

namespace RalveZa
{
	public class UnitPlacementMarkerView : View
	{
		public string skinId;
		public Transform unitParent;
		public Transform perUnitTweakParent;
		public Color unitColor;
		public bool useGarageController;
		public string animationTriggerToUse;
		public string animationStateOverride;
		public bool animateScale = true;
		public bool showCurrentSenso = true;
		public bool forceHighendShader = true;

		[Inject]
		public IUnitPrefabService unitPrefabService { get; set; }
		[Inject]
		public IPlayerColorService playerColorService { get; set; }

		[Inject]
		public UnitSlotClickedSignal unitSlotClickedSignal { get; set; }
		[Inject]
		public IDeckCollectionService deckCollectionService { get; set; }
		[Inject]
		public IEntityUpgradeService entityUpgradeService { get; set; }
		[Inject]
		public IFxService fxService { get; set; }

		private Animator unitAnimator;
		private GameObject unitGo;

		/// <summary>
		/// Skin of the unit that is spawned now; when a re-enable asks for the same current skin,
		/// only the override animation is replayed and the unit is not rebuilt.
		/// </summary>
		private string currentSkinId;

		private void OnEnable()
		{
			unitSlotClickedSignal.AddListener(OnTapped);
			StartCoroutine(CreateUnit());
		}

		private void OnDisable()
		{
			unitSlotClickedSignal.RemoveListener(OnTapped);
		}

		private IEnumerator CreateUnit()
		{
			// With a fixed skin, an existing unit is kept across enables and nothing is loaded
			// again.
			if (unitGo != null && !showCurrentSenso) yield break;

			string skinToUse = skinId;
			if (showCurrentSenso)
			{
				// Reads the upgrade level of the current deck's first class, so a current deck
				// with at least one class is required.
				var currentUpgrade = entityUpgradeService.GetCurrentUpgradeLevelForClass(deckCollectionService.currentDeck.sensoClasses[0]);
				skinToUse = currentUpgrade.visualId;
			}

			if (showCurrentSenso && currentSkinId == skinToUse)
			{
				RunOverrideAnimation();
				yield break;
			}

			if (unitGo != null)
			{
				// The previous unit is destroyed before the new skin loads, so only one unit is
				// parented here.
				Destroy(unitGo);
				unitGo = null;
			}

			// Waits until injection has supplied the prefab service.
			while (unitPrefabService == null)
			{
				yield return null;
			}
			
			Transform parentNodeToUse = unitParent;

			// Tweak container for this unit
			foreach (var child in perUnitTweakParent.GetChildren())
			{
				// A child whose name equals the skin id replaces unitParent as the parent; without
				// one, the unit goes under unitParent.
				if (child.name == skinToUse)
				{
					parentNodeToUse = child;
					break;
				}
			}

			// Waits for the prefab to finish loading before creating an instance from it.
			yield return StartCoroutine(unitPrefabService.LoadUnitPrefabCoroutine (skinToUse));

			unitGo = unitPrefabService.CreateUnitInstance (skinToUse, parentNodeToUse);
			// The unit starts at zero scale; animateScale decides whether it is tweened to full
			// size or set to full size at once.
			unitGo.transform.localScale = Vector3.zero;
			unitGo.SetActive(true);
			unitGo.SetLayerRecursive("ui.scene.pvproom");
			if (animateScale)
			{
				unitGo.transform.scaleTo(.2f, Vector3.one);
			}
			else
			{
				unitGo.transform.localScale = Vector3.one;
			}

			UnitEffectView effectView =  fxService.SetupFXOnUnit (null, unitGo, null, false);
			effectView.PlayStartEffects ();

			unitAnimator = unitGo.GetComponent<Animator>();
			if (useGarageController)
			{
				var unitPrefab = unitGo.GetComponent<UnitPrefabSettings>();
				if (unitPrefab.visualSettings.garageAnimController != null)
				{
					// After the controller is swapped, the animator is rebound, and AlwaysAnimate
					// keeps it running even when its renderers are not visible.
					unitAnimator.runtimeAnimatorController = unitPrefab.visualSettings.garageAnimController;
					unitAnimator.Rebind();
					unitAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				}
			}

			if (forceHighendShader)
			{
				var unitPrefab = unitGo.GetComponent<UnitPrefabSettings>();
				foreach (var part in unitPrefab.visualSettings.visualParts)
				{
					part.material.EnableKeyword("FORCE_HIGHEND");
				}
			}
			
			RunOverrideAnimation();
			playerColorService.SetViewColor(unitGo, unitColor);
			// Recorded only at the end, so a run that stops early leaves the previous skin id in
			// place.
			currentSkinId = skinToUse;
		}

		private void RunOverrideAnimation()
		{
			if (unitGo == null)
				return;

			// The animator is read again from the current unit before the override state is
			// played.
			unitAnimator = unitGo.GetComponent<Animator>();
			// Run override animation
			if (!string.IsNullOrEmpty(animationStateOverride))
			{
				unitAnimator.Play(animationStateOverride);
			}
		}

		private void OnTapped()
		{
			if (unitAnimator != null)
			{
				// Nothing fires until a unit has been spawned and its animator has been found.
				unitAnimator.SetTrigger(animationTriggerToUse);
			}
		}
	}
}
