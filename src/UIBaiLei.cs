/*
 * Checks the arena form against ConfigInfo.JianDaoConfig and sends an MSG_CGR_CREATE_DESK to the W
 * server when the create button is clicked. The request is kept in CreateInfo for the success
 * screen. ShowInfo fills the labels from config and local user data, and RefreshInfo shows the
 * daily count read from PlayerPrefs.
 */
using System;
using UnityEngine;

/// <summary>
/// 摆擂界面：显示擂台配置，填写擂台名、擂金、密码（可不填）和擂主的出拳，发送建桌请求（102/20）
/// </summary>
public class UIBaiLei : MonoBehaviour
{
    public UILabel UILbl_Money;                 //身上的游戏币
    public UILabel UILbl_Config;                //擂金范围、税率、擂台时长
    public UILabel UILbl_TodayCount;            //今日摆擂次数
    public UIInput UIInput_Name;                //擂台名
    public UIInput UIInput_Money;               //擂金
    public UIInput UIInput_Pass;                //擂台密码，不填为公开擂台
    public UIToggle[] UIToggle_Hand;            //擂主出拳：剪刀、石头、布（enHandType 1、2、3）
    public UIButton UIBtn_Create;

    /// <summary>
    /// 最近一次发出的摆擂请求，摆擂成功界面显示它
    /// </summary>
    [NonSerialized]
    public MSG_CGR_CREATE_DESK CreateInfo;

    void Awake()
    {
        // Registered in Awake, so the click handler is added once per instance rather than each
        // time the panel is shown.
        EventDelegate.Add(UIBtn_Create.onClick, OnBtnCreate);
    }

    /// <summary>
    /// 显示摆擂配置
    /// </summary>
    public void ShowInfo()
    {
        sJianDaoConfig config = ConfigInfo.JianDaoConfig;
        // Money comes from the locally held user info, not from a fresh server query.
        UILbl_Money.text = CommonBase._MyUserInfo.iMoney.ToString();
        UILbl_Config.text = "擂金" + config.nMinMoney + "-" + config.nMaxMoney + "，税率" + config.nTax + "%，擂台时长" + config.nLifeTime + "小时";
        // 钱变化时也会调用这里，已填的表单不清空
        if (string.IsNullOrEmpty(UIInput_Name.value))
        {
            UIInput_Name.value = CommonBase._MyUserInfo.szNickName;
        }
        RefreshInfo();
    }

    /// <summary>
    /// 擂台变化后刷新
    /// </summary>
    public void RefreshInfo()
    {
        // The count is read from PlayerPrefs under Key_TodayBLCount, defaulting to 0. Example: a
        // stored 2 with nMaxCount 5 shows 今日摆擂2/5.
        UILbl_TodayCount.text = "今日摆擂" + CommonManager.GetIntPlayerPrefs(ConfigInfo.Key_TodayBLCount, 0) + "/" + ConfigInfo.JianDaoConfig.nMaxCount;
    }

    void OnBtnCreate()
    {
        sJianDaoConfig config = ConfigInfo.JianDaoConfig;
        string name = UIInput_Name.value.Trim();
        int money;
        // Index of the first checked toggle plus one, so scissors, rock and paper map to 1, 2 and
        // 3. With none checked, FindIndex gives -1 and hand becomes 0, which is rejected below.
        int hand = Array.FindIndex(UIToggle_Hand, toggle => toggle.value) + 1;
        if (string.IsNullOrEmpty(name))
        {
            Loading.Instance.ShowNoteMsg("请输入擂台名称！");
            return;
        }
        // Non-numeric text, or an amount outside nMinMoney to nMaxMoney inclusive, is rejected.
        // Example: with a 100 to 1000 range, 1000 passes and 1001 fails.
        if (!int.TryParse(UIInput_Money.value.Trim(), out money) || money < config.nMinMoney || money > config.nMaxMoney)
        {
            Loading.Instance.ShowNoteMsg("擂金须在" + config.nMinMoney + "到" + config.nMaxMoney + "之间！");
            return;
        }
        if (hand <= 0)
        {
            Loading.Instance.ShowNoteMsg("请选择出拳！");
            return;
        }
        // 钱够不够由服务器判断（102/22 的结果码）
        CreateInfo = new MSG_CGR_CREATE_DESK();
        CreateInfo.nUserID = CommonBase._MyUserInfo.uiUserID;
        CreateInfo.nMoney = money;
        // nRet carries the chosen hand, 1 to 3.
        CreateInfo.nRet = hand;
        // Each byte array is sized to its fixed struct field: PASS_LEN for the password and 61 for
        // the names. An empty password makes a public arena.
        CreateInfo.szPassWord = CommonManager.StringToByteArray(UIInput_Pass.value, NetConstDefine.PASS_LEN);
        CreateInfo.szDeskName = CommonManager.StringToByteArray(name, 61);
        CreateInfo.szNickName = CommonManager.StringToByteArray(CommonBase._MyUserInfo.szNickName, 61);
        // Sent with main ID MDM_GR_USER_ACTION and assistant ID 20. CreateInfo is replaced on
        // every valid click, even if the server later rejects the request.
        NetWServer.Instance.WServerSocket.SendData(CreateInfo, NetConstDefine.MDM_GR_USER_ACTION, 20);
    }
}
