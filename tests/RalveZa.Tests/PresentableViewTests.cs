/*
 * Checks a view that fades in and out over the player loop's frames. One test presents and then
 * hides it with animation, checking the state, visibility, alpha and the completion callbacks at
 * each step. The other hides it without animation while a present is still running. Both tests
 * share the PlayerLoop collection, so xUnit doesn't run them in parallel with other tests in that
 * collection.
 */
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    [Collection("PlayerLoop")]
    public class PresentableViewTests
    {
        /// <summary>
        /// EndProgram destroys every ContextView object and the CoroutineUtil runner, so a program
        /// an earlier test left running doesn't tick inside these tests' frames.
        /// </summary>
        public PresentableViewTests() { StartTests.EndProgram(); }

        private static FadePresentableView NewFadeView()
        {
            PlayerLoop.fixedTimeStep = true;
            GameObject go = new GameObject("fade");
            // The widget goes on the same object before the view; the tests read its alpha through
            // view.widget.
            go.AddComponent<UIWidget>();
            return go.AddComponent<FadePresentableView>();
        }

        [Fact]
        public void FadeViewPresentsThenHidesWithItsCallbacks()
        {
            FadePresentableView view = NewFadeView();
            // A nullable flag, so null means the callback never ran, apart from a run that
            // reported false.
            bool? presented = null;
            view.PresentView(true, completed => presented = completed);
            Assert.Equal(PresentState.Presenting, view.state);
            Assert.True(view.isVisible);

            // Ten frames are enough for the fade to finish, as the asserts below require.
            PlayerLoop.Run(10);
            Assert.True(presented);
            Assert.Equal(PresentState.Presented, view.state);
            Assert.Equal(1f, view.widget.alpha);

            bool? hidden = null;
            view.HideView(true, completed => hidden = completed);
            PlayerLoop.Run(10);
            Assert.True(hidden);
            Assert.Equal(PresentState.Hidden, view.state);
            Assert.False(view.gameObject.activeSelf);
        }

        [Fact]
        public void HideDuringPresentCutsThePresentShort()
        {
            FadePresentableView view = NewFadeView();
            bool? presented = null;
            bool fullyTransitioned = false;
            view.onTransitionFullyCompleted.AddListener(() => fullyTransitioned = true);
            view.PresentView(true, completed => presented = completed);

            // This hide is not animated and comes in mid-present: the present's callback gets
            // false, the state is Hidden at once and the full-transition event fires. With these
            // arguments the object stays active while the alpha drops to 0.
            view.HideView(false, null, false);
            Assert.False(presented);
            Assert.Equal(PresentState.Hidden, view.state);
            Assert.True(fullyTransitioned);
            Assert.True(view.gameObject.activeSelf);
            Assert.Equal(0f, view.widget.alpha);
        }
    }
}
