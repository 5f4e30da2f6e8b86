/*
 * Turns clicks and long taps on the board into tile selection signals. Init sizes the box collider
 * to cover the whole map, hooks click handlers on it and on a separate outside-area detector, and
 * then initialises the selection indicator. Each event reads the tile under the pointer through
 * the camera service at that moment. An optional tile filter limits plain clicks to a single tile.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    [RequireComponent(typeof(InputDetectable))]
    public class TileSelectionView : View
    {
        public InputDetectable outsideOfPlayAreaInput;
        public TileSelectionIndicatorView selectionHighlight;
        
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        [Inject]
        public IMatchGridService matchGridService { get; set; }

        [Inject]
        public TileSelectedSignal tileSelectedSignal { get; set; }
        
        [Inject]
        public TileLongTappedSignal tileLongTappedSignal { get; set; }

        [Inject]
        public ClickedOutsidePlayAreaSignal clickedOutsidePlayAreaSignal { get; set; }



        bool isLongTapping = false;
        InputDetectable inputDetectable;
        
        
        public void Init()
        {
            MapModel map = currentMatchService.currentMatch.map;
            BoxCollider box = GetComponent<Collider>() as BoxCollider;
            // The collider's corner sits at the local origin: TileToVec3 for the map's width and
            // height gives the size, and half of that gives the centre.
            box.size = matchGridService.TileToVec3(map.width, map.height);
            box.center = box.size / 2f;

            inputDetectable = GetComponent<InputDetectable>();
            inputDetectable.inputClickSignal.AddListener(OnTileClicked);
            outsideOfPlayAreaInput.inputClickSignal.AddListener(OnClickedOutsideOfPlayArea);
            
            selectionHighlight.Init();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (inputDetectable != null)
            {
                inputDetectable.inputClickSignal.RemoveListener(OnTileClicked);
            }
            if (outsideOfPlayAreaInput != null)
            {
                outsideOfPlayAreaInput.inputClickSignal.RemoveListener(OnClickedOutsideOfPlayArea);
            }
        }
        
        TileModel GetCurrentTileModel() 
        {
            Point2 tilePosition = matchCameraService.MouseToTilePosOnMap();
            return currentMatchService.currentMatch.map.grid.GetTileAt(tilePosition);
        }

        /// <summary>
        /// Dispatches null as the selected tile so that listeners drop their selection.
        /// </summary>
        void OnClickedOutsideOfPlayArea(InputDetectable input)
        {
            clickedOutsidePlayAreaSignal.Dispatch();
            tileSelectedSignal.Dispatch(null);
        }

        public void SetTileFilter(TileModel tile)
        {
            currentTileFilter = tile;
        }

        public void ClearTileFilter()
        {
            currentTileFilter = null;
        }

        TileModel currentTileFilter;
        
        /// <summary>
        /// The click that ends a long tap is swallowed once. While a filter is set, only a click on
        /// that tile, compared with ==, is dispatched.
        /// </summary>
        void OnTileClicked(InputDetectable detectable)
        {
            if (isLongTapping)
            {
                isLongTapping = false;
                return;
            }
            
            TileModel currentTile = GetCurrentTileModel();

            if (currentTileFilter == null || currentTileFilter == currentTile)
            {
                tileSelectedSignal.Dispatch(currentTile);
            }
        }

        /// <summary>
        /// Long taps ignore the tile filter. The start passes true and the end passes false, each
        /// with the tile under the pointer at that moment, so the two can differ.
        /// </summary>
        void On_LongTapStart(Gesture gesture)
        {
            isLongTapping = true;
            tileLongTappedSignal.Dispatch(GetCurrentTileModel(), true);
        }

        void On_LongTapEnd(Gesture gesture)
        {
            tileLongTappedSignal.Dispatch(GetCurrentTileModel(), false);
        }
    }
}
