// Stand-in for GoKit's tween runner (Go): a component on a GameObject of its own that advances the
// added tweens each frame of the player loop by Time.deltaTime and drops the finished ones.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
    private static Go runner;
    private readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

    private static Go instance
    {
        get
        {
            if (runner == null)
            {
                GameObject runnerObject = new GameObject("GoKit");
                DontDestroyOnLoad(runnerObject);
                runner = runnerObject.AddComponent<Go>();
            }
            return runner;
        }
    }

    /// <summary>
    /// Starts running the tween; a tween already added is not added twice.
    /// </summary>
    public static void addTween(AbstractGoTween tween)
    {
        if (!instance.tweens.Contains(tween))
        {
            instance.tweens.Add(tween);
        }
    }

    /// <summary>
    /// Stops running the tween where it is; one that had not finished is destroyed.
    /// </summary>
    public static bool removeTween(AbstractGoTween tween)
    {
        if (runner == null || !runner.tweens.Remove(tween))
        {
            return false;
        }
        tween.destroy();
        return true;
    }

    void Update()
    {
        foreach (AbstractGoTween tween in tweens.ToArray())
        {
            if (tween.update(Time.deltaTime))
            {
                tweens.Remove(tween);
            }
        }
    }
}
