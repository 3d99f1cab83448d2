/*
 * Drives the lobby's top button bar. After the first frame it wires each assigned button to a
 * click handler, removes any UIButtonOffset component from it, and sets visibility from ConfigInfo
 * and the current full-screen state. Any button field may be left unassigned, and only assigned
 * buttons are wired. ResetButtonPos lays out the visible buttons right to left and must run after
 * visibility changes, because it reads activeInHierarchy. The full-screen pair, the family red
 * point and the timed join-family prompt share state with Loading.Instance and
 * FamilyServer.Instance. Clicks on pay, exchange, website, support, notice and settings open web
 * pages or spawn UI prefabs.
 */
using System.Collections;
using UnityEngine;

/*
    功能描述：大厅顶部按钮
 */
public class UITopInfo : MonoBehaviour
{
    #region 属性

    public UIButton UIBtn_WebSite;                          // 官方网站按钮
    public UIButton UIBtn_GameSet;                          // 游戏设置按钮
    public UIButton UIBtn_Family;                           // 家族按钮
    public UIButton UIBtn_Pay;                              // 充值按钮
    public UIButton UIBtn_DuiHuan;                          // 兑换按钮
    /// <summary>
    /// Only one of these two is shown at a time, set in Start and switched in ShowQuanPing.
    /// </summary>
    public UIButton UIBtn_Restore;                             // 全屏缩小按钮（还原大小）
    public UIButton UIBtn_Max;                                 // 全屏放大按钮（最大化）
    public UIButton UIBtn_Note;                             // 公告按钮

    public UIButton UIBtn_KeFu;                             // 客服按钮

    public GameObject Obj_FamilyRedPoint;                   // 显示家族系统的小红点
    public GameObject Obj_JoinFamilyTishi;                  // 显示加入家族提示框

    #endregion

    #region 方法

    /// <summary>
    /// The visibility steps run before ResetButtonPos because the layout skips inactive buttons.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        if (UIBtn_WebSite != null)
        {
            EventDelegate.Set(UIBtn_WebSite.onClick, OnBtnWebSite);
            // Each wired button loses any UIButtonOffset component it carries, and the same step
            // repeats for every button below.
            if (UIBtn_WebSite.gameObject.GetComponent<UIButtonOffset>() != null)
            {
                Destroy(UIBtn_WebSite.gameObject.GetComponent<UIButtonOffset>());
            }
        }
        if (UIBtn_GameSet != null)
        {
            EventDelegate.Set(UIBtn_GameSet.onClick, OnBtnGameSet);
            if (UIBtn_GameSet.gameObject.GetComponent<UIButtonOffset>() != null)
            {
                Destroy(UIBtn_GameSet.gameObject.GetComponent<UIButtonOffset>());
            }
        }
        if (UIBtn_Family != null)
        {
            EventDelegate.Set(UIBtn_Family.onClick, OnBtnFamily);
            if (UIBtn_Family.gameObject.GetComponent<UIButtonOffset>() != null)
            {
                Destroy(UIBtn_Family.gameObject.GetComponent<UIButtonOffset>());
            }
        }
        if (UIBtn_Pay != null)
        {
            EventDelegate.Set(UIBtn_Pay.onClick, OnBtnPay);
            if (UIBtn_Pay.gameObject.GetComponent<UIButtonOffset>() != null)
            {
                Destroy(UIBtn_Pay.gameObject.GetComponent<UIButtonOffset>());
            }
        }
        if (UIBtn_DuiHuan != null)
        {
            EventDelegate.Set(UIBtn_DuiHuan.onClick, OnBtnDuiHuan);
            if (UIBtn_DuiHuan.gameObject.GetComponent<UIButtonOffset>() != null)
            {
                Destroy(UIBtn_DuiHuan.gameObject.GetComponent<UIButtonOffset>());
            }
        }
        if (UIBtn_KeFu != null)
        {
            EventDelegate.Set(UIBtn_KeFu.onClick, OnBtnKeFu);
            if (UIBtn_KeFu.gameObject.GetComponent<UIButtonOffset>() != null)
            {
                Destroy(UIBtn_KeFu.gameObject.GetComponent<UIButtonOffset>());
            }
        }
        if (UIBtn_Note != null)
        {
            EventDelegate.Set(UIBtn_Note.onClick, OnBtnNote);
            if (UIBtn_Note.gameObject.GetComponent<UIButtonOffset>() != null)
            {
                Destroy(UIBtn_Note.gameObject.GetComponent<UIButtonOffset>());
            }
            UIBtn_Note.gameObject.SetActive(false); //默认是隐藏的
        }

