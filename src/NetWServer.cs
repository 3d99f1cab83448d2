/*
 * Runs the client side of a room-server connection. Raw messages queued in WServerMessageList are
 * drained a few per frame in Update, split into a head and a body, and dispatched on the head's
 * main and assistant IDs. The handlers keep the room user list, the desk table, the desk station
 * table and CommonBase._MyUserInfo in step, and pass many events on to a locally launched game
 * client through SocketServer.Instance. Static flags are polled and cleared in Update, so
 * connection events are handled on the frame loop. Init must run before any message is handled,
 * and a heartbeat chain started after entering a room detects a lost connection and triggers a
 * reconnect.
 */
using System;
using System.Collections; using System.Collections.Generic; using System.Net; using System.Net.Sockets;
using UnityEngine;
using System.Text;
using System.Diagnostics;
using ShitouJianDaobu;

/// <summary>
/// Lives as a scene component so that it can use Unity's Update, Invoke and coroutines; the
/// handlers share the lists and dictionaries below rather than passing state between them.
/// </summary>
public class NetWServer : MonoBehaviour
{
	/// <summary>
	/// Passed to WindowManager.ShowWindow to minimize the hall window once the local game client
	/// reports it is listening.
	/// </summary>
	private const int SW_SHOWMINIMIZED = 2;
	/// <summary>
	/// Passed to WindowManager.ShowWindow to restore the hall window when the game client closes or
	/// a message must bring the hall to the front.
	/// </summary>
	private const int SW_RESTORE = 9;

	/// <summary>
	/// Inbound queue of whole messages, head included; Update removes items from index 0 so they
	/// are handled in arrival order.
	/// </summary>
	public List<byte[]> WServerMessageList = new List<byte[]>();
	public NetSocket WServerSocket;
	NetController NetManager;
	
	/// <summary>
	/// Reset to 0 by every message that reaches HandleWServerData and raised by 1 for each
	/// heartbeat sent, so it counts heartbeats with no traffic in between.
	/// </summary>
	[NonSerialized]
	public int WHeartBeatLostCount =0;

	/// <summary>
	/// Counts consecutive failed sit replies; it returns to 0 after a successful sit, a success
	/// info reply, or on reaching 3.
	/// </summary>
	private int SitErrorCount = 0;

	/// <summary>
	/// Update reads each of these three flags, clears it, and then acts, so one setting produces
	/// one handling pass.
	/// </summary>
	public static bool IsCloseClientSocket =false;
	public static bool IsCloseServerSocket = false;
	public static bool IsListenSuccess = false;

	/// <summary>
	/// When true, CloseServerSocket shows the room list instead of reconnecting; it is set when the
	/// game client closes and cleared on login, on the user's own sit, and by CloseServerSocket
	/// itself.
	/// </summary>
	[NonSerialized]
	public bool IsCloseClient = false;

	/// <summary>
	/// Every user known in the current room, looked up by uiUserID with a linear Find; entries are
	/// shared by reference with the seats in DicDeskList.
	/// </summary>
	public List<SUserBaseInfo> RoomUserList = new List<SUserBaseInfo>();
	//desklist
	public Dictionary<int,DeskInfo> DicDeskList = new Dictionary<int, DeskInfo>();
	public List<SUserBaseInfo> DeskUserList = new List<SUserBaseInfo>();
	/// <summary>
	/// Desk index of the last sit request made by QuickJoinDesk; that desk is left out of the
	/// candidates so a retry moves to another desk, and -1 means none.
	/// </summary>
	private int PreDeskIndex = -1; 				//前一个桌子ID
	/// <summary>
	/// Keyed by desk number; entries are replaced when ASS_GR_LOGON_SUCCESS data arrives, removed
	/// on ASS_OUT_DESK, and resent to the game client by SendDeskStation2List.
	/// </summary>
	public Dictionary<byte,MSG_GR_DeskStation2> DeskStationList = new Dictionary<byte, MSG_GR_DeskStation2>();
	
	//最后一次使用的桌子
	[NonSerialized]
	public byte OldDeskNo = 255;
	/// <summary>
	/// Both fields hold 255 until the user sits; QuickJoinDesk tries this desk and seat first when
	/// rejoining.
	/// </summary>
	[NonSerialized]
	public byte OldDeskStation = 255;

	/// <summary>
	/// Stored from ASS_PAODIAN_CONFIG; ASS_PAODIAN_USERDATA then adds its iEverySendMoney, so that
	/// reward reads whatever config arrived most recently.
	/// </summary>
	public MSG_PaoDian_Config PaoDianCofig;
	/// <summary>
	/// Checked in QuickJoinDesk through CommonManager.IsBJLVirtualDeskType to decide whether every
	/// desk counts as a candidate.
	/// </summary>
	public MSG_GR_GAME_BJL_VIRTUAL_DESK BJLVirtualDeskCfg;
	//百家乐虚拟桌子配置


	private float StartGameTime;
	/// <summary>
	/// Stops StartGame from launching a second client process; it is cleared in the client-closed
	/// path of Update.
	/// </summary>
	private bool IsStartGame = false;
	/// <summary>
	/// Holds the music volume taken when the client connects, so the client-closed path can restore
	/// it after it was set to 0.
	/// </summary>
	private float TempBGVolume;
	/// <summary>
	/// Target of ConnnectWServer; an empty IP or a port of 0 or less makes reconnecting show an
	/// error instead of connecting.
	/// </summary>
	[NonSerialized]
	public string WServerIP;
	[NonSerialized]
	public int WServerPort;
	/// <summary>
	/// Its uDeskCount and uDeskPeople size the desk table and bound the seat indexes; a logon
	/// refusal replaces it with a new RoomInfo.
	/// </summary>
	public RoomInfo CurrentRoomInfo = new RoomInfo();

	/// <summary>
	/// Optional; every use checks for null, and per-user refreshes also check that DicItems holds
	/// the user.
	/// </summary>
	[NonSerialized]
	public UIGM UIGMManager;
	
	/// <summary>
	/// Reset to 0 by each message with a usable head, so BringWindowToTop acts at most
	/// MaxBringToTopCount times in a row without further traffic.
	/// </summary>
	private int BringToTopCount = 0;

	/// <summary>
	/// Handle of the game client process started by StartGame.
	/// </summary>
	public static Process curGameInstance;

	#region 聊天记账

	/// <summary>
	/// Lines of the round ledger, one per ASS_GR_REFRESH_USERPOINT for a user at the local desk;
	/// joined and sent to the game client on ASS_GR_GAME_END and then cleared.
	/// </summary>
	protected List<string> mChatAccountInfo = new List<string>();
	/// <summary>
	/// The local user's service-fee line for the round, appended last to the ledger text.
	/// </summary>
	protected string mTaxstring = string.Empty;
	#endregion
	
	#region Instance
	
	/// <summary>
	/// Cached by the Instance getter after the first scene search.
	/// </summary>
	private static NetWServer myInstance;
	
	public static NetWServer Instance
	{
		
		get
		{
			// The scene is searched only while the cache is empty; if no component exists the
			// getter returns null and searches again on the next call.
			if(NetWServer.myInstance==null)
			{
				NetWServer.myInstance = UnityEngine.Object.FindObjectOfType(typeof(NetWServer)) as NetWServer;
			}
			return NetWServer.myInstance;
		}
	}
	#endregion

