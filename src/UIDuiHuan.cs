/*
 * Runs a panel that exchanges a typed amount of the user's yuanbao. Each edit is filtered so the
 * field holds only digits, falling back to the last valid text. On confirm the amount is parsed,
 * checked against the user's balance and sent to the Z server, and the panel then waits on a
 * loading message. The other buttons open a pay page or close the panel.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIDuiHuan : MonoBehaviour
{
    public UIInput UIInput_YuanBao;
    public UIButton UIBtn_Pay;
    public UIButton UIBtn_Confirm;
    public UIButton UIBtn_Close;

    // Use this for initialization
    void Start()
    {
        EventDelegate.Set(UIBtn_Pay.onClick, OnBtnPay);
        EventDelegate.Set(UIBtn_Confirm.onClick, OnBtnConfirm);
        EventDelegate.Set(UIBtn_Close.onClick, OnBtnClose);
        EventDelegate.Set(UIInput_YuanBao.onChange, OnInputYuanBaoChange);
    }


    /// <summary>
    /// 输入兑换的元宝数量
    /// </summary>
    void OnBtnConfirm()
    {
        string inputStr = UIInput_YuanBao.value.Trim();
        int uiBackNum = 0;
        // A digit string too long for int fails TryParse and gets the same error as zero or an
        // empty field.
        if (int.TryParse(inputStr, out uiBackNum) == false || uiBackNum <= 0)
        {
            Loading.Instance.ShowNoteMsg("请输入正确的元宝数量！");
            return;
        }
        if (CommonBase._MyUserInfo.iTreasure < uiBackNum)
        {
            Loading.Instance.ShowNoteMsg("您输入的元宝数量已经超过了身上的元宝数量！");
            return;
        }

        Loading.Instance.ShowLoadingMsg("正在兑换", "操作超时！");
        MSG_BuyFuiGuiDou msgInfo = new MSG_BuyFuiGuiDou();
        msgInfo.iUserID = CommonBase._MyUserInfo.uiUserID;
        msgInfo.iTreasure = uiBackNum;
        // Sends the request with the user ID and the amount through the Z server socket.
        NetZServer.Instance.ZServerSocket.SendData(msgInfo, 16777235, 1);
    }

    /// <summary>
    /// Last text that passed the digit check, put back when an edit adds anything else.
    /// </summary>
    string OldYuanBao = string.Empty;
    /// <summary>
    /// 输入的数字
    /// </summary>
    void OnInputYuanBaoChange()
    {
        if (string.IsNullOrEmpty(UIInput_YuanBao.value) == false)
        {

            if (RegexNumber(UIInput_YuanBao.value))
            {
                OldYuanBao = UIInput_YuanBao.value;
            }
            else
            {
                UIInput_YuanBao.value = OldYuanBao;
            }
        }
        else
        {

            // An emptied field is allowed and resets the saved text, so the next edit starts from
            // empty.
            OldYuanBao = string.Empty;
            UIInput_YuanBao.value = OldYuanBao;
        }
    }
    public bool RegexNumber(string str)
    {
        // Matches only one or more ASCII digits; signs, spaces and decimal points all fail.
        return Regex.IsMatch(str, "^[0-9]+$");
    }


    void OnBtnPay()
    {
        CommonManager.OpenMemberWebUrl(ConfigInfo.URL_PAY);
    }

    void OnBtnClose()
    {
        Loading.Instance.DestroyGameObject(base.gameObject);
    }
}
