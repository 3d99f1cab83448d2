/*
 * Shows and handles one seat of a lobby table. ShowInfo sets the seat's table image and a running
 * seat number, and Action_UserSit and Action_UserLeave show or hide a player sprite chosen by seat
 * count, sex and station. Hovering shows a join hint on empty seats, and clicking an empty seat
 * sends a sit request to the server. In virtual mode every seat is looked up on server desk 0 at a
 * combined station built from the table index.
 */
using UnityEngine;

/// <summary>
/// 桌子每个座位的逻辑
/// </summary>
public class UIDeskSeat : MonoBehaviour
{
    public UISprite UISprite_Player;
    public UITexture UITexture_Desk;
    public UITexture UITexture_Me;
    public UITexture UITexture_OverLight;

    /// <summary>
    /// 可加入出现的提示
    /// </summary>
    public GameObject Obj_JoinTishi;
    public UILabel UILbl_DeskNum;

    /// <summary>
    /// 角色图片
    /// </summary>
    public enum USERSIT_DIRECTION
    {
        FRONT = 0, //前排
        SIDE,  //侧边
        BACK,  //背面
    }
    /// <summary>
    /// 用户坐下处于的方向
    /// </summary>
    public USERSIT_DIRECTION SitDirection;
    [System.NonSerialized]
    public UIDeskItem DeskItem;
    [System.NonSerialized]
    public byte DeskStation;
    void Start()
    {
    }

    /// <summary>
    /// 显示牌桌基本配置信息
    /// </summary>
    public void ShowInfo()
    {
        if (UITexture_Desk != null)
        {
            // The desk is checked with ContainsKey before it is read, and the image paths use the
            // room name ID directly.
            if (NetWServer.Instance.DicDeskList.ContainsKey(DeskItem.DeskIndex) && NetWServer.Instance.DicDeskList[DeskItem.DeskIndex].IsBegin == false)
            {
                Object tempObj = Resources.Load("Image/Table/Table_" + NetWServer.Instance.CurrentRoomInfo.uNameID + "_E");
                if (tempObj != null)
                {
                    UITexture_Desk.mainTexture = tempObj as Texture;
                }
                else
                {
                    UITexture_Desk.mainTexture = Resources.Load("Image/Table/Table_" + NetWServer.Instance.CurrentRoomInfo.uNameID) as Texture;
                }
            }
            else
            {
                UITexture_Desk.mainTexture = Resources.Load("Image/Table/Table_" + NetWServer.Instance.CurrentRoomInfo.uNameID) as Texture;
            }
            UITexture_Desk.MakePixelPerfect();
        }


        if (UILbl_DeskNum != null)
        {
            // Seats are numbered across the room, e.g. table 2, station 3 with 6 seats per table
            // gives 2 × 6 + 4 = 16.
            UILbl_DeskNum.text = (DeskItem.DeskIndex * DeskItem.UIDeskManager.GetDeskPeopleCount() + (DeskStation + 1)).ToString() + "h";
        }
    }

    /// <summary>
    /// 在桌子边上滑动查看是进入游戏图
    /// </summary>
    /// <param name="isHover"></param>
    public void OnHover(bool isHover)
    {
        if (UITexture_OverLight != null)
        {
            if (isHover)
            {
                // The overlay is switched only for 6-seat tables.
                if (DeskItem.UIDeskManager.GetDeskPeopleCount() == 6)
                {
                    UITexture_OverLight.gameObject.SetActive(true);
                }
            }
            else
            {
                if (DeskItem.UIDeskManager.GetDeskPeopleCount() == 6)
                {
                    UITexture_OverLight.gameObject.SetActive(false);
                }
            }
        }

        int deskNO = 0;
        int deskStation = 0;
        if (UIDesk.IsBJLVirtualDeskType)
        {
            deskNO = 0;
            // Same mapping as UIDesk uses: every virtual table lives on desk 0 at table ×
            // seats-per-table + seat.
            deskStation = DeskItem.DeskIndex * NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount + DeskStation;
        }
        else
        {
            deskNO = DeskItem.DeskIndex;
            deskStation = DeskStation;
        }
        // The join hint follows the hover state only when the seat is empty.
        if (NetWServer.Instance.DicDeskList[deskNO].DeskUsers[deskStation] == null
             && Obj_JoinTishi != null)
        {
            this.Obj_JoinTishi.SetActive(isHover);
        }
    }

