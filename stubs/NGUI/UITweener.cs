// Stands in for NGUI's tweens: UITweener and TweenAlpha, TweenPosition, TweenScale. A tween runs in
// Update by Time.deltaTime while enabled; a Once tween that reaches its end disables itself and runs
// onFinished, as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mWait;
    float mFactor;
    /// <summary>+1 plays forward, -1 in reverse.</summary>
    float mSign = 1f;

    public float tweenFactor { get { return mFactor; } set { mFactor = System.Math.Clamp(value, 0f, 1f); } }

    float amountPerDelta => (duration > 0f ? 1f / duration : 1000f) * mSign;

    protected virtual void Start() { Update(); }

    protected virtual void OnDisable() { mStarted = false; }

    protected virtual void Update()
    {
        float delta = Time.deltaTime;
        if (!mStarted) { mStarted = true; mWait = delay; }
        if (mWait > 0f) { mWait -= delta; if (mWait > 0f) return; delta = -mWait; }
        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor)); mSign = -mSign; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= (float)System.Math.Floor(mFactor); mSign = -mSign; }
        }
        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = System.Math.Clamp(mFactor, 0f, 1f);
            Sample(mFactor, true);
            enabled = false;
            // Callbacks run from a fresh list, so one that adds itself again is kept once.
            List<EventDelegate> finished = onFinished;
            onFinished = new List<EventDelegate>();
            EventDelegate.Execute(finished);
            foreach (EventDelegate d in finished)
                if (!onFinished.Contains(d)) onFinished.Add(d);
        }
        else Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }

    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

    /// <summary>Applies the tween at the given factor (0 = from, 1 = to).</summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(System.Math.Clamp(factor, 0f, 1f), isFinished); }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        mSign = forward ? 1f : -1f;
        enabled = true;
        Update();
    }

    /// <summary>Goes back to the start of the current direction and applies it.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mSign < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) =>
        new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    /// <summary>Sets the alpha of the UIRect on the same object.</summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIRect r = GetComponent<UIRect>();
        if (r != null) r.alpha = from + (to - from) * factor;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Lerp(from, to, factor); }
}
