// Stand-in for NGUI's UITweener: while enabled, it moves its tween factor from 0 to 1 over duration
// seconds of the player loop (or back, when played in reverse), once, looping or ping-ponging, after
// delay seconds from being enabled, and samples its value at the eased factor put through
// animationCurve. A Once tween that ends disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private float mDirection = 1f;
    private float mDelayLeft;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    public void AddOnFinished(EventDelegate.Callback callback)
    {
        EventDelegate.Add(onFinished, callback);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>
    /// Gets a tweener of type T on go (adding one if there is none), ready to play forward from the
    /// start over duration seconds.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tweener = go.GetComponent<T>();
        if (tweener == null)
        {
            tweener = go.AddComponent<T>();
        }
        tweener.style = Style.Once;
        tweener.duration = duration;
        tweener.mFactor = 0f;
        tweener.mDirection = 1f;
        tweener.enabled = true;
        return tweener;
    }

    protected virtual void OnEnable()
    {
        mDelayLeft = delay;
    }

    protected virtual void Update()
    {
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= Time.deltaTime;
            return;
        }
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += step * mDirection;
        bool finished = false;
        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f || mFactor < 0f)
            {
                mFactor = Mathf.Clamp01(mFactor);
                mDirection = -mDirection;
            }
        }
        else if (mFactor >= 1f || mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            finished = true;
        }
        Sample(mFactor, finished);
        if (finished)
        {
            enabled = false;
            UITweener previous = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = previous;
        }
    }

    /// <summary>
    /// Sets the value at the given factor, eased by method.
    /// </summary>
    public void Sample(float factor, bool isFinished)
    {
        float eased = Ease(Mathf.Clamp01(factor));
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(eased) : eased, isFinished);
    }

    private float Ease(float t)
    {
        switch (method)
        {
            case Method.EaseIn:
                return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - t));
            case Method.EaseOut:
                return Mathf.Sin(0.5f * Mathf.PI * t);
            case Method.EaseInOut:
                return t - Mathf.Sin(2f * Mathf.PI * t) / (2f * Mathf.PI);
            case Method.BounceIn:
                return 1f - Bounce(1f - t);
            case Method.BounceOut:
                return Bounce(t);
            default:
                return t;
        }
    }

    private static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}
