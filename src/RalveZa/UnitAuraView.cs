using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Creates the aura effect lazily on first activation and destroys it together with this view.
    /// </summary>
    public class UnitAuraView : View
    {
        /// <summary>
        /// The unit view this effect is attached to
        /// </summary>
        public UnitView unitView { get; private set; }
        /// <summary>
        /// The view that is displaying the visuals for the aura.
        /// </summary>
        public UnitAuraEffectView auraEffectView { get; private set; }
        
        [Inject]
        public IPlayerColorService playerColorService { get; set; }

        [Inject]
        public IMatchGridService gridService { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        protected override void  OnDestroy()
        {
            base.OnDestroy();

            if (auraEffectView != null)
            {
                Destroy(auraEffectView.gameObject);
            }
        }

        /// <summary>
        /// The range is used only on the first call. Later calls reuse the existing effect and only
        /// move it to the unit's current tile.
        /// </summary>
        public void ActivateAuraVisuals(int range)
        {
            if (auraEffectView == null)
            {
                Init(range);
            }
            
            var pos = unitView.associatedUnit.currentTile.position;
            auraEffectView.transform.position = gridService.TileToWorld(pos);
            auraEffectView.ActivateVisuals();
        }

        public void DeactiveAuraVisuals()
        {
            if (auraEffectView == null) return;

            auraEffectView.DeactiveVisuals();
        }

        void Init(int range)
        {
            unitView = GetComponent<UnitView>();
            
            var playerColor = playerColorService.GetMatchPlayerColor(currentMatchService.currentMatch, unitView.associatedUnit.owner);
            
            //Load the generic aura visual.
            GameObject auraEffectPrefab = Resources.Load<GameObject>("Prefabs/Effects/UnitAuras/aura_dome_generic");

            //The aura visual is parented to a root container that does not get rotated according to the game board camera.
            GameObject effectGo  = NGUITools.AddChild(MatchSceneRoot.instance.unitEffectsParent.gameObject, auraEffectPrefab);
            GameObjectUtil.SetLayerRecursive(effectGo, LayerMask.NameToLayer("game.effects"));

            auraEffectView = effectGo.GetComponent<UnitAuraEffectView>();
            auraEffectView.Init(unitView, range, playerColor);
            // The effect is moved under the unit's effects container after Init, so it follows the
            // unit from then on.
            auraEffectView.transform.parent = unitView.effectsContainer.transform;
        }
    }
}
