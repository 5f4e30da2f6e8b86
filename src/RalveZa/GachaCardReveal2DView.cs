using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace RalveZa
{
    /// <summary>
    /// The flat card reveal of a gacha: given the gacha to open, it shows a card for each item the
    /// gacha gave; a tap dismisses it.
    /// </summary>
    public class GachaCardReveal2DView : View
    {
        public RewardView[] cards;
        public InputDetectable dismissInputDetectable;

        public readonly Signal<ItemVO> gachaToOpenSetSignal = new Signal<ItemVO>();

        private ItemVO _gachaToOpen;
        public ItemVO gachaToOpen
        {
            get { return _gachaToOpen; }
            set
            {
                _gachaToOpen = value;
                gachaToOpenSetSignal.Dispatch(value);
            }
        }

        /// <summary>
        /// One card an item; cards beyond the items are hidden.
        /// </summary>
        public void ShowRevealedItems(List<ItemVO> items)
        {
            for (int i = 0; i < cards.Length; i++)
            {
                bool used = i < items.Count;
                cards[i].gameObject.SetActive(used);
                if (used)
                {
                    cards[i].SetRewardByItem(items[i]);
                }
            }
        }
    }
}
