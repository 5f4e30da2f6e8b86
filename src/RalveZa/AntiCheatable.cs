/*
 * Gives a strange View four public handlers, one per cheat kind, each of which only logs an error
 * naming that kind and takes no other action.
 */
using CodeStage.AntiCheat.Detectors;

namespace RalveZa
{
    public class AntiCheatable : strange.extensions.mediation.impl.View
    {
        public void OnObscuredCheatingDetected()
        {
            Logger.Error("Obscured Cheating Detected");
        }
        public void OnSpeedHackDetected()
        {
            Logger.Error("Speed Hack Detected");
        }
        public void OnWallHackDetected()
        {
            Logger.Error("Wall Hack Detected");
        }
        public void OnInjectionDetected()
        {
            Logger.Error("Injection Detected");
        }

    }
}
