// Stands in for NGUI's controls: UIButton (with UIButtonColor, UIButtonOffset), UIToggle, UIInput,
// UIProgressBar, UISlider and UIScrollBar. They react to the OnClick message sent by the engine
// stand-in's screen and run their EventDelegate lists as NGUI does.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    /// <summary>The object the button tints; its own object unless set.</summary>
    public GameObject tweenTarget { get; set; }

    protected virtual void Awake()
    {
        if (tweenTarget == null) tweenTarget = gameObject;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>False turns the object's collider off (or the button itself when it has none); a disabled button ignores clicks.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value; else enabled = value;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); } finally { current = null; }
    }

    public override string ShowState() => isEnabled ? "button" : "button (disabled)";
}

/// <summary>Shifts a button when pressed; only its presence matters to the code.</summary>
public class UIButtonOffset : MonoBehaviour { }

public class UIToggle : UIWidgetContainer
{
    static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    /// <summary>Toggles of the same non-zero group are exclusive.</summary>
    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    protected virtual void OnEnable() { list.Add(this); }

    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    protected virtual void OnClick()
    {
        if (enabled) value = !value;
    }

    void Set(bool state)
    {
        if (!mStarted) { mIsActive = startsActive = state; return; }
        if (mIsActive == state) return;
        if (group != 0 && state)
            foreach (UIToggle t in list.ToArray())
                if (t != this && t.group == group) t.Set(false);
        mIsActive = state;
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); } finally { current = null; }
    }

    public override string ShowState() => value ? "[x]" : "[ ]";
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    UILabel mLabel;
    [SerializeField] string mValue = "";
    string mDefaultText;

    /// <summary>The label showing the value, or the default text while the value is empty; the first UILabel below the input.</summary>
    public UILabel label
    {
        get
        {
            if (mLabel == null) mLabel = FindLabel(transform);
            if (mLabel != null && mDefaultText == null) mDefaultText = mLabel.text;
            return mLabel;
        }
        set { mLabel = value; mDefaultText = null; }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            UILabel lbl = label;
            if (lbl != null) lbl.text = mValue.Length == 0 ? mDefaultText : mValue;
            UIInput before = current;
            current = this;
            try { EventDelegate.Execute(onChange); } finally { current = before; }
        }
    }

    public string text { get { return value; } set { this.value = value; } }

    protected virtual void Awake() { _ = label; }

    /// <summary>Runs onSubmit, as the Enter key does in NGUI.</summary>
    public void Submit()
    {
        UIInput before = current;
        current = this;
        try { EventDelegate.Execute(onSubmit); } finally { current = before; }
    }

    static UILabel FindLabel(Transform t)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform c = t.GetChild(i);
            UILabel l = c.GetComponent<UILabel>();
            if (l == null) l = FindLabel(c);
            if (l != null) return l;
        }
        return null;
    }

    public override string ShowState() => "input \"" + mValue + "\"";
}

public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();

    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    /// <summary>Called when the user lets go of the thumb.</summary>
    public OnDragFinished onDragFinished;

    [SerializeField] float mValue = 1f;

    /// <summary>0..1; a change runs onChange.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = System.Math.Clamp(value, 0f, 1f);
            if (mValue == v) return;
            mValue = v;
            UIProgressBar before = current;
            current = this;
            try { EventDelegate.Execute(onChange); } finally { current = before; }
        }
    }

    public override string ShowState() => "value=" + mValue.ToString("0.00", CultureInfo.InvariantCulture);
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }
