/*
 * Displays one room level as a tile and enters a room of that level when clicked. RoomLevel and
 * RoomManager must be assigned before ShowRoomInfo runs. ShowRoomInfo adds matching rooms to
 * tempRoomList and shows the level sprite and entry cost. OnClick uses the same rule as UIRoom's
 * enter button: sort by real players and take the first room with at most 90, otherwise the
 * emptiest. It rejects a count of 170 or more, then passes the room to RoomManager.EnterGameRoom.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIRoomItem : MonoBehaviour
{
	#region Public Vars
	/// <summary>
	/// 房间类型 RoomType
	/// </summary>
	[NonSerialized]
	public int RoomLevel;
	/// <summary>
	/// 房间管理器而已
	/// </summary>
	[NonSerialized]
	public UIRoom RoomManager;
	/// <summary>
	/// 入座金币
	/// </summary>
	public UILabel UILbl_LessMoneyEnter;
	/// <summary>
	/// 房间类型图片 小级别
	/// </summary>
	public UISprite UISprite_RoomLevel;

	#endregion

	#region Private Values

	List<RoomInfo> tempRoomList = new List<RoomInfo>();

	#endregion

	#region Function

	#region UGUI Function

	// Use this for initialization
	void Start()
	{

	}

	public void ShowRoomInfo()
	{
		//当前游戏的所有房间信息
		List<RoomInfo> roomList = HallManager.DicGameRoomList[HallManager.CurrentGameID];

		// Appends to tempRoomList without clearing it, so calling this again adds the same rooms
		// again.
		for (int i = 0; i < roomList.Count; ++i)
		{
			if (roomList[i].iRoomLevel == RoomLevel)
			{
				tempRoomList.Add(roomList[i]);
			}
		}

		//显示房间等级图片
		UISprite_RoomLevel.spriteName = "UI_Hall_RoomName_" + RoomLevel;
		//显示该级别的入场金币数
		if (tempRoomList.Count > 0)
		{
			if (tempRoomList[0].iLessMoney2Enter > 1)
			{
				UILbl_LessMoneyEnter.text = "入座：" + tempRoomList[0].iLessMoney2Enter + "币";
			}
			else
			{
				UILbl_LessMoneyEnter.text = "没有限制";
			}
		}
	}

	void OnClick()
	{
		Debug.Log("正在进入" + RoomLevel + "级别的房间！");

		if (tempRoomList.Count <= 0)
		{
			HallManager.Instance.ShowBoxMsg("房间为空，加入失败！");
			return;
		}

		//降序排列
		tempRoomList.Sort((a, b) =>
			{
				return (b.uPeopleCount - b.uVirtualUser).CompareTo(a.uPeopleCount - a.uVirtualUser);
			}
		);

		RoomInfo tempRoomInfo = null;
		uint tempRoomPeopleCount = 0;
		for (int i = 0; i < tempRoomList.Count; ++i)
		{
			tempRoomInfo = tempRoomList[i];
			tempRoomPeopleCount = tempRoomInfo.uPeopleCount - tempRoomInfo.uVirtualUser;
			//某一房间未满
			if (tempRoomPeopleCount <= 90u)
			{
				break;
			}
		}
		if (tempRoomPeopleCount >= 170u)
		{
			HallManager.Instance.ShowBoxMsg("房间已满！");
			return;
		}


		RoomManager.EnterGameRoom(tempRoomInfo);
	}
	#endregion

	#endregion
}
