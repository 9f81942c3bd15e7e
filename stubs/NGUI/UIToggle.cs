// Stand-in for NGUI (UIToggle, UIPopupList): a checkbox or tab holding its state (one per group is on),
// and a list holding its items and the chosen one; a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    public UIWidget activeSprite;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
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

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    /// <summary>A tap turns the toggle on (a grouped one) or flips it.</summary>
    void OnClick()
    {
        if (enabled) value = group != 0 ? true : !value;
    }

    /// <summary>Sets the state; turning one of a group on turns the others off; a change runs onChange.</summary>
    public void Set(bool state)
    {
        if (!mStarted) { mStarted = true; mIsActive = !state; }
        if (mIsActive == state) return;
        if (state && group != 0)
        {
            foreach (var t in list.ToArray())
                if (t != this && t.group == group && t.mIsActive) t.Set(false);
        }
        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        var before = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = before;
    }

    public static UIToggle GetActiveToggle(int group)
    {
        foreach (var t in list) if (t.group == group && t.mIsActive) return t;
        return null;
    }
}

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            var before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    public void AddItem(string text)
    {
        items.Add(text);
        itemData.Add(null);
    }

    public void AddItem(string text, object data)
    {
        items.Add(text);
        itemData.Add(data);
    }

    public void Clear()
    {
        items.Clear();
        itemData.Clear();
    }
}
