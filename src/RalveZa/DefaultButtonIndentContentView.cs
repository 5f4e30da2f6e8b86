/*
 * Lays out the content of a button's indent to suit the button's sizing mode. Fixed modes anchor
 * this widget to its parent and tie the label's right edge to it. Scale-to-content modes drop the
 * anchors, centre the widget on its parent and copy the parent's height. They then set the width
 * from the label's printed text plus the icon.
 */
using UnityEngine;

namespace RalveZa
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(UIWidget))]
    public class DefaultButtonIndentContentView : MonoBehaviour, IAnchorsUpdatable
    {
        public UIWidget widget
        {
            get
            {
                if (_widget == null)
                {
                    _widget = GetComponent<UIWidget>();
                }

                return _widget;
            }
        }

        public UISprite icon;
        public LocalizedLabel label;
             
        UIWidget _widget;

        public void UpdateAnchorsWithSizing(DefaultButtonView.IndentSizingLogic sizingLogic)
        {
            if (sizingLogic == DefaultButtonView.IndentSizingLogic.Fixed 
                || sizingLogic == DefaultButtonView.IndentSizingLogic.FreeFixed)
            {
                widget.SetAnchor(transform.parent.gameObject);
                if (label != null)
                {
                    label.label.rightAnchor.target = gameObject.transform;
                    label.label.rightAnchor.absolute = 0;
                }
            }
            else if (sizingLogic == DefaultButtonView.IndentSizingLogic.ScaleToContentHorizontally
                || sizingLogic == DefaultButtonView.IndentSizingLogic.FreeScaleToContentHorizontally)
            {
                // The right anchor is cleared and the label set 300 wide before printedSize is
                // read, so the measurement no longer depends on this widget's old width. Example:
                // a label left offset of 10 and a printed width of 80.4 give 90, and an icon 40
                // wide with left offset 8 brings it to 138.
                int _width = 0;
                if (label != null)
                {
                    label.label.rightAnchor.target = null;
                    label.label.UpdateAnchors();
                    label.label.width = 300;
                    _width += label.label.leftAnchor.absolute + Mathf.RoundToInt(label.label.printedSize.x);
                }

                if (icon != null)
                {
                    _width += icon.width + icon.leftAnchor.absolute;
                }

                widget.SetAnchor(null);
                widget.transform.localPosition = Vector3.zero;
                widget.height = transform.parent.GetComponent<UIWidget>().height;
                widget.width = _width;
            }
        }
    }
}
