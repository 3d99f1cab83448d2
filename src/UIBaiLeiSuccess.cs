/*
 * Shows the last create-arena request held by UIRoom_ShiTou.Instance.BaiLeiManager.CreateInfo,
 * then hides itself and reactivates the arena form when closed.
 */
using UnityEngine;
using ShitouJianDaobu;

/// <summary>
/// 摆擂成功界面：显示刚摆下的擂台（摆擂界面最近一次的请求）
/// </summary>
public class UIBaiLeiSuccess : MonoBehaviour
{
    public UILabel UILbl_Name;                  //擂台名
    public UILabel UILbl_Money;                 //擂金
    public UILabel UILbl_Pass;                  //密码
    public UISprite UISprite_Hand;              //擂主出拳
    public UIButton UIBtn_Close;                //继续摆擂

    void Awake()
    {
        EventDelegate.Add(UIBtn_Close.onClick, OnBtnClose);
    }

    /// <summary>
    /// 显示摆擂成功的信息
    /// </summary>
    public void ShowInfo()
    {
        // CreateInfo is set only when UIBaiLei sends a request, so this should run only after a
        // send.
        MSG_CGR_CREATE_DESK info = UIRoom_ShiTou.Instance.BaiLeiManager.CreateInfo;
        string pass = CommonManager.ByteArrayToString(info.szPassWord);
        UILbl_Name.text = CommonManager.ByteArrayToString(info.szDeskName);
        UILbl_Money.text = info.nMoney.ToString();
        // An empty password shows 无, which means a public arena.
        UILbl_Pass.text = string.IsNullOrEmpty(pass) ? "无" : pass;
        // 1 shows scissors, 2 shows rock, and any other value shows paper.
        UISprite_Hand.spriteName = info.nRet == 1 ? ConstDefine.handStringJDWin : info.nRet == 2 ? ConstDefine.handStringSTWin : ConstDefine.handStringBUWin;
    }

    void OnBtnClose()
    {
        gameObject.SetActive(false);
        UIRoom_ShiTou.Instance.BaiLeiManager.gameObject.SetActive(true);
    }
}
