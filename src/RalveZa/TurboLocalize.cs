/*
 * This fills its GameObject's text or sprite from Localization using key, optionally splicing
 * localized parameters into the looked-up string. OnLocalize builds the final string and assigns
 * it to the value property. The setter sends it to a TextMeshPro if one is found; otherwise it
 * goes to an NGUI UILabel (or to the owning UIInput's default text) or to a UISprite's sprite
 * name. The setter also records a per-language font in LocalizedLabel. Start localizes only if
 * that has not happened yet. OnEnable localizes again whenever the language has changed since the
 * last run.
 */
using System.Text;
using UnityEngine;
using TMPro;

namespace RalveZa {

    [ExecuteInEditMode]
    public class TurboLocalize : MonoBehaviour {
        /// <summary>
        /// Sentinel meaning no custom default; defaultValue is used only when it differs from this.
        /// </summary>
        public const string DEFAULT_LOCALIZED_VAUE = "DEFAULT_VALUE";
        public string key;
        public string[] parameters;
        public LocalizedLabel localizedLabel;
        public string localizedText;
        public string defaultValue = DEFAULT_LOCALIZED_VAUE;
        string currentLanguage = string.Empty;
        /// <summary>
        /// Only set here, so the dictionary checks in the setter are bypassed and text is always
        /// assigned.
        /// </summary>
        bool forceLocalizeTextEvenIfKeyDoesNotExist = true;
        /// <summary>
        /// Set at the very start of OnLocalize, before the readiness check.
        /// </summary>
        bool isLocalized = false;
        [SerializeField]
        bool resizeToContent = false;
        /// <summary>
        /// Makes the parent UIInput search run once; the result, null included, is then kept.
        /// </summary>
        bool doAttemptedUIInputCache = true;

        TMPro.TextMeshPro textMeshPro;
        UIWidget uiWidget;
        UIInput uiInput;

        public string value {
            // Null or empty text is stored in localizedText but changes nothing on screen.
            set {
                localizedText = value;
                if (!string.IsNullOrEmpty(localizedText)) {
                    // A TextMeshPro, found here or injected through SetTextMeshPro, takes
                    // precedence over NGUI widgets.
                    if (textMeshPro == null) {
                        textMeshPro = this.GetComponent<TMPro.TextMeshPro>();
                    }
                    if (textMeshPro != null) {
                        if (forceLocalizeTextEvenIfKeyDoesNotExist || Localization.dictionary.ContainsKey(localizedText)) {
                            textMeshPro.text = localizedText;
                        }

                        if (localizedLabel == null) {
                            localizedLabel = gameObject.GetComponent<LocalizedLabel>();
                        }
                        if (localizedLabel != null && localizedLabel.fontTMP == null) {
                            localizedLabel.fontTMP = new System.Collections.Generic.Dictionary<string, TMPro.TMP_FontAsset>();
                        }
                        // Records a font once per language; an existing entry is never replaced.
                        // For languages other than "ko" the stored font is null.
                        if (localizedLabel != null && !localizedLabel.fontTMP.ContainsKey(Localization.language)) {
                            localizedLabel.fontTMP.Add(Localization.language, LocalizedFontTMP());
                        }
                    }
                    else {
                        if (uiWidget == null) {
                            uiWidget = GetComponent<UIWidget>();
                        }

                        // Only one of these casts can succeed, which decides between the label
                        // path and the sprite path.
                        UILabel uiLabel = uiWidget as UILabel;
                        UISprite uiSprite = uiWidget as UISprite;



                        if (uiLabel != null) {
                            if (localizedLabel == null) {
                                localizedLabel = gameObject.GetComponent<LocalizedLabel>();
                            }
                            if (doAttemptedUIInputCache) {
                                uiInput = NGUITools.FindInParents<UIInput>(uiLabel.gameObject);
                                doAttemptedUIInputCache = false;
                            }

                            // A label that is the display label of a UIInput gets the text as the
                            // input's placeholder, not as its label text.
                            if (uiInput != null && uiInput.label == uiLabel) {
                                uiInput.defaultText = localizedText;
                            }
                            else if (forceLocalizeTextEvenIfKeyDoesNotExist || Localization.dictionary.ContainsKey(localizedText)) {
                                uiLabel.text = localizedText;
                            }

                            if (localizedLabel != null && localizedLabel.font == null) {
                                localizedLabel.font = new System.Collections.Generic.Dictionary<string, UnityEngine.Font>();
                            }
                            if (localizedLabel != null && !localizedLabel.font.ContainsKey(Localization.language)) {
                                localizedLabel.font.Add(Localization.language, LocalizedFont());
                            }
                            // LocalizedFont returns null except for "ko", so the label's
                            // trueTypeFont is left unchanged in other languages.
                            var local = gameObject.GetComponent<UILabel>();
                            if (local != null && LocalizedFont() != null) {
                                local.trueTypeFont = LocalizedFont();
                            }
                        }
                        else if (uiSprite != null) {
                            UIButton button = NGUITools.FindInParents<UIButton>(uiSprite.gameObject);
                            // When the button tweens this sprite, its normalSprite is updated too,
                            // so the button's own sprite swaps use the localized name.
                            if (button != null && button.tweenTarget == uiSprite.gameObject) {
                                button.normalSprite = localizedText;
                            }
                            uiSprite.spriteName = localizedText;
                            // Resizes the sprite to the native size of the newly named sprite.
                            uiSprite.MakePixelPerfect();
                        }
                    }
                }
            }
        }

