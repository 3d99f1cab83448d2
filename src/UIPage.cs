/*
 * A page tab that calls ShowPage_CallBack with its PageIndex when its toggle turns on. Turning it
 * off, or having no callback, calls nothing.
 */
using UnityEngine;

public class UIPage : MonoBehaviour {

    public delegate void Event_ShowPage(int pageIndex);

    [System.NonSerialized]
    public int PageIndex;

    public UIToggle MyToggle;

    public Event_ShowPage ShowPage_CallBack;

    void Start()
    {
        EventDelegate.Set(MyToggle.onChange, OnToggleChange);
    }

    void OnToggleChange()
    {
        if (MyToggle.value && ShowPage_CallBack != null)
        {
            ShowPage_CallBack(PageIndex);
        }
    }
}
