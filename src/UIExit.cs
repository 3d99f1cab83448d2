/*
 * Handles the exit panel's four buttons: the close and return buttons both destroy the panel, one
 * button loads the login scene to change accounts, and one quits through HallManager.
 */
using UnityEngine;

public class UIExit : MonoBehaviour
{
    public UIButton UIBtn_Close;
    public UIButton UIBtn_Return;
    public UIButton UIBtn_ChangeAccount;
    public UIButton UIBtn_Exit;

    // Use this for initialization
    void Start()
    {
        EventDelegate.Set(UIBtn_Close.onClick, OnBtnClose);
        EventDelegate.Set(UIBtn_Return.onClick, OnBtnClose);
        EventDelegate.Set(UIBtn_ChangeAccount.onClick, OnBtnChangeAccount);
        EventDelegate.Set(UIBtn_Exit.onClick, OnBtnExit);
    }


    #region 界面上的按钮
    void OnBtnClose()
    {
        Loading.Instance.DestroyGameObject(base.gameObject);
    }

    void OnBtnExit()
    {
        HallManager.Instance.QuitGame();
    }
    /// <summary>
    /// 切换账号按钮点击回去
    /// </summary>
    public void OnBtnChangeAccount()
    {
        HallManager.Instance.OnLoadLoginScene();
    }
    #endregion

}
