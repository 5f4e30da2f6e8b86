/*
 * Applies a color chosen by ColorID from the swatches list to the sibling UIWidget and, if one
 * exists, to a TextMeshPro on the same object. SetActiveColor switches at once and TweenToColor
 * animates the widget through a Go tween; both record the choice in activeColorID, which later
 * calls compare against to skip redundant work, and both cancel the tween held in currentTween
 * before starting over. OnEnable forces a reapply.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Just read the color from the ColorSwatchLibrary into UIWidget.color
/// </summary>
///
namespace RalveZa
{

    [RequireComponent(typeof(UIWidget)), ExecuteInEditMode, DisallowMultipleComponent]
    public class
    SwatchLibraryWidgetColors : MonoBehaviour
    {
        public ColorID activeColorID;

        public bool warnForMissing = false;
        public bool setToDefaultIfMissing = true;
        public bool ignoreInRecursiveSet = false;

        public List<SwatchIdPair> swatches;

        //---

        UIWidget uiWidget;
        GoTween currentTween;

        //---

        void OnEnable ()
        {
            // Forced because activeColorID already equals the ID being applied, which would
            // otherwise make SetActiveColor return without touching the widget.
            this.RefreshColor (true);
        }

        public void RefreshColor (bool force = false)
        {
            SetActiveColor (this.activeColorID, force);
        }

        public void TweenToColor (ColorID id, float duration, GoEaseType easeType = GoEaseType.Linear)
        {
            // A tween already heading to this ID is left running, not restarted.
            if(this.activeColorID == id)
            {
                return;
            }

            // Fetched lazily because this can run on an inactive object whose OnEnable has not yet
            // cached the widget.
            if (this.uiWidget == null) this.uiWidget = GetComponent<UIWidget>();
            // In edit mode, or with a zero or negative duration, the color is set instantly
            // instead.
            if (!Application.isPlaying || duration <= 0)
            {
                this.SetActiveColor(id);
                return;
            }

            var swatch = this.swatches.FirstOrDefault(s => s.id == id);
            if (swatch == null)
            {
                // Falls back to the Default swatch once; excluding Default itself ends the
                // recursion, and unlike SetActiveColor no warning is logged.
                if (this.setToDefaultIfMissing && id != ColorID.Default)
                {
                    this.TweenToColor(ColorID.Default, duration, easeType);
                }
                return;
            }
            
            if(this.currentTween != null)
            {
                Go.removeTween(this.currentTween);
            }

            // The ID is recorded when the tween starts, so a repeat request during the tween is
            // ignored.
            this.activeColorID = id;
            var tweenConfig = new GoTweenConfig();
            tweenConfig.colorProp("color", swatch.swatch.color, false); // false means it's not a relative tween
            tweenConfig.easeType = easeType;
            this.currentTween = new GoTween(uiWidget, duration, tweenConfig);
            Go.addTween (this.currentTween);

            var textMeshPro = GetComponent<TMPro.TextMeshPro>();
            if(textMeshPro != null)
            {
                // The text color jumps straight to the target; only the widget is tweened.
                textMeshPro.color = swatch.swatch.color;
                textMeshPro.SetVerticesDirty();
            }
        }

        public void SetActiveColor(ColorID id, bool force = false)
        {  
            if (!force && this.activeColorID == id)
            {
                return;
            }

            if (this.uiWidget == null) this.uiWidget = GetComponent<UIWidget>();

            // A running tween is cancelled even when the requested ID turns out to be missing
            // below.
            if(this.currentTween != null)
            {
                Go.removeTween(this.currentTween);
            }

            var swatch = this.swatches.FirstOrDefault(s => s.id == id);
            if(swatch == null)
            {
                // The warning takes precedence over the Default fallback, so with warnForMissing
                // set the widget keeps its current color.
                if (this.warnForMissing)
                {
                    Debug.LogWarning(string.Format("Color ID '{0}' doesn't exist on UIWidget at {1}", id, this.gameObject.GetPath()), this.gameObject);
                }
                else if(this.setToDefaultIfMissing && id != ColorID.Default)
                {
                    this.SetActiveColor (ColorID.Default, force);
                }
                return;
            }

            this.activeColorID = id;
            this.uiWidget.color = swatch.swatch.color;

            var textMeshPro = GetComponent<TMPro.TextMeshPro>();
            if(textMeshPro != null)
            {
                textMeshPro.color = swatch.swatch.color;
                textMeshPro.SetVerticesDirty();
            }
        }

        //---

        [System.Serializable]
        public class
        SwatchIdPair
        {
            public ColorID id;
            public ColorSwatch swatch;

            // constructor so assets can be reliably recreated
            public SwatchIdPair(ColorID id, ColorSwatch swatch)
            {
                this.id = id;
                this.swatch = swatch;
            }
        }
    }
}
