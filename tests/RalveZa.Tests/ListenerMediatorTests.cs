using System.Collections.Generic;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    [Collection("PlayerLoop")]
    public class ListenerMediatorTests
    {
        /// <summary>
        /// The garage input bindings of UISceneContext.
        /// </summary>
        private class GarageInputContext : MVCSContext
        {
            public GarageInputContext(MonoBehaviour view) : base(view, false)
            {
            }

            protected override void mapBindings()
            {
                mediationBinder.Bind<GarageSceneInputView>().To<GarageSceneInputMediator>();
                // ToSingleton makes each GetInstance give the same signal, so the listener the
                // test adds later sits on the signal the mediator sends through.
                injectionBinder.Bind<GarageSceneOnDragStartSignal>().ToSingleton();
                injectionBinder.Bind<GarageSceneOnDragSignal>().ToSingleton();
                injectionBinder.Bind<GarageSceneOnDragEndedSignal>().ToSingleton();
            }
        }

        [Fact]
        public void GarageDragsAreForwardedWhileTheMediatorIsEnabled()
        {
            GameObject root = new GameObject("ui");
            ContextView contextView = root.AddComponent<ContextView>();
            GarageInputContext context = new GarageInputContext(contextView);
            contextView.context = context;
            // Start runs mapBindings, so the bindings exist before the view is created.
            context.Start();

            GameObject go = new GameObject("garage input");
            // The object stays inactive until gestureDetectable is assigned, so the view already
            // has its detector when activation brings in mediation. The mediator is then read back
            // from the same object.
            go.SetActive(false);
            go.transform.SetParent(root.transform);
            GarageSceneInputView view = go.AddComponent<GarageSceneInputView>();
            GestureDetectable detectable = view.gestureDetectable = go.AddComponent<GestureDetectable>();
            go.SetActive(true);
            GarageSceneInputMediator mediator = go.GetComponent<GarageSceneInputMediator>();

            List<Gesture> forwarded = new List<Gesture>();
            context.injectionBinder.GetInstance<GarageSceneOnDragSignal>().AddListener(forwarded.Add);
            Gesture drag = new Gesture();
            detectable.gestureDragSignal.Dispatch(detectable, drag);
            mediator.enabled = false;
            detectable.gestureDragSignal.Dispatch(detectable, drag);
            // The dispatch made while the mediator is disabled is not forwarded, leaving just the
            // first one.
            Assert.Single(forwarded);

            mediator.enabled = true;
            detectable.gestureDragSignal.Dispatch(detectable, drag);
            Assert.Equal(2, forwarded.Count);

            Object.DestroyImmediate(go);
            detectable.gestureDragSignal.Dispatch(detectable, drag);
            // After the view object is destroyed, a dispatch on its detector's signal forwards
            // nothing, so the count stays 2.
            Assert.Equal(2, forwarded.Count);
            Object.DestroyImmediate(root);
        }
    }
}
