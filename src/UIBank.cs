/*
 * Drives the bank panel: Start wires the button, toggle and input callbacks, fills the balance
 * labels and writes the transfer minimum as a hint. Toggles choose which of five control areas is
 * visible. Each confirm handler reads its inputs and checks them against the cached user info in
 * CommonBase._MyUserInfo. The first failed check shows a note and stops; otherwise the handler
 * shows a loading message and sends one request through NetController's ZServerSocket. Both
 * transfers also turn the password into a hex string and wait for the user to accept a
 * confirmation box before sending.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using MSG;

/// <summary>
/// The close, back-close, withdraw-all and withdraw-OK buttons are wired without a null check, so
/// they must be assigned; the other controls are only wired when present.
/// </summary>
public class UIBank : MonoBehaviour {

    #region 存放Toggle的控件

    /// <summary>
    /// 存钱适配按钮
    /// </summary>
    public UIToggle UIToggle_PutIn;
    /// <summary>
    /// 取钱适配按钮
    /// </summary>
    public UIToggle UIToggle_PutOut;
    /// <summary>
    /// 个人转账适配按钮
    /// </summary>
    public UIToggle UIToggle_ZengSong;
    /// <summary>
    /// 赠币适配按钮
    /// </summary>
    public UIToggle UIToggle_ZengBi;
    /// <summary>
    /// 赠送适配按钮 通过ID
    /// </summary>
    public UIToggle UIToggle_IDZengSong;

    #endregion

    #region 存放显示用的Label

    /// <summary>
    /// 当前身上多少钱
    /// </summary>
    public UILabel UILbl_Money;

    /// <summary>
    /// 当前银行多少钱
    /// </summary>
    public UILabel UILbl_BankMoney;

    /// <summary>
    /// 当前一共得到多少赠币
    /// </summary>
    public UILabel UILbl_TotalZB;

    /// <summary>
    /// 一共可提取的赠币数量
    /// </summary>
    public UILabel UILbl_UnLockZB;

    #endregion

    #region 存放按钮控件


    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton UIBtn_Close;

    /// <summary>
    /// 空白半透明背景按钮事件
    /// </summary>
    public UIButton UIBtn_BackClose;

    /// <summary>
    /// 取出银行中所有钱的按钮
    /// </summary>
    public UIButton UIBtn_PutOutAll;

    /// <summary>
    /// 取出银行中钱的确认按钮
    /// </summary>
    public UIButton UIBtn_PutOutOK;

    /// <summary>
    /// 存入身上所有钱的按钮
    /// </summary>
    public UIButton UIBtn_PutInAll;

    /// <summary>
    /// 存入身上钱的确认按钮
    /// </summary>
    public UIButton UIBtn_PutInOK;

    /// <summary>
    /// 赠送银行中所有钱的按钮
    /// </summary>
    public UIButton UIBtn_ZZAll;

    /// <summary>
    /// 赠送银行钱的确认按钮
    /// </summary>
    public UIButton UIBtn_ZZConfirm;

    /// <summary>
    /// 提取（赠币）的所有赠币
    /// </summary>
    public UIButton UIBtn_ZBAll;

    /// <summary>
    /// 提取（赠币）的确认按钮
    /// </summary>
    public UIButton UIBtn_ZBConfirm;

    /// <summary>
    /// 赠送银行富贵豆的所有富贵豆
    /// </summary>
    public UIButton UIBtn_ZZIDNumAll;

    /// <summary>
    /// 赠送银行富贵豆的确认
    /// </summary>
    public UIButton UIBtn_ZZIDConfirm;

    #endregion

    #region 存放输入框控件

    /// <summary>
    /// 存入钱的数量
    /// </summary>
    public UIInput UIInput_InMoney;

    /// <summary>
    /// 取出钱的数量
    /// </summary>
    public UIInput UIInput_PutOutMoney;

    /// <summary>
    /// 取出取钱的密码
    /// </summary>
    public UIInput UIInput_PutOutPass;

    /// <summary>
    /// 赠送的账号
    /// </summary>
    public UIInput UIInput_ZZAcount;

    /// <summary>
    /// 再次输入赠送的账号
    /// </summary>
    public UIInput UIInput_ZZReAcount;

    /// <summary>
    /// 赠送的钱数量
    /// </summary>
    public UIInput UIInput_ZZMoney;

    /// <summary>
    /// 赠送取钱密码
    /// </summary>
    public UIInput UIInput_ZZPass;

    /// <summary>
    /// 赠币提取数量
    /// </summary>
    public UIInput UIInput_ZBNum;

    /// <summary>
    /// 赠送富贵豆玩家ID号
    /// </summary>
    public UIInput UIInput_ZZID;

    /// <summary>
    /// 赠送富贵豆玩家ID号确认
    /// </summary>
    public UIInput UIInput_ZZIDConfirm;

    /// <summary>
    /// 赠送富贵豆数量
    /// </summary>
    public UIInput UIInput_ZZIDNum;

    /// <summary>
    /// 赠送富贵豆玩家取款密码
    /// </summary>
    public UIInput UIInput_ZZIDPass;

    #endregion

    #region 存放大区块空间

    /// <summary>
    /// 存钱控件区域
    /// </summary>
    public GameObject Obj_PutInTeam;

    /// <summary>
    /// 取钱控件区域
    /// </summary>
    public GameObject Obj_PutOutTeam;

    /// <summary>
    /// 转账控件区域
    /// </summary>
    public GameObject Obj_ZengSongTeam;

    /// <summary>
    /// 赠币控件区域
    /// </summary>
    public GameObject Obj_ZBTeam;

    /// <summary>
    /// 通过ID赠送富贵豆控件区域
    /// </summary>
    public GameObject Obj_IDZengSongTeam;

    #endregion

    /// <summary>
    /// 存入金钱时用的临时辅助值
    /// </summary>
    string OldInMoney = string.Empty;

    /// <summary>
    /// 取出金钱时用的临时辅助值
    /// </summary>
    string OldOutMoney = string.Empty;

    /// <summary>
    /// 赠送金额时用的临时辅助值
    /// </summary>
    string OldZZMoney = string.Empty;

    void Start()
    {
        // Callbacks are wired first, then the labels are filled and the transfer toggles that the
        // configuration disallows are hidden.
        InitEvent();
        ShowBankMoneyInfo();
        string tempmsg = string.Empty;
        // Shortens the minimum with integer division, so any remainder is dropped: 50000 gives
        // 50000/10000 = 5 and "5万", and 2500 gives 2500/1000 = 2 and "2千". A minimum of 1000 or
        // less adds no amount after the prefix.
        if (HallManager.MONEY_TRANS_CONFIG.iTransMin > 10000)
        {
            tempmsg = (HallManager.MONEY_TRANS_CONFIG.iTransMin / 10000) + "万";
        }
        else if (HallManager.MONEY_TRANS_CONFIG.iTransMin > 1000)
        {
            tempmsg = (HallManager.MONEY_TRANS_CONFIG.iTransMin / 1000) + "千";
        }
        UIInput_ZZMoney.label.text = "转账最低限制" + tempmsg;
    }

    #region 随时显示可以显示的内容

    /// <summary>
    /// Copies the four balances from the cached user info into the labels. OnBtnZBConfirm later
    /// parses UILbl_UnLockZB back, so that label must hold a plain integer.
    /// </summary>
    public void ShowBankMoneyInfo()
    {
        UILbl_Money.text = CommonBase._MyUserInfo.iMoney.ToString();
        UILbl_BankMoney.text = CommonBase._MyUserInfo.iBank.ToString();
        UILbl_TotalZB.text = CommonBase._MyUserInfo.iTotalGiveMoney.ToString();
        UILbl_UnLockZB.text = CommonBase._MyUserInfo.iUnlockGiveMoney.ToString();

        // iTransFlag 0 hides both transfer toggles and their areas, whatever the ConfigInfo flags
        // say.
        if (HallManager.MONEY_TRANS_CONFIG.iTransFlag == 0)//服务器不允许转账的话
        {
            UIToggle_ZengSong.gameObject.SetActive(false);
            UIToggle_IDZengSong.gameObject.SetActive(false);
            Obj_ZengSongTeam.SetActive(false);
            Obj_IDZengSongTeam.SetActive(false);
        }
        else
        {
            // With transfers allowed, each transfer toggle follows its own ConfigInfo flag. Hiding
            // a toggle also hides its area, while showing a toggle leaves its area as
            // OnToggleChange last set it.
            if (ConfigInfo.IsShowZengSong)
            {
                UIToggle_ZengSong.gameObject.SetActive(true);
            }
            else
            {

                UIToggle_ZengSong.gameObject.SetActive(false);
                Obj_ZengSongTeam.SetActive(false);
            }
            if (ConfigInfo.IsShowIDZengSong)
            {
                UIToggle_IDZengSong.gameObject.SetActive(true);
            }
            else
            {
                UIToggle_IDZengSong.gameObject.SetActive(false);
                Obj_IDZengSongTeam.SetActive(false);
            }
        }
    }

    #endregion

    #region 初始化事件

    /// <summary>
    /// 初始化事件
    /// </summary>
    void InitEvent()
    {
        #region 初始化按钮事件

        EventDelegate.Set(UIBtn_Close.onClick, OnBtnClosePress);

        EventDelegate.Set(UIBtn_BackClose.onClick, OnBtnClosePress);

        EventDelegate.Set(UIBtn_PutOutAll.onClick, OnBtnPutOutAllPress);

        EventDelegate.Set(UIBtn_PutOutOK.onClick, OnBtnPutOutPress);

        // The deposit buttons are optional and are wired only when assigned.
        if (UIBtn_PutInAll != null)
        {
            EventDelegate.Set(UIBtn_PutInAll.onClick, OnBtnPutInAllPress);
        }
        if (UIBtn_PutInOK != null)
        {
            EventDelegate.Set(UIBtn_PutInOK.onClick, OnBtnPutInPress);
        }

        #endregion

        #region 初始化Toggle事件

        // All five toggles share OnToggleChange, which reads the value of every toggle to pick the
        // area.
        if (UIToggle_PutIn != null) 
        {
            EventDelegate.Set(UIToggle_PutIn.onChange, OnToggleChange);
        }
        if (UIToggle_PutOut != null) 
        {
            EventDelegate.Set(UIToggle_PutOut.onChange, OnToggleChange);
        }
        if (UIToggle_ZengSong != null) 
        {
            EventDelegate.Set(UIToggle_ZengSong.onChange, OnToggleChange);
        }
        if (UIToggle_ZengBi != null) 
        {
            EventDelegate.Set(UIToggle_ZengBi.onChange, OnToggleChange);
        }
        if (UIToggle_IDZengSong != null) 
        {
            EventDelegate.Set(UIToggle_IDZengSong.onChange, OnToggleChange);
        }

        #endregion

        #region 新赠送和赠币相关事件

        if (UIBtn_ZZAll != null)
        {
            EventDelegate.Set(UIBtn_ZZAll.onClick, OnBtnZZAllPress);
        }
        if (UIBtn_ZZConfirm != null)
        {
            EventDelegate.Set(UIBtn_ZZConfirm.onClick, OnBtnZZConfirmPress);
        }
        if (UIBtn_ZBConfirm != null)
        {
            EventDelegate.Set(UIBtn_ZBConfirm.onClick, OnBtnZBConfirm);
        }
        if (UIBtn_ZBAll != null)
        {
            EventDelegate.Set(UIBtn_ZBAll.onClick, OnBtnZBAll);
        }

        //通过用户ID号赠送的界面按钮事件
        if (UIBtn_ZZIDNumAll != null)
        {
            EventDelegate.Set(UIBtn_ZZIDNumAll.onClick, OnBtnZZIDNumAll);
        }
        if (UIBtn_ZZIDConfirm != null)
        {
            EventDelegate.Set(UIBtn_ZZIDConfirm.onClick, OnBtnZZIDConfirm);
        }

        #endregion

        #region 正则表达式限制只能输入正整数
        // Only the deposit, withdraw and account-transfer amounts get the digit filter; the
        // gift-coin and ID-transfer amounts are checked only by TryParse when confirmed.
        if (UIInput_InMoney != null)
        {
            EventDelegate.Set(UIInput_InMoney.onChange, OnInputInMoneyChange);
        }
        if (UIInput_PutOutMoney != null)
        {
            EventDelegate.Set(UIInput_PutOutMoney.onChange, OnInputOutMoneyChange);
        }
        if (UIInput_ZZMoney != null)
        {
            EventDelegate.Set(UIInput_ZZMoney.onChange, OnInputZZMoneyChange);
        }
        #endregion
    }

    /// <summary>
    /// 切换事件
    /// </summary>
    void OnToggleChange()
    {
        // Hides all five areas, then shows the area of the first toggle that is on, checked in the
        // order deposit, withdraw, gift coin, account transfer, ID transfer; if none is on, all
        // stay hidden. The result depends only on the current toggle values, so it does not matter
        // which toggle raised the change.
        SetToggleActiveDisenable();
        if (UIToggle_PutIn.value)
        {
            Obj_PutInTeam.SetActive(true);
        }
        else if (UIToggle_PutOut.value)
        {
            Obj_PutOutTeam.SetActive(true);
        }
        else if (UIToggle_ZengBi.value)
        {
            Obj_ZBTeam.SetActive(true);
        }
        else if (UIToggle_ZengSong.value)
        {
            Obj_ZengSongTeam.SetActive(true);
        }
        else if (UIToggle_IDZengSong.value)
        {
            Obj_IDZengSongTeam.SetActive(true);
        }
    }

    /// <summary>
    /// 反激活所有Toggle的显示
    /// </summary>
    void SetToggleActiveDisenable() 
    {
        Obj_PutInTeam.SetActive(false);
        Obj_PutOutTeam.SetActive(false);
        Obj_ZBTeam.SetActive(false);
        Obj_ZengSongTeam.SetActive(false);
        Obj_IDZengSongTeam.SetActive(false);
    }

    /// <summary>
    /// 正则表达式匹配是否是数字
    /// </summary>
    /// <param name="str">需要判断的字段</param>
    /// <returns>返回true表示匹配成功，否则匹配失败</returns>
    public bool RegexNumber(string str)
    {
        // Matches only a non-empty run of ASCII digits: "0", "007" and "120" match, while "-5",
        // "1.5", " 12" and "" do not. Callers check for empty text before calling.
        return Regex.IsMatch(str, @"^[0-9]+$");
    }

    /// <summary>
    /// 当存入金钱界面InPut改变时处理
    /// </summary>
    void OnInputInMoneyChange()
    {
        // Keeps the field digits-only. Each accepted value is stored in OldInMoney, and a rejected
        // value is replaced with the last accepted text. Example: "12" followed by typing "a"
        // gives "12a", which fails and reverts to "12". Clearing the field also clears the stored
        // text, so a later bad key cannot bring back an old number.
        if (!string.IsNullOrEmpty(UIInput_InMoney.value))
        {
            if (RegexNumber(UIInput_InMoney.value))
            {
                OldInMoney = UIInput_InMoney.value;
            }
            else
            {
                UIInput_InMoney.value = OldInMoney;
            }
        }
        else
        {
            OldInMoney = string.Empty;
            UIInput_InMoney.value = OldInMoney;
        }
    }

    /// <summary>
    /// 当取出金钱界面InPut改变时处理
    /// </summary>
    void OnInputOutMoneyChange()
    {
        // Same filter as the deposit field, with OldOutMoney holding the last accepted withdraw
        // amount.
        if (!string.IsNullOrEmpty(UIInput_PutOutMoney.value))
        {
            if (RegexNumber(UIInput_PutOutMoney.value))
            {
                OldOutMoney = UIInput_PutOutMoney.value;
            }
            else
            {
                UIInput_PutOutMoney.value = OldOutMoney;
            }
        }
        else
        {
            OldOutMoney = string.Empty;
            UIInput_PutOutMoney.value = OldOutMoney;
        }
    }

    /// <summary>
    /// 当赠送金额界面InPut改变时处理
    /// </summary>
    void OnInputZZMoneyChange()
    {
        // Same filter again, with OldZZMoney holding the last accepted account-transfer amount.
        if (!string.IsNullOrEmpty(UIInput_ZZMoney.value))
        {
            if (RegexNumber(UIInput_ZZMoney.value))
            {
                OldZZMoney = UIInput_ZZMoney.value;
            }
            else
            {
                UIInput_ZZMoney.value = OldZZMoney;
            }
        }
        else
        {
            OldZZMoney = string.Empty;
            UIInput_ZZMoney.value = OldZZMoney;
        }
    }

    /// <summary>
    /// 取钱界面取出所有钱的按钮事件
    /// </summary>
    void OnBtnPutOutAllPress()
    {
        // Fills the withdraw amount with the cached bank balance; nothing is sent until OK is
        // pressed.
        UIInput_PutOutMoney.value = CommonBase._MyUserInfo.iBank.ToString();
    }

    /// <summary>
    /// 取出银行钱的按钮事件
    /// </summary>
    void OnBtnPutOutPress()
    {
        // Empty text, signs, decimals and values above uint.MaxValue all fail TryParse. A uint
        // cannot be negative, so the <= 0 test only rejects 0.
        string tempmoney = UIInput_PutOutMoney.value.Trim();
        uint getmoney = 0;

        if (!uint.TryParse(tempmoney, out getmoney) || getmoney <= 0)
        {
            Loading.Instance.ShowNoteMsg("请输入正确的取出数量！");
            return;
        }
        else
        {
            // The limit is the cached bank balance cast to uint. Example: with 500 in the bank,
            // 600 is refused here and 500 goes on to PutOutMoney.
            if (getmoney > (uint)CommonBase._MyUserInfo.iBank)
            {
                Loading.Instance.ShowNoteMsg("输入的取出数量不能大于银行中的" + CommonManager.GetMoneyName() + "！");
                return;
            }
            else
            {
                PutOutMoney(getmoney);
            }
        }
    }

    /// <summary>
    /// 取钱
    /// </summary>
    /// <param name="money">取钱数量</param>
    void PutOutMoney(uint money)
    {
        // The password is not trimmed, so surrounding spaces become part of it. An empty password
        // stops here, before any loading message appears.
        string password = UIInput_PutOutPass.value;

        if (string.IsNullOrEmpty(password))
        {
            Loading.Instance.ShowNoteMsg("请输入安全口令！");
            return;
        }

        string tempEncryInfo = string.Empty;

        // Hex-encodes at most the first 16 bytes of the EncryptPwd result as two lowercase digits
        // each, so a 16-byte result gives a 32-character string. Both transfer handlers repeat
        // this encoding.
        byte[] tempResult = CommonManager.EncryptPwd(password);
        for (int i = 0; i < 16 && i < tempResult.Length; i++)
        {
            tempEncryInfo += tempResult[i].ToString("x2");
        }

        // The second text is the timeout message for the loading display.
        Loading.Instance.ShowLoadingMsg("正在取出！", "操作超时！");

        MSG_GR_S_CheckMoneyWithPwd_t tempData = new MSG_GR_S_CheckMoneyWithPwd_t(0);
        tempData.uCount = money;
        tempData.UserID = CommonBase._MyUserInfo.uiUserID;
        // The hex text, not the raw bytes, goes through StringToByteArray with length 50.
        tempData.szMD5Pass = CommonManager.StringToByteArray(tempEncryInfo, 50);

        // Every request in this class uses the same first two arguments; only the command value
        // changes. This class has no reply handler, and the labels change only through the public
        // ShowBankMoneyInfo.
        NetController.Instance.ZServerManager.ZServerSocket.SendData(tempData, (1 << 24) + 2, ZServerPHPType.CMD_GR_BANK_MONEY_OUT_WITHPASS);

    }


    /// <summary>
    /// 存钱界面存入所有钱的按钮事件
    /// </summary>
    void OnBtnPutInAllPress()
    {
        // Fills the deposit amount with the cached money on hand.
        UIInput_InMoney.value = CommonBase._MyUserInfo.iMoney.ToString();
    }

    /// <summary>
    /// 存入银行钱的按钮事件
    /// </summary>
    void OnBtnPutInPress()
    {
        // Same parse and limit checks as withdrawing, but against the money on hand (iMoney).
        // Deposits ask for no password and go straight to PutInMoney.
        Debug.Log("存钱");
        string tempmoney = UIInput_InMoney.value.Trim();
        uint savemoney = 0;

        if (!uint.TryParse(tempmoney, out savemoney) || savemoney <= 0)
        {
            Loading.Instance.ShowNoteMsg("请输入正确的存入数量！");
            return;
        }
        else
        {
            if (savemoney > (uint)CommonBase._MyUserInfo.iMoney)
            {
                Loading.Instance.ShowNoteMsg("输入的存入数量不能大于身上的" + CommonManager.GetMoneyName() + "！");
                return;
            }
            else
            {
                PutInMoney(savemoney);
            }
        }
    }

    /// <summary>
    /// 赠送界面玩家转账时的所有钱的按钮事件
    /// </summary>
    void OnBtnZZAllPress()
    {
        // Fills the transfer amount with the whole cached bank balance, because transfers are paid
        // from the bank.
        UIInput_ZZMoney.value = CommonBase._MyUserInfo.iBank.ToString();
    }

    /// <summary>
    /// 赠送界面玩家转账时的按钮事件
    /// </summary>
    void OnBtnZZConfirmPress()
    {
        // Account fields are trimmed and the password is not. The checks run in this order, and
        // the first failure shows its note and returns: empty account, own login ID, empty
        // re-entry, mismatch, bad amount, amount above the bank balance, empty password.
        string account = UIInput_ZZAcount.value.Trim();
        string reaccount = UIInput_ZZReAcount.value.Trim();
        string money = UIInput_ZZMoney.value.Trim();
        string passs = UIInput_ZZPass.value;
        if (string.IsNullOrEmpty(account))
        {
            Loading.Instance.ShowNoteMsg("转入账号不能为空！");
            return;
        }

        // Exact, case-sensitive comparison with the cached login ID.
        if (account.Equals(CommonBase._MyUserInfo.szLoginID))
        {
            Loading.Instance.ShowNoteMsg("赠送的账号不能是自己账号！");
            return;
        }

        if (string.IsNullOrEmpty(reaccount))
        {
            Loading.Instance.ShowNoteMsg("再次输入转入账号不能为空！");
            return;
        }

        if (!account.Equals(reaccount))
        {
            Loading.Instance.ShowNoteMsg("两次输入的转入账号不相同！");
            return;
        }

        uint savemoney = 0;

        if (!uint.TryParse(money, out savemoney) || savemoney <= 0)
        {
            Loading.Instance.ShowNoteMsg("请输入正确的赠送数量！");
            return;
        }

        if (savemoney > (uint)CommonBase._MyUserInfo.iBank)
        {
            Loading.Instance.ShowNoteMsg("输入的赠送数量不能大于银行中的" + CommonManager.GetMoneyName() + "！");
            return;
        }


        if (string.IsNullOrEmpty(passs))
        {
            Loading.Instance.ShowNoteMsg("请输入安全口令！");
            return;
        }
        // The password is hashed before the confirmation box opens, so the callback captures the
        // finished hex text.
        string getResult = string.Empty;
        byte[] tempResult = CommonManager.EncryptPwd(passs);
        for (int i = 0; i < 16 && i < tempResult.Length; i++)
        {
            getResult += tempResult[i].ToString("x2");
        }
        // Nothing is sent unless the user accepts the box. The callback captures account, money
        // and getResult as they are now, so later edits to the inputs do not change the request.
        Loading.Instance.ShowBoxMsg(string.Format("您确定要转给{0}这个账号的玩家{1}{2}吗？", account, money, CommonManager.GetMoneyName()), () =>
        {
            Loading.Instance.ShowLoadingMsg("正在转账！", "操作超时！");

            MSG_TRANS_MONEY m = new MSG_TRANS_MONEY();
            // The account name is passed with length 61, and the password hex with 50 next to a
            // new 50-byte certification array.
            m.szDestName = CommonManager.StringToByteArray(account, 61);
            // Parses again the same trimmed text that TryParse already accepted, so it gives the
            // value checked above.
            m.uMoney = uint.Parse(money);
            m.szMD5Pass = CommonManager.StringToByteArray(getResult, 50);
            m.szCertifyCode = new byte[50];
            NetController.Instance.ZServerManager.ZServerSocket.SendData(m, (1 << 24) + 2, ZServerPHPType.CMD_GR_BANK_MONEY_TRANS);
        }, false);

    }

    /// <summary>
    /// 赠币按钮事件
    /// </summary>
    void OnBtnZBAll()
    {
        // Copies the text of the unlocked-coin label rather than reading the user info, so it
        // reflects the last ShowBankMoneyInfo call.
        UIInput_ZBNum.value = UILbl_UnLockZB.text;
    }

    /// <summary>
    /// 确认赠币的按钮事件
    /// </summary>
    void OnBtnZBConfirm()
    {
        string tempInMoney = UIInput_ZBNum.value.Trim();
        int getmoney = 0;
        // The amount must parse as a positive int. The limit is parsed back from UILbl_UnLockZB.
        // Example: with a label of 300, input 200 sends 200 and input 400 is refused. No password
        // is asked.
        if (!int.TryParse(tempInMoney, out getmoney) || getmoney <= 0)
        {
            Loading.Instance.ShowNoteMsg("请输入正确的取出数量！");
            return;
        }
        else
        {
            if (getmoney > int.Parse(UILbl_UnLockZB.text))
            {
                Loading.Instance.ShowNoteMsg("输入的取出数量不能大于可提取的赠币！");
                return;
            }
            else
            {
                Loading.Instance.ShowLoadingMsg("正在提取！", "操作超时！");
                MSG_C_UNLOCK_GIVE_MONEY tempMsg = new MSG_C_UNLOCK_GIVE_MONEY();
                tempMsg.iUserID = CommonBase._MyUserInfo.uiUserID;
                tempMsg.iUnlockMoneyCnt = getmoney;
                NetController.Instance.ZServerManager.ZServerSocket.SendData(tempMsg, (1 << 24) + 2, ZServerPHPType.CMD_GR_UNLOCK_GIVE_MONEY);
            }
        }

    }

    /// <summary>
    /// 存钱操作
    /// </summary>
    /// <param name="money">存钱金额</param>
    void PutInMoney(uint money)
    {
        // A deposit sends only the amount and the user ID.
        Loading.Instance.ShowLoadingMsg("正在存入！", "操作超时！");

        MSG_GR_S_CheckMoney tempMsg = new MSG_GR_S_CheckMoney();
        tempMsg.uCount = money;
        tempMsg.UserID = CommonBase._MyUserInfo.uiUserID;
        NetController.Instance.ZServerManager.ZServerSocket.SendData(tempMsg, (1 << 24) + 2, ZServerPHPType.CMD_GR_BANK_MONEY_IN);
    }


    /// <summary>
    /// 赠送界面赠送富贵豆时的所有富贵豆的按钮事件
    /// </summary>
    void OnBtnZZIDNumAll()
    {
        // Fills the ID-transfer amount with the whole cached bank balance.
        UIInput_ZZIDNum.value = CommonBase._MyUserInfo.iBank.ToString();
    }

    /// <summary>
    /// 赠送界面赠送富贵豆时的按钮事件
    /// </summary>
    void OnBtnZZIDConfirm()
    {
        // Same order of checks as the account transfer, but the target is a numeric user ID, and a
        // minimum-amount check runs after hashing.
        string account = UIInput_ZZID.value.Trim();
        string reaccount = UIInput_ZZIDConfirm.value.Trim();
        string money = UIInput_ZZIDNum.value.Trim();
        string passs = UIInput_ZZIDPass.value;
        if (string.IsNullOrEmpty(account))
        {
            Loading.Instance.ShowNoteMsg("好友ID不能为空！");
            return;
        }

        uint m_accountID = 0;

        // The ID must parse as a uint above 0. The parsed value is compared with the user's own ID
        // and is the value sent.
        if (!uint.TryParse(account, out m_accountID) || m_accountID <= 0)
        {
            Loading.Instance.ShowNoteMsg("请输入正确的好友ID号（不能小于等于0且须为整数）！");
            return;
        }

        if (m_accountID == CommonBase._MyUserInfo.uiUserID)
        {
            Loading.Instance.ShowNoteMsg("赠送的ID号不能是自己的ID号！");
            return;
        }

        if (string.IsNullOrEmpty(reaccount))
        {
            Loading.Instance.ShowNoteMsg("确认ID不能为空！");
            return;
        }

        // Compared as trimmed text, not as numbers, so "07" and "7" count as different even though
        // both parse to 7.
        if (!account.Equals(reaccount))
        {
            Loading.Instance.ShowNoteMsg("两次输入的转入ID号不相同！");
            return;
        }

        uint savemoney = 0;

        if (!uint.TryParse(money, out savemoney) || savemoney <= 0)
        {
            Loading.Instance.ShowNoteMsg("请输入正确的赠送数量！");
            return;
        }

        if (savemoney > (uint)CommonBase._MyUserInfo.iBank)
        {
            Loading.Instance.ShowNoteMsg("输入的赠送数量不能大于银行中的富贵豆！");
            return;
        }

        if (string.IsNullOrEmpty(passs))
        {
            Loading.Instance.ShowNoteMsg("请输入密码！");
            return;
        }

        string getResult = string.Empty;
        byte[] tempResult = CommonManager.EncryptPwd(passs);
        for (int i = 0; i < 16 && i < tempResult.Length; i++)
        {
            getResult += tempResult[i].ToString("x2");
        }

        // The minimum comes from HallManager's transfer config, and the note uses the same short
        // form as Start. Example: a minimum of 50000 with an amount of 30000 gives "赠送的数量不能少于5万".
        if (savemoney < HallManager.MONEY_TRANS_CONFIG.iTransMin)
        {
            string tempmsg = string.Empty;
            if (HallManager.MONEY_TRANS_CONFIG.iTransMin > 10000)
            {
                tempmsg = (HallManager.MONEY_TRANS_CONFIG.iTransMin / 10000) + "万";
            }
            else if (HallManager.MONEY_TRANS_CONFIG.iTransMin > 1000)
            {
                tempmsg = (HallManager.MONEY_TRANS_CONFIG.iTransMin / 1000) + "千";
            }
            Loading.Instance.ShowNoteMsg("赠送的数量不能少于" + tempmsg);
            return;
        }

        // The box shows the amount as typed, while the callback sends the parsed m_accountID and
        // savemoney captured here.
        Loading.Instance.ShowBoxMsg(string.Format("您确定要赠送给{0}这个玩家{1}{2}吗？", account, money, CommonManager.GetMoneyName()), () =>
        {
            Loading.Instance.ShowLoadingMsg("正在赠送！", "操作超时！");

            MSG_TRANS_MONEY_BYUSERID m = new MSG_TRANS_MONEY_BYUSERID();
            m.uDestUserID = m_accountID;
            m.uMoney = savemoney;
            m.szMD5Pass = CommonManager.StringToByteArray(getResult, 50);
            m.szCertifyCode = new byte[50];
            NetController.Instance.ZServerManager.ZServerSocket.SendData(m, (1 << 24) + 2, ZServerPHPType.CMD_GR_BANK_MONEY_TRANS_BYUSERID);
        }, false);
    }



    /// <summary>
    /// 关闭界面
    /// </summary>
    public void OnBtnClosePress()
    {
        // Both close buttons come here; the panel's GameObject is removed through Loading.
        Loading.Instance.DestroyGameObject(this.gameObject);
    }

    #endregion
}
