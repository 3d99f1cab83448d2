/*
 * Shows one user's record in labels and, from its join button, asks the server to seat the local
 * player at that user's desk. The owner sets User and then calls ShowInfo. OnBtnJoin checks the
 * desk fields of both players, then sends one sit request for the first empty slot of the target
 * desk.
 */
using UnityEngine;

public class UIGMItem : MonoBehaviour {

    //设置项
    public UILabel UILbl_UserID;
    public UILabel UILbl_NickName;
    public UILabel UILbl_GameState;
    public UILabel UILbl_DeskNo;
    public UILabel UILbl_Money;
    public UILabel UILbl_BankMoney;

    public UIButton UIBtn_Join;

    //数据
    public SUserBaseInfo User;

    void Start()
    {
        // EventDelegate.Set replaces whatever delegates the button's onClick list already held, so
        // the join handler is the only one.
        EventDelegate.Set(UIBtn_Join.onClick, OnBtnJoin);
    }

    //刷新信息
    public void ShowInfo()
    {
        // With no User the method returns before any label is written, so the labels keep their
        // previous text.
        if (User == null)
        {
            return;
        }

        UILbl_BankMoney.text = User.iBank.ToString();
        UILbl_DeskNo.text = User.iDeskNO.ToString();

        // Stays empty for any iUserState not listed below, so such states show a blank state
        // label.
        string szGameState=string.Empty;
        switch (User.iUserState)
        {
            case 0:
                {
                    szGameState = "没有状态";
                }
                break;
            case 1:
                {
                    szGameState = "在房间中";
                }
                break;
            case 2:
                {
                    szGameState = "坐下状态";
                }
                break;
            case 3:
                {
                    szGameState = "同意状态";
                }
                break;
            case 4:
                {
                    szGameState = "傍观游戏";
                }
                break;
            case 5:
                {
                    szGameState = "大厅同意";
                }
                break;
            case 6:
                {
                    szGameState = "坐下傍观";
                }
                break;
            case 20:
                {
                    szGameState = "断线状态";
                }
                break;
            case 21:
                {
                    szGameState = "游戏进行中";
                }
                break;
        }

        Debug.LogError("    userState:" + szGameState + "  iUserState:" + User.iUserState);

        UILbl_GameState.text = szGameState;
        UILbl_Money.text = User.iMoney.ToString();
        UILbl_NickName.text = User.szNickName;

        UILbl_UserID.text = User.uiUserID.ToString();
    }

    //游戏加入按钮
    void OnBtnJoin()
    {
        // A local iDeskStation other than 255 stops the request with a note before any other
        // check.
        if (CommonBase._MyUserInfo.iDeskStation != 255)
        {
            Loading.Instance.ShowNoteMsg("您在游戏中无法换桌！");
            return;
        }

        //请求坐位置
        if (User.iDeskNO == 255 || User.iDeskStation == 255)
        {
            Loading.Instance.ShowNoteMsg("玩家还没有坐在座位上！");
            return;
        }
        // The first null entry of the target desk's DeskUsers decides the seat: for entries [user,
        // null, user, null] station 1 is requested.
        for (int i = 0; i < NetWServer.Instance.DicDeskList[User.iDeskNO].DeskUsers.Length; i++)
        {
            if (NetWServer.Instance.DicDeskList[User.iDeskNO].DeskUsers[i] == null)
            {
                MSG_GR_S_UserSit UserSit = new MSG_GR_S_UserSit(0);
                // The casts keep only the low eight bits, so a desk number above 255 would wrap.
                UserSit.bDeskIndex = (byte)User.iDeskNO;
                UserSit.bDeskStation = (byte)i;
                UserSit.szPassword = new byte[NetConstDefine.PASS_LEN];
                // The loading message is shown before sending, and the return right after the send
                // means only one sit request goes out per click.
                Loading.Instance.ShowLoadingMsg("正在坐桌中", "坐下超时！");
                NetWServer.Instance.WServerSocket.SendData<MSG_GR_S_UserSit>(UserSit, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_SIT);
                return;
            }
        }

        // Reached only when every DeskUsers entry is non-null.
        Loading.Instance.ShowNoteMsg("该桌子已经满人了！");
    }
}
