/*
 * Popup message box. ShowBoxMsg fills the label and hooks the caller's confirm handler onto the OK
 * button. Both OK and Close end by destroying the box through Loading.Instance.
 */
using UnityEngine;

/*
    功能描述：
        1. 弹出警告对话框
*/
public class UIShowBox : MonoBehaviour
{
    #region 属性

    public UILabel UILbl_NoteMsg;                           // 显示提示信息Label
    public UIButton UIBtn_Close;                            // 关闭按钮
    public NGUIButtonEvent NGUIBtn_OK;                      // 确认按钮
    #endregion

    #region 方法

    /// <summary>
    ///  初始化
    /// </summary>
    void Start()
    {
        EventDelegate.Set(UIBtn_Close.onClick, OnBtnClosePress);
    }

    /// <summary>
    /// 设置需要显示的内容
    /// </summary>
    /// <param name="msg">内容</param>
    /// <param name="confirmEvent">确认按钮点击事件</param>
    /// <param name="isOnlyConfirm">是只有确认按钮</param>
    public void ShowBoxMsg(string msg, NGUIButtonEvent.ButtonEvent confirmEvent,bool isOnlyConfirm)
    {
        NGUIBtn_OK.OnActived = confirmEvent;
        // This runs after confirmEvent, so the box closes itself after every confirm.
        NGUIBtn_OK.OnTriggerActivedAfter = () =>
        {
            OnBtnClosePress();
        };
        UILbl_NoteMsg.text = msg;
        // Passing false leaves the close button's current state unchanged.
        if (isOnlyConfirm)
        {
            UIBtn_Close.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    ///   取消
    /// </summary>
    private void OnBtnClosePress()
    {
        Loading.Instance.DestroyGameObject(gameObject);
    }
    #endregion 
}
