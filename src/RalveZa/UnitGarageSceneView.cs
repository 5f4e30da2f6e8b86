/*
 * Runs the 3D garage, where one unit is shown as a row of pooled pads, one per skin, laid along a
 * spline. SetUnit returns the previous pads to the pool, spawns a pad per skin id with its visual
 * id and owned state, and places them without animation. SelectSkin moves every pad along the
 * curve relative to the chosen one and spins the chosen pad's turntable. Camera shots, shakes and
 * pad animations respond to upgrade, purchase and equip events. currentPadIndex and unitPads are
 * shared by these methods, so currentUnitPad and activeTurntable work only after SetUnit has
 * created pads.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class UnitGarageSceneView : View, IUnitCustomizationScene
    {
        #region Injections

        [Inject]
        public IShaderLibraryService shaderLibrary { get; set; }

        #endregion

        public Transform poolParent = null;
        public UIWidget unitContainer = null;
        public UnitGarageUnitPadView unitPadPrefab = null;

        #region Cameras

        [Header("Cameras")]

        public CameraShotsManager shotsManager = null;

        public CameraShot customizeShot = null;

        public CameraShot zoomedShot = null;

        [Range(0.0f,2.0f)]
        public float cameraShotBlendSpeed = 0.25f;

        public AnimationCurve cameraBlendCurve = null;

        public Shaker cameraShaker = null;

        #endregion

        #region Unit Scroll View

        [Header("Unit Scroll View")]

        public NURBSplineComponent scrollFollowCurve = null;

        [Range(0.0f, 1.0f)]
        public float scrollTweenDuration = 0.2f;

        public global::GoEaseType scrollTweenType = GoEaseType.BounceInOut;

        #endregion

        #region Selection inertia

        [Header("Selection inertia")]

        public Quaternion selectedPadInitialRotation = Quaternion.identity;

        public float turntableInitialVelocity = 0.0f;

        #endregion

        #region Public properties

        public System.Collections.Generic.List<UnitGarageUnitPadView> unitPads { get;private set; }

        /// <summary>
        /// Indexes unitPads by currentPadIndex, so it needs SetUnit to have spawned pads first.
        /// </summary>
        public UnitGarageUnitPadView currentUnitPad => unitPads[currentPadIndex];

        public UnitModel currentUnit { get; private set; }

        public bool isVisible { get;private set; }

        public UnitTurntable activeTurntable => currentUnitPad.turnTable;

        #endregion

        #region Unity lifecycle

        protected override void Awake()
        {
            base.Awake();

            unitPads = new System.Collections.Generic.List<UnitGarageUnitPadView>();
            currentScrollTweens = new System.Collections.Generic.List<GoTween>();

            // The pad pool preloads 4 instances of the pad prefab.
            PathologicalGames.PrefabPool poolprefab = new PathologicalGames.PrefabPool(unitPadPrefab.transform);
            poolprefab.preloadAmount = 4;   

            // Registered under a fixed name in the global PoolManager.Pools collection, with
            // poolParent as its root.
            unitPadsPool = PathologicalGames.PoolManager.Pools.Create("unit_pads_pool",poolParent.gameObject);
            unitPadsPool.useLocalTransform = true;
            unitPadsPool.matchPoolLayer = true;
            unitPadsPool.CreatePrefabPool(poolprefab);
        }

        private void OnEnable()
        {
            bool DEBUG = true;
            
            // isVisible follows the GameObject's active state through OnEnable and OnDisable,
            // which SetVisibility toggles.
            isVisible = true;

            if(!shadersInitialized)
            {
                BundledPrefabMaterialSettings prefabSettings = GetComponent<BundledPrefabMaterialSettings>();

                if(prefabSettings != null)
                {
                    prefabSettings.ApplyMaterialSettings(shaderLibrary);
                }

                // While GameProperties.debugSettingsMenu is true the flag stays false, so material
                // settings are reapplied on every enable; otherwise they are applied once.
                if (GameProperties.debugSettingsMenu != DEBUG)
                {
                    shadersInitialized = true;
                }
            }
        }

        private void OnDisable()
        {
            isVisible = false;
        }

        #endregion

        #region Public API

        public void SetVisibility(bool visibility)
        {
            this.gameObject.SetActive(visibility);
        }

        public void SetUnit(UnitModel unit,string activeSkin,string[] skinIds,System.Collections.Generic.Dictionary<string,UnitInventoryItemData> skinItemData,IUnitPrefabService unitPrefabService)
        {
            // Earlier pads go back to the pool before new ones spawn, so unitPads holds only pads
            // for this unit.
            Clear();

            currentUnit = unit;

            int i = 0;
            foreach(var skinId in skinIds)
            {
                string visualId = unit.UnitVo.visual_ids[skinId];

                UnitInventoryItemData skinItem;
                // A missing entry only logs; skinItem stays null and the skin counts as owned
                // below.
                if(!skinItemData.TryGetValue(skinId,out skinItem))
                {
                    Debug.Log(string.Format("trying to get skinId: {0}, for visual id: {1}",skinId,visualId));
                }

                // No entry means owned; an entry whose itemVO is null means not owned.
                bool isOwned = true;
                if(skinItem != null)
                {
                    isOwned = skinItem.itemVO != null;
                }

                
                // Spawned under unitContainer, then position and rotation are reset so every
                // reused pad starts centred and unrotated.
                GameObject padGo = unitPadsPool.Spawn(unitPadPrefab.transform,unitContainer.transform).gameObject;
                padGo.transform.localPosition = Vector3.zero;

                UnitGarageUnitPadView pad = padGo.GetComponent<UnitGarageUnitPadView>();
                pad.transform.localRotation = Quaternion.identity;
                pad.curveConstraint.curveTarget = this.scrollFollowCurve;

                pad.SetUnit(unit,visualId,isOwned,unitPrefabService);
                pad.turnTable.ResetRotation(true);

                unitPads.Add(pad);

                // Records the active skin's index; SelectSkin recomputes it from the visual id
                // anyway.
                if(skinId == activeSkin)
                {
                    this.currentPadIndex = i;
                }

                ++i;
            }

            // Not animated, so pads snap straight to their curve positions for the new unit.
            SelectSkin(activeSkin,false);
        }

        public void SelectSkin(string skinId,bool animated = true)
        {
            // A null or empty skin id leaves pads and tweens untouched.
            if(string.IsNullOrEmpty(skinId)) { return; }

            // Cancel active tweens
            foreach(var activeTween in currentScrollTweens)
            {
                // Removing pending tweens before starting new ones keeps two selections from
                // driving the same curve position at once.
                if(activeTween != null)
                {
                    Go.removeTween(activeTween);
                }
            }

            currentScrollTweens.Clear();

            string skinVisualID = currentUnit.UnitVo.visual_ids[skinId];

            // Pads are matched by visual id rather than skin id, because that is what each pad
            // stores.
            this.currentPadIndex = this.unitPads.FindIndex((UnitGarageUnitPadView v) =>
            {
                return v.associatedVisualId == skinVisualID;
            });
            // Update unit previews
            for(int i = 0;i < this.unitPads.Count;i++)
            {
                var currentGO = this.unitPads[i];
                var offset = i - this.currentPadIndex;
                bool selected = i == this.currentPadIndex;

                // Each step of offset moves a pad a quarter along the curve, centred at 0.5. With
                // four pads and the second selected, offsets -1, 0, 1 and 2 give 0.25, 0.5, 0.75
                // and 1.0.
                float curveTarget = ((float)offset / 4.0f) + 0.5f;
                    
                if(animated)
                {
                    // Tweens the constraint's curvePos over scrollTweenDuration with the
                    // configured easing; the tween is kept so the next SelectSkin can cancel it.
                    var selectionTween = new GoTween(currentGO.curveConstraint,this.scrollTweenDuration,new GoTweenConfig().floatProp("curvePos",curveTarget));
                    selectionTween.easeType = this.scrollTweenType;
                    Go.addTween(selectionTween);
                    currentScrollTweens.Add(selectionTween);
                }
                else
                {
                    currentGO.curveConstraint.curvePosition = curveTarget;
                }

                currentGO.SetSelected(selected);

                // add selection velocity to look "vivid"
                if(selected)
                {
                    // Only the selected pad gets the preset rotation and spin; the others keep
                    // their turntable state.
                    currentGO.turnTable.SetCurrentRotation(this.selectedPadInitialRotation);
                    currentGO.turnTable.SetVelocity(this.turntableInitialVelocity);
                }
            }
        }

        public void SetZoomedModeActive(bool active,bool animate = true)
        {
            // Inactive means the customize shot; active picks the zoomed shot.
            CameraShot targetShot = this.customizeShot;

            if(active)
            {
                targetShot = this.zoomedShot;
            }

            if(animate)
            {
                // Blends using cameraShotBlendSpeed and cameraBlendCurve; without animation the
                // shot is set at once.
                this.shotsManager.BlendToShot(targetShot,this.cameraShotBlendSpeed,this.cameraBlendCurve);
            }
            else
            {
                this.shotsManager.SetCurrentShot(targetShot);
            }
        }

        public void SetUpgradeProgressState(bool upgradeInProgress)
        {
            if(upgradeInProgress)
            {
                // Only entering the progress state shakes the camera, and every pad, not just the
                // current one, receives the state.
                cameraShaker.ShakeShakeRecursive(0.2f);
            }

            foreach(var pad in this.unitPads)
            {
                pad.SetUpgradeProgressState(upgradeInProgress);     
            }
        }

        

        public void OnUnitUpgraded()
        {
            // The strongest shake here, 1.0 against 0.2 for the other events, and every pad plays
            // its upgrade effect.
            cameraShaker.ShakeShakeRecursive(1.0f);

            foreach(var pad in this.unitPads)
            {
                pad.PlayUpgradeAnims();
            }
        }

        public void OnUnitPurchased()
        {

            cameraShaker.ShakeShakeRecursive(0.2f);

            // Purchase and equip effects play only on the pad at currentPadIndex.
            this.currentUnitPad.PlayPurchaseAnims();
        }

        public void OnUnitEquipped()
        {
            cameraShaker.ShakeShakeRecursive(0.2f);

            this.currentUnitPad.PlayEquipAnims();
        }
        #endregion

        #region Privates
        private PathologicalGames.SpawnPool unitPadsPool = null;
        
        /// <summary>
        /// Index into unitPads of the selected pad, set by SetUnit and SelectSkin.
        /// </summary>
        private int currentPadIndex = 0;

        /// <summary>
        /// Tweens started by the last animated SelectSkin, cancelled at the start of the next call.
        /// </summary>
        private System.Collections.Generic.List<GoTween> currentScrollTweens = null;
        
        private bool shadersInitialized = false;
        
        private void Clear()
        {
            foreach(var pad in this.unitPads)
            {
                // Despawned pads are returned under poolParent.
                unitPadsPool.Despawn(pad.transform,poolParent);
            }
            
            this.unitPads.Clear();
        }
        #endregion
    }
}
