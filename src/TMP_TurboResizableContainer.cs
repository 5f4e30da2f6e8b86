/*
 * This resizes an NGUI UIWidget and a TextMeshPro TextContainer to fit the text's preferred size.
 * LateUpdate polls GetPreferredValues and marks the size dirty when it changes. The next Update
 * applies it, so each resize lags one frame. Sizes are the preferred size plus the left+right and
 * top+bottom margins, truncated to whole units for the widget.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(TextMeshPro))]
[RequireComponent(typeof(UIWidget))]
public class TMP_TurboResizableContainer : MonoBehaviour {

    TextMeshPro textMeshPro;
    TextContainer textContainer;
    UIWidget uiWidget;

    public bool isAutoFitting;

    public bool limitByWidth;
    public bool limitByHeight;

	void Start () {
        GetResizeComponents();
	}

    void GetResizeComponents() {
        if (textMeshPro == null) {
            textMeshPro = this.GetComponent<TextMeshPro>();
        }
        if (textContainer == null) {
            textContainer = this.GetComponent<TextContainer>();
        }
        if (uiWidget == null) {
            uiWidget = this.GetComponent<UIWidget>();
        }
    }

    bool isDirty;
    /// <summary>
    /// Starts at MinValue so the first LateUpdate always marks the size dirty.
    /// </summary>
    Vector2 lastPreferredValues = new Vector2(float.MinValue, float.MinValue);

    void Update() {
        if (isDirty) {
            CalculateNGUISize();
            isDirty = false;
        } 
    }

    private void LateUpdate() {
        Vector2 currentPreferredValues = textMeshPro.GetPreferredValues();
        if (currentPreferredValues != lastPreferredValues) {
            isDirty = true;
            lastPreferredValues = currentPreferredValues;
        }
    }

    void CalculateNGUISize() {
        UIWidget resizeContainer = uiWidget;
        Vector4 margin = textMeshPro.margin;
        // Example: preferred width 120.6 with margins 5 and 5 gives 130.6; the widget gets 130 and
        // the container keeps 130.6.
        float inWidth = this.lastPreferredValues.x + margin.x + margin.z;
        float inHeight = this.lastPreferredValues.y + margin.y + margin.w;

        this.textContainer.isAutoFitting = isAutoFitting; // TMPRO-NGUI resize bridge hack. This keeps it as is.
        // && binds tighter than ||, so a height mismatch always triggers a resize, while a width
        // mismatch counts only when word wrapping is off.
        if (isAutoFitting && resizeContainer != null && (resizeContainer.height != (int)inHeight || resizeContainer.width != (int)inWidth && !textMeshPro.enableWordWrapping)) {
            // Width is left alone while TextMeshPro auto-sizes the text or when limitByWidth is
            // set.
            if (!textMeshPro.enableAutoSizing && !limitByWidth) {
                resizeContainer.width = (int)(inWidth);
                textContainer.width = this.lastPreferredValues.x + margin.x + margin.z;
            }
            if (!limitByHeight) {
                resizeContainer.height = (int)(inHeight);
                textContainer.height = this.lastPreferredValues.y + margin.y + margin.w;
            }
        }
    }
}
