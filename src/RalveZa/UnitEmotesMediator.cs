/*
 * Opens the emote menu on a long tap that starts on one of the local user's non-building units,
 * and keeps the menu pinned over that tile every frame. It sends the chosen emote through
 * emoteService and closes the menu on any tile select or outside click. Two flags gate input:
 * waitingOnTileLongTapped blocks a second opening while the menu is up, and waitingOnEntrySelect
 * accepts one entry click for each opening. LateUpdate sets waitingOnTileLongTapped again once the
 * view has deactivated its contents.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    public class UnitEmotesMediator : ListenerMediator
    {
        [Inject]
        public UnitEmotesView view { get; set; }

        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        [Inject] 
        public IMatchGridService matchGridService { get; set; }

        [Inject]
        public TileLongTappedSignal tileLongTappedSignal { get; set; }

        [Inject]
        public TileSelectedSignal tileSelectedSignal { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public ClickedOutsidePlayAreaSignal clickedOutsidePlayAreaSignal { get; set; }

        [Inject]
        public RepositionUnitActionsSignal repositionUnitActionsSignal { get; set; }

        [Inject]
        public IEmoteService emoteService { get; set; }

        /// <summary>
        /// The grid position of the tile the menu follows. ShowMenu and OnReposition set it.
        /// </summary>
        Point2 setToThisPosition;
        /// <summary>
        /// Once set, this lets LateUpdate move the menu every frame, including while its contents
        /// are hidden.
        /// </summary>
        bool menuActive;
        UnitModel activeUnit;
        bool waitingOnEntrySelect = false;
        bool waitingOnTileLongTapped = true;

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener(tileLongTappedSignal, OnTileLongTapped);

            // Register Entry clicked responses
            foreach (var entry in view.textEntries)
            {
                // Every entry slot's click signal is registered once here, including slots that a
                // given unit leaves unused.
                RegisterListener(entry.input.inputClickSignal, OnEntrySelected);
            }

            RegisterListener(tileSelectedSignal, OnTileSelected);
            RegisterListener(clickedOutsidePlayAreaSignal, OnOutsideClicked);
        }

        private void OnTileSelected(TileModel tile)
        {
            HideMenu();
        }

        void OnOutsideClicked()
        {
            HideMenu();
        }

        private void OnTileLongTapped(TileModel tile, bool startingTap)
        {
            if(!waitingOnTileLongTapped) { return; }
            ShowMenu(tile, startingTap);
        }

        void OnEntrySelected(InputDetectable input)
        {
            // Ignores clicks before the menu opens and any click after the first selection.
            if (!waitingOnEntrySelect) { return; }
            waitingOnEntrySelect = false;

            UnitEmotesEntryView entry = input.GetComponent<UnitEmotesEntryView>();
            HideMenu(entry);
        }

        /// <summary>
        /// With a selected entry, that entry's tweens are retimed to the highlight curves with no
        /// delay and HideHighLightedMenuTime as duration. The emote is then sent for activeUnit,
        /// and the view is told to wait the longer highlight time. Without a selected entry, the
        /// menu simply hides, and this also happens on a tile select when the menu is already
        /// closed.
        /// </summary>
        void HideMenu(UnitEmotesEntryView selectedEntry = null)
        {
            bool active = false;
            if (selectedEntry != null)
            {
                selectedEntry.SetupTweens(0, view.HideHighLightedMenuTime, view.highLightedScale, view.highLightedPosition);

                selectedEntry.SetLineActive(false);
                selectedEntry.SetHighLightActive(true);

                emoteService.SendUnitEmote(activeUnit, selectedEntry.associatedEmoteComponent);
                active = true;
            }

            view.HideMenu(active);
        }

        void ShowMenu(TileModel tile, bool startingTap)
        {
            if (!emoteService.IsEmotesEnabled())
            {
                return;
            }

            // The menu opens only for the first tap event of a long tap on a unit that is not a
            // building and is owned by the local user. Any other long tap does nothing.
            if (startingTap && tile.unit != null && !tile.unit.isBuilding && tile.unit.owner.id == userModel.id)
            {
                List<EmoteComponentModel> entries = GetItemsForUnit(tile.unit);
                PositionMenu();
                view.ShowMenu(entries); 
                setToThisPosition = tile.position;
                menuActive = true;
                activeUnit = tile.unit;
                // The menu is now open: new long taps are ignored and one entry click is accepted.
                waitingOnTileLongTapped = false;
                waitingOnEntrySelect = true;
            }
        }

        private void OnReposition(Point2 point2)
        {
            setToThisPosition = point2;
        }

        private void LateUpdate()
        {
            if (!menuActive) { return; }

            // Waits until both the grid and the match camera exist, because PositionMenu uses
            // both.
            if (matchGridService.isInitialized && matchCameraService.matchCamera != null)
            {
                PositionMenu();

                // The view deactivates its contents at the end of its hide delay. After that a new
                // long tap may open the menu again.
                if (!view.contents.activeSelf)
                {
                    waitingOnTileLongTapped = true;
                }
            }
        }

        /// <summary>
        /// Converts the tile to world space and offsets it on the ground plane, with worldOffset.y
        /// applied to z. It projects that point to the screen through the match camera and back
        /// into world space through the UI camera. The z value is taken from this mediator's
        /// transform.
        /// </summary>
        void PositionMenu()
        {
            Vector3 transformPos = matchGridService.TileToWorld(setToThisPosition);
            transformPos.x += view.worldOffset.x;
            transformPos.z += view.worldOffset.y;

            Vector2 screenPos = matchCameraService.matchCamera.WorldToScreenPoint(transformPos);
            Vector3 pos = UISceneRoot.instance.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
            view.contents.transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }

        List<EmoteComponentModel> GetItemsForUnit(UnitModel unit)
        {
            // Entries come in the order the unit returns its components, and the view fills that
            // many slots from the first one.
            return unit.GetComponents<EmoteComponentModel>().ToList(); 
        }
    }
}
