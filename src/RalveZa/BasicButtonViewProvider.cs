/*
 * Exposes the required BasicButtonView on this GameObject under the name baseButton, through the
 * inherited component property.
 */
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(BasicButtonView))]
    public class BasicButtonViewProvider : CachedComponentProvider<BasicButtonView>
    {
        public BasicButtonView baseButton
        {
            get { return component; }
        }
    }
}
