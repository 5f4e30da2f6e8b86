// Stand-in for Anti-Cheat Toolkit's detectors (obscured cheating, speed hack, injection): components
// that hold their settings and the callback handed to StartDetection. Nothing here detects, so the
// callbacks never fire by themselves.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public abstract class ActDetectorBase<TSelf> : MonoBehaviour
    {
        public bool autoDispose = true;
        public bool keepAlive = true;

        public static Action detectionCallback { get; private set; }

        public static void StartDetection(Action callback)
        {
            detectionCallback = callback;
        }
    }

    public sealed class ObscuredCheatingDetector : ActDetectorBase<ObscuredCheatingDetector> { }
    public sealed class SpeedHackDetector : ActDetectorBase<SpeedHackDetector> { }
    public sealed class InjectionDetector : ActDetectorBase<InjectionDetector> { }
}
