/*
 * Shop popup for buying a prop priced in the configured currency. It shows the unit price, and on
 * confirm it checks the typed quantity against the player's balance before sending a purchase
 * request over the server socket and showing a timed loading message. Close destroys the popup
 * through Loading, and Pay opens the configured payment page.
 */
using System;
using UnityEngine;



/// <summary>
/// 商店弹出界面。
/// </summary>
public class UIShop : MonoBehaviour
{
    public UIButton UIBtn_Close;//关闭界面按钮
    public UIButton UIBtn_Pay;//充值按钮
    public UIButton UIBtn_Confirm;//购买确认按钮
    public UIInput UIInput_BuyNum;//购买数量文本框
    public UILabel UILbl_Price;//价格 

    void Start()
    {

        UILbl_Price.text = "1喇叭=" + ConfigInfo.LabaPrice + CommonManager.GetMoneyTypeName(ConfigInfo.MoneyType);

        EventDelegate.Set(UIBtn_Close.onClick, OnBtnClose);
        EventDelegate.Set(UIBtn_Pay.onClick, OnBtnPay);
        EventDelegate.Set(UIBtn_Confirm.onClick, OnBtnConfirm);

    }

    void OnBtnClose()
    {
        Loading.Instance.DestroyGameObject(gameObject);
    }
    void OnBtnPay()
    {
        CommonManager.OpenMemberWebUrl(ConfigInfo.URL_PAY);
    }
    void OnBtnConfirm()
    {
        var NumStr = UIInput_BuyNum.value.Trim();
        if (String.IsNullOrEmpty(NumStr))
        {
            Loading.Instance.ShowNoteMsg("购买数量不能为空！");
            return;
        }

        var Num = 0;
        if (!int.TryParse(NumStr, out Num))
        {
            Loading.Instance.ShowNoteMsg("请输入正确的购买数量！");
            return;
        }

        // TryParse accepts signed input, so counts such as "-3" or "0" parse successfully and are
        // rejected here.
        if (Num <= 0)
        {
            Loading.Instance.ShowNoteMsg("购买的道具数量不能小于等于0！");
            return;
        }

        // MenMoney is checked against iMoney and every other money type against iTreasure. The
        // cost is Num times LabaPrice, so 5 props at price 20 need a balance of 100.
        if (ConfigInfo.MoneyType == (int)eMoneyType.MenMoney)
        {
            if (CommonBase._MyUserInfo.iMoney < Num * ConfigInfo.LabaPrice)
            {
                Loading.Instance.ShowNoteMsg("您身上的" + CommonManager.GetMoneyTypeName((int)eMoneyType.MenMoney) + "不足，请您先充值再购买！");
                return;
            }
        }
        else
        {
            if (CommonBase._MyUserInfo.iTreasure < Num * ConfigInfo.LabaPrice)
            {
                Loading.Instance.ShowNoteMsg("您身上的" + CommonManager.GetMoneyTypeName((int)eMoneyType.YuanBao) + "不足，请您先充值再购买！");
                return;
            }
        }

        TAG_PROP_BUY buyLaBa = new TAG_PROP_BUY();
        buyLaBa.dwUserID = CommonBase._MyUserInfo.uiUserID;
        buyLaBa.nPropID = 1;//暂时写死
        buyLaBa.iPropPayMoney = ConfigInfo.LabaPrice;
        buyLaBa.nPropBuyCount = Num;
        buyLaBa.iPresentGold = 0;
        buyLaBa.nIPC = -1;

        // The loading message is shown after the send and is given an empty callback for when its
        // timeout expires.
        NetZServer.Instance.ZServerSocket.SendData(buyLaBa, 140, 3);
        //超时10秒后无响应显示超时信息
        Loading.Instance.ShowLoadingMsg("正在购买", "购买超时", 10f, delegate { return; });
        
    }








}
