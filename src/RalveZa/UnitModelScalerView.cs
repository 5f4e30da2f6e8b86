/*
 * Loads and shows one unit or super model under a container transform, with the model camera
 * placed on the "unitmoreinfo" layer. Init and SetSuper each start a coroutine that destroys the
 * previous instance and waits for the prefab to load. The coroutine then instantiates the model,
 * caches its settings and animator, and adds an animation-event component. In garage-scaling mode
 * it also computes a fitted scale and starts the unit's effects. scaleToUse is shared state: each
 * load resets it to zero, and only the garage path sets it. ScaleUnitToCorrectScale waits for it
 * to become nonzero, so without garage scaling that wait keeps polling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class UnitModelScalerView : View
	{
		[Header("Camera")]
		public Camera modelCamera;

		[Header("Unit Container")]
		public Transform containerParent;
		public Transform vehicleModelContainer;
		public Transform sensoModelContainer;
		public Transform superModelContainer;
		public Transform infantryModelContainer;
		public Transform airModelContainer;
		public Transform seaModelContainer;
		
		[Header("Garage Scaling")]
		public bool useGarageScaling;
		public Transform scaleNode;
		public float maxUnitHeight = 2.05f;
		public float maxUnitWidth = 2.5f;
		public float unitSizeMultiplier = 1.6f;
		
		[Inject]
		public IUnitPrefabService unitPrefabService { get; set; }
		[Inject]
		public IPlayerColorService playerColorService { get; set; }
		[Inject]
		public IEntityUpgradeService entityUpgradeService { get; set; }
		[Inject]
		public IFxService fxService { get; set; }
		
		[NonSerialized]
		public KeyValuePair<UnitModel, string> unitInfo;
		
		[NonSerialized]
		public UnitAnimationEventSignals animationEventSignals;
		
		/// <summary>
		/// Zero means no fitted scale has been computed for the current model.
		/// </summary>
		private Vector3 scaleToUse;
		public GameObject currentSensoInstance
		{
			get;
			private set;
		}
		public UnitPrefabSettings currentSensoPrefabSettings { get; private set; }
		public Animator unitAnimator { get; private set; }
		
		/// <summary>
		/// The layer is applied in both Start and OnEnable, so it is set again each time the view
		/// is re-enabled.
		/// </summary>
		protected override void Start() {
			base.Start();
			if (modelCamera == null) {
				return;
			}
			NGUITools.SetLayer(modelCamera.gameObject, LayerMask.NameToLayer("unitmoreinfo"));
		}

		protected void OnEnable() {
			if (modelCamera == null) {
				return;
			}
			NGUITools.SetLayer(modelCamera.gameObject, LayerMask.NameToLayer("unitmoreinfo"));
		}

		/// <summary>
		/// Returns without changes when either the model or the visual id is null. A default color
		/// (0,0,0,0) is replaced later by the neutral player color.
		/// </summary>
		public void Init(KeyValuePair<UnitModel, string> unitInfo, Color colorToUse = default(Color), bool correctAltitude = false, bool startAtZeroScale = false)
		{
			if (unitInfo.Key == null || unitInfo.Value == null)
			{
				return;
			}
			
			this.unitInfo = unitInfo;
			StartCoroutine(SetUnitImageInternal(colorToUse, correctAltitude, startAtZeroScale));
		}
		
		private IEnumerator SetUnitImageInternal(Color colorToUse, bool correctAltitude = false, bool startAtZeroScale = false)
		{
			// Clears the parent of the previous instance, which can be a different container from
			// the one chosen below.
			if (currentSensoInstance != null)
			{
				GameObjectUtil.DestroyAllChildren(currentSensoInstance.transform.parent);
				currentSensoInstance = null;
			}
			scaleToUse = Vector3.zero;
			yield return StartCoroutine(unitPrefabService.LoadUnitPrefabCoroutine(unitInfo.Value));
			
			// With garage scaling, the infantry container is always used. Otherwise the checks run
			// in order: senso, then air, then sea, then movementType "ground_ground" for vehicles,
			// and infantry for anything else. A senso unit with air movement therefore lands in
			// the senso container, because that check comes first.
			var container = infantryModelContainer;
			// Only use movement-based container placement if we are not using garage scaling.
			if (!useGarageScaling)
			{
				if (unitInfo.Key.isSenso) {
					container = sensoModelContainer;
				} else if (unitInfo.Key.movementTypeFlag == UnitMovementType.air) {
					container = airModelContainer;
				} else if (unitInfo.Key.movementTypeFlag == UnitMovementType.sea) {
					container = seaModelContainer;
				} else if (unitInfo.Key.movementType == "ground_ground") {
					container = vehicleModelContainer;
				}				
			}

			GameObjectUtil.DestroyAllChildren(container);

			currentSensoInstance = unitPrefabService.CreateUnitInstance(unitInfo.Value, container);
			currentSensoPrefabSettings = currentSensoInstance.GetComponent<UnitPrefabSettings>();
			// Here the Animator is searched in children; SetSuper looks only on the root object.
			unitAnimator = currentSensoInstance.GetComponentInChildren<Animator>();
			GameObjectUtil.SetLayerRecursive(currentSensoInstance, container.gameObject.layer);
			animationEventSignals = currentSensoInstance.AddComponent<UnitAnimationEventSignals>();
			
			if (useGarageScaling)
			{
				// The upgrade level counts toward the size limit only when its type is Unit.
				var upgrade = entityUpgradeService.GetCurrentUpgradeLevelForClass(unitInfo.Key.unitClass);
				var useUpgradeForMax = upgrade.type == EntityUpgradeType.Unit;
				scaleToUse = GarageSceneView.GetUnitGarageScale(currentSensoInstance, maxUnitHeight, maxUnitWidth, useUpgradeForMax, unitSizeMultiplier);
				scaleNode.localScale = scaleToUse;

				var fx = fxService.SetupFXOnUnit(null, currentSensoInstance);
				fx.PlayStartEffects();
				NGUITools.SetLayer(fx.gameObject, LayerMask.NameToLayer("unitmoreinfo"));
			}	

			// Zero scale overrides the node, but scaleToUse keeps the fitted value so
			// ScaleUnitToCorrectScale can later grow the node to it.
			if (startAtZeroScale)
			{
				scaleNode.localScale = Vector3.zero;
			}

			// Every shadow renderer listed in the prefab's visual settings is turned off for this
			// display.
			foreach (var mesh in currentSensoPrefabSettings.visualSettings.shadowMeshRenderers)
			{
				mesh.enabled = false;
			}

			// An explicitly passed transparent black is also treated as "no color" and replaced.
			if (colorToUse == default(Color))
			{
				colorToUse = playerColorService.neutralColor;
			}

			playerColorService.SetViewColor(currentSensoInstance, colorToUse);
			currentSensoInstance.transform.localPosition = Vector3.zero;
			
			// The id check is case-insensitive. Any visual id containing "magician" is lowered by
			// 0.18 units when correctAltitude is set.
			if (correctAltitude && unitInfo.Value.ToLower().Contains("magician"))
			{
				currentSensoInstance.transform.localPosition += new Vector3(0, -0.18f, 0);
			}
		}

		public void SetSuper(string visualId, bool startAtZeroScale = false)
		{
			StartCoroutine(SetSuperInternal(visualId, startAtZeroScale));
		}

		private IEnumerator SetSuperInternal(string visualId, bool startAtZeroScale = false)
		{
			if (currentSensoInstance != null)
			{
				GameObjectUtil.DestroyAllChildren(currentSensoInstance.transform.parent);
				currentSensoInstance = null;
			}
			scaleToUse = Vector3.zero;
			yield return StartCoroutine(unitPrefabService.LoadUnitPrefabCoroutine(visualId));
			// Supers use the super container unless garage scaling is on, in which case they use
			// the infantry container.
			var container = useGarageScaling ? infantryModelContainer : superModelContainer;
			GameObjectUtil.DestroyAllChildren(container);
			currentSensoInstance = unitPrefabService.CreateUnitInstance(visualId, container);
			currentSensoPrefabSettings = currentSensoInstance.GetComponent<UnitPrefabSettings>();
			unitAnimator = currentSensoInstance.GetComponent<Animator>();
			GameObjectUtil.SetLayerRecursive(currentSensoInstance, container.gameObject.layer);
			animationEventSignals = currentSensoInstance.AddComponent<UnitAnimationEventSignals>();
			if (useGarageScaling)
			{
				// Unlike units, supers never count the upgrade level toward the size limit.
				scaleToUse = GarageSceneView.GetUnitGarageScale(currentSensoInstance, maxUnitHeight, maxUnitWidth, false, unitSizeMultiplier);
				scaleNode.localScale = scaleToUse;

				var fx = fxService.SetupFXOnUnit(null, currentSensoInstance);
				NGUITools.SetLayer(fx.gameObject, LayerMask.NameToLayer("unitmoreinfo"));
				fx.PlayStartEffects();
			}	

			if (startAtZeroScale)
			{
				scaleNode.localScale = Vector3.zero;
			}

			foreach (var mesh in currentSensoPrefabSettings.visualSettings.shadowMeshRenderers)
			{
				mesh.enabled = false;
			}
			
			currentSensoInstance.transform.localPosition = Vector3.zero;
		}
		
		public void ScaleUnitToCorrectScale(float duration)
		{
			StartCoroutine(ScaleOnceScaleIsSet(duration));
		}
		
		/// <summary>
		/// Polls once per frame until a load has set a nonzero scale, then tweens scaleNode to it
		/// over duration.
		/// </summary>
		private IEnumerator ScaleOnceScaleIsSet(float duration)
		{
			while (scaleToUse == Vector3.zero)
			{
				yield return null;
			}
			scaleNode.scaleTo(duration, scaleToUse);
		}

		public void PlayPurchaseAnimation()
		{
			if (unitAnimator != null)
			{
				// Only fires when the loaded model has an Animator.
				unitAnimator.SetTrigger("on_purchase");
			}
		}

		/// <summary>
		/// Destroy is deferred to the end of the frame, so HasUnit can still return true within the
		/// same frame. The property keeps its reference, and Unity's null comparison reports it as
		/// null once destruction completes.
		/// </summary>
		public void Reset()
		{
			Destroy(currentSensoInstance);
		}

		public bool HasUnit()
		{
			return currentSensoInstance != null;
		}
	}
}
