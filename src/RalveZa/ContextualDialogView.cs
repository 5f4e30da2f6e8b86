/*
 * Places a dialog box beside an anchor widget, with a caret sprite pointing back at the anchor.
 * Init sizes the dialog, parents it under the anchor, offsets it in the anchor's local space and
 * presents the outer view. When that view reports it was presented, OnPresented moves the dialog
 * under this view's panel and presents the dialog itself. The home visibility signal is dispatched
 * with false on presentation and with true whenever this component is disabled.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(FadePresentableView))]
    public class ContextualDialogView : View
    {
        const int DIALOG_DEFAULT_WIDTH = 900;
        const int DIALOG_DEFAULT_HEIGHT = 500;

        [Header("Dialog Panel")]
        public InputDetectable inputDetectable;
        public UIPanel panel;
        public BasePresentableView presentableView;
        UIWidget _widget;

        [Header("Dialog Container")]
        public LocalizedLabel descriptionLabel;
        public UIWidget dialogWidget;
        public FadePresentableView dialogPresentable;
        
        public UISprite caretSpriteTop;
        public UISprite caretSpriteBottom;
        public UISprite caretSpriteLeft;
        public UISprite caretSpriteRight;

        [Inject]
        public INavigationService navigationService {get;set;}

        [Inject]
        public ToggleHomeTappiVisibilitySignal toggleHomeTappiVisibilitySignal {get;set;}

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
        
        /// <summary>
        /// Runs the layout overload, then sets the description text with no format arguments.
        /// </summary>
        public virtual void Init(UIWidget dialogAnchor, string description, DialogAlignment alignment, int width = DIALOG_DEFAULT_WIDTH, int height = DIALOG_DEFAULT_HEIGHT)
        {
            Init(dialogAnchor, alignment, width, height);
            SetDescription(description);
        }
        
        public void SetDescription(string description, params object[] format)
        {
            descriptionLabel.SetLabel(description, format);
        }

        /// <summary>
        /// Width and height are applied before the offsets are worked out, because every offset
        /// below uses them. Parenting under the anchor first makes the position set at the end
        /// local to the anchor.
        /// </summary>
        public virtual void Init(UIWidget dialogAnchor, DialogAlignment alignment, int width = DIALOG_DEFAULT_WIDTH, int height = DIALOG_DEFAULT_HEIGHT)
        {
            dialogWidget.SetDimensions(width, height);
            GameObjectUtil.AddChild(dialogAnchor.gameObject, dialogWidget.gameObject);

            // Both offsets stay 0 on any axis left at Center. A default DialogAlignment (Center,
            // Center, Vertical) therefore leaves the dialog centred on the anchor and the carets
            // as they were.
            int dialogPosX = 0;
            int dialogPosY = 0;

            if (alignment.directionAlignment == DialogDirectionAlignment.Vertical)
            {
                if (alignment.verticalAlignment == DialogVerticalAlignment.Top)
                {
                    // The centres are half of each height apart, so the boxes meet edge to edge:
                    // height 500 and anchor height 100 give 300. Only the bottom caret is shown,
                    // pointing down at the anchor.
                    dialogPosY = (height + dialogAnchor.height) / 2;

                    caretSpriteTop.gameObject.SetActive(false);
                    caretSpriteBottom.gameObject.SetActive(true);
                    caretSpriteLeft.gameObject.SetActive(false);
                    caretSpriteRight.gameObject.SetActive(false);

                    if (alignment.horizontalAlignment == DialogHorizontalAlignment.Left)
                    {
                        // Left or Right shifts the dialog by a quarter of its width, using integer
                        // division: width 900 gives -225 or 225.
                        dialogPosX = -width / 4;
                    }
                    else if (alignment.horizontalAlignment == DialogHorizontalAlignment.Right)
                    {
                        dialogPosX = width / 4;
                    }

                    // The caret gets the negated offset on x (225 when the dialog moved to -225)
                    // and keeps its own y.
                    caretSpriteBottom.transform.localPosition = new Vector3(-dialogPosX, caretSpriteBottom.transform.localPosition.y, 0);
                }
                else if (alignment.verticalAlignment == DialogVerticalAlignment.Bottom)
                {
                    // Mirror of the Top case: the dialog sits below the anchor and the top caret
                    // is shown, so 500 and 100 give -300.
                    dialogPosY = -(height + dialogAnchor.height) / 2;

                    caretSpriteTop.gameObject.SetActive(true);
                    caretSpriteBottom.gameObject.SetActive(false);
                    caretSpriteLeft.gameObject.SetActive(false);
                    caretSpriteRight.gameObject.SetActive(false);

                    if (alignment.horizontalAlignment == DialogHorizontalAlignment.Left)
                    {
                        dialogPosX = -width / 4;
                    }
                    else if (alignment.horizontalAlignment == DialogHorizontalAlignment.Right)
                    {
                        dialogPosX = width / 4;
                    }

                    caretSpriteTop.transform.localPosition = new Vector3(-dialogPosX, caretSpriteTop.transform.localPosition.y, 0);
                }
            }
            else if (alignment.horizontalAlignment == DialogHorizontalAlignment.Right)
            {
                // Horizontal direction: the dialog sits to the right, half of both widths from the
                // anchor, so 900 and 200 give 550, and the left caret points back. Top or Bottom
                // then moves it up or down by a quarter of its height.
                dialogPosX = (dialogAnchor.width + width) / 2;

                caretSpriteTop.gameObject.SetActive(false);
                caretSpriteBottom.gameObject.SetActive(false);
                caretSpriteLeft.gameObject.SetActive(true);
                caretSpriteRight.gameObject.SetActive(false);

                if (alignment.verticalAlignment == DialogVerticalAlignment.Top)
                {
                    dialogPosY = height / 4;
                }
                else if (alignment.verticalAlignment == DialogVerticalAlignment.Bottom)
                {
                    dialogPosY = -height / 4;
                }

                // The two-argument Vector3 sets z to 0, and the caret's y cancels the dialog's
                // vertical shift, as the x offset does on the other axis.
                caretSpriteLeft.transform.localPosition = new Vector3(caretSpriteLeft.transform.localPosition.x, -dialogPosY);
            }
            else if (alignment.horizontalAlignment == DialogHorizontalAlignment.Left)
            {
                // Mirror of the Right case with the right caret shown: 900 and 200 give -550.
                dialogPosX = -(dialogAnchor.width + width) / 2;

                caretSpriteTop.gameObject.SetActive(false);
                caretSpriteBottom.gameObject.SetActive(false);
                caretSpriteLeft.gameObject.SetActive(false);
                caretSpriteRight.gameObject.SetActive(true);

                if (alignment.verticalAlignment == DialogVerticalAlignment.Top)
                {
                    dialogPosY = height / 4;
                }
                else if (alignment.verticalAlignment == DialogVerticalAlignment.Bottom)
                {
                    dialogPosY = -height / 4;
                }

                caretSpriteRight.transform.localPosition = new Vector3(caretSpriteRight.transform.localPosition.x, -dialogPosY);
            }

            dialogWidget.cachedTransform.localPosition = new Vector3(dialogPosX, dialogPosY, 0);

            // Presenting the outer view starts the chain that ends in OnPresented, where the
            // dialog itself is presented.
            presentableView.PresentView();
        }

        /// <summary>
        /// Hooks taps on the input area to OnInputClick, which does nothing here, and the outer
        /// view's presented event to OnPresented.
        /// </summary>
        protected override void Awake()
        {
            inputDetectable.inputClickSignal.AddListener(OnInputClick);
            presentableView.onPresented.AddListener(OnPresented);
        }

        protected virtual void OnInputClick(InputDetectable input)
        {

        }

        protected virtual void OnPresented()
        {
            // Setting Transform.parent keeps the world position, so the offset chosen in Init
            // survives the move from the anchor to the panel.
            dialogWidget.cachedTransform.parent = panel.transform;
            dialogPresentable.PresentView();
            toggleHomeTappiVisibilitySignal.Dispatch(false);
        }

        protected void OnDisable()
        {
            // Undoes the hiding done in OnPresented. It runs on any disable, whether or not the
            // dialog was presented.
            toggleHomeTappiVisibilitySignal.Dispatch(true);
        }
    }

    /// <summary>
    /// Alignment choice for Init. directionAlignment picks the axis the dialog is pushed out along,
    /// and the other two values pick the side, or the shift along the other axis.
    /// </summary>
    public class DialogAlignment
    {
        public DialogVerticalAlignment verticalAlignment;
        public DialogHorizontalAlignment horizontalAlignment;
        public DialogDirectionAlignment directionAlignment;

        public DialogAlignment(
            DialogVerticalAlignment verticalAlignment = DialogVerticalAlignment.Center,
            DialogHorizontalAlignment horizontalAlignment = DialogHorizontalAlignment.Center,
            DialogDirectionAlignment directionAlignment = DialogDirectionAlignment.Vertical)
        {
            this.verticalAlignment = verticalAlignment;
            this.horizontalAlignment = horizontalAlignment;
            this.directionAlignment = directionAlignment;
        }
    }
}
