/*
 * Fades the screen in or out through the fade service, passing duration and delay through
 * unchanged, and waits for the fade coroutine to finish.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {
[TriggerActionAttribute("FadeScreen", "Fade screen", "UI",
	"Fades the screen.",
	"    Fade ({0}) the screen in ({1}) secs after ({2}) secs delay.")]
public class FadeScreenTriggerAction : TriggerAction
{
    [Inject] public IFadeToBlackService fadeToBlackService { get; set; }
    
    /// <summary>
    /// True selects FadeInCoroutine and false selects FadeOutCoroutine. With duration 1 and delay
    /// 0.5, both values go to the chosen coroutine as given.
    /// </summary>
    private bool fadeIn {
        [TriggerParam(0, "Fade in? (true: in, false: out)")]
        get { return GetParamValue<bool>(0); }
    }
    
	private float duration {
        [TriggerParam(1, "Duration")]
        get { return GetParamValue<float>(1); }
    }
    
	private float delay {
        [TriggerParam(2, "Delay")]
        get { return GetParamValue<float>(2); }
    }

    public override IEnumerator Execute()
    {
        if (fadeIn) {
			yield return StartCoroutine(fadeToBlackService.FadeInCoroutine(duration, delay));
        }
        else {
			yield return StartCoroutine(fadeToBlackService.FadeOutCoroutine(duration, delay));
        }
    }
}
}
