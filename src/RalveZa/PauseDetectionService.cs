using UnityEngine;
using strange.extensions.signal.impl;

namespace RalveZa
{
    /// <summary>
    /// Follows the application's pauses (Unity's OnApplicationPause on this component): pauseSignal
    /// tells each pause and resume, and a resume opens the game again (GameOpenedSignal).
    /// </summary>
    public class PauseDetectionService : MonoBehaviour, IPauseDetectionService
    {
        [Inject]
        public GameOpenedSignal gameOpenedSignal { get; set; }

        public readonly Signal<bool> pauseSignal = new Signal<bool>();

        private bool pausedSinceLastReset;
        private float unpauseTime = float.MinValue;

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                pausedSinceLastReset = true;
            }
            else
            {
                unpauseTime = Time.realtimeSinceStartup;
            }
            pauseSignal.Dispatch(paused);
            if (!paused && gameOpenedSignal != null)
            {
                gameOpenedSignal.Dispatch();
            }
        }

        /// <summary>
        /// True within timeThreshold seconds of a resume.
        /// </summary>
        public bool DidAppJustUnpause(float timeThreshold)
        {
            return Time.realtimeSinceStartup - unpauseTime <= timeThreshold;
        }

        public void ResetPauseDetection()
        {
            pausedSinceLastReset = false;
            unpauseTime = float.MinValue;
        }

        public bool HasPausedSinceLastReset()
        {
            return pausedSinceLastReset;
        }
    }
}
