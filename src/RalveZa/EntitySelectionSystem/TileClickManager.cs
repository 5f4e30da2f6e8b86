/*
 * Tile taps arrive from the selection provider's tileSelectedSignal, subscribed in AddListeners
 * and dropped in RemoveListeners. Each tap is first broadcast on tileClickedSignal, then handed to
 * the delegate stored for that tile, or reported as unrelated. Listeners live in a dictionary of
 * tile to combined delegate, and a stack holds the dictionaries of outer flows while a nested flow
 * uses a fresh one. CleanUp drops every level and turns unrelated-tap reselection back on.
 */
namespace RalveZa.EntitySelectionSystem
{
    using System;
    using System.Collections.Generic;

    using strange.extensions.signal.impl;

    /// <summary>
    /// Hands the player's tile taps to the listeners added for each tile. A tap on a tile nobody
    /// listens to is unrelated: it selects what stands there instead, unless a pushed flow asked
    /// otherwise (unselectWhenUnfilteredTileClicked).
    /// </summary>
    public class TileClickManager : MoveOrActionManager
    {
        /// <summary>
        /// Dispatched for every tap, before any tile listener runs.
        /// </summary>
        public readonly Signal<TileModel> tileClickedSignal = new Signal<TileModel>();
        public readonly Signal unrelatedTileClicked = new Signal();

        public bool enableConfirmMove = true;
        /// <summary>
        /// Pushing turns this off and popping leaves it off; only CleanUp sets it true again.
        /// </summary>
        public bool unselectWhenUnfilteredTileClicked = true;

        /// <summary>
        /// Not readonly because pushing and popping swap the whole dictionary.
        /// </summary>
        private Dictionary<TileModel, Action<TileModel>> tileListeners = new Dictionary<TileModel, Action<TileModel>>();
        private readonly Stack<Dictionary<TileModel, Action<TileModel>>> tileListenersStack = new Stack<Dictionary<TileModel, Action<TileModel>>>();

        protected override void AddListeners()
        {
            base.AddListeners();
            blackboard.selectionProvider.tileSelectedSignal.AddListener(OnTileSelected);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            blackboard.selectionProvider.tileSelectedSignal.RemoveListener(OnTileSelected);
        }

        public override void CleanUp()
        {
            base.CleanUp();
            ClearTileListeners();
            tileListenersStack.Clear();
            unselectWhenUnfilteredTileClicked = true;
        }

        public void AddTileListener(TileModel tile, Action<TileModel> listener)
        {
            Action<TileModel> current;
            tileListeners.TryGetValue(tile, out current);
            // A missing tile leaves current null, and null plus listener is just listener; adding
            // the same listener twice makes it run twice.
            tileListeners[tile] = current + listener;
        }

        public void AddTileListener(IEnumerable<TileModel> tiles, Action<TileModel> listener)
        {
            foreach (TileModel tile in tiles)
            {
                AddTileListener(tile, listener);
            }
        }

        public void RemoveTileListener(TileModel tile, Action<TileModel> listener)
        {
            Action<TileModel> current;
            if (!tileListeners.TryGetValue(tile, out current))
            {
                return;
            }
            // Removal takes away one occurrence; once none are left the key goes, so taps there
            // count as unrelated again.
            current -= listener;
            if (current == null)
            {
                tileListeners.Remove(tile);
            }
            else
            {
                tileListeners[tile] = current;
            }
        }

        public void RemoveTileListener(IEnumerable<TileModel> tiles, Action<TileModel> listener)
        {
            foreach (TileModel tile in tiles)
            {
                RemoveTileListener(tile, listener);
            }
        }

        public void ClearTileListeners()
        {
            // Only the current level is cleared; dictionaries set aside on the stack keep their
            // listeners.
            tileListeners.Clear();
        }

        /// <summary>
        /// Sets the current listeners aside for a nested flow, which starts with none.
        /// </summary>
        public void PushTileListenersToStack()
        {
            tileListenersStack.Push(tileListeners);
            tileListeners = new Dictionary<TileModel, Action<TileModel>>();
            unselectWhenUnfilteredTileClicked = false;
        }

        public void PopTileListenersStack()
        {
            // Popping an empty stack keeps the current listeners.
            if (tileListenersStack.Count > 0)
            {
                tileListeners = tileListenersStack.Pop();
            }
        }

        private void OnTileSelected(TileModel tile)
        {
            tileClickedSignal.Dispatch(tile);

            Action<TileModel> listener;
            // The null check comes first because Dictionary throws on a null key; a null tile goes
            // down the unrelated path.
            if (tile != null && tileListeners.TryGetValue(tile, out listener))
            {
                listener(tile);
                // Returning here keeps a handled tap from also changing the selection.
                return;
            }

            unrelatedTileClicked.Dispatch();
            if (unselectWhenUnfilteredTileClicked)
            {
                blackboard.NewTileClicked(tile);
            }
        }
    }
}