	/// <summary>
	/// Must be called before messages are handled, since HandleWServerData, Update and the
	/// heartbeat all use WServerSocket; the socket is created for the W server type.
	/// </summary>
	public void Init(NetController controller)
	{
		WServerSocket = new NetSocket(controller,ServerTypes.W_SERVER,true,0);
		NetManager = controller;
	}
	/// <summary>
	/// Handles queued messages first and then the three static flags, so flags raised by a message
	/// handled this frame are acted on in the same frame.
	/// </summary>
	void Update()
	{
		try
		{
			// Batch size follows the backlog: more than 10 queued gives 10, 6 to 10 gives 5, and 1
			// to 5 gives 1. For example, 12 queued leaves 2 after this frame, then 1, then 0.
			if(WServerMessageList.Count > 10)
			{
				for(int i =0;i<10;i++)
				{
					byte[] data = WServerMessageList[0];
					WServerMessageList.RemoveAt(0);
					HandleWServerData(data);
				}
			}
			else if(WServerMessageList.Count > 5)
			{
				for(int i =0;i<5;i++)
				{
					byte[] data = WServerMessageList[0];
					WServerMessageList.RemoveAt(0);
					HandleWServerData(data);
				}
			}
			else if(WServerMessageList.Count >0)
			{
				byte[] data = WServerMessageList[0];
				WServerMessageList.RemoveAt(0);
				HandleWServerData(data);
			}
		}
		catch(Exception ex)
		{
			// The message that threw was already removed from the queue, so it is not retried, and
			// the rest of this frame's batch waits for the next frame.
			UnityEngine.Debug.LogError("解析W服务器信息出错  ex:"+ex.ToString());
		}

		// The game client is listening: start its heartbeat, mute the music after saving the
		// volume, minimize the hall if windowed, and send the client its start-up data with type
		// 0.
		if(IsListenSuccess)
		{
			IsListenSuccess = false;
			SocketServer.Instance.StartHeartBeat();
			// The volume is saved before being set to 0 so the client-closed branch below can
			// restore it.
			TempBGVolume = GameSet.BGMusicVolume;
			GameSet.BGMusicVolume = 0;
			StartCoroutine(  Loading.Instance.PlayBGMusic());
			if(ConfigInfo.IsUseWindow)
				WindowManager.ShowWindow(WindowManager.GetCurrentWindowHandle(),SW_SHOWMINIMIZED);

			Loading.Instance.HideLoadingMsg();
			ListenClientSuccess(0);
		}
		if(IsCloseServerSocket)
		{
			IsCloseServerSocket = false;
			CloseServerSocket();
		}
		// The game client has closed: allow a new launch, restore music, stop the client
		// heartbeat, and mark the client closed so the next CloseServerSocket goes to the room
		// list; ASS_GR_USER_DOWN is sent to the room server.
		if(IsCloseClientSocket)
		{
			IsCloseClientSocket = false;
			IsStartGame = false;
			GameSet.BGMusicVolume = TempBGVolume;
			StartCoroutine(  Loading.Instance.PlayBGMusic());
			SocketServer.Instance.StopHeartBeat();
			IsCloseClient = true;
			UnityEngine.Debug.LogError("发送用户起来的操作! ASS_GR_USER_UP ");
			WServerSocket.SendData(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_DOWN,0);		//发送退出消息通知w服务器
			if(ConfigInfo.IsUseWindow)
				WindowManager.ShowWindow(WindowManager.GetCurrentWindowHandle(),SW_RESTORE);
		}
	}
	/// <summary>
	/// Resets the heartbeat miss count before any check, so any data received, even data too short
	/// to parse, counts as traffic.
	/// </summary>
	private void HandleWServerData(byte[] msgData)
	{
		WHeartBeatLostCount = 0;
		// Too short to hold the message head, so it is ignored.
		if(msgData == null || msgData.Length < NetConstDefine.kNetMessageHeadLength) return;
		// Messages that arrive after the socket reports disconnected are dropped.
		if(!WServerSocket.IsConnect) return;
		
		byte[] mainMsg = null;

		// ReceiveData returns the head bytes and puts the remaining body in mainMsg; the body is
		// what every handler below parses.
		byte[] head = DataParse.ReceiveData(msgData,out mainMsg, NetConstDefine.kNetMessageHeadLength);
		NetMessageHead headStruct = DataParse.BytesToStruct<NetMessageHead>(head);

		BringToTopCount = 0;
		switch(headStruct.dwMainID)
		{
		// DM_GR_LOGON carries either a heartbeat, echoed straight back, or the server's request
		// for credentials, answered with a room logon built from the current room and the stored
		// user ID and MD5 password.
		case NetConstDefine.DM_GR_LOGON:
			if(NetConstDefine.ASS_GR_SOCKET_CHECK == headStruct.dwAssistantID)		//心跳包
			{
				WServerSocket.SendData(NetConstDefine.DM_GR_LOGON,NetConstDefine.ASS_GR_SOCKET_CHECK,0);//完成心跳连接
			}
			else if(NetConstDefine.ASS_GR_LOGON_BY_ID == headStruct.dwAssistantID || NetConstDefine.ASS_GR_LOGON_BY_NAME == headStruct.dwAssistantID)										//登录服务器
			{
				//必须的消息
				MSG_GR_S_RoomLogon mLogin = new MSG_GR_S_RoomLogon(0); //单人登陆
				mLogin.uNameID = NetWServer.Instance.CurrentRoomInfo.uNameID;
				mLogin.dwUserID = CommonBase._MyUserInfo.uiUserID;
				mLogin.uRoomVer = NetConstDefine.DEV_HEIGHT_VERSION;
				mLogin.uGameVer = 0;
				// CopyTo places the password at the start of szMD5Pass and throws if the source is
				// longer than that array.
				CommonBase._MyUserInfo.szMD5PassWord.CopyTo(mLogin.szMD5Pass,0);							//用户的MD5 密码
				WServerSocket.SendData<MSG_GR_S_RoomLogon>(mLogin,NetConstDefine.MDM_GR_CONCTROL,5);
				UnityEngine.Debug.Log("开始登录 w 服务器");
			}
			break;
		case NetConstDefine.MDM_GR_CONCTROL:
			// ASS_GR_HAVE_THING is a logon refusal: the room info is reset, dwHandleCode selects
			// the reason text, and then the note is shown, the game client socket is closed if
			// open, and the W heartbeat is stopped.
			if(headStruct.dwAssistantID == NetConstDefine.ASS_GR_HAVE_THING) 
			{
				NetWServer.Instance.CurrentRoomInfo = new RoomInfo();
				Loading.Instance.HideLoadingMsg();

				string errorMsg = "未知错误";
				if(headStruct.dwHandleCode == URE_TYPE.URE_ERROR)  
				{
					errorMsg = "未知错误!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_NOT_EXIST)  
				{
					errorMsg = "用户不存在!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_PASS_ERROR)  
				{
					errorMsg = "用户密码错误!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_NOT_AVAILABLE)  
				{
					errorMsg = "用户帐号禁用!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_IP_FORBID)  
				{
					errorMsg = "登陆 IP 禁止!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_NOT_ASSIGN_ADDR)  
				{
					errorMsg = "不是指定地址!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_VIP_GAMEROOM)  
				{
					errorMsg = "会员游戏房间!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_IN_OTHER_GAMEROOM)  
				{
					errorMsg = "正在其他房间!";
					// For this code the first 4 bytes of the body hold the room the user is
					// already in; all rooms of all games are searched for it, and if found the
					// hall enters that room and returns before the failure note.
					UInt32 roomid = BitConverter.ToUInt32(mainMsg,0);
					RoomInfo enterRoom = null;
					List<UInt32> gameIDs = new List<uint>(HallManager.DicGameRoomList.Keys);
					List<RoomInfo> roomList = new List<RoomInfo>();
					for(int i =0;i<gameIDs.Count;i++)
					{
						roomList.AddRange(HallManager.DicGameRoomList[gameIDs[i]]);
					}
					for(int i =0;i <roomList.Count;i++)
					{
						if(roomList[i].uRoomID == roomid)
						{
							enterRoom = roomList[i];
							break;
						}
					}
					if(enterRoom == null)
					{
						UnityEngine.Debug.LogError("  enterRoom == null  CurrentGameID:"+HallManager.CurrentGameID);
					}
					if(HallUIManager.Instance !=null  && enterRoom!=null)
					{
						HallUIManager.Instance.UIRoomManager.EnterGameRoom(enterRoom);
						return;
					}
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_USER_ACTIVE)  
				{
					errorMsg = "帐号正在使用!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_PEOPLE_FULL)  
				{
					errorMsg = "人数已经满!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_IN_PART_LIST)  
				{
					errorMsg = "部分用户列表!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_IN_ALL_LIST)  
				{
					errorMsg = "全部用户列表!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_STOP_LOGIN)  
				{
					errorMsg = "暂停登陆服务!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_NOT_ENOUGH_MONEY)  
				{
					errorMsg = CommonManager.GetMoneyName() + "不够!";
				}
				else if(headStruct.dwHandleCode == URE_TYPE.URE_IN_GAME_ROOM)  
				{
					errorMsg = "游戏房间!";
				}
				else  if(headStruct.dwHandleCode == URE_TYPE.URE_TIME_END)//时间到期
				{
					errorMsg = "时间到期!";
				}
				else  if(headStruct.dwHandleCode == URE_TYPE.URE_NO_VALIDATE)//帐号禁用
				{
					errorMsg = "用户帐号禁用!";
				}
				else  if(headStruct.dwHandleCode == URE_TYPE.URE_ADMIN_CUT)//帐号被管理员禁用
				{
					errorMsg = "用户被GM禁用!";
				}
				else  if(headStruct.dwHandleCode == URE_TYPE.URE_INVALID_ROOM_CLI_VER)//非法登录房间
				{
					errorMsg = "非法登录房间!";
				}
				else  if(headStruct.dwHandleCode == URE_TYPE.URE_OUTSIDE_MAX_MONEY)//身上的钱超过房间上限
				{
					errorMsg = "身上的钱超过房间上限!";
				}
                else if (headStruct.dwHandleCode == URE_TYPE.URE_ERROR_LEVEL)
                {
                    errorMsg = "用户的等级不够，不能进入房间!";
                }
				Loading.Instance.ShowNoteMsg("登陆游戏房间失败，"+errorMsg);
				if(SocketServer.Instance.IsClientConnect)
				{
					SocketServer.Instance.CloseSocket();
				}
				StopWHeartBeat();
			}
			else if(NetConstDefine.ASS_GR_HAVE_PERSON == headStruct.dwAssistantID)
			{
				UnityEngine.Debug.Log(" 登录w服务器成功！");
				// ASS_GR_HAVE_PERSON means logon succeeded: room state is cleared and the desk
				// table is rebuilt from CurrentRoomInfo. For example, uDeskCount 3 and uDeskPeople
				// 4 give keys 0, 1 and 2, each with 4 null seats. Later user and sit messages
				// index this table.
				DeskUserList.Clear();
				RoomUserList.Clear();
				IsCloseClient = false;
				DicDeskList.Clear();
				PreDeskIndex = -1;
				for(int i =0;i<NetWServer.Instance.CurrentRoomInfo.uDeskCount;i++)
				{
					DeskInfo info = new DeskInfo();
					SUserBaseInfo[] list = new SUserBaseInfo[NetWServer.Instance.CurrentRoomInfo.uDeskPeople];
					info.IsBegin = false;
					info.DeskUsers = list;
					info.DeskIndex = i;
					DicDeskList.Add(i,info);
				}
			}
			else if(NetConstDefine.ASS_GR_ENTER_ROOM == headStruct.dwAssistantID)										//进房成功，等待游戏开始
			{
				// Entering the room branches on context: the ShiTou room UI requests its config;
				// with a connected game client, manual-sit rooms show the desk list and rejoin the
				// last desk if unseated while auto-sit rooms send the start-up data; with no
				// client, auto-sit rooms launch it. The W heartbeat starts in every branch.
				UnityEngine.Debug.Log(" 登录w服务器完成，跳转到游戏场景！！！！！");
				Loading.Instance.HideLoadingMsg();
				if(UIRoom_ShiTou.Instance!=null){
					UIRoom_ShiTou.Instance.GetShiTouJianDaoConfig();
				}else
				if(SocketServer.Instance.IsClientConnect)
				{
					if(!CommonManager.IsAutoSit(NetWServer.Instance.CurrentRoomInfo.dwRoomRule))
					{
						if(HallUIManager.Instance!=null )
						{
							HallUIManager.Instance.ShowDeskList();
						}
						// A station of 255 means the user is not seated, so a sit request is sent,
						// preferring the desk and seat held in OldDeskNo and OldDeskStation.
						if(CommonBase._MyUserInfo.iDeskStation == 255)
						{

							QuickJoinDesk(OldDeskNo,OldDeskStation);
						}
					}
					else
					{
						ListenClientSuccess();
					}
				}
				else
				{
					if(CommonManager.IsAutoSit(NetWServer.Instance.CurrentRoomInfo.dwRoomRule))
					{
						StartGame(SocketServer.Instance.ListenPort);
					}
					else
					{
						if(HallUIManager.Instance!=null )
						{
							HallUIManager.Instance.ShowDeskList();
						}
					}
					// The test-room notice is shown only on the path where no game client is
					// connected.
					if(CommonManager.IsTestRoom(NetWServer.Instance.CurrentRoomInfo.dwRoomRule))
					{
						Loading.Instance.ShowBoxMsg("体验场每次登陆送1万，仅供体验，离开清零。",delegate() {
						},true);
					}
				}
				StartWHeartBeat();
			}
			break;
		case NetConstDefine.MDM_GR_MONEY:
			// Money messages are handled by NetZServer, with false as its last argument.
			NetZServer.Instance.Handle_MDM_GR_MONEY(headStruct,mainMsg,false);
			break;
		case NetConstDefine.MDM_GR_GAME_CONCTROL:
			if(headStruct.dwAssistantID == NetConstDefine.ASS_GR_SIT_BEGIN)												//用户坐下同意开始
			{
				// An empty body ends the case before parsing; otherwise a station of 255 skips the
				// seat update but the agreement can still reach the game client.
				if(mainMsg.Length <= 0) break;
				MSG_GR_R_UserAgree agree = DataParse.BytesToStruct<MSG_GR_R_UserAgree>(mainMsg);
				if(agree.bDeskStation != 255)
				{
					// The agreeing user is found through the desk seat, and that user's ID is then
					// used to mark the same state in RoomUserList.
					DicDeskList[agree.bDeskNO].DeskUsers[agree.bDeskStation].iUserState = NetConstDefine.USER_ARGEE;
					int uiUserID = DicDeskList[agree.bDeskNO].DeskUsers[agree.bDeskStation].uiUserID;
					for(int i =0;i<RoomUserList.Count;i++){
						if(RoomUserList[i].uiUserID == uiUserID){
							RoomUserList[i].iUserState = NetConstDefine.USER_ARGEE;
							UnityEngine.Debug.Log("房间同意  uiUserID="+uiUserID);
							break;
						}
					}
				}
				//发送本客户端
				if(agree.bDeskNO == CommonBase._MyUserInfo.iDeskNO)
				{
					SocketServer.Instance.SendData<MSG_GR_R_UserAgree>(agree,180,1,0);
				}
			}
			else if(headStruct.dwAssistantID == NetConstDefine.ASS_GR_GAME_BEGIN)											//游戏开始
			{
				UnityEngine.Debug.LogError("ASS_GR_GAME_BEGIN  接收到游戏开始消息=============");
				// For game begin and end the desk index is carried in dwHandleCode, not in the
				// body; unknown desks are ignored.
				if(DicDeskList.ContainsKey((int)headStruct.dwHandleCode))
				{
					int deskIndex = (int)headStruct.dwHandleCode;
					DicDeskList[deskIndex].IsBegin = true;
					if(null!= HallUIManager.Instance.UIDeskManager)
					{
						HallUIManager.Instance.UIDeskManager.updateDesk(deskIndex);
					}
					
					UnityEngine.Debug.LogError("刷新擂台状态============================");
					if(UIRoom_ShiTou.Instance!=null ){
						UIRoom_ShiTou.Instance.LeiTaiListManager.RefreshItemsState();
					}
					// At the local desk every room user on that desk becomes USER_PLAY_GAME, and
					// the game client is told the game has begun.
					if(CommonBase._MyUserInfo.iDeskNO == deskIndex)
					{

						for(int i =0;i<RoomUserList.Count;i++)
						{
							if(RoomUserList[i].iDeskNO == deskIndex)
							{
								RoomUserList[i].iUserState = NetConstDefine.USER_PLAY_GAME;
							}
						}
						CommonBase._MyUserInfo.iUserState = NetConstDefine.USER_PLAY_GAME;
						SocketServer.Instance.SendData(NetConstDefine.MDM_GR_USER_STATE,NetConstDefine.STATUS_GAME_BEGIN); //发送游戏开始消息
					}
				}
			}
			else if(headStruct.dwAssistantID == NetConstDefine.ASS_GR_GAME_END)											//游戏结束
			{
				if(DicDeskList.ContainsKey((int)headStruct.dwHandleCode))
				{
					int deskIndex = (int)headStruct.dwHandleCode;
					DicDeskList[deskIndex].IsBegin = false;
					if(null!= HallUIManager.Instance.UIDeskManager)
					{
						HallUIManager.Instance.UIDeskManager.updateDesk(deskIndex);
					}

					// At the local desk users on that desk go back to USER_SITTING and the game
					// client is told the game has ended.
					if(CommonBase._MyUserInfo.iDeskNO == deskIndex)
					{
						for(int i =0;i<RoomUserList.Count;i++)
						{
							if(RoomUserList[i].iDeskNO == deskIndex)
							{
								RoomUserList[i].iUserState = NetConstDefine.USER_SITTING;
							}
						}
						CommonBase._MyUserInfo.iUserState = NetConstDefine.USER_SITTING;
						SocketServer.Instance.SendData(NetConstDefine.MDM_GR_USER_STATE,NetConstDefine.STATUS_GAME_END); //发送游戏结束消息
					}

					// The ledger text is a header line, one line per ledger entry, then the tax
					// line with no newline after it; it is sent as a chat message only when
					// StringToByteArray returns bytes.
					if(deskIndex == CommonBase._MyUserInfo.iDeskNO)
					{
						//聊天报帐功能消息
						string tempstring ="本局结算:\n";
						for(int i = 0;i < mChatAccountInfo.Count; ++i)
						{
							tempstring += mChatAccountInfo[i] + "\n";
						}
						tempstring += mTaxstring;

						byte[] chatInfoBytes = CommonManager.StringToByteArray(tempstring);
						if(chatInfoBytes != null)
						{
							SocketServer.Instance.SendData(chatInfoBytes,NetConstDefine.MDM_GR_GAME_MANAGE,NetConstDefine.ASS_CHAT,0);
						}
					}


					// The ledger is cleared for the end of any desk in the table, not only the
					// local one.
					mChatAccountInfo.Clear();
					mTaxstring = string.Empty;
				}
			}
			else if(NetConstDefine.ASS_GR_SHIKONG_USER == headStruct.dwAssistantID)											//阳光
			{
				// Sunshine and active values are copied to the local user when the ID matches,
				// even if the room list has no entry, and to the room list entry when one exists.
				MSG_GR_GAME_SUNSHINE_ACTIVE msg = DataParse.BytesToStruct<MSG_GR_GAME_SUNSHINE_ACTIVE>(mainMsg);
				SUserBaseInfo setUserInfo = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == msg.iUserID;
				});
				if(msg.iUserID == CommonBase._MyUserInfo.uiUserID)
				{
					CommonBase._MyUserInfo.iActiveVal = msg.iActiveVal;
					CommonBase._MyUserInfo.iSunshineVal = msg.iSunshineVal;
					HallManager.Instance.FlashUserInfo();
				}
				if(setUserInfo!=null)
				{
					setUserInfo.iActiveVal = msg.iActiveVal;
					setUserInfo.iSunshineVal = msg.iSunshineVal;
				}
			}
			else if(NetConstDefine.ASS_GR_SHIKONG == headStruct.dwAssistantID)											//转账
			{
				// iSendAmount is added to bank balances; the local user's own balance changes only
				// when that user is in the room list with a desk other than 255.
				MSG_GR_SEND_MONEY_NOTFIY msg = DataParse.BytesToStruct<MSG_GR_SEND_MONEY_NOTFIY>(mainMsg);
				SUserBaseInfo setUserInfo = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == msg.iUserID;
				});
				if(msg.iUserID == CommonBase._MyUserInfo.uiUserID && setUserInfo != null && setUserInfo.iDeskNO!=255)
				{
					CommonBase._MyUserInfo.iBank+=msg.iSendAmount;
				}
				if(setUserInfo!=null)
				{
					setUserInfo.iBank+=msg.iSendAmount;
					// This check compares desks only, so a room list entry and the local user both
					// at desk 255 also match.
					if(setUserInfo.iDeskNO == CommonBase._MyUserInfo.iDeskNO)
					{
						SendUpdateUserInfo(setUserInfo);
					}
					//gm
					if(UIGMManager!=null && UIGMManager.DicItems.ContainsKey(setUserInfo.uiUserID))
					{
						UIGMManager.DicItems[setUserInfo.uiUserID].ShowInfo();
					}
				}
			}
			else if(NetConstDefine.ASS_GR_REFRESH_USERPOINT == headStruct.dwAssistantID)											//经验
			{
				// Points add to money and experience: the local user's money is left alone in test
				// rooms, but the room list entry is updated in every room type.
				MSG_GR_R_UserPoint msg = DataParse.BytesToStruct<MSG_GR_R_UserPoint>(mainMsg);
				SUserBaseInfo setUserInfo = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == msg.dwUserID;
				});
				if(msg.dwUserID == CommonBase._MyUserInfo.uiUserID)
				{
					if(!CommonManager.IsTestRoom(NetWServer.Instance.CurrentRoomInfo.dwRoomRule))
					{
						CommonBase._MyUserInfo.iMoney += msg.dwMoney;
					}
					CommonBase._MyUserInfo.iExperience += msg.nExp;
					HallManager.Instance.FlashUserInfo();
				}
				if(setUserInfo != null && setUserInfo.iDeskNO != 255 && setUserInfo.iDeskNO == CommonBase._MyUserInfo.iDeskNO)
				{
					//记账功能
					string chatInfo = setUserInfo.szNickName + ":" + (msg.dwMoney + msg.iTaxCom);
					mChatAccountInfo.Add(chatInfo);
					if(msg.dwUserID == CommonBase._MyUserInfo.uiUserID)
					{
						mTaxstring = "本局服务费:" + msg.iTaxCom;
					}
				}
				if(setUserInfo!=null)
				{
					setUserInfo.iMoney += msg.dwMoney;
					setUserInfo.iExperience += msg.nExp;
					// Unlike the ledger check above, this one tests the seat station for 255
					// rather than the desk number.
					if(setUserInfo.iDeskNO == CommonBase._MyUserInfo.iDeskNO && setUserInfo.iDeskStation != 255)
					{
						SendUpdateUserInfo(setUserInfo);
					}
					//gm
					if(UIGMManager!=null && UIGMManager.DicItems.ContainsKey(setUserInfo.uiUserID))
					{
						UIGMManager.DicItems[setUserInfo.uiUserID].ShowInfo();
					}
				}
				else
				{
					UnityEngine.Debug.LogError("刷新用户经验金币值 找不到用户dwUserID:"+msg.dwUserID);
				}
			}
			else if(NetConstDefine.ASS_GR_GAME_VIRTUAL_DESK_INFO == headStruct.dwAssistantID){
				//普通场百家乐虚拟桌子数据
				BJLVirtualDeskCfg = DataParse.BytesToStruct<MSG_GR_GAME_BJL_VIRTUAL_DESK>(mainMsg);
				UnityEngine.Debug.LogError("百人游戏普通场  iVirtualDeskCount:"+BJLVirtualDeskCfg.iVirtualDeskCount+" iDeskPeopleCount:"+BJLVirtualDeskCfg.iDeskPeopleCount);
			}
			break;
		case NetConstDefine.MDM_GM_MANAGE:
			// GM manage messages go to the game client unchanged, with the same main and assistant
			// IDs.
			SocketServer.Instance.SendData(mainMsg,headStruct.dwMainID,headStruct.dwAssistantID);
			break;
		case NetConstDefine.MDM_GR_TALK:																				//聊天
			break;
		case NetConstDefine.MDM_GR_USER_ACTION:															//用户进出 桌子上的用户状态
			HandleUserActionMessage(headStruct,mainMsg);
			break;
		case NetConstDefine.MDM_GR_INFO:																				//通知客户端
			// Assistant IDs 1 and 2 carry an array of UserInfoStruct; unknown users are added and
			// seated when their station is below uDeskPeople, while users already listed are not
			// updated.
			if(headStruct.dwAssistantID == 2 || headStruct.dwAssistantID == 1)				//获取房间用户列表
			{
				List<UserInfoStruct> UserList = DataParse.ByteListToStructList<UserInfoStruct>(mainMsg);
				for(int i =0;i <UserList.Count;i++)
				{
					UserInfoStruct userInfo = UserList[i];
					SUserBaseInfo user = RoomUserList.Find(delegate(SUserBaseInfo item) {
						return item.uiUserID == userInfo.dwUserID;
					});
					if(user == null)
					{
						SUserBaseInfo player = new SUserBaseInfo();
						CommonManager.Format_SUserBaseInfo(userInfo,player);
						RoomUserList.Add(player);
						if(DicDeskList.ContainsKey(player.iDeskNO))
						{
							if(player.iDeskStation >=0 && player.iDeskStation <NetWServer.Instance.CurrentRoomInfo.uDeskPeople)
							{
								DicDeskList[player.iDeskNO].DeskUsers[player.iDeskStation] = player;
							}
							// IsBegin is rewritten for each new user at the desk, so the last such
							// user in the list decides it.
							DicDeskList[player.iDeskNO].IsBegin = (player.iUserState == NetConstDefine.USER_PLAY_GAME  || player.iUserState == NetConstDefine.USER_CUT);
						}
					}
					//自己的信息
					if(CommonBase._MyUserInfo.uiUserID == userInfo.dwUserID)
					{
						CommonBase._MyUserInfo.iUserState = userInfo.bUserState;
						CommonBase._MyUserInfo.iDeskNO = userInfo.bDeskNO;
						CommonBase._MyUserInfo.iDeskStation = userInfo.bDeskStation;
					}
				}
			}
			else if(NetConstDefine.ASS_SUPER_USER_MASTER == headStruct.dwAssistantID)		
			{
				// Sets the owner of each listed desk that exists in the table.
				List<MSG_GR_DeskStation> list = DataParse.ByteListToStructList<MSG_GR_DeskStation>(mainMsg);
				for(int i=0;i<list.Count;i++)
				{
					MSG_GR_DeskStation desk = list[i];
					if(DicDeskList.ContainsKey(desk.bDeskNo))
					{
						DicDeskList[desk.bDeskNo].OwnerUserID = desk.uOwnerUserID;
					}
				}
			}
			else if(NetConstDefine.ASS_GR_LOGON_SUCCESS == headStruct.dwAssistantID)		
			{
				// The raw body goes to the game client first, then it is parsed into
				// DeskStationList, where a desk number seen again replaces the older entry.
				SocketServer.Instance.SendData(mainMsg,NetConstDefine.MDM_GR_INFO,NetConstDefine.ASS_GR_LOGON_SUCCESS);
				List<MSG_GR_DeskStation2> deskList = DataParse.ByteListToStructList<MSG_GR_DeskStation2>(mainMsg);
				UnityEngine.Debug.Log("log by dev 收到："+deskList.Count);
				for(int i=0;i<deskList.Count;i++)
				{	
					DeskStationList[deskList[i].bDeskNo] = deskList[i];
				}
				if(null != UIRoom_ShiTou.Instance){
					UIRoom_ShiTou.Instance.LeiTaiListManager.RefreshSInfo();
				}
			}

			break;
		case NetConstDefine.MDM_REFRESH:
			// Refresh values are assigned, not added, so this message overwrites whatever earlier
			// increments produced.
			if(NetConstDefine.ASS_UPDATE_USER == headStruct.dwAssistantID)
			{
				MSG_GP_USER_REFLASH userInfo = DataParse.BytesToStruct<MSG_GP_USER_REFLASH>(mainMsg);
				SUserBaseInfo flashInfo = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == userInfo.dwUserID;
				});
				if(userInfo.dwUserID == CommonBase._MyUserInfo.uiUserID)
				{
					// In test rooms the local user's bank and money are kept, but the room list
					// entry below still takes the server values.
					if(!CommonManager.IsTestRoom(NetWServer.Instance.CurrentRoomInfo.dwRoomRule))
					{
						CommonBase._MyUserInfo.iBank = userInfo.dwBank;
						CommonBase._MyUserInfo.iMoney = userInfo.dwMoney;
					}
					CommonBase._MyUserInfo.iTreasure = userInfo.dwTreasure;
					CommonBase._MyUserInfo.iExperience = userInfo.iExperience;
					CommonBase._MyUserInfo.iExchangeBill = userInfo.iExchangeBill;
					CommonBase._MyUserInfo.iMaxExpVal = userInfo.iMaxExpVal;
					CommonBase._MyUserInfo.iGameLevel = userInfo.iLevel;
					CommonBase._MyUserInfo.iVipLevel = userInfo.iVipLevel;
                    CommonBase._MyUserInfo.iVipFace = userInfo.iVipFace;
                    CommonBase._MyUserInfo.iVipAnimation = userInfo.iVipAnimation;
					HallManager.Instance.FlashUserInfo();
				}
				if(flashInfo!=null)
				{
					flashInfo.iBank = userInfo.dwBank;
					flashInfo.iMoney = userInfo.dwMoney;
					flashInfo.iTreasure = userInfo.dwTreasure;
					flashInfo.iExperience = userInfo.iExperience;
					flashInfo.iExchangeBill = userInfo.iExchangeBill;
					flashInfo.iMaxExpVal = userInfo.iMaxExpVal;
					flashInfo.iGameLevel = userInfo.iLevel;
					flashInfo.iVipLevel = userInfo.iVipLevel;
                    flashInfo.iVipFace = userInfo.iVipFace;
                    flashInfo.iVipAnimation = userInfo.iVipAnimation;
					
					
					if(flashInfo.iDeskNO == CommonBase._MyUserInfo.iDeskNO && flashInfo.iDeskNO != 255)
					{
						SendUpdateUserInfo(flashInfo);
					}
					//gm
					if(UIGMManager!=null && UIGMManager.DicItems.ContainsKey(flashInfo.uiUserID))
					{
						UIGMManager.DicItems[flashInfo.uiUserID].ShowInfo();
					}
				}
			}
			break;
		case NetConstDefine.MDM_KEEP_ALIVE:
			// Keep-alive messages are passed on only while the game client is connected; otherwise
			// they are dropped.
			if(SocketServer.Instance.IsClientConnect)
			{
				SocketServer.Instance.SendData(mainMsg,headStruct.dwMainID,headStruct.dwAssistantID);
			}
			break;
		case NetConstDefine.MDM_SHUIJINGTABEL:
			// 水晶之里
			{
				// The level reward is the sum of all reward items for the new level, split by
				// type. For example, level 5 with currency items of 100 and 50 and one ticket item
				// of 3 adds 150 money and 3 exchange bills; other reward types are ignored.
				if(NetConstDefine.ASS_SHUIJINGBOUUS == headStruct.dwAssistantID)
				{
					MSG_GR_UpdateLevel msg = DataParse.BytesToStruct<MSG_GR_UpdateLevel>(mainMsg);
					SUserBaseInfo setUserInfo = RoomUserList.Find(delegate(SUserBaseInfo item) {
						return item.uiUserID == msg.iUserID;
					});
					
					int iAllMoney=0;
					int iAllExchangeBill=0;
					int iAllTreasure=0;
					//彩金
					for(int i=0;i< HallManager.LevelRewardItemList.Count;i++)
					{
						MSG_LEVEL_REWARDITEM rewardItem = HallManager.LevelRewardItemList[i];
						if(rewardItem.iLevel==msg.ilevelVal)
						{
							if(HallManager.LevelRewardItemList[i].iRewardType==REWARD_LEVELCONFIG.REWARD_TYPE_CURRENCY)
							{
								iAllMoney+=HallManager.LevelRewardItemList[i].iRewardCount;
							}else if(HallManager.LevelRewardItemList[i].iRewardType==REWARD_LEVELCONFIG.REWARD_TYPE_RETICKE)
							{
								iAllExchangeBill+=HallManager.LevelRewardItemList[i].iRewardCount;
							}
							else if(HallManager.LevelRewardItemList[i].iRewardType==REWARD_LEVELCONFIG.REWARD_TYPE_WEALTH)
							{
								iAllTreasure+=HallManager.LevelRewardItemList[i].iRewardCount;
							}
						}
					}
					
					if(msg.iUserID == CommonBase._MyUserInfo.uiUserID)
					{
						CommonBase._MyUserInfo.iMoney += iAllMoney;
						CommonBase._MyUserInfo.iExchangeBill += iAllExchangeBill;
						CommonBase._MyUserInfo.iTreasure += iAllTreasure;
						HallManager.Instance.FlashUserInfo();
					}
					if(setUserInfo!=null)
					{
						setUserInfo.iMoney += iAllMoney;
						setUserInfo.iExchangeBill += iAllExchangeBill;
						setUserInfo.iTreasure += iAllTreasure;
						// The raw level message, not the computed totals, is what reaches the game
						// client for users at the local desk.
						if(setUserInfo.iDeskNO == CommonBase._MyUserInfo.iDeskNO && setUserInfo.iDeskNO != 255)
						{
							SocketServer.Instance.SendData(mainMsg,22,3);
						}
						//gm
						if(UIGMManager!=null && UIGMManager.DicItems.ContainsKey(setUserInfo.uiUserID))
						{
							UIGMManager.DicItems[setUserInfo.uiUserID].ShowInfo();
						}
					}
				}
			}
			break;
		case NetConstDefine.MDM_TASK:
			// 任务系统
			{
				UnityEngine.Debug.Log("任务系统消息(118)！！");
				// Task messages are forwarded with a fixed main ID and the incoming assistant ID.
				SocketServer.Instance.SendData(mainMsg,15,headStruct.dwAssistantID);
			}
			break;
		case NetConstDefine.MDM_PLATELIVE:
                if (headStruct.dwAssistantID == NetConstDefine.ASS_NAICK)					
			{
				// Updates the listed user's name, balances, level, gender and VIP level;
				// CommonBase._MyUserInfo is not changed by this message.
				MSG_CHANGE_NICK msg = DataParse.BytesToStruct<MSG_CHANGE_NICK>(mainMsg);
				SUserBaseInfo user = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == msg.uUserID;
				});
				if(user != null)
				{
					user.iBank = msg.uBank;
					user.szNickName = CommonManager.ByteArrayToString(msg.szNick);
					user.iMoney = msg.uMoney;
					user.iExperience = msg.dwExperience;
					user.iGameLevel = msg.uLevel;
					user.bBoy = msg.byBoy == 1;
					user.iVipLevel = msg.iVipLevel;
					
					
					if(user.iDeskNO == CommonBase._MyUserInfo.iDeskNO && user.iDeskNO!=255)
						SendUpdateUserInfo(user);
				}
			}
			break;
		case NetConstDefine.MDM_PAODIAN:
			{
				// Every PAODIAN message is forwarded raw after handling; a user-data reply with
				// handle code 1 credits the stored iEverySendMoney to the local user.
				if(headStruct.dwAssistantID==NetConstDefine.ASS_PAODIAN_CONFIG){
					PaoDianCofig=DataParse.BytesToStruct<MSG_PaoDian_Config>(mainMsg);
				}else if(headStruct.dwAssistantID==NetConstDefine.ASS_PAODIAN_USERDATA){
					if(headStruct.dwHandleCode==1){
						CommonBase._MyUserInfo.iMoney+=PaoDianCofig.iEverySendMoney;
						HallManager.Instance.FlashUserInfo();
					}
				}
				SocketServer.Instance.SendData(mainMsg,50331682,headStruct.dwAssistantID);
			}
			break;
		}
	}
	/// <summary>
	/// Handles MDM_GR_USER_ACTION by assistant ID; ownership, seat and state updates here must
	/// happen before HallUIManager and the game client are told, since both read the shared lists.
	/// </summary>
	private	void HandleUserActionMessage(NetMessageHead headStruct,byte[] mainMsg)
	{
		switch(headStruct.dwAssistantID)
		{
		case NetConstDefine.ASS_GR_USER_HIT_BEGIN:																//用户同意开始
			UnityEngine.Debug.Log("用户同意开始  ASS_GR_USER_HIT_BEGIN");
			break;
		case NetConstDefine.ASS_GR_USER_COME:																//用户进入
			{
				// A new user is added unseated from the local point of view; no desk slot is
				// filled here, and a user already listed is left as is.
				UserInfoStruct userInfo = DataParse.BytesToStruct<UserInfoStruct>(mainMsg);
				SUserBaseInfo user = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == userInfo.dwUserID;
				});
				if(user == null)
				{
					SUserBaseInfo player = new SUserBaseInfo();
					CommonManager.Format_SUserBaseInfo(userInfo,player);
					RoomUserList.Add(player);
					if(null!=  UIGMManager && player!=null)
					{
						UIGMManager.AddUser(player,true);
					}
				}
			}
			break;
		case NetConstDefine.ASS_GR_USER_LEFT:																//用户退出
			{
				// The body starts with the 4-byte user ID; an unknown user ends the handling.
				int userID = BitConverter.ToInt32(mainMsg,0);
				SUserBaseInfo user = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == userID;
				});
				if(user == null)
				{
					return;
				}
				//自己坐下的人不判断
				if(user.iDeskNO == CommonBase._MyUserInfo.iDeskNO && user.iDeskStation!=255)
				{
					if(user.uiUserID != CommonBase._MyUserInfo.uiUserID)
					{
						SendUserStandUp(userID);
					}
				}
				// The station must be a seat of the desk, so a station of 255 (not seated) is
				// skipped.
				if(DicDeskList.ContainsKey(user.iDeskNO) && user.iDeskStation >=0 && user.iDeskStation < DicDeskList[user.iDeskNO].DeskUsers.Length)
				{
					if(HallUIManager.Instance!= null)
					{
						HallUIManager.Instance.UIDeskManager.Action_UserLeave(userID,user.iDeskNO,user.iDeskStation);
					}
					// The seat is cleared before the user is removed from the list, so the desk
					// never holds a user the list no longer has.
					DicDeskList[user.iDeskNO].DeskUsers[user.iDeskStation] = null;
				}
				if(null!=  UIGMManager )
				{
					UIGMManager.RemoveUser(user);
				}
				RoomUserList.Remove(user);
			}
			break;
		case NetConstDefine.ASS_GR_NEW_ASSIGN_USER_DESK:											//分配新桌子
			// Passes a new-desk request to the game client; the body is not read.
			SocketServer.Instance.SendData(13,4); //发送建立新桌子的请求
			break;
		case NetConstDefine.ASS_GR_USER_CUT:																//用户掉线
			{
				// A dropped user is marked USER_CUT but stays seated; the game client hears of it
				// only for the local desk.
				MSG_GR_R_UserCut userCut = DataParse.BytesToStruct<MSG_GR_R_UserCut>(mainMsg);
				SUserBaseInfo user = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == userCut.dwUserID;
				});
				if(user != null)
				{
					user.iUserState = NetConstDefine.USER_CUT;
					if(user.iDeskNO == CommonBase._MyUserInfo.iDeskNO)
					{
						SendUserOffLine(userCut.dwUserID);
					}
				
					if(UIGMManager!=null && UIGMManager.DicItems.ContainsKey(user.uiUserID))
					{
						UIGMManager.DicItems[user.uiUserID].ShowInfo();
					}
				}
			}
			break;
		case NetConstDefine.ASS_GR_USER_STATE:				 							//玩家状态改变
			{
				// Only the state changes; desk and station keep their values.
				MSG_GR_R_UserSit userStatus = DataParse.BytesToStruct<MSG_GR_R_UserSit>(mainMsg);
				SUserBaseInfo user = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == userStatus.dwUserID;
				});
				if(user != null)
				{
					user.iUserState = userStatus.bUserState;
					if(UIGMManager!=null && UIGMManager.DicItems.ContainsKey(user.uiUserID))
					{
						UIGMManager.DicItems[user.uiUserID].ShowInfo();
					}
				}
				if(CommonBase._MyUserInfo.uiUserID == userStatus.dwUserID)
				{
					CommonBase._MyUserInfo.iUserState = userStatus.bUserState;
				}
			}
			break;
		// Stand-up, sit failure and case 26 share one handling: desk ownership and begun state are
		// cleared, the seat is emptied when in range, and the user is unseated.
		case NetConstDefine.ASS_GR_USER_DOWN:																//用户站起
		case NetConstDefine.ASS_GR_USER_SIT_FAILE:
		case 26:
			{
				MSG_GR_R_UserSit msg = DataParse.BytesToStruct<MSG_GR_R_UserSit>(mainMsg);
				SUserBaseInfo user = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == msg.dwUserID;
				});
				// Ownership is cleared only when the message flags the leaving user as the desk
				// owner.
				if(msg.bIsDeskOwner == 1 && DicDeskList.ContainsKey(msg.bDeskIndex))
				{
					DicDeskList[msg.bDeskIndex].OwnerUserID = 0;
				}
				if(DicDeskList.ContainsKey(msg.bDeskIndex))
				{
					DicDeskList[msg.bDeskIndex].IsBegin = false;
					if(null!= UILeiTaiList.Instance){
						UILeiTaiList.Instance.RefreshItemsState();
					}
				}
				if(HallUIManager.Instance!= null)
				{
					HallUIManager.Instance.UIDeskManager.Action_UserLeave(msg.dwUserID,msg.bDeskIndex,msg.bDeskStation);
				}
				if(DicDeskList.ContainsKey(msg.bDeskIndex) && msg.bDeskStation >=0 && msg.bDeskStation <NetWServer.Instance.CurrentRoomInfo.uDeskPeople)
				{
					DicDeskList[msg.bDeskIndex].DeskUsers[msg.bDeskStation] = null;
				}
				if(user!=null)
				{
					// The desk comparison runs before the reset to 255 below, since it needs the
					// desk the user is leaving.
					if(user.iDeskNO == CommonBase._MyUserInfo.iDeskNO && user.iDeskStation!=255)
					{
						SendUserStandUp(msg.dwUserID);
						if(user.uiUserID == CommonBase._MyUserInfo.uiUserID)
						{
							CommonBase._MyUserInfo.iDeskNO = 255;
							CommonBase._MyUserInfo.iDeskStation = 255;
							CommonBase._MyUserInfo.iUserState = NetConstDefine.USER_NO;
						}
					}
					user.iDeskNO = 255; 																//玩家桌子号码
					user.iDeskStation = 255;															//玩家座位号码
					user.iUserState = NetConstDefine.USER_NO;												//玩家状态
					if(UIGMManager!=null && UIGMManager.DicItems.ContainsKey(user.uiUserID))
					{
						UIGMManager.DicItems[user.uiUserID].ShowInfo();
					}
				}
			}
			break;
		case NetConstDefine.ASS_GR_USER_SIT:																//用户坐下 NetConstDefine.ASS_GR_USER_SIT_SUCCESS 
		case NetConstDefine.ASS_GR_USER_SIT_SUCCESS:
			{
				// Sit and sit-success share one handling: the room list entry takes the new desk
				// and station, then the seat slot, the hall UI and the owner are updated.
				MSG_GR_R_UserSit userStatus = DataParse.BytesToStruct<MSG_GR_R_UserSit>(mainMsg);
				SUserBaseInfo user = RoomUserList.Find(delegate(SUserBaseInfo item) {
					return item.uiUserID == userStatus.dwUserID;
				});
				
				if(user != null)
				{
					// A user already in USER_PLAY_GAME keeps that state when a sit message
					// arrives.
					if(user.iUserState!=NetConstDefine.USER_PLAY_GAME)
						user.iUserState = userStatus.bUserState; //不修改玩游戏的状态 bug 
					user.iDeskNO = userStatus.bDeskIndex; 							//玩家桌子号码
					user.iDeskStation = userStatus.bDeskStation;						//玩家座位号码
					// For the local user this compares against the desk from before the update
					// further down, so a fresh sit is sent to the client through
					// ListenClientSuccess instead.
					if(user.iDeskNO == CommonBase._MyUserInfo.iDeskNO)
					{
						SendUserSit(user);
					}
					if(DicDeskList.ContainsKey(userStatus.bDeskIndex) && userStatus.bDeskStation >=0 && userStatus.bDeskStation <NetWServer.Instance.CurrentRoomInfo.uDeskPeople)
					{
						DicDeskList[userStatus.bDeskIndex].DeskUsers[userStatus.bDeskStation] = user;
					}
					if(HallUIManager.Instance!= null)
						HallUIManager.Instance.UIDeskManager.Action_UserSit(user);
					if(UIGMManager!=null && UIGMManager.DicItems.ContainsKey(user.uiUserID))
					{
						UIGMManager.DicItems[user.uiUserID].ShowInfo();
					}
				}
				if(userStatus.bIsDeskOwner == 1 && DicDeskList.ContainsKey(userStatus.bDeskIndex))
				{
					DicDeskList[userStatus.bDeskIndex].OwnerUserID = (uint)userStatus.dwUserID;
				}
				// For the local user the seat is remembered for rejoining, the retry counters
				// reset, and the game client either gets its start-up data or is launched.
				if(userStatus.dwUserID == CommonBase._MyUserInfo.uiUserID)
				{
					CommonBase._MyUserInfo.iDeskNO = userStatus.bDeskIndex;
					CommonBase._MyUserInfo.iDeskStation = userStatus.bDeskStation;
					CommonBase._MyUserInfo.iUserState = userStatus.bUserState;
					OldDeskNo = userStatus.bDeskIndex;
					OldDeskStation = userStatus.bDeskStation;
					
					IsCloseClient = false;
					SitErrorCount = 0;
					PreDeskIndex = -1;
					
					if(SocketServer.Instance.IsClientConnect)
					{
						uint iType = 0;
						// Type 1 marks an auto-sit room with a real desk and seat; otherwise the
						// client gets type 0.
						if(CommonManager.IsAutoSit(NetWServer.Instance.CurrentRoomInfo.dwRoomRule) && userStatus.bDeskIndex != 255 && userStatus.bDeskStation != 255)
						{
							iType = 1; //快速坐下
						}
						ListenClientSuccess(iType);
					}
					else
					{
						StartGame(SocketServer.Instance.ListenPort);
					}
				}
			}
			break;
		case NetConstDefine.ASS_GR_GET_USER_INFO:																//获取用户信息
			// ASS_GR_GET_USER_INFO reports sit results in dwHandleCode: success clears the failure
			// count, the failed code ends handling silently, and any other code is a sit error.
			if(headStruct.dwHandleCode == NetConstDefine.ASS_GR_GET_USER_INFO_SUCCESS)
			{
				SitErrorCount = 0;
			}
			else if(headStruct.dwHandleCode == NetConstDefine.ASS_GR_GET_USER_INFO_FAILED)
			{
				return;
			}
			else
			{
				// Failed sits are retried after 2 seconds, up to 3 tries in all. The third failure
				// shows the reason and resets the count. The retry goes through Invoke of
				// InvokeQuickJoinDesk, which passes the default 255 arguments, so the last desk is
				// not preferred on a retry.
				SitErrorCount++;
				if(SitErrorCount == 3)
				{
					SitErrorCount = 0;
					Loading.Instance.HideLoadingMsg();
					// Enum.Parse on the numeric text yields a value even when it has no name, so
					// IsDefined decides between the named reason and the generic message.
					ERR_GR_SIT_RESULTS err = (ERR_GR_SIT_RESULTS)Enum.Parse(typeof(ERR_GR_SIT_RESULTS), headStruct.dwHandleCode.ToString());
					if(Enum.IsDefined(typeof(ERR_GR_SIT_RESULTS), (int)headStruct.dwHandleCode))
					{
						string errStr = err.ToString();
						if(err ==  ERR_GR_SIT_RESULTS.NotEnoughExp)
						{
							errStr = CommonManager.GetMoneyName()+"不足！";
						}
                        Loading.Instance.ShowBoxMsg("搓桌失败，" + errStr, delegate()
                        {
                           
                        },true);
					}
					else
					{
						Loading.Instance.ShowBoxMsg("搓桌失败！",delegate() {
						},true);
						return ;
					}
				}
				else
				{
					Invoke("InvokeQuickJoinDesk",2);
				}
			}
			if(SitErrorCount == 3)
			{
				SitErrorCount = 0;
				Loading.Instance.HideLoadingMsg();
			}
			break;
		case NetConstDefine.ASS_GR_GET_USER_INFO_LIST:															//用户列表信息
			break;
		case NetConstDefine.ASS_GR_SIT_TEAM:																//配桌
			{
				// The body is a desk index followed by one 4-byte user ID per seat. For example,
				// uDeskPeople 4 needs 20 bytes: the desk at offset 0 and IDs at 4, 8, 12 and 16
				// for stations 0 to 3, where an ID of 0 leaves that seat alone.
				if(mainMsg.Length != (NetWServer.Instance.CurrentRoomInfo.uDeskPeople +1)*4)
				{
					UnityEngine.Debug.LogError("   排队用户坐下 数据长度不正确！ mainMsg.Length:"+mainMsg.Length+"  NetWServer.Instance.CurrentRoomInfo.uDeskPeople * 4:"+NetWServer.Instance.CurrentRoomInfo.uDeskPeople * 4);
					return;
				}
				List<SUserBaseInfo> userList = new List<SUserBaseInfo>();
				int deskIndex = BitConverter.ToInt32(mainMsg,0);
				bool IsHaveTeam = false;
				for(int i =1;i < NetWServer.Instance.CurrentRoomInfo.uDeskPeople+1;i++)
				{
					int userID =BitConverter.ToInt32(mainMsg,i*4);
					if(userID>0)
					{
						SUserBaseInfo tempUser = RoomUserList.Find(delegate(SUserBaseInfo item) {
							return item.uiUserID == userID;
						});
						if(tempUser != null)
						{
							tempUser.iDeskNO = deskIndex;
							tempUser.iDeskStation = i -1;
							tempUser.iUserState = NetConstDefine.USER_SITTING;
							userList.Add(tempUser);
							if(UIGMManager!=null && UIGMManager.DicItems.ContainsKey(tempUser.uiUserID))
							{
								UIGMManager.DicItems[tempUser.uiUserID].ShowInfo();
							}
							DicDeskList[deskIndex].DeskUsers[i-1] = tempUser;
						}
						else
						{
							UnityEngine.Debug.LogError("房间中不存在该用户！");
						}
						if(userID == CommonBase._MyUserInfo.uiUserID)
						{
							CommonBase._MyUserInfo.iDeskNO = deskIndex;
							CommonBase._MyUserInfo.iDeskStation = i -1;
							CommonBase._MyUserInfo.iUserState = NetConstDefine.USER_SITTING;
							IsHaveTeam = true;
						}
					}
				}
				// The seated users are sent to the game client only when the local user is in this
				// team.
				if(IsHaveTeam)
				{
					for(int i =0;i<userList.Count;i++)
					{
						SendUserSit(userList[i]);
					}
				}
			}
			break;
		case NetConstDefine.ASS_GR_NOMONEY:																	//钱不够
			// Outside NET_TYPE_PLAY rooms the hall is brought forward with a message; the notice
			// is forwarded to the game client in every room type.
			if(NetWServer.Instance.CurrentRoomInfo.uNameID != GameTypeConst.NET_TYPE_PLAY)
			{
				BringWindowToTop();
				HallUIManager.Instance.ShowGameList();
				Loading.Instance.ShowBoxMsg("你的"+CommonManager.GetMoneyTypeName((int)eMoneyType.MenMoney)+"不足，请先去兑换！",delegate() {
				},true);
			}
			SocketServer.Instance.SendData(NetConstDefine.MDM_GM_MANAGE_SETTING,NetConstDefine.ASS_GR_NOMONEY);//发送不够消息给游戏内的客户端
			break;
		case NetConstDefine.ASS_GR_NOEXPVAL: // 经验不够被踢房间
			UnityEngine.Debug.Log("ASS_GR_NoMoneyTickRoom 用户钱不够，被踢出房间");
			if(NetWServer.Instance.CurrentRoomInfo.uNameID != GameTypeConst.NET_TYPE_PLAY)
			{
				BringWindowToTop();
				HallUIManager.Instance.ShowGameList();
				Loading.Instance.ShowBoxMsg("你的"+CommonManager.GetMoneyTypeName((int)eMoneyType.MenMoney)+"不足，请先去兑换！",delegate() {
				},true);
			}
			break;
		case NetConstDefine.ASS_GET_JIANDAO_CONFIG: // 获取石头剪刀布配置信息
			// The config is stored in ConfigInfo for other code to read and shown if the ShiTou
			// room UI is open.
			ConfigInfo.JianDaoConfig = DataParse.BytesToStruct<sJianDaoConfig>(mainMsg);
			if(UIRoom_ShiTou.Instance!=null){
				UIRoom_ShiTou.Instance.ShowShiTouJianDaoConfigInfo();
			}
			UnityEngine.Debug.Log("获取石头剪刀布配置  nTax:"+ConfigInfo.JianDaoConfig.nTax+" nMinMoney:"+ConfigInfo.JianDaoConfig.nMinMoney);
			break;
		 case NetConstDefine.ASS_GET_JIANDAO_RECORD: // 获取石头剪刀布战绩信息
				{
					// The body starts with a MSG_GET_JianDao_Record_List header and the rest is a
					// record array. Records from each message are appended, and a dwHandleCode of
					// 2 marks the last batch, which sorts the history and refreshes the list.
					int readLen = DataParse.GetStructLength<MSG_GET_JianDao_Record_List>();
					byte[] contentByte = new byte[mainMsg.Length-readLen];
					
					Array.Copy(mainMsg,readLen,contentByte,0,contentByte.Length);
					List<MSG_GET_JianDao_Record> mList=DataParse.ByteListToStructList<MSG_GET_JianDao_Record>(contentByte);
					ShitouJianDaobu.DataMgr.Inistance.HistoryList.AddRange(mList);
					if(headStruct.dwHandleCode == 2)
					 {
						 ShitouJianDaobu.DataMgr.Inistance.SortFunc();
						 if(UIZhanjiList.Instance!=null){
							 UIZhanjiList.Instance.RefreshSInfo();
						 }
					 }
				}
			 break;
		case NetConstDefine.ASS_CHUANGJIAN_DESK: //创建桌子
			 UnityEngine.Debug.Log("建桌子返回结果 dwHandleCode:"+headStruct.dwHandleCode);
			 
			 // Result code 0 is success, 1 to 3 index the reason texts, and any larger code shows
			 // the generic failure.
			 string[] dcStr=new string[4];
			 dcStr[0]="摆擂成功！";
			 dcStr[1]="摆擂失败，"+CommonManager.GetMoneyName()+"不足！";
			 dcStr[2]="摆擂失败，没空桌！";
			 dcStr[3]="摆擂失败，未知原因！";
			 if(headStruct.dwHandleCode == 0){
                 UIRoom_ShiTou.Instance.ShowBLSuccess();
			 }else if(headStruct.dwHandleCode < 4){
				 Loading.Instance.ShowNoteMsg(dcStr[headStruct.dwHandleCode]);
			 }else{
				 Loading.Instance.ShowNoteMsg("摆擂失败，未知原因！");
			 }
			break;
		 case NetConstDefine.ASS_DELETE_DESK: // 删除桌子
			 
			 UnityEngine.Debug.Log("删除桌子返回结果 dwHandleCode:"+headStruct.dwHandleCode);
			// Codes other than 1 and 2 all show the generic note.
			if(headStruct.dwHandleCode == 1){
				Loading.Instance.ShowNoteMsg("非桌子主人，不能取消");
			}else if(headStruct.dwHandleCode ==2){
				Loading.Instance.ShowBoxMsg("擂台有玩家挑战，无法解散。",delegate() {
				},false);
			}else{
				Loading.Instance.ShowNoteMsg("未知的错误");
			}
			 break;
		 case NetConstDefine.ASS_OUT_DESK: // 桌主下桌
			 
			 // Removes the desk's station entry and refreshes the arena views.
			 MSG_GR_DEL_CRTEATE_DESK outDesk = DataParse.BytesToStruct<MSG_GR_DEL_CRTEATE_DESK>(mainMsg);
			if(DeskStationList.ContainsKey(outDesk.bDeskNo)){
				DeskStationList.Remove(outDesk.bDeskNo);
			}

			if(null!= UIRoom_ShiTou.Instance)
			{
				UIRoom_ShiTou.Instance.LeiTaiListManager.RefreshSInfo();
				UIRoom_ShiTou.Instance.BaiLeiManager.RefreshInfo();
			}

			break;
		}
	}
	//棋牌游戏需要搓桌时，断开连接，重新进入游戏
	public void QuickJoinDesk(byte oldDeskNo = 255,byte oldDeskStation = 255)
	{
		// A pending retry is cancelled so that only this request runs. Candidates are scanned by
		// key from 0 to Count - 1, matching how the table is built at login.
		if(IsInvoking("InvokeQuickJoinDesk"))
		{
			CancelInvoke("InvokeQuickJoinDesk");
		}
		List<DeskInfo> candidateDesks = new List<DeskInfo>(); 
		for(int i =0;i<NetWServer.Instance.DicDeskList.Count;i++)
		{
			// In virtual-desk rooms every desk is a candidate, even a full or running one.
			if(CommonManager.IsBJLVirtualDeskType(NetWServer.Instance.CurrentRoomInfo.dwRoomRule,NetWServer.Instance.BJLVirtualDeskCfg))
			{
				candidateDesks.Add(NetWServer.Instance.DicDeskList[i]);
			}
				//只要桌子上没有玩家匹配度还开始就可以
			else if(NetWServer.Instance.DicDeskList[i].OwnerUserID == 0 && !NetWServer.Instance.DicDeskList[i].IsBegin
				&& NetWServer.Instance.DicDeskList[i].GetUserCount() < NetWServer.Instance.CurrentRoomInfo.uDeskPeople
				&& NetWServer.Instance.DicDeskList[i].DeskIndex != CommonBase._MyUserInfo.iDeskNO
			    && NetWServer.Instance.DicDeskList[i].DeskIndex != PreDeskIndex
			   )			//系统的桌子不能坐
			{
				candidateDesks.Add(NetWServer.Instance.DicDeskList[i]);
			}
		}
		string userCounts = string.Empty;
		for(int i =0;i<candidateDesks.Count;i++)
		{
			userCounts += candidateDesks[i].GetUserCount()+",";
		}
		UnityEngine.Debug.Log("  桌子用户数  deskUserCount:"+userCounts+"  uDeskCount:"+NetWServer.Instance.CurrentRoomInfo.uDeskCount+"  uDeskPeople:"+NetWServer.Instance.CurrentRoomInfo.uDeskPeople);
		//处理最后进过的桌子情况
		byte nextStation = 255;
		byte nextDeskIndex = 255;
		// The remembered desk is checked only for a free seat, not against the candidate rules:
		// its old seat if empty, otherwise its first empty seat.
		if(oldDeskNo != 255 && oldDeskStation!= 255 )
		{
			if(DicDeskList.ContainsKey((int)oldDeskNo) && oldDeskStation < DicDeskList[(int)oldDeskNo].DeskUsers.Length)
			{
				if(DicDeskList[(int)oldDeskNo].DeskUsers[(int)oldDeskStation] == null)
				{
					nextDeskIndex = oldDeskNo;
					nextStation = oldDeskStation;
				}
				else
				{
					for(byte k =0;k<DicDeskList[(int)oldDeskNo].DeskUsers.Length;k++)
					{
						if(DicDeskList[(int)oldDeskNo].DeskUsers[(int)k] == null)
						{
							nextStation = k;
							nextDeskIndex = oldDeskNo;
							break;
						}
					}
				}
			}
		}
		//都没有发现
		if(nextStation == 255 && nextDeskIndex == 255)
		{
			// Candidates are sorted by user count, highest first, to fill busy desks. For example,
			// counts 1, 3 and 0 on 4-seat desks sort to 3, 1, 0, and the first empty seat of the
			// 3-user desk is taken.
			candidateDesks.Sort(delegate(DeskInfo a, DeskInfo b) {
				return b.GetUserCount().CompareTo(a.GetUserCount());
			});
			// Only the top candidate is tried; if it has no empty seat, nothing is chosen and the
			// failure box is shown.
			if(candidateDesks.Count >0)
			{
				DeskInfo firstItem =	candidateDesks[0];
				for(byte i =0;i<firstItem.DeskUsers.Length;i++)
				{
					if(firstItem.DeskUsers[i] == null)
					{
						nextStation = i;
						nextDeskIndex =	(byte)firstItem.DeskIndex;
						break;
					}
				}
			}
		}
		
		if(nextStation!=255)
		{
			MSG_GR_S_UserSit msg = new MSG_GR_S_UserSit(0);
			msg.bDeskIndex = nextDeskIndex;
			msg.bDeskStation = nextStation;
			msg.szPassword = new byte[NetConstDefine.PASS_LEN];
			//发送坐桌子数据
			PreDeskIndex = msg.bDeskIndex;
			WServerSocket.SendData(msg, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_SIT);
		}
		else
		{
			Loading.Instance.ShowBoxMsg("搓桌失败，桌子人数或已满，请稍后再加！",delegate() {
			},true);
		}
	}

	//Invoke 调不了带参数的方法，坐下失败后的重试从这里调
	private void InvokeQuickJoinDesk()
	{
		// Called by Invoke after a failed sit, and so passes the default 255 desk and seat.
		QuickJoinDesk();
	}
	
	/// <summary>
	/// The guard ends a second call early; the loading box has a 15-second timeout whose callback
	/// raises IsCloseClientSocket, so Update runs the client-closed path.
	/// </summary>
	private void StartGame(int port)
	{
		if(IsStartGame)
		{
			UnityEngine.Debug.LogError("游戏客户端那正在启动中，启动失败！");
			return;
		}
		IsStartGame = true;
		UnityEngine.Debug.LogError("启动游戏客户端！！！！");
		Loading.Instance.ShowLoadingMsg("正在为您启动游戏...", "启动游戏失败！",15f,delegate() {
			IsCloseClientSocket = true;
		});
		
		string hallDir =  CommonManager.GetHallDirectory(); 	

		
		// The executable path is the hall directory, then a folder and file both named after the
		// game ID; for ID 1001 that is 1001/1001.exe, launched with the listen port as its only
		// argument.
		ProcessStartInfo start = new ProcessStartInfo(hallDir+HallManager.CurrentGameID+"/"+HallManager.CurrentGameID+".exe",port.ToString());
		curGameInstance = Process.Start(start);
	}
	
	/// <summary>
	/// Does nothing once BringToTopCount reaches MaxBringToTopCount; HandleWServerData resets the
	/// count.
	/// </summary>
	private void BringWindowToTop()
	{
		if(BringToTopCount >=NetConstDefine.MaxBringToTopCount)
			return;
		UnityEngine.Debug.LogError("BringWindowToTop()  @@@@@");
		WindowManager.ShowWindow(WindowManager.GetCurrentWindowHandle(),SW_RESTORE);
		WindowManager.SetMyForegroundWindow(WindowManager.GetCurrentWindowHandle());
		BringToTopCount++;
	}
	
	/// <summary>
	/// Asks the room server for a fresh copy of the local user, which returns through the
	/// MDM_REFRESH ASS_UPDATE_USER handler.
	/// </summary>
	public void FlashUserInfo()
	{
		FlashUserInfo infoMsg = new FlashUserInfo();
		infoMsg.dwUserID = CommonBase._MyUserInfo.uiUserID;
		WServerSocket.SendData<FlashUserInfo>(infoMsg,NetConstDefine.MDM_REFRESH,NetConstDefine.ASS_UPDATE_USER);
	}
	
	/// <summary>
	/// Sends the client its start-up data in order: game base info with iType, users at the local
	/// desk, the local user's seat, reward and level tables, and desk stations. Users with master
	/// power also trigger two config requests, the second only when the room's game is in
	/// ControlGameList.
	/// </summary>
	public void ListenClientSuccess(uint iType =0)
	{
		SendGameBaseInfo(iType);
		SendUserInfo();
		SendUserSit(RoomUserList.Find(delegate(SUserBaseInfo item) {
			return item.uiUserID == CommonBase._MyUserInfo.uiUserID;
		}));
		SendLevelRewardList();
		SendLevelList();
        SendDeskStation2List();
		if(CommonBase._MyUserInfo.iMasterPower ==1) //管理员，发送配置信息
		{
			SocketServer.Instance.SendData(50331683,5);//是否有配置
			for(int i =0; i < HallManager.ControlGameList.Count;i++)
			{
				if(HallManager.ControlGameList[i].gameID == CurrentRoomInfo.uNameID)
				{
					SocketServer.Instance.SendData(50331683,9);//取配置
					break;
				}
			}
		}
	}
    /// <summary>
    /// Each stored desk station goes to the game client as its own message.
    /// </summary>
    private void SendDeskStation2List()
    {
        if(DeskStationList!=null&&DeskStationList.Count>0)
        {
            List<MSG_GR_DeskStation2> deskStation2 = new List<MSG_GR_DeskStation2>(DeskStationList.Values);
            for(int i =0; i < deskStation2.Count;i++)
            {
                SocketServer.Instance.SendData(deskStation2[i] , NetConstDefine.MDM_GR_INFO , NetConstDefine.ASS_GR_LOGON_SUCCESS);
            }
        }
    }

	/// <summary>
	/// This and the helpers below convert a room user to SUserInfo and send it to the game client
	/// under MDM_GR_PERSON_ACTION; a null user is logged and nothing is sent.
	/// </summary>
	private void SendUserSit(SUserBaseInfo userBase)
	{
		if(userBase == null)
		{
			UnityEngine.Debug.LogError(" userBase == null");
			return;
		}
		SUserInfo user = CommonManager.Format_SUserInfo(userBase);
		SocketServer.Instance.SendData(user,NetConstDefine.MDM_GR_PERSON_ACTION,2);
	}
	private void SendUserSitStation(SUserBaseInfo userBase)
	{
		if(userBase == null)
		{
			UnityEngine.Debug.LogError(" userBase == null");
			return;
		}
		SUserInfo user = CommonManager.Format_SUserInfo(userBase);
		SocketServer.Instance.SendData(user,NetConstDefine.MDM_GR_PERSON_ACTION,NetConstDefine.ASS_GR_USER_STATUS);
	}
	
	private void  SendUserDetailInfo(SUserBaseInfo userBase)
	{
		if(userBase == null)
		{
			UnityEngine.Debug.LogError(" userBase == null");
			return;
		}
		SUserInfo user = CommonManager.Format_SUserInfo(userBase);
		SocketServer.Instance.SendData(user,NetConstDefine.MDM_GR_PERSON_ACTION, NetConstDefine.ASS_GR_SET_USERINFO); 
	}
	public void SendUpdateUserInfo(SUserBaseInfo userBase)
	{
		if(userBase == null)
		{
			UnityEngine.Debug.LogError(" userBase == null");
			return;
		}
		SUserInfo user = CommonManager.Format_SUserInfo(userBase);
		SocketServer.Instance.SendData(user,NetConstDefine.MDM_GR_PERSON_ACTION, NetConstDefine.ASS_GR_UPDATE_USERINFO);
	}
	/// <summary>
	/// The user ID is sent as 4 bytes in the machine's byte order.
	/// </summary>
	private void SendUserStandUp(int userID)
	{
		byte[] data = BitConverter.GetBytes(userID);
		SocketServer.Instance.SendData(data,NetConstDefine.MDM_GR_PERSON_ACTION,3);
	}
	private void SendUserStandUpStation(SUserBaseInfo userBase)
	{
		if(userBase == null)
		{
			UnityEngine.Debug.LogError(" userBase == null");
			return;
		}
		SUserInfo user = CommonManager.Format_SUserInfo(userBase);
		SocketServer.Instance.SendData(user,NetConstDefine.MDM_GR_PERSON_ACTION,9); 
	}
	
	private void SendUserOffLine(int userID)
	{
		byte[] data = BitConverter.GetBytes(userID);
		SocketServer.Instance.SendData(data,NetConstDefine.MDM_GR_PERSON_ACTION,4);
	}
	private void SendGameBaseInfo(uint iType)
	{
		SGameBaseInfo gameInfo = CommonManager.Format_SGameBaseInfo(HallManager.GameList,NetWServer.Instance.CurrentRoomInfo);
		SocketServer.Instance.SendData(gameInfo,8,0,iType);
	}
	/// <summary>
	/// Sends users seated at the local desk plus the local user, even if unseated.
	/// </summary>
	private void SendUserInfo()
	{
		for(int i =0;i <RoomUserList.Count;i++)
		{
			SUserBaseInfo user = RoomUserList[i];
			if((user.iDeskStation!=255 && user.iDeskNO == CommonBase._MyUserInfo.iDeskNO) || user.uiUserID == CommonBase._MyUserInfo.uiUserID)
			{
				SUserInfo converInfo = CommonManager.Format_SUserInfo(user);
				SocketServer.Instance.SendData(converInfo,NetConstDefine.MDM_GR_PERSON_ACTION,NetConstDefine.ASS_GR_USER_GAME_INFO);
			}
		}
	}
	
	//发送彩金
	private void SendLevelRewardList()
	{
		// One message per reward item.
		for(int i=0;i<HallManager.LevelRewardItemList.Count;i++)
		{
			SocketServer.Instance.SendData(HallManager.LevelRewardItemList[i],22,NetConstDefine.ASS_REWARDS);
		}
	}
	
	//发送等级
	private void SendLevelList()
	{
		// One message per level item.
		for(int i=0;i<HallManager.LevelItemList.Count;i++)
		{
			SocketServer.Instance.SendData(HallManager.LevelItemList[i],22,NetConstDefine.ASS_LEVELS);
		}
	}
	
	//断开连接
	public void CloseServerSocket()
	{
		// The heartbeat and any reconnect check are cancelled first; a closed game client leads to
		// the room list, otherwise the socket is closed and a reconnect starts.
		StopWHeartBeat();
		if(IsCloseClient)
		{
			IsCloseClient = false;
			HallUIManager.Instance.ShowRoomList();
		}
		else
		{
			WServerSocket.CloseSocket(true);
			ConnnectWServer();
		}
	}
	/// <summary>
	/// Starts an asynchronous connect and schedules InvokeCheckReconnect after twice
	/// MaxConnectTime, replacing any earlier check, so attempts repeat until the socket connects or
	/// StopWHeartBeat cancels them.
	/// </summary>
	public void ConnnectWServer()
	{
        UnityEngine.Debug.LogError("正在重连W服务器");
        Loading.Instance.ShowLoadingMsg("正在重连房间服务器", "登陆服务器超时，请检查你的网络是否良好！");
        if (!string.IsNullOrEmpty(WServerIP) && WServerPort > 0)
        {
            WServerSocket.Async_Connect(WServerIP, WServerPort, false);
        }
        else
        {
            Loading.Instance.ShowNoteMsg("重连房间服务器失败，不存在的IP和端口");
        }
		BringWindowToTop();
		if(IsInvoking("InvokeCheckReconnect"))
		{
			CancelInvoke("InvokeCheckReconnect");
		}
		Invoke("InvokeCheckReconnect",NetConstDefine.MaxConnectTime*2);
	}
	/// <summary>
	/// Connection success is judged only by IsConnect at the time the check runs.
	/// </summary>
	private void InvokeCheckReconnect()
	{
		UnityEngine.Debug.LogError("InvokeCheckReconnect WServerSocket.connect:"+WServerSocket.IsConnect);
		if(!WServerSocket.IsConnect)
		{
			ConnnectWServer();
		}
	}
	/// <summary>
	/// Reschedules itself every HEATBEAT seconds. With a limit of 3, for example, four unanswered
	/// sends take the count to 4 and the fifth call closes the connection; any received message
	/// resets the count.
	/// </summary>
	private void CS_SEND_WHEART_BEAT()
	{
		if(WServerSocket.ClientSocket == null)
		{
			StopWHeartBeat();
			return;
		}
		if(WHeartBeatLostCount > NetConstDefine.MaxHearBeatLostCount || !WServerSocket.IsConnect)
		{
			CloseServerSocket();
			return;
		}
		WServerSocket.SendData(NetConstDefine.DM_GR_LOGON,NetConstDefine.ASS_GR_SOCKET_CHECK,0);//完成心跳连接
		WHeartBeatLostCount ++;
		Invoke("CS_SEND_WHEART_BEAT",NetConstDefine.HEATBEAT);
	}
	
	/// <summary>
	/// The old chain is cancelled before the first beat so that two chains never run at once; the
	/// first beat is sent at once.
	/// </summary>
	private void StartWHeartBeat()
	{
		WHeartBeatLostCount = 0;
		StopWHeartBeat();
		CS_SEND_WHEART_BEAT();
	}
	
	/// <summary>
	/// Also cancels the reconnect check, so CloseServerSocket starts from a clean schedule before
	/// ConnnectWServer sets a new one.
	/// </summary>
	private void StopWHeartBeat()
	{
		if(IsInvoking("CS_SEND_WHEART_BEAT"))
		{
			CancelInvoke("CS_SEND_WHEART_BEAT");
		}
		if(IsInvoking("InvokeCheckReconnect"))
		{
			CancelInvoke("InvokeCheckReconnect");
		}
	}
}
