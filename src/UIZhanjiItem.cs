/*
 * Fills one row of the match-record list from a MSG_GET_JianDao_Record. Awake caches the labels
 * and sprites by child name, so those children must exist before any RefreshUI call; RefreshUI
 * then writes the names, amount, time and both hand sprites.
 */
using System;
using UnityEngine;
using ShitouJianDaobu;


public class UIZhanjiItem : MonoBehaviour {


    private UILabel tLeiZhu;
    private UILabel tChallenger;
    private UILabel tLeiJin;
    private UILabel tOverT;
    private UISprite spHandLeft;
    private UISprite spHandRight;

    private MSG_GET_JianDao_Record sInfo;

    void Awake()
    {
        this.ConfigUI();
        this.ConfigEvent();
    }

    void Update()
    {

    }

    //界面配置
    void ConfigUI()
    {
        // Each child is found by name and then read with GetComponent, so a missing child makes
        // this throw.
        this.tLeiZhu = this.transform.Find("Label_LZ").GetComponent<UILabel>();
        this.tChallenger = this.transform.Find("Label_ch").GetComponent<UILabel>();
        this.tLeiJin = this.transform.Find("Label_Win").GetComponent<UILabel>();
        this.tOverT = this.transform.Find("Label_LT").GetComponent<UILabel>();
        this.spHandLeft = this.transform.Find("ShowLeft").GetComponent<UISprite>();
        this.spHandRight = this.transform.Find("ShowRight").GetComponent<UISprite>();
    }

    //逻辑绑定
    void ConfigEvent()
    {
        
    }

    public void RefreshUI(MSG_GET_JianDao_Record info)
    {
        this.sInfo = info;

        this.tLeiZhu.text = CommonManager.ByteArrayToString(info.szOwnerName);

        this.tChallenger.text = CommonManager.ByteArrayToString(info.szChallengeName);
        this.tLeiJin.text = info.nChangeMoney.ToString();
        // nTime goes through UIFunction.CToDateTime, is shifted to local time and is shown in
        // year/month/day hour:minute form.
        this.tOverT.text = UIFunction.CToDateTime(Convert.ToDouble(info.nTime)).ToLocalTime().ToString("yyyy/MM/dd HH:mm");

        //根据自己的id来确定数据
        if (CommonBase._MyUserInfo.uiUserID == info.nOwnerID)
        {       
            // When the local user is the owner, the amount is shown with its sign flipped, so an
            // nChangeMoney of 500 shows as -500.
            this.tLeiJin.text = (-info.nChangeMoney).ToString();
        }

        // The left sprite is the owner's hand and the right one is the challenger's. A value of 0
        // hides the sprite, 1 and 2 pick the JD and ST sprites, and any other value shows the BU
        // sprite.
        switch (info.nOwnerRet)
        {
	        case 0:
                this.spHandLeft.gameObject.SetActive(false);
                break;

            case 1:
                this.spHandLeft.gameObject.SetActive(true);
                this.spHandLeft.spriteName = ConstDefine.handStringJDWin;
                break;
            case 2:
                this.spHandLeft.gameObject.SetActive(true);
                this.spHandLeft.spriteName = ConstDefine.handStringSTWin;
                break;
            default:
                this.spHandLeft.gameObject.SetActive(true);
                this.spHandLeft.spriteName = ConstDefine.handStringBUWin;
                break;
        }
        switch (info.nChangeRet)
        {
	        case 0:
                 this.spHandRight.gameObject.SetActive(false);
                break;
            case 1:
                this.spHandRight.gameObject.SetActive(true);
                 this.spHandRight.spriteName= ConstDefine.handStringJDWin;
                break;
            case 2:
                this.spHandRight.gameObject.SetActive(true);
                 this.spHandRight.spriteName = ConstDefine.handStringSTWin;
                break;
            default:
                this.spHandRight.gameObject.SetActive(true);
                 this.spHandRight.spriteName = ConstDefine.handStringBUWin; 
               break;
        }
    }
}
