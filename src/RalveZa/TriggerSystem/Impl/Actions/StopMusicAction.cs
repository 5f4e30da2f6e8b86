/*
 * Trigger action that asks the audio service to stop the music, then ends without waiting.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("StopMusic", "Stop music", "Sound", "Stops the music.", "    Stops the music.")]
    public class StopMusicAction : TriggerAction
    {
        [Inject]
        public IAudioService audioService { get; set; }

        public override IEnumerator Execute()
        {
            // The argument evaluates to 0.3f.
            audioService.StopMusic(3.0f / 10.0f);
            yield break;
        }
    }
}
