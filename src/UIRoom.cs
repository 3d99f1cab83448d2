/*
 * Shows the room choice screen for the game in HallManager.CurrentGameID. ShowInfo must run first.
 * It builds RoomLevelIndexInfoList, the ascending list of distinct room levels below 9, resets
 * CurrentLevelIndex and creates page toggles. The left/right buttons and the page toggles all move
 * CurrentLevelIndex through ShowPage. ShowPage redraws the level with ShowRoomList and plays a
 * transition clip. Entering a level picks one room by real player count, and EnterGameRoom checks
 * the player's money before connecting to that room's servers. QuickStartGame skips level
 * selection and chooses a room by entry cost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIRoom : MonoBehaviour
{
	#region Public Vars

	#region Button

	public UIButton UIBtn_ReturnHall;

	public UIButton UIBtn_EnterRoom;

	public UIButton UIBtn_Left;
	public UIButton UIBtn_Right;
	#endregion

	#region Label

	/// <summary>
	/// 名字
	/// </summary>
	public UILabel UILbl_GameName;

	/// <summary>
	/// 入座金币
	/// </summary>
	public UILabel UILbl_LessMoneyEnter;

	#endregion

	#region MySprite

	public UISprite UISprite_RoomName;

	public UISprite UISprite_BtnLeft;

	public UISprite UISprite_BtnRight;

	#endregion

	#region MyTransForm

	public Transform Parent_RoomItem;

	public GameObject Pre_RoomItem;

	#endregion

	#region MyGameObject

	public UIRoomJT UIRoomJT_Fish;

	public UIRoomJT UIRoomJT_Other;

	#endregion

	#region AnimationClip

	public AnimationClip Ani_Enter;
	public AnimationClip Ani_Blur;
	public AnimationClip Ani_Exit;

	#endregion

	//自由组局
	public GameObject Obj_JLXB;
	
	//页码显示
	public Transform Parent_Page;
	
	public GameObject Pre_Page;

	#endregion

	#region Private Vars

	/// <summary>
	/// 当前等级的索引
	/// </summary>
	private int CurrentLevelIndex = 0;

	/// <summary>
	/// RoomSortIndex和RoomLevel的对应信息
	/// </summary>
	private List<RoomLevelIndexInfo> RoomLevelIndexInfoList = new List<RoomLevelIndexInfo>();

	[NonSerialized]
	public List<UIPage> UIPageList = new List<UIPage>();
	#endregion

	#region Function

	#region UGUI Function

	// Use this for initialization
	private void Start()
	{
		EventDelegate.Set(UIBtn_ReturnHall.onClick, OnBtnReturnHall);
		EventDelegate.Set(UIBtn_Left.onClick, OnBtnLeft);
		EventDelegate.Set(UIBtn_Right.onClick, OnBtnRight);
		EventDelegate.Set(UIBtn_EnterRoom.onClick, OnBtnEnterRoom);
	}
	#endregion

	#region EventFunction

	private void OnBtnReturnHall()
	{
		HallUIManager.Instance.ShowGameList();
	}

	private void OnBtnEnterRoom()
	{
		// Stops with an error when there are no levels. The list and index only become valid after
		// ShowInfo.
		if (CurrentLevelIndex > RoomLevelIndexInfoList.Count
			|| RoomLevelIndexInfoList.Count <= 0)
		{
			Debug.LogError(" CurrentLevelIndex>RoomSortIndexInfoList.Count CurrentLevelIndex:" + CurrentLevelIndex + "  Count:" + RoomLevelIndexInfoList.Count);
			return;
		}

		List<RoomInfo> roomList = HallManager.DicGameRoomList[HallManager.CurrentGameID];
		List<RoomInfo> tempRoomList = new List<RoomInfo>();
		for (int i = 0; i < roomList.Count; ++i)
		{
			if (roomList[i].iRoomLevel == RoomLevelIndexInfoList[CurrentLevelIndex].RoomLevel)
			{
				tempRoomList.Add(roomList[i]);
			}
		}
		if (tempRoomList.Count <= 0)
		{
			HallManager.Instance.ShowBoxMsg("房间为空，加入失败！");
			return;
		}

		// Sorts by real players (uPeopleCount minus uVirtualUser), fullest first. The loop then
		// stops at the first room with at most 90. When none qualifies, the least populated room
		// is kept. Examples: real counts 150, 120 and 80 pick 80. Counts 150 and 100 pick 100.
		// Counts 200 and 180 end on 180, which the next check rejects as full because it is 170 or
		// more.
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
		EnterGameRoom(tempRoomInfo);
	}

	public void QuickStartGame(uint gameID)
	{
		// Only rooms whose entry minimum is strictly below the player's money are considered.
		// Among them, the highest minimum above 0 wins, but a qualifying final room in the list
		// replaces any earlier pick. For example, with money 5000 and minima 100, 1000 and 10000,
		// the result is 1000, because 10000 fails the money test. If nothing qualifies, the newly
		// constructed RoomInfo remains, and the uRoomID > 0 check decides the outcome.
		RoomInfo tempRoomInfo = new RoomInfo();
		int lessMoney2Enter = 0;
		List<RoomInfo> roomList = HallManager.DicGameRoomList[gameID];
		for (int i = 0; i < roomList.Count; ++i)
		{
			RoomInfo roomInfo = roomList[i];

			Debug.Log(" QuickStartGame uRoomID:" + roomInfo.uRoomID + " roomInfo.iLessMoney2Enter:" + roomInfo.iLessMoney2Enter + "  MyUserInfo.iMoney:" + CommonBase._MyUserInfo.iMoney);

			//金币超进入金币，其它大于0
			if (roomInfo.iLessMoney2Enter < CommonBase._MyUserInfo.iMoney)
			{
				//取房间最大的
				if (roomInfo.iLessMoney2Enter > lessMoney2Enter)
				{
					lessMoney2Enter = roomInfo.iLessMoney2Enter;
					tempRoomInfo = roomInfo;
				}
				//最后一个房间
				if (i == roomList.Count - 1)
				{
					tempRoomInfo = roomInfo;
				}
			}
		}
		//根据房间获取数据
		if (tempRoomInfo.uRoomID > 0)
		{
			Debug.Log("快速加入 2222222222  uRoomID:" + tempRoomInfo.uRoomID);
			EnterGameRoom(tempRoomInfo);
		}
		else
		{
			//没有表现提示文本
			Loading.Instance.ShowNoteMsg("快速开始失败！");
		}
	}

	public void EnterGameRoom(RoomInfo roomInfo)
	{
		//房间金币超过你的金币时提示金币不足
		if (CommonBase._MyUserInfo.iMoney < roomInfo.iLessMoney2Enter)
		{
			if (CommonBase._MyUserInfo.iMoney + CommonBase._MyUserInfo.iBank >= roomInfo.iLessMoney2Enter)
			{
				Loading.Instance.ShowBoxMsg(CommonManager.GetMoneyName() + "不足，请您先去银行提取", () =>
				{
				}, true);
			}
			else if (CommonBase._MyUserInfo.iMoney + CommonBase._MyUserInfo.iBank + CommonBase._MyUserInfo.iTreasure * 100 >= roomInfo.iLessMoney2Enter)
			{//兑换
				Loading.Instance.ShowBoxMsg(CommonManager.GetMoneyName() + "不足，请您先去兑换", () =>
				{
				}, true);
			}
			else
			{
				Loading.Instance.ShowBoxMsg(CommonManager.GetMoneyName() + "不足，请您先去充值", () =>
				 {
				 }, true);
			}
			return;
		}

		//超额
		if (CommonBase._MyUserInfo.iMoney > roomInfo.iMaxMoney2Enter && roomInfo.iMaxMoney2Enter > 1)
		{
			Loading.Instance.ShowBoxMsg("你身上的" + CommonManager.GetMoneyName() + CommonBase._MyUserInfo.iMoney + "超过了房间限制" + roomInfo.iMaxMoney2Enter + "，请去更高级的场次过瘾吧！", () =>
			{
			}, true);
			return;
		}
		//区分服务器类型
		List<ServerAddress> serverAddressList = new List<ServerAddress>();
		// Scans the 10 slots of szProxySrvIP and skips zero entries. Each non-zero integer becomes
		// an IP through its bytes, and every address uses the same uServicePort.
		for (int i = 0; i < 10; i++)
		{
			if (roomInfo.szProxySrvIP[i] != 0)
			{
				string serverIP = NetController.Instance.ZServerManager.ZServerSocket.GetIPByBytes(BitConverter.GetBytes(roomInfo.szProxySrvIP[i]));
				int port = (int)roomInfo.uServicePort;
				Debug.Log("w服务器的IP serverIP:=" + serverIP + "  端口 port:=" + port + " uRoomID:" + roomInfo.uRoomID);
				//w服务器连接
				ServerAddress serverAddress = new ServerAddress();
				serverAddress.ServerIPAddress = System.Net.IPAddress.Parse(serverIP);
				serverAddress.ServerPort = port;
				serverAddressList.Add(serverAddress);
			}
		}

		if (serverAddressList.Count > 0)
		{
			//如果已经连接，则关闭上次连接
			if (NetWServer.Instance.WServerSocket.IsConnect)
			{
				NetWServer.Instance.WServerSocket.CloseSocket(true);
			}
			Loading.Instance.ShowLoadingMsg("正在登录房间服务器", "登陆房间服务器超时，请检查你的网络是否良好！");
			NetWServer.Instance.CurrentRoomInfo = roomInfo;
			HallManager.CurrentGameID = roomInfo.uNameID;
			NetWServer.Instance.BJLVirtualDeskCfg = new MSG_GR_GAME_BJL_VIRTUAL_DESK();
			NetController.Instance.Test_ConnectServer(serverAddressList, ServerTypes.W_SERVER);
		}
		else
		{
			Debug.LogError("加入房间失败，没有房间！");
		}
	}

	public void ShowInfo()
	{
		//获取当前游戏信息
		ComNameInfo currGameInfo = HallManager.GameList.Find(item => item.uNameID == HallManager.CurrentGameID);

		if (!HallManager.DicGameRoomList.ContainsKey(HallManager.CurrentGameID))
		{
			Debug.LogError("没有找到游戏游戏房间 CurrentGameID:" + HallManager.CurrentGameID);
			return;
		}

		CurrentLevelIndex = 0;
		//显示顶部小图
		if (currGameInfo.uNameID > 40000000u && currGameInfo.uNameID < 50000000u)
		{
			UIRoomJT_Fish.gameObject.SetActive(true);
			UIRoomJT_Other.gameObject.SetActive(false);
			UIRoomJT_Fish.ShowInfo(currGameInfo.uNameID);
		}
		else
		{
			UIRoomJT_Other.gameObject.SetActive(true);
			UIRoomJT_Fish.gameObject.SetActive(false);
			UIRoomJT_Other.ShowInfo(currGameInfo.uNameID);
		}

		//自由组局
		if (currGameInfo.uNameID == 12101100u)
		{
			Obj_JLXB.SetActive(true);
		}
		else
		{
			Obj_JLXB.SetActive(false);
		}
		//当前游戏的所有房间信息
		List<RoomInfo> roomList = HallManager.DicGameRoomList[HallManager.CurrentGameID];
		//房间级别
		List<int> roomLevel = new List<int>();
		// Collects distinct levels below 9 and sorts them ascending. For example, levels 3, 1, 3,
		// 9 and 2 give [1, 2, 3], and each SortIndex equals its position.
		for (int i = 0; i < roomList.Count; ++i)
		{
			if (!roomLevel.Contains(roomList[i].iRoomLevel) && roomList[i].iRoomLevel < 9)
			{
				roomLevel.Add(roomList[i].iRoomLevel);
			}
		}
		roomLevel.Sort();
		//对应RoomSortIndex和RoomLevel的对应信息
		RoomLevelIndexInfoList.Clear();

		for (int i = 0; i < roomLevel.Count; ++i)
		{
			RoomLevelIndexInfo roomInfo = new RoomLevelIndexInfo();
			roomInfo.SortIndex = i;
			roomInfo.RoomLevel = roomLevel[i];
			RoomLevelIndexInfoList.Add(roomInfo);
		}

		UILbl_GameName.text = CommonManager.ByteArrayToString(currGameInfo.szGameName);

		//播放动画
		StartCoroutine(PlayAnimation(3, ShowRoomList));

		#region show Page
		for (int i = 0; i < UIPageList.Count; i++)
		{
			Destroy(UIPageList[i].gameObject);
		}
		UIPageList.Clear();

		// Page toggles are rebuilt only when there are at least two levels. After that, UIPageList
		// is either empty or has one entry per level.
		if (RoomLevelIndexInfoList.Count > 1)
		{
			for (int i = 0; i < RoomLevelIndexInfoList.Count; ++i)
			{
				GameObject UIPageObj = Instantiate(Pre_Page) as GameObject;
				UIPageObj.name = "item" + i;
				UIPageObj.transform.parent = Parent_Page;
				UIPageObj.transform.localPosition = Vector3.zero;
				UIPageObj.transform.localScale = Vector3.one;
				UIPageObj.SetActive(true);

				UIPage UIPageTemp = UIPageObj.GetComponent<UIPage>();
				UIPageTemp.PageIndex = i;
				UIPageTemp.ShowPage_CallBack = ShowPage;
				UIPageList.Add(UIPageTemp);
			}

			Parent_Page.GetComponent<UIGrid>().repositionNow = true;
			UIPageList[CurrentLevelIndex].MyToggle.value = true;
		}
		#endregion
	}

	public void ShowPage(int pageIndex)
	{
		// Clicks during a clip are ignored. The current page's toggle is ticked again so the
		// clicked toggle does not stay selected.
		if (animation.isPlaying)
		{
			if (UIPageList.Count > 1)
			{
				UIPageList[CurrentLevelIndex].MyToggle.value = true;
			}
			return;
		}

		CurrentLevelIndex = pageIndex;


		if (UIPageList.Count > 1)
		{
			UIPageList[CurrentLevelIndex].MyToggle.value = true;
		}

		// The list is redrawn at once, and the blur clip (type 2) plays over it with no callback.
		ShowRoomList();
		StartCoroutine(PlayAnimation(2, null));
	}

	private void OnBtnLeft()
	{
		//如果正在播放动画，点击无效
		if (animation.isPlaying)
		{
			return;
		}

		//播放动画
		CurrentLevelIndex--;
		// Wraps from the first level to the last. With 3 levels, index 0 moves to 2. The right
		// button wraps 2 back to 0.
		if (CurrentLevelIndex < 0)
		{
			CurrentLevelIndex = RoomLevelIndexInfoList.Count - 1;
		}

		ShowPage(CurrentLevelIndex);

	}

	private void OnBtnRight()
	{
		//如果正在播放动画，点击无效
		if (animation.isPlaying)
		{
			return;
		}

		//播放动画
		CurrentLevelIndex++;
		if (CurrentLevelIndex >= RoomLevelIndexInfoList.Count)
		{
			CurrentLevelIndex = 0;
		}

		ShowPage(CurrentLevelIndex);
	}

	private void ShowRoomList()
	{
		if (CurrentLevelIndex > RoomLevelIndexInfoList.Count
			|| RoomLevelIndexInfoList.Count <= 0)
		{
			Debug.LogError(" CurrentLevelIndex>RoomSortIndexInfoList.Count CurrentLevelIndex:" + CurrentLevelIndex + "  Count:" + RoomLevelIndexInfoList.Count);
			return;
		}
		//显示对应房间等级图片和名字
		UISprite_RoomName.spriteName = "UI_Hall_RoomName_" + RoomLevelIndexInfoList[CurrentLevelIndex].RoomLevel;
		//显示对应房间等级的信息列表
		List<RoomInfo> roomList = HallManager.DicGameRoomList[HallManager.CurrentGameID];
		List<RoomInfo> tempRoomList = new List<RoomInfo>();
		for (int i = 0; i < roomList.Count; ++i)
		{
			if (roomList[i].iRoomLevel == RoomLevelIndexInfoList[CurrentLevelIndex].RoomLevel)
			{
				tempRoomList.Add(roomList[i]);
			}
		}
		//入座金币
		if (tempRoomList.Count > 0)
		{
			// The label uses the first room of the level. A minimum of 1 or less is shown as "no
			// limit".
			if (tempRoomList[0].iLessMoney2Enter > 1)
			{
				UILbl_LessMoneyEnter.text = tempRoomList[0].iLessMoney2Enter + "币";
			}
			else
			{
				UILbl_LessMoneyEnter.text = "没有限制";
			}
		}

		//等级按钮的显示
		int leftIndex = CurrentLevelIndex - 1;
		int rightIndex = CurrentLevelIndex + 1;
		if (leftIndex < 0)
		{
			leftIndex = RoomLevelIndexInfoList.Count - 1;
		}

		if (rightIndex >= RoomLevelIndexInfoList.Count)
		{
			rightIndex = 0;
		}
		UISprite_BtnLeft.spriteName = "UI_Hall_BTRoom_" + RoomLevelIndexInfoList[leftIndex].RoomLevel;
		UISprite_BtnRight.spriteName = "UI_Hall_BTRoom_" + RoomLevelIndexInfoList[rightIndex].RoomLevel;
	}

	/// <summary>
	/// Plays the legacy Animation component on this object. Type 1 is enter, 2 is blur and any
	/// other value is exit. The callback runs after the clip's length in scaled time.
	/// </summary>
	public IEnumerator PlayAnimation(int type, ActionEvent actionEvent)
	{
		//播放动画
		if (type == 1)
		{
			animation.clip = Ani_Enter;
		}
		else if (type == 2)
		{
			animation.clip = Ani_Blur;
		}
		else
		{
			animation.clip = Ani_Exit;
		}
		animation.Play(animation.clip.name);
		yield return new WaitForSeconds(animation.clip.length);
		if (actionEvent != null)
		{
			actionEvent();
		}
	}

	/// <summary>
	/// 销毁旧房间的数据
	/// </summary>
	public void DestroyRoomObjs()
	{
		//显示顶部小图
		if (UIRoomJT_Fish.gameObject.activeInHierarchy)
		{
			UIRoomJT_Fish.DestroyObjs();
		}
		if (UIRoomJT_Other.gameObject.activeInHierarchy)
		{
			UIRoomJT_Other.DestroyObjs();
		}
		Resources.UnloadUnusedAssets();
	}
	#endregion

	/// <summary>
	/// RoomLevelIndexInfo 
	/// </summary>
	public class RoomLevelIndexInfo
	{
		public int SortIndex;
		public int RoomLevel;
	}

	public delegate void ActionEvent();
	#endregion
}