        public void SetTextMeshPro(TMPro.TextMeshPro textMeshPro) {
            this.textMeshPro = textMeshPro;
        }

        private void OnEnable() {
            // Catches a language change that happened while this object was disabled.
            if (!isLocalized || currentLanguage != Localization.language) {
                OnLocalize();
            }
        }

        private void Start() {
            if (!isLocalized) {
                OnLocalize();
            }
        }

        public void OnLocalize() {

            // Set even when Localization is not ready below, so Start will not retry; only a later
            // OnEnable with a different language does.
            isLocalized = true;
            currentLanguage = Localization.language;

            if (!Localization.localizationHasBeenSet
                || Localization.dictionary == null 
                || Localization.dictionary.Values == null
                || Localization.dictionary.Values.Count == 0) {
                return;
            }
            // With no key, any UILabel on this object is blanked; the block below then does
            // nothing.
            if (string.IsNullOrEmpty(key)) {
                var uiLabel = gameObject.GetComponent<UILabel>();
                if (uiLabel != null) {
                    uiLabel.text = string.Empty;
                }
            }

            if (!string.IsNullOrEmpty(key)) {
                if (parameters == null || parameters.Length == 0) {
                    value = Localization.Get(key);
                    // If the lookup returns the key itself and a custom default exists, the
                    // default is shown instead.
                    if (localizedText == key && defaultValue != DEFAULT_LOCALIZED_VAUE) {
                        value = defaultValue;
                    }
                }
                else {
                    string baseString = Localization.Get(key);
                    var formattedString = new StringBuilder();
                    // Splitting on both braces gives, for "Hi {0}, you have {1}", the parts "Hi ",
                    // "0", ", you have ", "1", "". Each part that parses as an integer is
                    // replaced, even if it was not inside braces.
                    var parts = baseString.Split(splitChars);
                    for (int i = 0; i < parts.Length; ++i) {
                        // If the part is a parameter index, then insert the parameter
                        int index;
                        if (int.TryParse(parts[i], out index)) {
                            // Parameters are keys that are localized themselves; an index outside
                            // parameters throws.
                            formattedString.Append(Localization.Get(parameters[index]));
                            continue;
                        }

                        formattedString.Append(parts[i]);
                    }

                    value = formattedString.ToString();
                }                
            }
        }

        /// <summary>
        /// Shared by all instances; both brace characters act as plain separators.
        /// </summary>
        static char[] splitChars = { '{', '}' };

        /// <summary>
        /// Only Korean gets a replacement font, loaded from Unity's built-in resources; every other
        /// language yields null.
        /// </summary>
        public static Font LocalizedFont() {
            if (Localization.language == "ko") {
                return (Font)Resources.GetBuiltinResource(typeof(Font), "DroidSansFallback.ttf");
            }
            return null;
        }

        public static TMP_FontAsset LocalizedFontTMP() {
            if (Localization.language == "ko") {
                return (TMP_FontAsset)Resources.GetBuiltinResource(typeof(TMP_FontAsset), "DroidSansFallback.ttf");
            }
            return null;
        }
    }
}
