/*
 * Groups UIButtonFocused children so that only one keeps focus: each collected button gets this
 * container as parentFocus, and a button gaining focus reports here so every other listed button
 * is told to drop its focus.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public class UIFocusContainer : MonoBehaviour
    {
        public List<UIButtonFocused> focusButtons = new List<UIButtonFocused>();

        public void Start()
        {
            CollectFocusButtons();
        }

        public void CollectFocusButtons()
        {
            // The list is emptied first, so the scan below rebuilds it from the children that are
            // active when this runs.
            focusButtons.Clear();

            if (focusButtons == null || focusButtons.Count == 0)
            {
                focusButtons = new List<UIButtonFocused>(GetComponentsInChildren<UIButtonFocused>());
            }

            foreach (var focusButton in focusButtons)
            {
                focusButton.parentFocus = this;
            }
        }

        public void NotifyFocusGained(UIButtonFocused focusedButton)
        {
            foreach (var button in focusButtons)
            {
                // Null entries are skipped because a button destroyed without calling
                // NotifyDestroyed stays in the list and compares equal to null.
                if (button != focusedButton && button != null)
                {
                    button.OnFocus(false);
                }
            }
        }

        public void ClearFocus()
        {
            foreach (var button in focusButtons)
            {
                if (button != null)
                {
                    button.OnFocus(false);
                }
            }
        }

        /// <summary>
        /// Call when a button is destroyed so later focus changes no longer visit it; a null
        /// argument is ignored.
        /// </summary>
        public void NotifyDestroyed(UIButtonFocused focusedButton)
        {
            if (focusedButton != null)
            {
                focusButtons.Remove(focusedButton);
            }
        }
    }
}
