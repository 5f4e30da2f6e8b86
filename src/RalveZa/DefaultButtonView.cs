/*
 * Extends the basic button with an optional indent area that holds content built from a prefab,
 * such as a price. UpdateValues runs after the base refresh. It shows or hides the indent, creates
 * or destroys its content and lets the content size itself. In scale-to-content modes it also
 * widens the indent, and in every case it re-anchors the main container either beside the indent
 * or across the full button. Setters mark the view dirty rather than laying it out, locking hides
 * the indent content, and acknowledging builds or shows it again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{    
    [ExecuteInEditMode]
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(Animator))]
    public class DefaultButtonView : BasicButtonView
    {
        [Header("Content")]
        public UIWidget mainContainer;
        public UIWidget indentContainer;
        public UIWidget indentContentContainer;
        [AssetSelector("Assets/Prefabs/UI/Generic/ButtonIndentContent", "*.prefab", typeof(DefaultButtonIndentContentView))]
        public GameObject indentContentPrefab;
        /// <summary>
        /// Fixed and ScaleToContentHorizontally place the main container to the right of the
        /// indent, while the Free variants anchor it to the button's own left edge. The ScaleTo
        /// modes also resize the indent to fit its content.
        /// </summary>
        public IndentSizingLogic indentSizingLogic = IndentSizingLogic.Fixed;
        public DefaultButtonIndentContentView indentContentInstance { get; private set;}
        
        [Header("Indent Button Info")]
        [SerializeField]
        protected bool usesIndentInfo = true;

        public void SetUseIndent(bool val)
        {
            usesIndentInfo = val;
            isDirty = true;
        }

        public override void UpdateValues()
        {
            base.UpdateValues();
            if (indentContainer != null)
            {  
                mainContainer.enabled = false;
                indentContainer.gameObject.SetActive(usesIndentInfo);
                if (usesIndentInfo)
                {
                    InstantiateIndentContentIfNeeded();
                    if (indentContentInstance != null)
                    {
                        if (indentContentInstance as IAnchorsUpdatable != null)
                        {
                            IAnchorsUpdatable _anchorsUpdatableInterface = indentContentInstance as IAnchorsUpdatable;
                            _anchorsUpdatableInterface.UpdateAnchorsWithSizing(indentSizingLogic);
                        }

                        if (indentSizingLogic == IndentSizingLogic.ScaleToContentHorizontally 
                            || indentSizingLogic == IndentSizingLogic.FreeScaleToContentHorizontally)
                        {
                            // The indent width is the content width plus the absolute margins of
                            // the content container: content 138 wide with offsets 12 and -12
                            // gives 162. Children are re-anchored at once so they follow the new
                            // width.
                            indentContainer.width = indentContentInstance.widget.width 
                                                    + Mathf.Abs(indentContentContainer.leftAnchor.absolute)
                                                    + Mathf.Abs(indentContentContainer.rightAnchor.absolute);
                            GUIUtils.UpdateAnchorsInAllChildren(indentContainer.gameObject);
                        }

                        if (indentContentInstance as IVisualUpdatable != null)
                        {
                            IVisualUpdatable _visualUpdatableInterface = indentContentInstance as IVisualUpdatable;
                            _visualUpdatableInterface.UpdateVisuals();
                        }
                    }
                }
                else
                {
                    // DestroyImmediate also works in edit mode, where this class runs. The
                    // destroyed instance then compares equal to null, so the next
                    // InstantiateIndentContentIfNeeded finds or builds content again.
                    foreach (var child in indentContentContainer.transform.GetChildren())
                    {
                        DestroyImmediate(child.gameObject);
                    }
                }

                mainContainer.enabled = true;
                // Without an indent, or in a Free mode, the main container's left edge is anchored
                // to the button's left edge with a margin equal to its right one: a right offset
                // of -20 gives a left offset of 20.
                if (!usesIndentInfo 
                    || indentSizingLogic == IndentSizingLogic.FreeFixed
                    || indentSizingLogic == IndentSizingLogic.FreeScaleToContentHorizontally)
                {
                    mainContainer.leftAnchor.target = widget.transform;
                    mainContainer.leftAnchor.Set(0, Mathf.Abs(mainContainer.rightAnchor.absolute));
                }
                else if (usesIndentInfo)
                {
                    // Otherwise the left edge follows the indent's right edge (relative 1), with
                    // the same mirrored margin.
                    if (indentSizingLogic == IndentSizingLogic.Fixed
                       || indentSizingLogic == IndentSizingLogic.ScaleToContentHorizontally)
                    {
                        mainContainer.leftAnchor.target = indentContainer.transform;
                        mainContainer.leftAnchor.Set(1, Mathf.Abs(mainContainer.rightAnchor.absolute));
                    }
                }
                
                GUIUtils.UpdateAnchorsInAllChildren(widget.gameObject);
            }
        }

        /// <summary>
        /// Does nothing if content already exists, no prefab is set or the button is locked; in the
        /// locked case Acknowledge calls it again later. It raises the indent to at least ten above
        /// this widget's depth, so depth 5 with indent 8 shifts the indent by 7 to 15. Existing
        /// content under the container is reused before the prefab is instantiated, and the
        /// content's depth is then shifted up by the container's depth.
        /// </summary>
        public void InstantiateIndentContentIfNeeded()
        {
            if (indentContentInstance != null || indentContentPrefab == null)
            {
                return;
            }

            // we don't want to generate the icon of a ButtonIndentContentPrefab when the view is locked
            if (buttonLocked)
            {
                return;
            }

            int minimumDepthDifference = 10;
            int ourDepth = gameObject.GetComponent<UIWidget>().depth + minimumDepthDifference;
            if (indentContainer.depth < ourDepth)
            {
                NGUITools.AdjustDepth(indentContainer.gameObject, ourDepth - indentContainer.depth);
            }

            indentContentInstance = indentContentContainer.GetComponentInChildren<DefaultButtonIndentContentView>();
            if (indentContentInstance == null)
            {
                var obj = NGUITools.AddChild(indentContentContainer.gameObject, indentContentPrefab);
                indentContentInstance = obj.GetComponent<DefaultButtonIndentContentView>();
            }

            NGUITools.AdjustDepth(indentContentInstance.gameObject, indentContentContainer.depth);
        }

        /// <summary>
        /// Hides the indent content while locked; InstantiateIndentContentIfNeeded also refuses to
        /// build it in that state.
        /// </summary>
        protected override void Lock()
        {
            base.Lock();
            if(indentContentInstance != null)
                indentContentInstance.gameObject.SetActive(false);
            
        }
        
        /// <summary>
        /// Builds any content that was skipped while locked, then shows it again.
        /// </summary>
        protected override void Acknowledge()
        {   
            base.Acknowledge();
            InstantiateIndentContentIfNeeded();
            if(indentContentInstance != null)
                indentContentInstance.gameObject.SetActive(true);
        }

        #region Price utilities

        /// <summary>
        /// Uses the first entry with a positive amount, as the currency view does; if there is
        /// none, nothing changes.
        /// </summary>
        public void SetPrice(Dictionary<string, int> price)
        {
            var firstEntry = price.FirstOrDefault(kv => kv.Value > 0);

            if (firstEntry.Value == 0)
            {
                return;
            }

            SetPrice(CurrencyType.GetTypeById(firstEntry.Key), firstEntry.Value);
        }
        
        /// <summary>
        /// Does nothing unless the indent content is a currency view. A new price can change the
        /// content's width, which matters in the scale-to-content modes.
        /// </summary>
        public void SetPrice(CurrencyType currencyType, int price)
        {
            InstantiateIndentContentIfNeeded();

            var indentCurrencyView = indentContentInstance as DefaultButtonIndentCurrencyView;

            if(indentCurrencyView == null)
            {
                return;
            }

            indentCurrencyView.SetCurrencyContent(currencyType, price);

            isDirty = true;
        }

        #endregion
        public enum IndentSizingLogic
        {
            Fixed,
            ScaleToContentHorizontally,
            FreeFixed,
            FreeScaleToContentHorizontally
        } 
    }
}