        // The maximize and restore buttons are wired only when both are assigned, because
        // ShowQuanPing uses both of them.
        if (UIBtn_Restore != null && UIBtn_Max != null)
        {
            EventDelegate.Set(UIBtn_Max.onClick, OnBtnMax);
            EventDelegate.Set(UIBtn_Restore.onClick, OnBtnRestore);
            if (UIBtn_Restore.gameObject.GetComponent<UIButtonOffset>() != null)
            {
                Destroy(UIBtn_Restore.gameObject.GetComponent<UIButtonOffset>());
            }

            if (UIBtn_Max.gameObject.GetComponent<UIButtonOffset>() != null)
            {
                Destroy(UIBtn_Max.gameObject.GetComponent<UIButtonOffset>());
            }

            // Exactly one of the pair is shown: Restore while Loading.Instance.IsFullScreen is
            // true, and Max otherwise.
            if (Loading.Instance.IsFullScreen)
            {
                UIBtn_Max.gameObject.SetActive(false);
                UIBtn_Restore.gameObject.SetActive(true);
            }
            else
            {
                UIBtn_Max.gameObject.SetActive(true);
                UIBtn_Restore.gameObject.SetActive(false);
            }
        }
        
        // The red point and the join prompt start hidden. ShowFamilyMessage and
        // ShowJoinFamilyTishi turn them on later.
        ShowFamilyMessage(false);
        if (Obj_JoinFamilyTishi)
        {
            Obj_JoinFamilyTishi.SetActive(false);
        }
        // These calls override the earlier hiding of the notice button, so a true IsShowNotice
        // shows it again.
        ShowOrHideNoteButton(ConfigInfo.IsShowNotice);
        ShowOrHideKeFuButton(ConfigInfo.IsShowKeFu);
        ShowOrHideWebSite(ConfigInfo.IsShowWebSite);

