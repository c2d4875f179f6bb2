// Stand-in for NGUI, an asset-store UI package that no registry serves: widgets keep their values, tweens animate their own object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    public float fillAmount = 1f;
}

public class UISlider : MonoBehaviour
{
    public float value;

    /// <summary>
    /// notify is ignored here and no change callback runs; NGUI's Set calls the slider's onChange
    /// delegates when notify is true.
    /// </summary>
    public void Set(float input, bool notify = true) { value = Mathf.Clamp01(input); }
}

public class UIScrollView : MonoBehaviour
{
    // Back to the start of the list.
    public void ResetPosition() { transform.localPosition = Vector3.zero; }
}

public class UIButton : MonoBehaviour
{
    public Sprite normalSprite2D;
}

// A call that a scene wires to a script's method by name, so a copied object calls its own copy.
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        // SendMessage reaches every script on the target's object that has a method of this name,
        // while NGUI's EventDelegate calls the method on the target script alone.
        if (target) target.gameObject.SendMessage(methodName);
    }
}

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// NGUI's Style also has Loop, which is absent here.
    /// </summary>
    public enum Style { Once, PingPong }

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float factor;
    float waitLeft;
    bool begun;
    int direction = 1;

    public void ResetToBeginning()
    {
        begun = false;
        factor = 0f;
        Sample(0f);
    }

    public void PlayForward()
    {
        direction = 1;
        enabled = true;
    }

    // Runs on unscaled time, as NGUI's tweens do by default.
    void Update()
    {
        float dt = Time.unscaledDeltaTime;
        if (!begun)
        {
            begun = true;
            waitLeft = delay;
        }
        if (waitLeft > 0f)
        {
            waitLeft -= dt;
            return;
        }
        factor += dt / Mathf.Clamp(duration, 1e-4f, float.MaxValue) * direction;
        if (style == Style.Once && factor >= 1f)
        {
            factor = 1f;
            Sample(1f);
            enabled = false;
            foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
            return;
        }
        if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = Mathf.Clamp01(factor);
            direction = -direction;
        }
        Sample(factor);
    }

    protected abstract void Sample(float f);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void Sample(float f) { transform.localScale = from + (to - from) * f; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void Sample(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w) w.color = new Color(w.color.r, w.color.g, w.color.b, Mathf.Lerp(from, to, f));
    }
}

public class TweenFill : UITweener
{
    public float from, to = 1f;

    protected override void Sample(float f)
    {
        UI2DSprite s = GetComponent<UI2DSprite>();
        if (s) s.fillAmount = Mathf.Lerp(from, to, f);
    }
}
