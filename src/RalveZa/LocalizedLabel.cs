using UnityEngine;
using System.Collections.Generic;
using TMPro;

namespace RalveZa
{
    /// <summary>
    /// Label wrapper that localizes through TurboLocalize and draws with TextMeshPro when present,
    /// otherwise an NGUI UILabel.
    /// </summary>
    [ExecuteInEditMode, RequireComponent(typeof (TurboLocalize))]
    public class LocalizedLabel : MonoBehaviour
    {
        // FOR BOTH UIPANEL AND TEXTMESHPRO
        public UILabel label;                                                   // Used for UIPanel
        public TextMeshPro labelTMP;                                            // Used for TextMeshPro

        /// <summary>
        /// The TurboLocalize component is looked up once on first use and then cached.
        /// </summary>
        protected TurboLocalize turboLocalize
        {
            get
            {
                if (_turboLocalize == null)
                {
                    _turboLocalize = GetComponent<TurboLocalize>();
                }
                return _turboLocalize;
            }
        }

        public Dictionary<string, Font> font = new Dictionary<string, Font>();      // For UIPanel (OBSOLETE)
        public Dictionary<string, TMP_FontAsset> fontTMP = new Dictionary<string, TMP_FontAsset>(); // For TextMeshPro

        private TurboLocalize _turboLocalize;
        private string _localizedText;

        public string localizedText
        {
            get
            {
                return turboLocalize.localizedText;
            }
            // Setting raw text clears the key and disables TurboLocalize, so a later language
            // refresh cannot overwrite this value.
            set
            {
                turboLocalize.key = string.Empty;
                turboLocalize.value = value;
                turboLocalize.enabled = false;
            }
        }

        /// <summary>
        /// A TextMeshPro component wins: when one is found, the UILabel is never looked up.
        /// </summary>
        void Awake()
        {
            // PRIORITY FOR TEXTMESHPRO
            if (labelTMP == null)
            {
                labelTMP = GetComponent<TextMeshPro>();
            }

            if (labelTMP != null)
            {
                return;
            }

            // UIPANEL (FALLBACK)
            if (label == null)
            {
                label = GetComponent<UILabel>();
            }
        }

        /// <summary>
        /// Sets the localized string key value of the UILabel.
        /// </summary>
        /// <param name="key">Key.</param>
        public void SetLabel(string key, params object[] parameters)
        {
            // A null key is logged and ignored; the label keeps its previous text.
            if (key == null)
            {
                Logger.Error("key cannot be null!");
                return;
            }
            turboLocalize.key = key;

            turboLocalize.OnLocalize();

            // With parameters, the localized string is used as a format string; for example "Day
            // {0}" with 3 gives "Day 3".
            if (parameters != null && parameters.Length > 0)
            {
                turboLocalize.value = string.Format(turboLocalize.localizedText, parameters);
            }
        }

        public string GetText()
        {
            // Check for TextMeshPro first
            if (labelTMP != null)
            {
                return labelTMP.text;
            }

            // Fall back to UILabel if TMP not available
            if (label != null)
            {
                return label.text;
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets the active color swatch of the label
        /// </summary>
        /// <param name="colorId">Color identifier.</param>
        /// <param name="includeChildren">Is children included.</param>
        /// <param name="tweenDuration">Tween Duration for color transition</param>
        /// <param name="easeType">Ease Type for color transition</param>
        public void SetActiveColorSwatch(ColorID colorId, bool includeChildren = false, float tweenDuration = 0f, GoEaseType easeType = GoEaseType.Linear)
        {
            // Check for TextMeshPro first
            if (labelTMP != null)
            {
                GUIUtils.SetActiveColorSwatch(labelTMP, colorId, includeChildren, tweenDuration, easeType);
            }
            else if (label != null)
            {
                GUIUtils.SetActiveColorSwatch(label, colorId, includeChildren, tweenDuration, easeType);
            }
        }

        /// <summary>
        /// Sets the color of the label.
        /// </summary>
        /// <param name="color">Color.</param>
        public void SetColor(Color color)
        {
            // Check for TextMeshPro first
            if (labelTMP != null)
            {
                labelTMP.color = color;
            }
            else if (label != null)
            {
                label.color = color;
            }
        }

        /// <summary>
        /// Only NGUI labels have anchors; a TextMeshPro label is left as is.
        /// </summary>
        public void UpdateAnchors()
        {
            if (label != null)
            {
                label.UpdateAnchors();
            }
        }
    }
}
