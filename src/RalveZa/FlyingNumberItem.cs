/*
 * Holds the label and sprite references of a flying number item.
 */
using UnityEngine;

namespace RalveZa
{
    public class FlyingNumberItem : MonoBehaviour
    {
        public LocalizedLabel amountLabel;
        public UISprite typeSprite;
    }
}
