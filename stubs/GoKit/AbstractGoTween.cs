// Stand-in for GoKit's AbstractGoTween: the timing of a tween (duration, iterations, loop type,
// easing, pause and completion) and its completion callback.
using System;
using System.Collections;
using UnityEngine;

public abstract class AbstractGoTween
{
    public float duration;
    public int iterations = 1;
    public GoLoopType loopType;
    public GoEaseType easeType;
    public GoTweenState state { get; protected set; }
    public float totalElapsedTime { get; protected set; }

    protected Action<AbstractGoTween> onComplete;

    /// <summary>
    /// The running time of all iterations; infinite when the tween repeats forever (iterations -1).
    /// </summary>
    public float totalDuration
    {
        get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; }
    }

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
    {
        this.onComplete = onComplete;
    }

    public void pause()
    {
        if (state == GoTweenState.Running)
        {
            state = GoTweenState.Paused;
        }
    }

    /// <summary>
    /// Ends the tween at once: at the end of its last iteration, or of the current one when it
    /// repeats forever. The target takes its end values and the completion callback runs.
    /// </summary>
    public void complete()
    {
        if (state == GoTweenState.Complete || state == GoTweenState.Destroyed)
        {
            return;
        }
        int current = duration > 0 ? Mathf.FloorToInt(totalElapsedTime / duration) : 0;
        finish(iterations < 0 ? current + 1 : iterations);
    }

    public IEnumerator waitForCompletion()
    {
        while (state != GoTweenState.Complete && state != GoTweenState.Destroyed)
        {
            yield return null;
        }
    }

    internal void destroy()
    {
        if (state != GoTweenState.Complete)
        {
            state = GoTweenState.Destroyed;
        }
    }

    /// <summary>
    /// Advances the tween by deltaTime; true once it has finished.
    /// </summary>
    internal bool update(float deltaTime)
    {
        if (state == GoTweenState.Paused)
        {
            return false;
        }
        if (state != GoTweenState.Running)
        {
            return true;
        }
        totalElapsedTime += deltaTime;
        if (totalElapsedTime >= totalDuration)
        {
            finish(iterations);
            return true;
        }
        apply(progressAt(totalElapsedTime, int.MaxValue));
        return false;
    }

    private void finish(int iterationCount)
    {
        totalElapsedTime = duration * iterationCount;
        apply(progressAt(totalElapsedTime, iterationCount - 1));
        state = GoTweenState.Complete;
        if (onComplete != null)
        {
            onComplete(this);
        }
    }

    /// <summary>
    /// The eased progress at the given time, 0 at the start values and 1 at the end values; with
    /// PingPong every other iteration runs from 1 back to 0.
    /// </summary>
    private float progressAt(float time, int lastIteration)
    {
        if (duration <= 0)
        {
            return 1f;
        }
        int iteration = Mathf.Min(Mathf.FloorToInt(time / duration), Mathf.Max(lastIteration, 0));
        float fraction = Mathf.Min((time - iteration * duration) / duration, 1f);
        if (loopType == GoLoopType.PingPong && iteration % 2 == 1)
        {
            fraction = 1f - fraction;
        }
        return GoTweenUtils.easeFunctionForType(easeType)(fraction, 0f, 1f, 1f);
    }

    protected abstract void apply(float progress);
}
