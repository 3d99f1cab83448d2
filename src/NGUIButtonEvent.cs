/*
 * A null delegate is skipped, and a multicast delegate runs every handler added with += in turn.
 */
using UnityEngine;

/// <summary>
/// 按钮事件：点击时先执行 OnActived，再执行 OnTriggerActivedAfter
/// </summary>
public class NGUIButtonEvent : MonoBehaviour
{
    public delegate void ButtonEvent();

    public ButtonEvent OnActived;                   //点击事件
    public ButtonEvent OnTriggerActivedAfter;       //点击事件之后执行

    void OnClick()
    {
        if (OnActived != null)
        {
            OnActived();
        }
        if (OnTriggerActivedAfter != null)
        {
            OnTriggerActivedAfter();
        }
    }
}
