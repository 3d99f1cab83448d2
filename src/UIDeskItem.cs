/*
 * Shows one table in the lobby: its number label, its table image (which differs while a game has
 * not begun) and its seats. UIDesk sets DeskIndex and UIDeskManager and then calls Init, which
 * gives each UIDeskSeat its station index and back-reference. Sit and leave calls reach it with a
 * per-table seat number and are passed on to the seat at that index, after the own-user marker is
 * updated.
 */
using UnityEngine;

public class UIDeskItem : MonoBehaviour
{
    public UILabel UILbl_DeskNum;

    public UITexture UITexture_Desk;
    public UITexture UITexture_Me;
    public UITexture UITexture_OverLight;
    /// <summary>
    /// 桌子对应的服务端的桌子编号
    /// </summary>
    [System.NonSerialized]
    public int DeskIndex;
    [System.NonSerialized]
    public UIDesk UIDeskManager;


    public UIDeskSeat[] UIDeskSeatArrays;

    #region  普通处理

    /// <summary>
    /// Station numbers come from the array order, so the order in which seats are listed in the
    /// prefab decides which seat is station 0, 1 and so on.
    /// </summary>
    public void Init()
    {
        for (byte i = 0; i < UIDeskSeatArrays.Length; i++)
        {
            UIDeskSeatArrays[i].DeskStation = i;
            UIDeskSeatArrays[i].DeskItem = this;
            UIDeskSeatArrays[i].UISprite_Player.gameObject.SetActive(false);
            UIDeskSeatArrays[i].ShowInfo();
        }
    }
    /// <summary>
    /// 按下的时候listview不能移动
    /// </summary>
    /// <param name="isPress"></param>
    void OnPress(bool isPress)
    {
        // Pressing a table clears UIDesk's move flag, which stops a running slide in place.
        UIDeskManager.CanButtonMove = false;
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
                // The hover image path uses the resource game ID mapped from the room's name ID.
                uint uiGameID = CommonManager.GetResourcesGameID(NetWServer.Instance.CurrentRoomInfo.uNameID);
                UITexture_OverLight.mainTexture =
                Resources.Load("Image/Table/Table_" + uiGameID + "_Over") as Texture;
                UITexture_OverLight.MakePixelPerfect();
            }
            else
            {
                UITexture_OverLight.mainTexture = null;
            }
        }
    }
    /// <summary>
    /// 显示牌桌基本配置信息
    /// </summary>
    public void ShowInfo()
    {
        if (UILbl_DeskNum != null)
        {
            // Shown one-based, so desk 0 is labelled "1h".
            UILbl_DeskNum.text = ((DeskIndex) + 1).ToString() + "h";
        }

        if (UITexture_Desk != null)
        {
            uint uiGameID = CommonManager.GetResourcesGameID(NetWServer.Instance.CurrentRoomInfo.uNameID);
            // Before a game begins, the "_E" table image is used when it exists, otherwise the
            // plain one; once a game has begun, the plain image is always used.
            if (NetWServer.Instance.DicDeskList[DeskIndex].IsBegin == false)
            {
                Object tempObj = Resources.Load("Image/Table/Table_" + uiGameID + "_E");
                if (tempObj != null)
                {
                    UITexture_Desk.mainTexture = tempObj as Texture;
                }
                else
                {
                    UITexture_Desk.mainTexture = Resources.Load("Image/Table/Table_" + uiGameID) as Texture;
                }
            }
            else
            {
                UITexture_Desk.mainTexture = Resources.Load("Image/Table/Table_" + uiGameID) as Texture;
            }
            UITexture_Desk.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 玩家坐下
    /// </summary>
    /// <param name="userInfo"></param>
    public void Action_UserSit(SUserBaseInfo userInfo)
    {
        int deskStation = 0;
        if (UIDesk.IsBJLVirtualDeskType)
        {
            // In virtual mode the combined station is reduced to a seat on this table, e.g. 15 at
            // 6 seats becomes 3.
            deskStation = userInfo.iDeskStation % NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount;
        }
        else
        {
            deskStation = userInfo.iDeskStation;
        }

        // The own-user marker is set before the seat range check, so it still appears when the
        // seat index is rejected.
        if (userInfo.uiUserID == CommonBase._MyUserInfo.uiUserID && UITexture_Me != null)
        {
            uint uiGameID = CommonManager.GetResourcesGameID(NetWServer.Instance.CurrentRoomInfo.uNameID);
            UITexture_Me.mainTexture = Resources.Load("Image/Table/Table_" + uiGameID + "_Me") as Texture;
            UITexture_Me.MakePixelPerfect();
        }

        if (deskStation >= UIDeskSeatArrays.Length || deskStation < 0)
        {
            Debug.LogError("坐下错误！ iDeskStation:" + deskStation);
            return;
        }

        UIDeskSeatArrays[deskStation].Action_UserSit(userInfo);
    }

    /// <summary>
    /// 有人离开桌子
    /// </summary>
    /// <param name="userID"></param>
    /// <param name="deskStation"></param>
    public void Action_UserLeave(int userID, int deskStation)
    {
        // This seat number must already be per-table; UIDesk converts it in virtual mode before
        // calling.
        if (userID == CommonBase._MyUserInfo.uiUserID && UITexture_Me != null)
        {
            UITexture_Me.mainTexture = null;
        }

        if (deskStation >= UIDeskSeatArrays.Length || deskStation < 0)
        {
            Debug.LogError("离开错误！ deskStation:" + deskStation);
            return;
        }

        UIDeskSeatArrays[deskStation].Action_UserLeave();
    }
    #endregion


}
