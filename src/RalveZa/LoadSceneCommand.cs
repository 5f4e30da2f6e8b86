/*
 * Loads a scene in place of the open ones. A coroutine waits for the asynchronous load, marks the
 * scene as loaded, dispatches sceneLoadedSignal and releases the command. For the match scene
 * only, background loading priority is set to Low during the load and then to Normal.
 */
using System.Collections;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RalveZa
{
    public class LoadSceneCommand : Command
    {
        [Inject] public SceneLoadedSignal sceneLoadedSignal { get; set; }
        [Inject] public Scene scene { get; set; }

        public override void Execute()
        {
            // In Unity, Low priority gives asynchronous loading less time each frame, keeping the
            // frame rate steadier while the load takes longer.
            if (scene.id == GameScene.MATCH.id) { Application.backgroundLoadingPriority = ThreadPriority.Low; }
            CoroutineUtil.StartCoroutine(LoadLevelCoroutine());
            // Release comes after the yield, so calling Retain after starting the coroutine keeps
            // the command alive.
            Retain();
        }

        private IEnumerator LoadLevelCoroutine()
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(scene.id);
            yield return async;
            // The priority is set to Normal rather than back to its value before the load.
            if (scene.id == GameScene.MATCH.id) { Application.backgroundLoadingPriority = ThreadPriority.Normal; }
            scene.loaded = true;
            sceneLoadedSignal.Dispatch(scene);
            Release();
        }
    }
}
