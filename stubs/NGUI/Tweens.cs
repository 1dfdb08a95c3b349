// Stand-in for NGUI: tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenColor).
using UnityEngine;

/// <summary>Moves tweenFactor between 0 and 1 on the unscaled clock and lets the subclass apply it.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    [SerializeField] private float mFactor;
    [SerializeField] private bool mForward = true;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    protected abstract void Sample(float factor);

    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void ResetToBeginning()
    {
        mFactor = mForward ? 0f : 1f;
        Sample(mFactor);
    }

    private void Update()
    {
        // The factor reaches Sample unchanged, so motion is linear; NGUI's tweeners first shape it
        // with an animation curve and an easing method.
        float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        mFactor += mForward ? step : -step;

        if (style == Style.Loop)
        {
            mFactor -= Mathf.FloorToInt(mFactor);
        }
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor > 1f ? 2f - mFactor : -mFactor);
            mForward = !mForward;
        }
        // The margin absorbs float drift, so a play ends on the frame its duration is reached.
        else if (style == Style.Once && (mForward ? mFactor >= 0.9999f : mFactor <= 0.0001f))
        {
            mFactor = mForward ? 1f : 0f;
            Sample(mFactor);
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                // The message goes out without an argument and with Unity's default that a
                // receiver must exist, which logs an error when no method matches; NGUI passes the
                // tweener and does not require a receiver.
                eventReceiver.SendMessage(callWhenFinished);
            }
            return;
        }
        Sample(mFactor);
    }

    /// <summary>Gets or adds T on go and sets it to play once forward from the start, without callbacks.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.style = Style.Once;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mForward = true;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }

    /// <summary>Ends Begin: a duration of zero or less applies the end value at once.</summary>
    protected void Started()
    {
        if (duration <= 0f)
        {
            mFactor = 1f;
            Sample(1f);
            enabled = false;
        }
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    /// <summary>Alpha of the UIWidget, else the UIPanel, on this object.</summary>
    public float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                return widget.alpha;
            }
            UIPanel panel = GetComponent<UIPanel>();
            return panel != null ? panel.alpha : 1f;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            UIPanel panel = GetComponent<UIPanel>();
            if (widget != null)
            {
                widget.alpha = value;
            }
            else if (panel != null)
            {
                panel.alpha = value;
            }
        }
    }

    protected override void Sample(float factor)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.Started();
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        comp.Started();
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void Sample(float factor)
    {
        position = Vector3.Lerp(from, to, factor);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = Color.Lerp(from, to, factor);
        }
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        comp.from = widget != null ? widget.color : Color.white;
        comp.to = color;
        comp.Started();
        return comp;
    }
}