    void OnClick()
    {
        Debug.Log("  玩家坐下");
        
        // Any own station other than 255 blocks changing tables.
        if (CommonBase._MyUserInfo.iDeskStation != 255)
        {
            Loading.Instance.ShowNoteMsg("您在游戏中无法换桌！");
            return;
        }

        int deskNO = 0;
        int deskStation = 0;
        if (UIDesk.IsBJLVirtualDeskType)
        {
            deskNO = 0;
            deskStation = DeskItem.DeskIndex * NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount + DeskStation;
        }
        else
        {
            deskNO = DeskItem.DeskIndex;
            deskStation = DeskStation;
        }


        Debug.Log("  用户坐下 DeskStation:" + deskStation + "  deskNO:" + deskNO);
        // Only an empty seat sends a request; desk and station are cast to byte and the password
        // is a zero-filled array of PASS_LEN bytes. The loading message stays up until the reply
        // or its timeout.
        if (NetWServer.Instance.DicDeskList[deskNO].DeskUsers[deskStation] == null)
        {
            MSG_GR_S_UserSit msg = new MSG_GR_S_UserSit(0);
            msg.bDeskIndex = (byte)deskNO;
            msg.bDeskStation = (byte)deskStation;
            msg.szPassword = new byte[NetConstDefine.PASS_LEN];
            Loading.Instance.ShowLoadingMsg("正在坐桌中", "坐下超时！");
            NetWServer.Instance.WServerSocket.SendData(msg, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_SIT);
        }
        else
        {
            Loading.Instance.ShowNoteMsg("该位置已经有人了！");
        }
    }
    /// <summary>
    /// 用户坐下
    /// </summary>
    /// <param name="userInfo"></param>
    public void Action_UserSit(SUserBaseInfo userInfo)
    {
        UISprite_Player.gameObject.SetActive(true);
        if (Obj_JoinTishi != null)
        {
            Obj_JoinTishi.SetActive(false);
        }


        string sex;
        if (userInfo.bBoy)
        {
            sex = "Boy";
        }
        else
        {
            sex = "Girl";
        }

        // Seat counts of 2 to 5 map stations onto poses of the 6-seat sprite set, e.g. a 4-seat
        // table at station 2 uses index 3, giving "Table6_Boy_3"; all other counts use one generic
        // sprite per sex.
        int uiDeskPeople = DeskItem.UIDeskManager.GetDeskPeopleCount();
        if (uiDeskPeople == 6)
        {
            UISprite_Player.spriteName = "Table6_" + sex + "_" + DeskStation;
        }
        else if (uiDeskPeople == 2)
        {
            int[] sitDirecions = new int[] { 1, 4 };
            UISprite_Player.spriteName = "Table6_" + sex + "_" + sitDirecions[DeskStation];
        }
        else if (uiDeskPeople == 3)
        {
            int[] sitDirecions = new int[] { 1, 4, 5, };
            UISprite_Player.spriteName = "Table6_" + sex + "_" + sitDirecions[DeskStation];
        }
        else if (uiDeskPeople == 4)
        {
            int[] sitDirecions = new int[] { 0, 1, 3, 4 };
            UISprite_Player.spriteName = "Table6_" + sex + "_" + sitDirecions[DeskStation];
        }
        else if (uiDeskPeople == 5)
        {
            UISprite_Player.spriteName = "Table6_" + sex + "_" + (DeskStation + 1);
        }
        else
        {
            UISprite_Player.spriteName = "UI_Hall_Table_" + sex;
        }


        if (userInfo.uiUserID == CommonBase._MyUserInfo.uiUserID && UITexture_Me != null)
        {
            UITexture_Me.mainTexture = Resources.Load("Image/Table/Table_" + NetWServer.Instance.CurrentRoomInfo.uNameID + "_Me") as Texture;
            UITexture_Me.MakePixelPerfect();
        }
    }
    /// <summary>
    /// 用户离开桌子
    /// </summary>
    public void Action_UserLeave()
    {
        // The own-user image is cleared on every leave, whoever left.
        UISprite_Player.gameObject.SetActive(false);
        if (UITexture_Me != null && UITexture_Me.mainTexture != null)
        {
            UITexture_Me.mainTexture = null;
        }
    }
}
