/*
 * VIP panel driven by HallManager.RefrashVIPInfo. Start wires the buttons, then draws the header
 * (level text, progress slider and hint) and the body (one active level label plus the gold or
 * diamond gift group). Opening the gold gift requires a VIP level above zero, while the diamond
 * gift goes through a confirmation box and a treasure check. Both gifts send a hall request over
 * the server socket and disable their button locally. Pay opens the payment page, and both close
 * and the background destroy the panel.
 */
using UnityEngine;

/// <summary>
/// VIP介绍界面。
/// </summary>
public class UIVIP : MonoBehaviour
{
    public UILabel UILbl_Level;
    public UILabel UILbl_NextLevelTishi;

    public UISlider UISlider_NextVIP;//升级进度条
    public UIButton UIBtn_Pay;//充值
    public UIButton UIBtn_Close;//关闭
    public UIButton UIBtn_BackCollider;//背景按钮
    public UIButton UIBtn_GoldOpen;//开启金币礼包
    public UIButton UIBtn_DiamonOpen;

    public GameObject Obj_GoldTeam;//金币礼包界面
    public GameObject Obj_DiamondTeam;//钻石礼包界面    


    //0~9
    public UILabel[] VIPLabels;


    void Start()
    {
        EventDelegate.Set(UIBtn_Pay.onClick, OnBtnPayPress);
        EventDelegate.Set(UIBtn_Close.onClick, OnBtnClosePress);
        EventDelegate.Set(UIBtn_BackCollider.onClick, OnBtnClosePress);

        //黄金礼包和钻石礼包的领取操作
        EventDelegate.Set(UIBtn_GoldOpen.onClick, OnBtnOpenGoldGiftPress);
        EventDelegate.Set(UIBtn_DiamonOpen.onClick, OnBtnOpenDiamondGiftPress);

        ShowTopInfo();

        ShowLevelInfo();


    }


    /// <summary>
    /// 显示购买会员等级信息
    /// </summary>
    public void ShowLevelInfo()
    {
        //设置会员等级
        int level = 1;
        // Level 0 still activates the first label, because labels are indexed level minus one; for
        // example, iVipLevel 3 activates VIPLabels[2].
        if (HallManager.RefrashVIPInfo.iVipLevel > 0)
        {
            level = HallManager.RefrashVIPInfo.iVipLevel;
        }

        //关闭所有等级显示
        for (int i = 0; i < VIPLabels.Length; i++)
        {
            // Every label is deactivated first, so only the one enabled on the next line stays
            // active.
            VIPLabels[i].gameObject.SetActive(false);
        }
        //开启当前购买等级信息显示
        VIPLabels[level - 1].gameObject.SetActive(true);

        //判断是否有金币礼包
        if (HallManager.RefrashVIPInfo.ucGoldSpreeStatus == 0)
        {
            // A gold-spree status of zero shows the gold group. Any other value switches to the
            // diamond group, whose button is enabled only while the diamond status is zero.
            Obj_GoldTeam.SetActive(true);
            Obj_DiamondTeam.SetActive(false);

        }
        else
        {
            Obj_GoldTeam.SetActive(false);
            Obj_DiamondTeam.SetActive(true);

            //判断钻石礼包是否领取过
            if (HallManager.RefrashVIPInfo.ucDiamonSpreeStatus == 0)
            {
                UIBtn_DiamonOpen.isEnabled = true;
            }
            else
            {
                UIBtn_DiamonOpen.isEnabled = false;
            }
        }

    }


