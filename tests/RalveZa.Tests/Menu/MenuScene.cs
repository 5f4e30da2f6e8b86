using System;
using strange.extensions.context.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RalveZa.Tests
{
    /// <summary>
    /// The boot scene's MainRoot, whose MainContext binds the shared services, and the menu scene's
    /// UISceneContext beside it, both bound and not launched (no frame runs).
    /// </summary>
    public class MenuScene : IDisposable
    {
        public readonly GameObject main;
        public readonly GameObject ui;
        public readonly UISceneContext context;

        public MenuScene()
        {
            // A fresh program: the battle core's tests leave their context as the first one.
            Context.firstContext = null;
            main = new GameObject("main");
            main.AddComponent<MainRoot>();
            ui = new GameObject("ui");
            ContextView view = ui.AddComponent<ContextView>();
            view.context = context = new UISceneContext(view, false);
            context.Start();
        }

        public T Get<T>() { return context.injectionBinder.GetInstance<T>(); }

        public void Dispose()
        {
            Object.DestroyImmediate(ui);
            Object.DestroyImmediate(main);
        }
    }
}
