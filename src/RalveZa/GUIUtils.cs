/*
 * Static helpers for NGUI-style UI trees: they refresh or retune the anchors of every UIRect under
 * an object, push a ColorID to the SwatchLibraryWidgetColors components on a widget and its
 * descendants, map attack and defense keys to icon names, and find the camera that renders a
 * transform. The SetActiveColorSwatch extensions hand off to SetActiveColorSwatchInChildren when
 * includeChildren is true, so one call can recolor a whole subtree; nothing here keeps state.
 */
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    public static class GUIUtils
    {
        public static void
        UpdateAnchorsInAllChildren(GameObject obj)
        {
            // Without the includeInactive flag only active objects are returned, the root
            // included, so rects under inactive parents keep their old anchors.
            var uiRects = obj.GetComponentsInChildren<UIRect>();

            foreach (var uiRect in uiRects)
            {
                // Reset runs before the update so the recomputation starts from freshly reset
                // anchor data rather than the previous state.
                uiRect.ResetAnchors();
                uiRect.UpdateAnchors();
            }
        }

        public static void
        SetAnchorsUpdateMode(GameObject obj, UIRect.AnchorUpdate updateMode)
        {
            // Unlike UpdateAnchorsInAllChildren this includes inactive rects, so objects activated
            // later already carry the new mode.
            var uiRects = obj.GetComponentsInChildren<UIRect>(true);

            foreach (var uiRect in uiRects)
            {
                // Objects whose name contains this marker opt out and keep their own update mode.
                if (!uiRect.gameObject.name.Contains("_fixed_anchor_update"))
                {
                    uiRect.updateAnchors = updateMode;
                }
            }
        }

        public static void
        SetActiveColorSwatchInChildren(GameObject obj, ColorID activeId, float tweenDuration = 0, GoEaseType easeType = GoEaseType.Linear)
        {
            // Includes inactive objects and the root itself; each widget applies its own early-out
            // when it already shows the requested ID.
            var colorWidgets = obj.GetComponentsInChildren<SwatchLibraryWidgetColors>(true);

            foreach (var colorWidget in colorWidgets)
            {
                if (colorWidget.ignoreInRecursiveSet) continue;

                colorWidget.TweenToColor(activeId, tweenDuration, easeType);
            }
        }

        /// <summary>
        /// With includeChildren the root widget is visited again by the recursive pass; that second
        /// call returns at once because the first already set activeColorID, unless the ID had no
        /// swatch. A root flagged ignoreInRecursiveSet is still recolored by the direct call.
        /// </summary>
        public static void
        SetActiveColorSwatch(this UIRect uiRect, ColorID colorId, bool includeChildren = false, float tweenDuration = 0, GoEaseType easeType = GoEaseType.Linear)
        {
            var colorWidget = uiRect.gameObject.GetComponent<SwatchLibraryWidgetColors>();

            if (colorWidget != null)
            {
                colorWidget.TweenToColor(colorId, tweenDuration, easeType);
            }
            if (includeChildren)
            {
                SetActiveColorSwatchInChildren(uiRect.gameObject, colorId, tweenDuration, easeType);
            }
        }

        public static void
        SetActiveColorSwatch(this TMPro.TextMeshPro textMeshPro, ColorID colorId, bool includeChildren = false, float tweenDuration = 0, GoEaseType easeType = GoEaseType.Linear)
        {
            var colorWidget = textMeshPro.gameObject.GetComponent<SwatchLibraryWidgetColors>();

            if (colorWidget !=  null)
            {
                colorWidget.TweenToColor(colorId, tweenDuration, easeType);
            }
            if (includeChildren)
            {
                SetActiveColorSwatchInChildren(textMeshPro.gameObject, colorId, tweenDuration, easeType);
            }
        }

        public static string
        GetUnitAttackTypeIcon(string attackType)
        {
            // An unknown key, including null, which reaches default in a string switch, logs a
            // warning and gets the disabled icon instead of failing.
            switch (attackType)
            {
                case "a_agile":
                return ("icon_attack_triangle");
                case "a_balanced":
                return ("icon_attack_circle");
                case "a_heavy":
                return ("icon_attack_square");
                case "a_senso":
                return ("icon_attack_senso");
                default:
                    Debug.LogWarning("Unsupported attack type: " + attackType);
                return ("icon_disabled_small");
            }
        }

        public static string
        GetUnitDefenseTypeIcon(string chassisType)
        {
            switch (chassisType)
            {
                case "infantry":
                    return ("icon_defense_triangle");
                case "building":
                    return ("icon_defense_circle");
                case "vehicle":
                    return ("icon_defense_square");
                case "senso":
                    return ("icon_defense_senso");
                default:
                    Debug.LogWarning("Unsupported defense type: " + chassisType);
                    return ("icon_disabled_small");
            }
        }

        public static Camera FindRenderingCamera (Transform marker)
        {
            // Lookup order matters: a UICamera under the enclosing UIRoot wins, then the scene
            // views found upward from the marker in the order below, and only then the global UI
            // camera.
            var uiRoot = marker.GetComponentInParent<UIRoot>();
            var uiCam = uiRoot.GetComponentInChildren<UICamera>();
            if (uiCam != null)
            {
                return uiCam.GetComponent<Camera>();
            }

            var campaignSceneView = marker.GetComponentInParent<CampaignMapSceneView>();
            if (campaignSceneView != null)
            {
                return campaignSceneView.mainCamera;
            }

            var unitGarageSceneView = marker.GetComponentInParent<UnitGarageSceneView>();
            if (unitGarageSceneView != null)
            {
                return unitGarageSceneView.shotsManager.resultCamera;
            }

            var garageSceneView = marker.GetComponentInParent<GarageSceneView>();
            if (garageSceneView != null)
            {
                return garageSceneView.cameraShotsManager.resultCamera;
            }

            return (UISceneRoot.instance.uiCamera.GetComponent<Camera>());
        }

        public static Rect RectTransformToScreenSpace (Camera camera, RectTransform transform)
        {
            // Treats transform.position as the center: a 100x50 rect with lossyScale 2 at (300,
            // 200) gives size 200x100 and a Rect at x 200, y 150.
            Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
            return new Rect ((Vector2)transform.position - (size * 0.5f), size);
        }
    }
}