    /// <summary>
    /// 显示头部VIP等级信息
    /// </summary>
    public void ShowTopInfo()
    {
        // Level zero shows fixed text instead of a vip-prefixed number.
        if (HallManager.RefrashVIPInfo.iVipLevel == 0)
        {
            UILbl_Level.text = "w";
        }
        else
        {
            UILbl_Level.text = "vip" + HallManager.RefrashVIPInfo.iVipLevel.ToString();
        }



        //判断是否满级
        if (HallManager.RefrashVIPInfo.iVipLevel >= 10)
        {
            UILbl_NextLevelTishi.text = "恭喜您，已经满级了！";
            UISlider_NextVIP.value = 1;
        }
        else
        {
            Debug.Log(" iNextLevelTreasure:" + HallManager.RefrashVIPInfo.iNextLevelTreasure + "  iRechangeNum:" + HallManager.RefrashVIPInfo.iRechangeNum);
            // Progress is the recharge count divided by the next-level threshold as a float. For
            // example, 30 of 100 gives 0.3, and the hint asks for the remaining 70.
            UISlider_NextVIP.value = (float)HallManager.RefrashVIPInfo.iRechangeNum / HallManager.RefrashVIPInfo.iNextLevelTreasure;
            UILbl_NextLevelTishi.text = "再充值" + (HallManager.RefrashVIPInfo.iNextLevelTreasure - HallManager.RefrashVIPInfo.iRechangeNum) + "元宝，您将享受VIP" + HallManager.RefrashVIPInfo.iNexVipLevel + "特权！";
        }
    }


    void OnBtnPayPress()
    {
        CommonManager.OpenMemberWebUrl(ConfigInfo.URL_PAY);
    }

    void OnBtnClosePress()
    {
        Loading.Instance.DestroyGameObject(gameObject);
    }

    /// <summary>
    /// 打开黄金礼包
    /// </summary>
    void OnBtnOpenGoldGiftPress()
    {
        if (HallManager.RefrashVIPInfo.iVipLevel > 0)
        {
            MSG_C_OPEN_VIP_GOLDSPREE_REQ request = new MSG_C_OPEN_VIP_GOLDSPREE_REQ();
            request.iUserID = CommonBase._MyUserInfo.uiUserID;

            NetController.Instance.ZServerManager.ZServerSocket.SendData<MSG_C_OPEN_VIP_GOLDSPREE_REQ>(request, (int)MessageIdentity.EClientMainID.ID_HALL, (int)MessageIdentity.EClientHallSubID.ID_C_REQ_OPEN_VIP_GOLDSPREE);

            // The button is disabled right after sending so further clicks send no duplicate
            // request; nothing in this class enables it again.
            UIBtn_GoldOpen.isEnabled = false;
        }
        else
        {
            Loading.Instance.ShowBoxMsg("你现在还不是VIP会员，还没有资格领取黄金礼包，请您充值成为VIP后再领取！", delegate
            {
                return;
            }, true);
        }
    }
    /// <summary>
    /// 打开钻石礼包
    /// </summary>
    void OnBtnOpenDiamondGiftPress()
    {
        // This only shows the offer. The request itself is sent from OnBtnOpenDiamondConfirmPress,
        // which is passed as the box's callback.
        Loading.Instance.ShowBoxMsg("恭喜您拥有开启钻石礼包的尊贵特权，您将享有花费" + HallManager.RefrashVIPInfo.iDiamondTrearsure + "元宝即可获得" + HallManager.RefrashVIPInfo.iDiamondRewardMomey + CommonManager.GetMoneyName() + "的优惠待遇，每天限购一次哦，亲！还不赶快行动！", OnBtnOpenDiamondConfirmPress, false);
    }

    void OnBtnOpenDiamondConfirmPress()
    {
        // The player's treasure is checked against the diamond price before sending; when it is
        // short, a note is shown instead.
        if (CommonBase._MyUserInfo.iTreasure >= HallManager.RefrashVIPInfo.iDiamondTrearsure)
        {
            MSG_C_OPEN_VIP_DIAMONDSPREE_REQ request = new MSG_C_OPEN_VIP_DIAMONDSPREE_REQ();
            request.iUserID = CommonBase._MyUserInfo.uiUserID;
            NetController.Instance.ZServerManager.ZServerSocket.SendData<MSG_C_OPEN_VIP_DIAMONDSPREE_REQ>(request, (int)MessageIdentity.EClientMainID.ID_HALL, (int)MessageIdentity.EClientHallSubID.ID_C_REQ_OPEN_VIP_DIAMONDSPREE);

            UIBtn_DiamonOpen.isEnabled = false;

        }
        else
        {
            Loading.Instance.ShowNoteMsg("元宝不足，请您充值后再领取！");
        }

    }



}
