/*
 * Data holders for rooms, desks, server endpoints and the game list. Only DeskInfo, which counts
 * its seated players, and MoveGameInfo, which copies itself, carry any logic.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

#region 房间、桌子

/// <summary>
/// 游戏房间（由 ComRoomInfo 转换）
/// </summary>
public class RoomInfo
{
    public uint uComType;
    public uint uKindID;
    public uint uNameID;                            //游戏ID
    public uint uRoomID;
    public uint uPeopleCount;
    public uint uDeskPeople;                        //每桌人数
    public uint uDeskCount;                         //桌子数
    public uint uServicePort;                       //W 服务器端口
    public uint szServiceIP;
    public string szGameRoomName;
    public uint uVirtualUser;
    public uint uVirtualGameTime;
    public uint uVer;                               //游戏版本
    public uint dwRoomRule;                         //房间规则 GRR_*
    public bool bVIPRoom;
    public int iLessPoint;
    public int iBasePoint;
    public int iLessMoney2Enter;                    //进入最少需要的钱
    public int iMaxMoney2Enter;                     //进入最多能带的钱
    public uint uBattleRoomID;
    public uint uBattleIndex;
    public int iMatchID;
    public int iMatchTpye;
    public int iContestType;
    public int iContesPropID;
    public int iContesPropCount;
    public int iContesMoney;
    public int iContestID;
    public int iContestMaxPeople;
    public int iContestStatus;
    public int iRoomLevel;
    public uint[] szProxySrvIP;                     //W 服务器地址
    public List<ServerAddress> ServerAddressList;
}

/// <summary>
/// 桌子
/// </summary>
public class DeskInfo
{
    public int DeskIndex;
    public bool IsBegin;                            //是否已开始游戏
    public uint OwnerUserID;                        //桌主，0 没有
    /// <summary>
    /// Indexed by seat, with null for an empty seat, as GetUserCount expects. Nothing here
    /// allocates it.
    /// </summary>
    public SUserBaseInfo[] DeskUsers;               //每个座位上的玩家

    /// <summary>
    /// 桌上的玩家数
    /// </summary>
    public int GetUserCount()
    {
        int count = 0;
        // Counts non-null seats. Example: [user, null, user, null] gives 2. It throws if DeskUsers
        // was never set.
        for (int i = 0; i < DeskUsers.Length; i++)
        {
            if (DeskUsers[i] != null)
            {
                count++;
            }
        }
        return count;
    }
}

/// <summary>
/// 服务器地址
/// </summary>
public class ServerAddress
{
    public IPAddress ServerIPAddress;
    public int ServerPort;
}

#endregion

#region 游戏列表

/// <summary>
/// 游戏列表中的游戏
/// </summary>
public class GameInfo
{
    public ComNameInfo GameStruct;
    public int SortIndex;                           //在游戏列表中的位置
}

/// <summary>
/// 游戏列表滚动时一个位置的坐标、缩放和深度
/// </summary>
public class MoveGameInfo : ICloneable
{
    public Vector3 Position;
    public Vector3 Scale;
    public int Depth;

    public object Clone()
    {
        // MemberwiseClone copies each field. Vector3 is a struct, so the clone's Position and
        // Scale are independent and can be changed without touching the source.
        return MemberwiseClone();
    }
}

#endregion
