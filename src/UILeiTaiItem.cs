/*
 * A single row of the arena list: it shows one desk's number, name, stake, lock icon and end time,
 * and lets the user sit at the desk or, as its owner, dissolve it. Awake finds the child widgets
 * and hooks the two buttons, and RefreshUI must then supply a desk record before any click, since
 * every handler reads it. A password desk goes through the list's shared dialog, which calls back
 * into OnDialogOk. OnDialogOk then reads the text from master.dialogInput.
 */
using UnityEngine;
using ShitouJianDaobu;
using System;

public class UILeiTaiItem : MonoBehaviour {
	// 桌子编号，擂主昵称，擂金，结束时间
	UILabel tTH, tLeiZhu, tLeiJin, tOverT;
	// 锁定图标
	UISprite spLock;
	// 挑战按钮
	UIButton btnBattle, btnCancel;
	// 表示已经挑战
	UISprite battleIn;

	/// <summary>
	/// Last record passed to RefreshUI; OnClick, OnOk, SetItemState and OnDialogOk all read it.
	/// </summary>
	MSG_GR_DeskStation2 sInfo;

	[System.NonSerialized]
	public UILeiTaiList master;
	void Awake()
	{
		ConfigUI ();
		ConfigEvent ();
	}

	void Update () {
	}

	void ConfigUI()
	{
		tTH = transform.FindChild ("Label_LT").GetComponent<UILabel> ();
		tLeiZhu = transform.FindChild ("Label_LZ").GetComponent<UILabel> ();
		tLeiJin = transform.Find ("Label_LJ").GetComponent<UILabel> ();
		tOverT = transform.Find ("Label_OveT").GetComponent<UILabel> ();
		spLock = transform.Find ("Lock").GetComponent<UISprite> ();
		btnBattle = transform.Find ("Button_TZ").GetComponent<UIButton> ();
        btnCancel = transform.Find("Button_Cancel").GetComponent<UIButton>();
        battleIn = transform.Find ("Sprite").GetComponent<UISprite> ();
	}

	void ConfigEvent()
	{
		EventDelegate.Add (btnBattle.onClick, OnClick);
        EventDelegate.Add(btnCancel.onClick, OnCancel);
    }

	void OnClick()
	{
		// 判断有没有密码，如果有，则输入密码，否则发送坐桌消息
		if (sInfo.bHavePass > 0)
		{
            // 弹出密码输入框
            master.PopPasswordDialog(this);
		}
		else
		{
			// With no password, a fresh PASS_LEN byte array fills the password field, and station
			// 0 is always requested.
			MSG_GR_S_UserSit sUserSit = new MSG_GR_S_UserSit (0);
			sUserSit.bDeskIndex = sInfo.bDeskNo;
			sUserSit.bDeskStation = 0;
			sUserSit.szPassword = new byte[NetConstDefine.PASS_LEN];

			Loading.Instance.ShowLoadingMsg("正在坐桌中", "坐下超时！");
			NetWServer.Instance.WServerSocket.SendData (sUserSit, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_SIT);

		}

		// Set on both paths, so for a password desk it is recorded before the dialog is confirmed.
		DataMgr.Inistance.CurDeskNumber = sInfo.bDeskNo;
	}

    void OnOk()
    {
        MSG_GR_DEL_CRTEATE_DESK del = new MSG_GR_DEL_CRTEATE_DESK();
        del.bDeskNo = sInfo.bDeskNo;
        NetWServer.Instance.WServerSocket.SendData(del, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_OUT_DESK);
    }

    void OnCancel()
    {
        // Confirming the box calls OnOk, which sends the out-desk request for this row's desk.
        Loading.Instance.ShowBoxMsg("您确定要解散此擂台吗?", OnOk, false);
    }

	public void RefreshUI(MSG_GR_DeskStation2 info)
	{
		sInfo = info;

		// bDeskNo is zero-based, so desk 0 is shown as 1.
		tTH.text = (sInfo.bDeskNo + 1).ToString ();
		tLeiZhu.text = CommonManager.ByteArrayToString (sInfo.szDeskName);
		tLeiJin.text = sInfo.nMoney.ToString ();

		// Both overlays are hidden first, and SetItemState then turns on the one that applies.
		btnCancel.gameObject.SetActive (false);
		battleIn.gameObject.SetActive (false);
		SetItemState ();

		if (sInfo.bHavePass > 0) {
			spLock.gameObject.SetActive (true);
		} else {
			spLock.gameObject.SetActive (false);
		}

		tOverT.text = UIFunction.CToDateTime (Convert.ToDouble(sInfo.nEndTime)).ToLocalTime().ToString ("yyyy/MM/dd HH:mm");
	}

	public void SetItemState()
	{
		// If the game has begun, only the in-battle marker shows. If not, the owner sees Cancel
		// and anyone else sees Battle. A desk missing from DicDeskList hides all three.
		if (NetWServer.Instance.DicDeskList.ContainsKey(sInfo.bDeskNo))
		{
			// 判断游戏是否已经开局
			if (NetWServer.Instance.DicDeskList[sInfo.bDeskNo].IsBegin)
			{
				btnCancel.gameObject.SetActive(false);
				btnBattle.gameObject.SetActive(false);
				battleIn.gameObject.SetActive(true);
			}
			else
			{
				if(sInfo.uOwnerUserID == CommonBase._MyUserInfo.uiUserID)
				{
					btnCancel.gameObject.SetActive(true);
					btnBattle.gameObject.SetActive(false);
					battleIn.gameObject.SetActive(false);
				}
				else
				{
					btnCancel.gameObject.SetActive(false);
					btnBattle.gameObject.SetActive(true);
					battleIn.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			Debug.LogError("没有包含该桌子号 bDeskNo:" + sInfo.bDeskNo);
			btnCancel.gameObject.SetActive(false);
			btnBattle.gameObject.SetActive(false);
			battleIn.gameObject.SetActive(false);
		}
	}

	public void OnDialogOk()
	{
		string pw = master.dialogInput.value;

		// Empty input only shows a note; the dialog stays open and nothing is sent.
		if (string.IsNullOrEmpty (pw))
		{
			Loading.Instance.ShowNoteMsg("输入空字符串");
			return;
		}

		MSG_GR_S_UserSit sUserSit = new MSG_GR_S_UserSit (0);
		sUserSit.bDeskIndex = sInfo.bDeskNo;
		sUserSit.bDeskStation = 0;
		// The typed password is converted to a fixed PASS_LEN byte array.
		sUserSit.szPassword = CommonManager.StringToByteArray(pw, NetConstDefine.PASS_LEN);
		Loading.Instance.ShowLoadingMsg("正在坐桌中", "坐下超时！");
		NetWServer.Instance.WServerSocket.SendData (sUserSit, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_SIT);
        
	}
}