        // This runs last so the layout sees the final active state of every button.
        ResetButtonPos();
    }

    /// <summary>
    ///  重置按钮位置
    /// </summary>
    public void ResetButtonPos()
    {
        // Buttons are packed leftward from x = 618 in steps of 64, and times counts the buttons
        // placed so far. The first button goes to 554, the second to 490, and so on. Only x
        // changes; y and z keep their values.
        float initX = 618f;
        int times = 0;
        // When a hall UI manager exists, the order is Pay, Family, KeFu, WebSite, Note. Pay is
        // placed whenever it is assigned, while the others are placed only when active. For
        // example, with only Pay and WebSite showing, Pay lands at 554 and WebSite at 490.
        if(HallManager.Instance.m_HallUIManager != null)
        {
            if (UIBtn_Pay != null)
            {
                times++;
                UIBtn_Pay.gameObject.transform.localPosition = new Vector3(initX - times * 64, UIBtn_Pay.gameObject.transform.localPosition.y, UIBtn_Pay.gameObject.transform.localPosition.z);
            }
            if (UIBtn_Family != null && UIBtn_Family.gameObject.activeInHierarchy)
            {
                times++;
                UIBtn_Family.gameObject.transform.localPosition = new Vector3(initX - times * 64, UIBtn_Family.gameObject.transform.localPosition.y, UIBtn_Family.gameObject.transform.localPosition.z);
            }
            if (UIBtn_KeFu != null && UIBtn_KeFu.gameObject.activeInHierarchy)
            {
                times++;
                UIBtn_KeFu.gameObject.transform.localPosition = new Vector3(initX - times * 64, UIBtn_KeFu.gameObject.transform.localPosition.y, UIBtn_KeFu.gameObject.transform.localPosition.z);
            }
            if (UIBtn_WebSite != null && UIBtn_WebSite.gameObject.activeInHierarchy)
            {
                times++;
                UIBtn_WebSite.gameObject.transform.localPosition = new Vector3(initX - times * 64, UIBtn_WebSite.gameObject.transform.localPosition.y, UIBtn_WebSite.gameObject.transform.localPosition.z);
            }
            if (UIBtn_Note != null && UIBtn_Note.gameObject.activeInHierarchy)
            {
                times++;
                UIBtn_Note.gameObject.transform.localPosition = new Vector3(initX - times * 64, UIBtn_Note.gameObject.transform.localPosition.y, UIBtn_Note.gameObject.transform.localPosition.z);
            }
        }
        else
        {
            // Without a hall UI manager only WebSite and Note are laid out, so WebSite alone lands
            // at 554. Every other button keeps its position.
            if (UIBtn_WebSite != null && UIBtn_WebSite.gameObject.activeInHierarchy)
            {
                times++;
                UIBtn_WebSite.gameObject.transform.localPosition = new Vector3(initX - times * 64, UIBtn_WebSite.gameObject.transform.localPosition.y, UIBtn_WebSite.gameObject.transform.localPosition.z);
            }
            if (UIBtn_Note != null && UIBtn_Note.gameObject.activeInHierarchy)
            {
                times++;
                UIBtn_Note.gameObject.transform.localPosition = new Vector3(initX - times * 64, UIBtn_Note.gameObject.transform.localPosition.y, UIBtn_Note.gameObject.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    ///  判断是否显示公告按钮
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowOrHideNoteButton(bool isShow)
    {
        // These three methods only change visibility. Call ResetButtonPos afterwards to close the
        // gaps, as Start does.
        if (UIBtn_Note != null)
        {
            UIBtn_Note.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    ///  显示或者隐藏客服按钮
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowOrHideKeFuButton(bool isShow)
    {
        if (UIBtn_KeFu != null)
        {
            UIBtn_KeFu.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    ///  是否显示官网
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowOrHideWebSite(bool isShow)
    {
        if (UIBtn_WebSite != null)
        {
            UIBtn_WebSite.gameObject.SetActive(isShow);
        }
    }
    /// <summary>
    /// 控制是否最大化
    /// </summary>
    void OnBtnMax()
    {
        ShowQuanPing(true);
    }

    /// <summary>
    /// 控制还原界面
    /// </summary>
    void OnBtnRestore()
    {
        ShowQuanPing(false);
    }

    /// <summary>
    /// Records the new full-screen flag on Loading.Instance and calls Screen.SetResolution with the
    /// stored width and height and that flag. It then swaps which of Max and Restore is visible.
    /// </summary>
    void ShowQuanPing(bool isMax)
    {
        Loading.Instance.IsFullScreen = isMax;
        if (isMax)
        {
            UIBtn_Max.gameObject.SetActive(false);
            Screen.SetResolution(Loading.Instance.ResolutionWidth, Loading.Instance.ResolutionHeight, true);
            UIBtn_Restore.gameObject.SetActive(true);
            // Both buttons need a UITopTips component. The newly shown button's tip tween is
            // played in reverse, the same as on hover exit.
            UIBtn_Restore.gameObject.GetComponent<UITopTips>().OnHover(false);
        }
        else
        {
            UIBtn_Max.gameObject.SetActive(true);
            Screen.SetResolution(Loading.Instance.ResolutionWidth, Loading.Instance.ResolutionHeight, false);
            UIBtn_Restore.gameObject.SetActive(false);
            UIBtn_Max.gameObject.GetComponent<UITopTips>().OnHover(false);
        }
    }

    /// <summary>
    /// 显示是否有新的家族系统消息
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowFamilyMessage(bool isShow)
    {
        if (Obj_FamilyRedPoint != null)
        {
            Obj_FamilyRedPoint.SetActive(isShow);
        }
    }

    /// <summary>
    /// 显示加入家族的提示框
    /// </summary>
    public IEnumerator ShowJoinFamilyTishi()
    {
        // Shows the prompt for 4 seconds while SetButtonIsEnable disables the listed top buttons,
        // then hides the prompt and re-enables them. With no prompt assigned, the coroutine ends
        // at once. Start it with StartCoroutine.
        if (Obj_JoinFamilyTishi != null)
        {
            Obj_JoinFamilyTishi.SetActive(true);
            SetButtonIsEnable(false);
            yield return new WaitForSeconds(4);
            Obj_JoinFamilyTishi.SetActive(false);
            SetButtonIsEnable(true);
        }
    }

    /// <summary>
    /// 显示加入家族提示框时禁用按钮
    /// </summary>
    /// <param name="isEnable"></param>
    void SetButtonIsEnable(bool isEnable)
    {
        // Family, KeFu and Note are not touched here, so the family button stays clickable while
        // the prompt shows and OnBtnFamily can dismiss it.
        if (UIBtn_WebSite != null)
        {
            UIBtn_WebSite.isEnabled = isEnable;
        }
        if (UIBtn_GameSet != null)
        {
            UIBtn_GameSet.isEnabled = isEnable;
        }
        if (UIBtn_Pay != null)
        {
            UIBtn_Pay.isEnabled = isEnable;
        }
        if (UIBtn_DuiHuan != null)
        {
            UIBtn_DuiHuan.isEnabled = isEnable;
        }
        if (UIBtn_Max != null)
        {
            UIBtn_Max.isEnabled = isEnable;
        }
        if (UIBtn_Restore != null)
        {
            UIBtn_Restore.isEnabled = isEnable;
        }
    }

    /// <summary>
    /// 点击客服
    /// </summary>
    void OnBtnKeFu()
    {
        // The support link opens only when the button exists, the URL is non-empty and the config
        // flag still allows it at click time.
        if (UIBtn_KeFu != null && !string.IsNullOrEmpty(ConfigInfo.URL_KEFU) && ConfigInfo.IsShowKeFu)
        {
            Application.OpenURL(ConfigInfo.URL_KEFU); 
        }
    }

    /// <summary>
    /// 点击兑换
    /// </summary>
    void OnBtnDuiHuan()
    {
        //跳转到中心的兑换页面
        CommonManager.OpenMemberWebUrl(ConfigInfo.URL_DUIHUAN);
    }

    /// <summary>
    /// 点击充值
    /// </summary>
    void OnBtnPay()
    {
        //跳转到中心的充值页面
        CommonManager.OpenMemberWebUrl(ConfigInfo.URL_PAY);
    }

    /// <summary>
    ///  点击家族
    /// </summary>
    void OnBtnFamily()
    {
        // Nothing happens while the family feature is switched off in ConfigInfo.
        if (!ConfigInfo.IsShowFamily)
        {
            return;
        }

        // A visible join prompt is closed at once and the top buttons are re-enabled. This is the
        // same end state the coroutine reaches after its 4 seconds.
        if (Obj_JoinFamilyTishi != null && Obj_JoinFamilyTishi.activeInHierarchy)
        {
            StopCoroutine("ShowJoinFamilyTishi");
            Obj_JoinFamilyTishi.SetActive(false);
            SetButtonIsEnable(true);
        }

        // Clicking clears the new-message red point.
        if (Obj_FamilyRedPoint != null && Obj_FamilyRedPoint.activeInHierarchy)
        {
            Obj_FamilyRedPoint.SetActive(false);
        }
        Debug.Log("  点击了家族系统 HasStartFamily:" + FamilyServer.Instance.HasStartFamily);
        // HasStartFamily flips on each click, while the message below always sets btShow to 1.
        FamilyServer.Instance.HasStartFamily = !FamilyServer.Instance.HasStartFamily;
        SFAMILY_IPC_SHOW_FG_MAIN showFamily = new SFAMILY_IPC_SHOW_FG_MAIN();
        showFamily.btShow = 1;
        // The family button's world position is converted to Unity screen pixels, where y counts
        // up from the bottom.
        Vector3 vect = Loading.Instance.MainCamera.WorldToScreenPoint(UIBtn_Family.gameObject.transform.position);
        POINT point = new POINT();
        // 如果是正常模式
        if (!Loading.Instance.IsFullScreen)
        {
            // In windowed mode, y is flipped against ResolutionHeight so it counts from the top.
            // For example, with ResolutionHeight 768 and vect.y 700, the client y is 68. The point
            // is then mapped by WindowManager.ClientToScreen against the foreground window and
            // shifted 20 left and 20 down.
            point.x = (int)vect.x;
            point.y = Loading.Instance.ResolutionHeight - (int)vect.y;
            WindowManager.ClientToScreen(WindowManager.GetForegroundWindow(), ref point);
            point.x = point.x - 20;
            point.y = point.y + 20;
        }
        else
        {
            // In full screen the cursor position is used instead, shifted 30 left and 30 down.
            WindowManager.GetCursorPos(out point);
            point.x = point.x - 30;
            point.y = point.y + 30;
        }
        // Whichever branch ran, the final point becomes the show position carried in the message.
        showFamily.iShowPosX = point.x;
        showFamily.iShowPosY = point.y;
        Debug.Log("  iShowPosX:" + showFamily.iShowPosX + "  iShowPosY:" + showFamily.iShowPosY + "  vectX:" + vect.x + "  vectY:" + vect.y + " x:" + point.x + " y:" + point.y);
        FamilyServer.Instance.SendData<SFAMILY_IPC_SHOW_FG_MAIN>(showFamily, 4294901762u, 3u);

    }

    /// <summary>
    /// 点击了公告
    /// </summary>
    void OnBtnNote()
    {
        // IsShowNotice is checked again at click time, not only in Start.
        if (UIBtn_Note != null && ConfigInfo.IsShowNotice)
        {
            // Each click creates a new notice instance under Loading.Instance.Parent_SecondUI,
            // reset to the parent's origin and to unit scale.
            GameObject obj = Instantiate(Resources.Load("Prefab/Login/Login_Note")) as GameObject;
            obj.transform.parent = Loading.Instance.Parent_SecondUI;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    ///   官网
    /// </summary>
    void OnBtnWebSite()
    {
        // The website opens only when the button exists, the URL is non-empty and IsShowWebSite is
        // true at click time.
        if (UIBtn_WebSite != null && !string.IsNullOrEmpty(ConfigInfo.WEB_SITE_URL) && ConfigInfo.IsShowWebSite)
        {
            Application.OpenURL(ConfigInfo.WEB_SITE_URL);    
        }
    }

    /// <summary>
    /// 游戏设置按钮按下
    /// </summary>
    void OnBtnGameSet()
    {
        // Each click spawns a new settings panel under Parent_SecondUI at local origin and unit
        // scale.
        GameObject obj = Instantiate(Resources.Load("Prefab/NGUI/Hall_Set")) as GameObject;
        obj.transform.parent = Loading.Instance.Parent_SecondUI;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
    }

    
    #endregion
}
