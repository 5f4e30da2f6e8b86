/*
 * Shows a menu container in response to tile-selection signals: the selected-tile signal drives
 * OnTileSelected, which records units and decides when to activate the container, while the
 * visual-command-start signal is routed to OnExecuteCommand, whose body is empty.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using ZeroFormatter;
using Debug=UnityEngine.Debug;

#pragma warning disable 649

namespace RalveZa
{
    public class ShowMenu : View 
    {
        [Inject]
        public PlayerSelectedTileSignal tileSelected{get;set;}

        [Inject]
        public VisualCommandStartSignal visualCommandStart{get;set;}

        [Inject]
        public ICurrentMatchService currentMatchService{get;set;}

        /// <summary>
        /// Set only from a tile that holds a unit and never reset here, so later empty-tile picks
        /// keep comparing against the last unit seen.
        /// </summary>
        UnitModel currentlySelectedUnit;

        /// <summary>
        /// Only activated in this class; nothing here hides it again.
        /// </summary>
        public GameObject menuItemsContainer;

        protected override void Start()
        {
            base.Start();

            // Runs the command handler once before listening.
            OnExecuteCommand(null);

            tileSelected.AddListener(OnTileSelected);
            visualCommandStart.AddListener(OnExecuteCommand);
        }

        void OnUnitSelected( UnitModel unit )
        {
            this.currentlySelectedUnit = unit;
        }

        /// <summary>
        /// Picking a unit remembers it; picking an empty tile opens the menu only if that unit
        /// belongs to the first player state.
        /// </summary>
        void OnTileSelected(TileModel tile)
        {
            if (tile == null) return;

            if (tile.unit != null ) 
            {
                OnUnitSelected(tile.unit);
            }
            else 
            {
                // The null check short-circuits, so the match state is read only after some unit
                // has been remembered.
                if (currentlySelectedUnit != null && currentlySelectedUnit.owner == currentMatchService.currentMatch.state.playerStates[0])
                {
                    menuItemsContainer.SetActive(true);
                }
            }
        }

        private void OnExecuteCommand( object command )
        {
        }
    }
}
