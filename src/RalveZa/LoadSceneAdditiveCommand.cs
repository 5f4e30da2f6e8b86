/*
 * Loads a scene additively on top of the scenes already open. A coroutine waits for the
 * asynchronous load, marks the scene as loaded, dispatches sceneLoadedSignal and releases the
 * command.
 */
using System.Collections;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RalveZa
{
    public class LoadSceneAdditiveCommand : Command
    {
        [Inject] public SceneLoadedSignal sceneLoadedSignal { get; set; }
        [Inject] public Scene scene { get; set; }

        public override void Execute()
        {
            CoroutineUtil.StartCoroutine(LoadLevelCoroutine());
            // Calling Retain after starting the coroutine still works, because Release comes after
            // the yield and that cannot resume within this call.
            Retain();
        }

        private IEnumerator LoadLevelCoroutine()
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(scene.id, LoadSceneMode.Additive);
            yield return async;
            scene.loaded = true;
            sceneLoadedSignal.Dispatch(scene);
            Release();
        }
    }
}
