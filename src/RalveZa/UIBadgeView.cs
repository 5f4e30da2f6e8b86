/*
 * Shows a count on a badge. A value below 1 blanks the label and hides every child object. A value
 * of 1 or more formats the number with group separators, re-sorts rendering against the containing
 * panel and shows the children.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class UIBadgeView : View
    {
        public LocalizedLabel numberLabel;
		public RendererLayerOrder rendererLayerOrder;

        private int number = -1;

        public void SetNumber(int newNumber)
        {
            number = newNumber;
            if (number < 1)
            {
                // The label is written only inside the loop, so with no child objects it keeps its
                // previous text.
                foreach (Transform child in transform)
                {
                    numberLabel.localizedText = " ";
                    child.gameObject.SetActive(false);
                }
            }
            else
            {
                foreach (Transform child in transform)
                {
                    // The format {0:#,###0} turns 1234 into "1,234" (with the culture's group
                    // separator) and 5 into "5".
                    numberLabel.localizedText = string.Format("{0:#,###0}", number);
                    rendererLayerOrder.SetSortingOrderUsingContainingPanel();
                    child.gameObject.SetActive(true);
                }
            }
        }
    }
}
