/*
 * This keeps a TextMeshPro's face and outline alpha in step with its NGUI UIWidget's alpha, and
 * can also apply the panel's clip as a TextMeshPro mask. Awake records the initial colours and
 * sets alpha 0. OnEnable takes the widget's panel, polling each frame in a coroutine if it has
 * none yet, forces a rebuild and waits for one geometry update. That update switches on per-frame
 * checks in LateUpdate and removes the subscription. UpdateVisuals pushes a new alpha only when
 * the tracked widget alpha has changed.
 */
using System.Collections;
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(TextMeshPro))]
[RequireComponent(typeof(UIWidget))]
public class TMP_NGUI_WidgetMaterial : MonoBehaviour {

    UIWidget uiWidget;
    TextMeshPro textMeshPro;

    /// <summary>
    /// Final tracks the widget's finalAlpha, which includes its parents' alpha; Self tracks only
    /// the widget's own alpha.
    /// </summary>
    public AlphaMode alphaMode = AlphaMode.Final;
    public bool useInitialAlpha = false;
    public bool useFaceColor = false;
    public bool usesOutline = false;
    public bool usesUnderlay = false;

    public bool usesBevel = false;
    public bool usesLighting = false;
    public bool usesBumpMap = false;
    public bool usesEnvMap = false;


    public bool usesGlow = false;
    public bool usesMask = false;
    public MaskingTypes maskType = MaskingTypes.MaskOff;

    UIPanel panel;

    public bool usesClip = false;
    bool canUpdate = false;

    private Color initialColor = Color.white;
    /// <summary>
    /// Captured in Awake only when both useInitialAlpha and usesOutline are set; otherwise it stays
    /// 1.
    /// </summary>
    private float initialOutlineAlpha = 1f;
    private float initialBevelAlpha = 1f;
    private float initialLightingAlpha = 1f;
    private float initialBumpMapAlpha = 1f;
    private float initialEnvMapAlpha = 1f;
    private float initialGlowAlpha = 1f;
    private float initialMaskAlpha = 1f;

    /// <summary>
    /// Starts at MinValue so the first comparison always differs and sets the alpha.
    /// </summary>
    private float lastAlpha = float.MinValue;
    private Color scratchColor;

    // Use this for initialization
    void Awake() {
        textMeshPro = this.GetComponent<TextMeshPro>();
        initialColor = textMeshPro.color;
        if (useInitialAlpha) {
            if (usesOutline) {
                initialOutlineAlpha = textMeshPro.outlineColor.a;
            }
        }
        uiWidget = this.GetComponent<UIWidget>();
        canUpdate = true;
        // Text starts fully transparent until the panel's first geometry update sets the real
        // alpha.
        UpdateAlphas(0);
        canUpdate = false;
    }

    void InitializeMask() {
        Vector3 panelWorldPosition = panel.transform.position;
        Vector4 panelClipRegion = panel.finalClipRegion; 
        Vector3 lossyScale = transform.lossyScale;
        // The clip centre is scaled and moved by the panel's world position; width and height are
        // only scaled. Softness is passed unscaled.
        Vector4 maskCoord = new Vector4(panelClipRegion.x * lossyScale.x + panelWorldPosition.x, panelClipRegion.y * lossyScale.y + panelWorldPosition.y, panelClipRegion.z * lossyScale.x, panelClipRegion.w * lossyScale.y);
        textMeshPro.SetMask(maskType, maskCoord, panel.clipSoftness.x, panel.clipSoftness.y);
    }

    void OnEnable() {
        panel = uiWidget.panel;
        if (panel == null) {
            StartCoroutine(CheckForPanel());
            return;
        }

        // Marks the panel for a rebuild, so onGeometryUpdated fires and starts alpha tracking.
        panel.SetDirty();
        panel.onGeometryUpdated += HandleOnGeometryUpdated;
        if (usesMask) {
            InitializeMask();
        }
    }

    void OnDisable() {
        if (panel != null) {
            panel.onGeometryUpdated -= HandleOnGeometryUpdated;
        }
    }

    private void HandleOnGeometryUpdated() {
        canUpdate = true;
        // One-shot handler: after the first geometry update, LateUpdate drives updates through
        // canUpdate.
        uiWidget.panel.onGeometryUpdated -= HandleOnGeometryUpdated;
        UpdateVisuals();
    }

    IEnumerator CheckForPanel() {
        // Checks once per frame until the widget has a panel, then subscribes and masks just as
        // OnEnable does.
        while (panel == null) {
            yield return null;
            panel = uiWidget.panel;
            if (panel != null) {
                panel.SetDirty();
                panel.onGeometryUpdated += HandleOnGeometryUpdated;
                if (usesMask) {
                    InitializeMask();
                }
            }
        }
    }

    void LateUpdate() {
        if (canUpdate) {
            UpdateVisuals();
        }
    }

    void UpdateVisuals() {
        if (alphaMode == AlphaMode.Final) {
            // Exact float comparison; any change at all triggers an update.
            if (uiWidget.finalAlpha == lastAlpha) {
                return;
            }
            lastAlpha = uiWidget.finalAlpha;
        } else if (alphaMode == AlphaMode.Self) {
            if (uiWidget.alpha == lastAlpha) {
                return;
            }
            lastAlpha = uiWidget.alpha;
        }

        UpdateAlphas(lastAlpha);
    }

    void UpdateAlphas(float alpha) {

        // General
        scratchColor = textMeshPro.color;
        // With useInitialAlpha, the widget alpha is scaled by the original face alpha. Example:
        // widget 0.5 and initial 0.8 give 0.4.
        scratchColor.a = alpha * (useInitialAlpha ? initialColor.a : 1f);
        textMeshPro.color = scratchColor;

        if (usesOutline) {
            scratchColor = textMeshPro.outlineColor;
            // The outline alpha follows the widget alpha, scaled by the captured outline alpha.
            scratchColor.a = alpha * initialOutlineAlpha;
            textMeshPro.outlineColor = scratchColor;
        }
    }

    public enum AlphaMode {
        Final,
        Self
    }
}
