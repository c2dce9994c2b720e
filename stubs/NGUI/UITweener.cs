// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale): Play moves the value over the duration on
// the engine's unscaled time, then disables the tween and fires its finished callbacks.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public delegate void OnFinished(UITweener tween);

    public float duration = 1f;
    public int tweenGroup;
    public OnFinished onFinished;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float factor;
    float direction = 1f;

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    /// <summary>Back to the start of the current direction.</summary>
    public void Reset()
    {
        factor = direction > 0f ? 0f : 1f;
        Sample(factor, false);
    }

    void Update()
    {
        // The factor moves linearly on unscaled time and the tween plays once; NGUI's
        // ignoreTimeScale, animation curve, easing method and Loop or PingPong styles are not
        // here.
        factor += (duration > 0f ? Time.unscaledDeltaTime / duration : 1f) * direction;
        bool finished = factor >= 1f && direction > 0f || factor <= 0f && direction < 0f;
        factor = Mathf.Clamp01(factor);
        Sample(factor, finished);
        if (!finished) return;
        enabled = false;
        if (onFinished != null) onFinished(this);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }

    protected abstract void Sample(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void Sample(float factor, bool isFinished) { position = from + (to - from) * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void Sample(float factor, bool isFinished) { scale = from + (to - from) * factor; }
}
