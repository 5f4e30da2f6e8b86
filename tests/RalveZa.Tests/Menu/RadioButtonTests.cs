/*
 * Checks that a radio button container keeps one active button. Buttons are built inactive, given
 * their input through reflection, then activated and handed to the container. Clicks reach them
 * through UICamera.Notify. The container's change callback records each change, so the test can
 * tell a first selection from a repeat click on the button that is already active.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    [Collection("PlayerLoop")]
    public class RadioButtonTests
    {
        /// <summary>
        /// Builds a button the way a loaded scene would: the object stays inactive while
        /// BasicButtonView's private inputDetectable field is set and RadioButtonView is added. Any
        /// Awake or OnEnable of these components therefore runs only at SetActive(true), after the
        /// field is already set.
        /// </summary>
        private static RadioButtonView NewButton(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent);
            // The button's input, as the scene sets its serialized field.
            typeof(BasicButtonView).GetField("inputDetectable", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(go.AddComponent<BasicButtonView>(), go.AddComponent<InputDetectable>());
            RadioButtonView button = go.AddComponent<RadioButtonView>();
            go.SetActive(true);
            return button;
        }

        [Fact]
        public void AClickedButtonBecomesTheActiveOneAndTheOthersAreDeselected()
        {
            using (var menu = new MenuScene())
            {
                GameObject go = new GameObject("tabs");
                go.transform.SetParent(menu.ui.transform);
                RadioButtonContainerView container = go.AddComponent<RadioButtonContainerView>();
                // OnButtonsSet makes SetButtons itself select the first button, which the first
                // assertion and the first recorded change ("first") rely on.
                container.autoSelectRule = RadioButtonContainerView.FirstElementSelectRule.OnButtonsSet;
                var changes = new List<string>();
                // Records each change as the button's name, adding " again" when wasActive is
                // true; the last assertion expects exactly three entries.
                container.OnButtonChanged = (button, wasActive) => changes.Add(button.name + (wasActive ? " again" : ""));
                RadioButtonView first = NewButton(go.transform, "first"), second = NewButton(go.transform, "second");

                container.SetButtons(new List<BaseRadioButtonView> { first, second });
                Assert.Same(first, container.currentActiveButton);
                Assert.False(second.baseButton.isSelected);

                UICamera.Notify(second.gameObject, "OnClick", null);
                Assert.Same(second, container.currentActiveButton);
                Assert.True(second.baseButton.isSelected);
                Assert.False(first.baseButton.isSelected);

                // A second click on the button that is already active still reports a change,
                // flagged with wasActive, rather than being ignored.
                UICamera.Notify(second.gameObject, "OnClick", null);
                Assert.Equal(new[] { "first", "second", "second again" }, changes);
            }
        }
    }
}
