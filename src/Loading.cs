/*
 * Runs the hall start-up in a Unity scene. Awake sizes the window. Start reads local server.xml
 * and area.xml into ConfigInfo, titles the window, loads game settings, connects to the B server,
 * and starts the config-sync and background-music coroutines. The config coroutine compares the
 * local and remote data versions, downloading and installing ConfigData.zip when they differ. It
 * then decrypts websitenew.xml into ConfigInfo URLs and flags, loads the logo and fetches notices.
 * One loading overlay with an Invoke-driven timeout and one short-lived note message serve all
 * these steps, and showing a note always hides the overlay first.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Security;
using UnityEngine;

using Britetro.ServiceSDK.Common;
using Britetro.ServiceSDK.Data;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 加载 
/// </summary>
public class Loading : MonoBehaviour
{
	public AudioSource Audio_CommonButton;// 通用的按钮音效
	public AudioSource Audio_BG;// 背景音乐

	// 系统盒子的父物体
	public Transform Parent_SystemBox;
	// 大厅界面的父物体
	public Transform Parent_HallUI;
	// 子界面的父物体
	public Transform Parent_SecondUI;
	// 聊天窗口
	public Transform Parent_ChatParent;

	// 提示消息
	public GameObject Obj_LoadingMsg;
	public GameObject Obj_NoteMsg;
	/// <summary>
	/// Text shown as a note when the loading overlay times out; written by ShowLoadingMsg and read
	/// by OnLoadingOutTimeEvent.
	/// </summary>
	private string LoadingOutTimeMsg;

	// 盒子消息
	private GameObject Obj_BoxMsg = null;
	/// <summary>
	/// 真实的屏幕分辨率
	/// </summary>
	[NonSerialized]
	public int ResolutionWidth = 0;
	/// <summary>
	/// Both resolution fields are written by SetResolution during Awake, and OpenWebClient uses
	/// half of each as the client-area centre point.
	/// </summary>
	[NonSerialized]
	public int ResolutionHeight = 0;

	// logo图片
	public UITexture UITexture_Logo;
	// 大厅主相机
	public Camera MainCamera;

	public delegate void ButtonEvent();
	/// <summary>
	/// Callback for the overlay that is showing now; it runs at most once on timeout and is cleared
	/// both on timeout and in HideLoadingMsg, so a later overlay never fires an earlier callback.
	/// </summary>
	public ButtonEvent OnLoadingTimeOutEvent;

	[NonSerialized]
	public bool IsFullScreen = false;

	/// <summary>
	/// Filled in by GetNoticeData and set back to null when a request returns an error (the image
	/// request also when its XML fails to parse), so a null here after the coroutine means that
	/// source gave nothing.
	/// </summary>
	public WWW ImageNoticeWWW = null;
	public WWW WordNoticeWWW = null;

	/// <summary>
	/// Awake runs before Start, so the window size is set before any configuration or UI work.
	/// </summary>
	private void Awake()
	{
		// 先设置分辨率大小
		SetResolution();
	}

	private static Loading myInstance;
	/// <summary>
	/// Lazily caches the first Loading found in the scene; if none exists it returns null and
	/// searches again on the next access.
	/// </summary>
	public static Loading Instance
	{
		get
		{
			if (myInstance == null)
				myInstance = FindObjectOfType(typeof(Loading)) as Loading;
			return myInstance;
		}
	}

	/// <summary>
	/// Order matters: GetConfigData fills ConfigInfo.WindowTitle and CONFIG_URL, which the next
	/// line and the config coroutine read.
	/// </summary>
	private void Start()
	{
		// 先获取配置文件的数据
		GetConfigData();

		// 设置窗口名
		WindowManager.SetWindowText(WindowManager.GetCurrentWindowHandle(), ConfigInfo.WindowTitle);

		// 读取游戏设置
		GameSet.Init();

		// 先连接BServer 的服务器
		HallManager.Instance.ConnectBServer();

		// Both coroutines run side by side; the config one pauses at each download while the music
		// starts.
		StartCoroutine(CheckIsUpdateConfigData());
		StartCoroutine(PlayBGMusic());//播放背景音乐
	}

	/// <summary>
	/// 检查是否需要更新配置文件
	/// </summary>
	/// <returns>The is update config data.</returns>
	IEnumerator CheckIsUpdateConfigData()
	{
		// Only digit characters are kept from each version string, so spacing, line endings and
		// punctuation don't force a download; for example " 2.3\r\n" becomes "23".
		string localVersion = CommonManager.GetFileData(CommonManager.GetHallDirectory() + "dataver.txt");
		char[] mylocalChars = localVersion.ToCharArray();
		string truelocalVersion = string.Empty;
		for (int i = 0; i < mylocalChars.Length; i++)
		{
			int myNum = 0;
			if (int.TryParse(mylocalChars[i].ToString(), out myNum))
			{
				truelocalVersion = truelocalVersion + mylocalChars[i].ToString();
			}
		}
		
		// The overlay gets a 99-second timeout with an empty callback and is hidden at the end of
		// this coroutine, or sooner by any ShowNoteMsg call.
		ShowLoadingMsg("正在加载配置文件", "加载配置文件超时", 99, delegate() { });
		bool isSuccess = true;
		// A random query value gives each request a distinct URL so a cached copy of the file is
		// not returned.
		string versionUrl = ConfigInfo.CONFIG_URL + "dataver.txt?xRand=" + UnityEngine.Random.Range(1, 9999999);
		WWW wwwversion = new WWW(versionUrl);
		Debug.Log("  versionUrl:" + versionUrl);
		yield return wwwversion;
		// On a failed version check no download happens, but the coroutine still goes on to read
		// the local websitenew.xml below.
		if (wwwversion.error != null)
		{
			Debug.LogError("加载配置文件出错" + wwwversion.error + " versionUrl:" + versionUrl);
			isSuccess = false;
			Instance.ShowNoteMsg("下载出错，请您检查网络是否连接！");
		}
		if (isSuccess)
		{
			string serverVersion = wwwversion.text.Trim();
			char[] myChars = serverVersion.ToCharArray();
			string trueServerVersion = string.Empty;
			for (int i = 0; i < myChars.Length; i++)
			{
				int myNum = 0;
				if (int.TryParse(myChars[i].ToString(), out myNum))
				{
					trueServerVersion = trueServerVersion + myChars[i].ToString();
				}
			}
			Debug.Log("    localVersion:" + localVersion + " trueServerVersion:" + trueServerVersion + " serverVersion:" + serverVersion);
			if (!truelocalVersion.Equals(trueServerVersion))
			{
				string dataUrl = ConfigInfo.CONFIG_URL + "ConfigData.zip?xRand=" + UnityEngine.Random.Range(1, 9999999);
				WWW wwwdata = new WWW(dataUrl);
				Debug.Log("下载配置文件 dataUrl:" + dataUrl + "  versionUrl:" + versionUrl);
				yield return wwwdata;
				if (wwwdata.error != null)
				{
					Debug.Log( wwwdata.error);
					Instance.ShowNoteMsg("下载配置文件出错，请您检查网络是否连接！");
				}
				else
				{
					try
					{
						// Any old zip is deleted and the downloaded bytes are written to the hall
						// directory before installing.
						string desFile = CommonManager.GetHallDirectory() + "ConfigData.zip";
						if (File.Exists(desFile))
						{
							File.Delete(desFile);
						}
						FileStream fs = new FileStream(desFile, FileMode.Create, FileAccess.Write);
						fs.Write(wwwdata.bytes, 0, wwwdata.bytes.Length);
						fs.Flush();
						fs.Close();

						// InstallDiretory is static and is set before the installer is
						// constructed.
						UpdateInstall.InstallDiretory = CommonManager.GetHallDirectory();
						UpdateInstall install = new UpdateInstall(desFile);
						install.Install();

						// The local version file is rewritten with the server's raw text only
						// after Install returns without throwing, so a failed install leaves the
						// old version and the next start tries again.
						fs = new FileStream(CommonManager.GetHallDirectory() + "dataver.txt", FileMode.Create, FileAccess.Write);
						fs.Write(wwwversion.bytes, 0, wwwversion.bytes.Length);
						fs.Flush();
						fs.Close();
					}
					catch (Exception ex)
					{
						Debug.LogError("   ex:" + ex.ToString());
					}
				}
			}
		}

		// 读取网页的配置文件
		try
		{
			// Runs after any update, so it reads the freshly installed file; each known child tag
			// sets one ConfigInfo value and unknown tags are skipped.
			string xmlData = CommonManager.GetFileData(CommonManager.GetHallDirectory() + "websitenew.xml");
			string xmlStr = CommonManager.Decrypt(xmlData);
			Mono.Xml.SecurityParser sp = new Mono.Xml.SecurityParser();
			sp.LoadXml(xmlStr);
			SecurityElement SE = sp.ToXml();

			foreach (SecurityElement item in SE.Children)
			{
				if (item.Tag.Equals("web"))
				{
					ConfigInfo.WEB_SITE_URL = item.Attribute("url").Trim();
				}
				else if (item.Tag.Equals("service"))
				{
					ConfigInfo.WEB_SERVICE_URL = item.Attribute("url").Trim();
				}
				else if (item.Tag.Equals("getpass"))
				{
					ConfigInfo.URL_GETPASS = item.Attribute("url").Trim();
				}
				else if (item.Tag.Equals("pay"))
				{
					ConfigInfo.URL_PAY = item.Attribute("url").Trim();
				}
				else if (item.Tag.Equals("duihuan"))
				{
					ConfigInfo.URL_DUIHUAN = item.Attribute("url").Trim();
				}
				else if (item.Tag.Equals("member"))
				{
					ConfigInfo.URL_MEMBERCENTER = item.Attribute("url").Trim();
				}
				else if (item.Tag.Equals("kefu"))
				{
					ConfigInfo.URL_KEFU = item.Attribute("url").Trim();
				}
				else if (item.Tag.Equals("phone"))
				{
					ConfigInfo.URL_PHONE = item.Attribute("url").Trim();
					Debug.LogError("  URL_PHONE:" + ConfigInfo.URL_PHONE);
				}
				else if (item.Tag.Equals("config"))
				{
					// These attributes are required: a missing one makes Attribute return null and
					// Trim throw, which ends all parsing through the catch below; the optional
					// ones are null-checked. Only the value 1 means true.
					ConfigInfo.IsShowLogo = int.Parse(item.Attribute("logotype").Trim()) == 1 ? true : false;
					ConfigInfo.IsUseWindow = int.Parse(item.Attribute("windowtype").Trim()) == 1 ? true : false;
					ConfigInfo.IsShowWebSite = int.Parse(item.Attribute("websitetype").Trim()) == 1 ? true : false;
					ConfigInfo.IsShowFamily = int.Parse(item.Attribute("familytype").Trim()) == 1 ? true : false;
					ConfigInfo.IsShowNotice = int.Parse(item.Attribute("noticetype").Trim()) == 1 ? true : false;

					if (item.Attribute("showagency") != null)
					{
						ConfigInfo.IsShowRegistAgency = int.Parse(item.Attribute("showagency").Trim()) == 1 ? true : false;
					}
					if (item.Attribute("showzengsong") != null)
					{
						ConfigInfo.IsShowZengSong = int.Parse(item.Attribute("showzengsong").Trim()) == 1 ? true : false;
					}
					// ID赠送
					if (item.Attribute("showidzengsong") != null)
					{
						ConfigInfo.IsShowIDZengSong = int.Parse(item.Attribute("showidzengsong").Trim()) == 1 ? true : false;
					}
					if (item.Attribute("mustagency") != null)
					{
						Debug.LogError(int.Parse(item.Attribute("mustagency").Trim()));
						ConfigInfo.IsMustRegistAgency = int.Parse(item.Attribute("mustagency").Trim()) == 1 ? true : false;
					}
					if (item.Attribute("rememberpass") != null)
					{
						// 是否记录密码
						ConfigInfo.IsShowRememberPass = int.Parse(item.Attribute("rememberpass").Trim()) == 1 ? true : false;
					}
					// 是否显示所有的擂台
					if (item.Attributes.Contains("showallleitai"))
					{
						ConfigInfo.IsShowAllLeiTaiList = int.Parse(item.Attribute("showallleitai").Trim()) == 1 ? true : false;
					}

					ConfigInfo.IsShowKeFu = int.Parse(item.Attribute("showkefu").Trim()) == 1 ? true : false;
					ConfigInfo.LabaPrice = int.Parse(item.Attribute("labaprice").Trim());
					// 货币显示的参数
					ConfigInfo.MoneyType = int.Parse(item.Attribute("moneytype").Trim());
					ConfigInfo.IsShowHallChat = int.Parse(item.Attribute("showchat").Trim()) == 1 ? true : false;
					Debug.LogError("@@@@@@@@@@@  sen IsShowKeFu:" + ConfigInfo.IsShowKeFu + "  IsShowHallChat:" + ConfigInfo.IsShowHallChat+ "   IsMustRegistAgency" + ConfigInfo.IsMustRegistAgency);
				}
				else if (item.Tag.Equals("up"))
				{
					ConfigInfo.IsNeedUpdate = int.Parse(item.Attribute("data").Trim()) == 1 ? true : false;
				}
			}

			Debug.Log("HallManager.Instance.m_UIHallLogin"+ HallManager.Instance.m_UIHallLogin);
			// 刷新界面
			if (HallManager.Instance.m_UIHallLogin != null)
			{
				HallManager.Instance.m_UIHallLogin.ShowOrHideRememberPass(ConfigInfo.IsShowRememberPass);
			}

		}
		catch (Exception ex)
		{
			// Values assigned before the exception keep their new values; later tags are left
			// unread.
			Debug.LogError(" ex:" + ex.ToString());
			Instance.ShowNoteMsg("读取配置文件website.xml出错");
		}

		// 获取logo图片
		GetLogoTexture();

		// 下载公告
		if (ConfigInfo.IsShowNotice)
		{
			// Notices are fetched in a separate coroutine, so this one carries on without waiting
			// for them.
			StartCoroutine(GetNoticeData());
		}

		// 设置网站 相关的东西
		UITopInfo myTopInfo = FindObjectOfType(typeof(UITopInfo)) as UITopInfo;
		if (myTopInfo != null)
		{
			myTopInfo.ShowOrHideNoteButton(ConfigInfo.IsShowNotice);
			myTopInfo.ShowOrHideKeFuButton(ConfigInfo.IsShowKeFu);
			myTopInfo.ShowOrHideWebSite(ConfigInfo.IsShowWebSite);
			//更新按钮位置
			myTopInfo.ResetButtonPos();
		}

		HideLoadingMsg();
	}

	/// <summary>
	/// Gets the logs texture.
	/// </summary>
	private void GetLogoTexture()
	{
		// The logo.jpg asset bundle is preferred; otherwise logo.png bytes are read from the hall
		// directory, and if that file is missing too an empty byte array is passed to LoadImage.
		if (UITexture_Logo != null && ConfigInfo.IsShowLogo)
		{
			string logoPath = CommonManager.AssetbundlePath() + @"Image/Logo/logo.jpg";
			Debug.Log("   logoPath:" + logoPath);
			if (File.Exists(logoPath))
			{
				AssetBundle myLogoAssetbundle = AssetBundle.CreateFromFile(logoPath);
				UITexture_Logo.mainTexture = myLogoAssetbundle.mainAsset as Texture;
				// Unloading with false frees the bundle but keeps the texture already assigned to
				// the widget.
				myLogoAssetbundle.Unload(false);
			}
			else
			{
				byte[] logoBytes = new byte[0];
				string logoLocalPath = CommonManager.GetHallDirectory() + @"AssetBundle/Image/Logo/logo.png";
				if (File.Exists(logoLocalPath))
				{
					logoBytes = File.ReadAllBytes(logoLocalPath);
				}
				Texture2D logoTex = new Texture2D(UITexture_Logo.width, UITexture_Logo.height);
				logoTex.LoadImage(logoBytes);
				UITexture_Logo.mainTexture = logoTex;
			}
		}
	}

	/// <summary>
	/// Gets the config data.
	/// </summary>
	private void GetConfigData()
	{
		// Both files share one catch, so an error in server.xml also skips area.xml and leaves
		// AreaID, CONFIG_URL and the title unset.
		try
		{
			// 服务区列表
			Mono.Xml.SecurityParser sp = new Mono.Xml.SecurityParser();
			string myXmlData = string.Empty;
			myXmlData = CommonManager.GetFileData(CommonManager.XmlDataPath() + "server.xml");
			sp.LoadXml(myXmlData);
			SecurityElement SE = sp.ToXml();

			foreach (SecurityElement se in SE.Children)
			{
				if (se.Tag.Equals("bserver"))
				{
					foreach (SecurityElement e in se.Children)
					{
						if (e.Tag.Equals("item"))
						{
							ServerAddress myAddress = new ServerAddress();
							string ipAdress = e.Attribute("ipAdress").Trim();
							myAddress.ServerPort = int.Parse(e.Attribute("port").Trim());
							Debug.Log(" @@@ ipAdress:" + ipAdress + "  port:" + myAddress.ServerPort);
							if (CommonManager.IsIPString(ipAdress))
							{
								// Each bserver/item becomes one ServerAddress; IP literals are
								// parsed directly and host names go through DNS.
								if (!IPAddress.TryParse(ipAdress, out myAddress.ServerIPAddress))
								{
									Debug.LogError("转化IP出错");
									myAddress.ServerIPAddress = null;
								}
							}
							else
							{
								// 解析域名
								int parseNum = 0;
								// The retry counter starts at zero for each host.
								ParseHostAddresses(myAddress, ipAdress, ref parseNum);
							}
							// The entry is appended whether or not an address was obtained.
							ConfigInfo.BServerAddressList.Add(myAddress);
						}
					}
				}
			}

			// 大厅的地址
			myXmlData = CommonManager.GetFileData(CommonManager.GetHallDirectory() + "area.xml");
			sp.LoadXml(myXmlData);
			SE = sp.ToXml();
			foreach (SecurityElement se in SE.Children)
			{
				if (se.Tag.Equals("regist"))
				{
					// CONFIG_URL read here is the base for the version and zip downloads in
					// CheckIsUpdateConfigData.
					ConfigInfo.AreaID = int.Parse(se.Attribute("areaID").Trim());
					ConfigInfo.WBFlag = int.Parse(se.Attribute("wbflag").Trim());
					ConfigInfo.IsHunFu = int.Parse(se.Attribute("hunfu").Trim()) == 1 ? true : false;
					ConfigInfo.CONFIG_URL = se.Attribute("url").Trim();
					ConfigInfo.WindowTitle = se.Attribute("title").Trim();
					Debug.LogError("@@@@  AreaID:" + ConfigInfo.AreaID + "  WBFlag:" + ConfigInfo.WBFlag + "  IsHunFu:" + ConfigInfo.IsHunFu);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("  ex:" + ex.ToString());
			ShowNoteMsg("读取配置文件出错！");
		}
	}
	
	/// <summary>
	/// 获取网页上的公告的详细内容
	/// </summary>
	public IEnumerator GetNoticeData()
	{
		// Tries the area-specific folder first; with AreaID 43 and WBFlag 2 the path is
		// "/Phone/JieJi_43_2/notice.xml".
		string dataUrl = ConfigInfo.URL_PHONE + "/Phone/JieJi" + GetAreaWBFlagStr() + "/notice.xml?xRand=" + UnityEngine.Random.Range(1, 9999999);
		ImageNoticeWWW = new WWW(dataUrl);
		NGUIDebug.Log(" 获取图片公告的内容  dataUrl:" + dataUrl);
		yield return ImageNoticeWWW;
		
		//如果看 JieJi 43 不存在
		if (!string.IsNullOrEmpty(ImageNoticeWWW.error))
		{
			// Falls back to the shared "/Phone/JieJi/notice.xml" when the specific file can't be
			// fetched.
			dataUrl = ConfigInfo.URL_PHONE + "/Phone/JieJi/notice.xml?xRand=" + UnityEngine.Random.Range(1, 9999999);
			ImageNoticeWWW = new WWW(dataUrl);
			yield return ImageNoticeWWW;
			//如果JieJi里的也不存在
			if (!string.IsNullOrEmpty(ImageNoticeWWW.error))
			{
				ImageNoticeWWW = null;
			}
		}

		if (ImageNoticeWWW != null)
		{
			try
			{
				Mono.Xml.SecurityParser sp = new Mono.Xml.SecurityParser();
				sp.LoadXml(ImageNoticeWWW.text.Trim());
				SecurityElement SE = sp.ToXml();

				foreach (SecurityElement item in SE.Children)
				{
					if (item.Tag.Equals("image"))
					{
						foreach (SecurityElement childItem in item.Children)
						{
							// Each child of an image element becomes one ImageNotice and is
							// appended to the existing list, which is not cleared first.
							ImageNotice notice = new ImageNotice();
							notice.ID = int.Parse(childItem.Attribute("id").Trim());
							notice.Name = childItem.Attribute("name").Trim();
							notice.WebUrl = childItem.Attribute("weburl").Trim();
							notice.ImgUrl = childItem.Attribute("imgurl").Trim();
							notice.PhoneImgUrl = childItem.Attribute("phoneimgurl").Trim();
							notice.Version = int.Parse(childItem.Attribute("ver").Trim());
							Debug.Log("图片公告 ID:" + notice.ID + "  Name:" + notice.Name + " WebUrl:" + notice.WebUrl + "  ImgUrl:" + notice.ImgUrl);
							HallManager.ImageNoticeList.Add(notice);
						}
						
					}
				}
			}
			catch (System.Exception ex)
			{
				Debug.LogError("  ex:"+ex.ToString());
				ImageNoticeWWW=null;
			}
		}

		// Text notices are requested from the web service as the first page of up to 30 entries
		// for this area.
		List<Parameter> param = new List<Parameter>();
		//pageIndex：当前页  pageSize:每页显示数量  areaId:站点ID  cs:版本号，当前发布为“announce"即可，用于新版本发布后，区分各版本
		param.Add(new Parameter("pageIndex", "1"));
		param.Add(new Parameter("pageSize", "30"));
		param.Add(new Parameter("areaId", ConfigInfo.AreaID.ToString()));
		param.Add(new Parameter("cs", "announce"));  //版本号

		String webUrl = ConfigInfo.WEB_SERVICE_URL + "/News_List.britetro?" + ParameterUtils.GetParamesQuery(param);
		Debug.Log("  请求公告的详细内容 webUrl:" + webUrl);
		// Every space is removed from the whole URL, including any inside the configured service
		// URL.
		webUrl = webUrl.Replace(" ", string.Empty);
		WordNoticeWWW = new WWW(webUrl);
		yield return WordNoticeWWW;
		if (!string.IsNullOrEmpty(WordNoticeWWW.error))
		{
			WordNoticeWWW = null;
			yield break;
		}
		
		string dataStr = WordNoticeWWW.text;
		Debug.Log("  @@@@@@@@@ dataStr:" + dataStr);
		// Only code "1000" fills the list; any other code leaves WordNoticeList unchanged.
		LitJson.JsonData jd = LitJson.JsonMapper.ToObject(dataStr);
		string code = jd["code"].ToString();
		string msg = jd["msg"].ToString();
		if (code.Equals("1000"))
		{
			for (int i = 0; i < jd["data"].Count; i++)
			{
				WordNotice item = new WordNotice();
				item.ID = int.Parse(jd["data"][i]["ID"].ToString());
				item.Title = jd["data"][i]["Title"].ToString();
				item.Date = jd["data"][i]["PublishDate"].ToString();
				HallManager.WordNoticeList.Add(item);
			}
		}
	}

	/// <summary>
	/// 获取拼接的字符串
	/// </summary>
	private string GetAreaWBFlagStr()
	{
		// For AreaID 43 and WBFlag 2 this returns "_43_2".
		return ( "_" + ConfigInfo.AreaID + "_" + ConfigInfo.WBFlag);
	}

	/// <summary>
	/// 解析域名
	/// </summary>
	/// <param name="addressItem">Address item.</param>
	/// <param name="ipAdress">Ip adress.</param>
	/// <param name="parseNum">Parse number.</param>
	private void ParseHostAddresses(ServerAddress addressItem, string ipAdress, ref int parseNum)
	{
		// Uses the first address DNS returns; an empty result throws on IPs[0] and is caught like
		// any lookup error.
		try
		{
			IPAddress[] IPs = Dns.GetHostAddresses(ipAdress);
			addressItem.ServerIPAddress = IPs[0];
		}
		catch (Exception ex)
		{
			Debug.LogError(" 解析IP出错 ex:" + ex.ToString());
			// Retries by recursion; five failed attempts in a row (counter 1 to 5) end with a
			// network-error note, leaving the address unset.
			parseNum++;
			if (parseNum > 4)
			{
				Loading.Instance.HideLoadingMsg();
				Loading.Instance.ShowNoteMsg("网络连接错误，请您重新连接！");
			}
			else
			{
				ParseHostAddresses(addressItem, ipAdress, ref parseNum);
			}
		}
	}

	/// <summary>
	/// 播放背景音乐
	/// </summary>
	/// <returns>The BG music.</returns>
	public IEnumerator PlayBGMusic()
	{
		// Waits 0.01 seconds before setting up playback; the volume is zero when background music
		// is switched off in the settings.
		Debug.LogError("播放背景音乐");
		yield return new WaitForSeconds(0.01f);
		if (!GameSet.IsBGMusicOff)
		{
			Audio_BG.volume = GameSet.BGMusicVolume;
		}
		else
		{
			Audio_BG.volume = 0;
		}

		string audioClipName;
		// BGMusic 1 and 2 pick BGM1 and BGM2, and any other value picks BGM3.
		if (GameSet.BGMusic == 1)
		{
			audioClipName = "BGM1";
		}
		else if (GameSet.BGMusic == 2)
		{
			audioClipName = "BGM2";
		}
		else
		{
			audioClipName = "BGM3";
		}

		bool isNeedUnload = false;
		// The clip is loaded only when none is set or its name differs; replacing an existing clip
		// marks the old one for unloading.
		if (Audio_BG.clip == null || string.IsNullOrEmpty(Audio_BG.clip.name) || !Audio_BG.clip.name.Equals(audioClipName))
		{
			if (Audio_BG.clip != null && !Audio_BG.clip.name.Equals(audioClipName))
			{
				isNeedUnload = true;
			}
			Audio_BG.clip = Resources.Load("Audio/BG/" + audioClipName) as AudioClip;
		}

		Audio_BG.loop = true;
		// Playback starts only if stopped, so a repeat call with the same clip doesn't restart the
		// track.
		if (!Audio_BG.isPlaying)
		{
			Audio_BG.Play();
		}
		// Unused assets are unloaded after the new clip is assigned, so the replaced clip is no
		// longer referenced.
		if (isNeedUnload)
		{
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// 浏览器小窗口
	/// </summary>
	/// <param name="titleName">Title name.</param>
	/// <param name="url">URL.</param>
	public void OpenWebClient(string titleName, string url)
	{
		// The centre of the client area is converted to screen coordinates and sent with the title
		// and URL, each packed into a 512-byte buffer.
		POINT pos = new POINT();
		pos.x = Loading.Instance.ResolutionWidth / 2;
		pos.y = Loading.Instance.ResolutionHeight / 2;
		WindowManager.ClientToScreen(WindowManager.GetForegroundWindow(), ref pos);
		SOPEN_WEB_DLG msg = new SOPEN_WEB_DLG();
		msg.btShow = 1;
		msg.iShowPosX = pos.x;
		msg.iShowPosY = pos.y;
		msg.szTitleName = CommonManager.StringToByteArray(titleName, 512);
		msg.szUrl = CommonManager.StringToByteArray(url, 512);
		FamilyServer.Instance.SendData<SOPEN_WEB_DLG>(msg, 0xFFFF0003, (uint)6);
	}

	/// <summary>
	/// 显示提示消息
	/// </summary>
	/// <param name="tishiMsg">超时事件</param>
	public void ShowLoadingMsg(string tishiMsg, string outTimeMst, float timeOut, ButtonEvent timeOutEvent)
	{
		// Any earlier timeout is cancelled so only the newest overlay's timer is active; timeOut
		// is in seconds.
		if (IsInvoking("OnLoadingOutTimeEvent"))
			CancelInvoke("OnLoadingOutTimeEvent");

		Obj_LoadingMsg.SetActive(true);
		Obj_LoadingMsg.transform.FindChild("Lbl_Msg").GetComponent<UILabel>().text = tishiMsg;

		OnLoadingTimeOutEvent = timeOutEvent;
		LoadingOutTimeMsg = outTimeMst;
		Invoke("OnLoadingOutTimeEvent", timeOut);
	}

	public void ShowLoadingMsg(string tishiMsg, string outTimeMst)
	{
		// Uses a 15-second timeout and no callback.
		ShowLoadingMsg(tishiMsg, outTimeMst, 15, null);
	}

	private void OnLoadingOutTimeEvent()
	{
		// The callback runs before the timeout note is shown and is cleared so it can't run again.
		Obj_LoadingMsg.SetActive(false);

		if (OnLoadingTimeOutEvent != null)
			OnLoadingTimeOutEvent();

		OnLoadingTimeOutEvent = null;
		ShowNoteMsg(LoadingOutTimeMsg);
	}

	public void HideLoadingMsg()
	{
		// Cancelling here keeps a pending timeout from firing after the overlay has already been
		// hidden.
		if (IsInvoking("OnLoadingOutTimeEvent"))
			CancelInvoke("OnLoadingOutTimeEvent");

		OnLoadingTimeOutEvent = null;
		Obj_LoadingMsg.SetActive(false);
	}
	
	public void ShowNoteMsg(string msg)
	{
		// A note always replaces the loading overlay.
		HideLoadingMsg();
		Obj_NoteMsg.SetActive(true);
		Obj_NoteMsg.transform.FindChild("Lbl_Msg").GetComponent<UILabel>().text = msg;
		if (IsInvoking("HideNoteMsg"))
			CancelInvoke("HideNoteMsg");

		// The hide timer restarts on each call, so every new note stays up for a full 2 seconds.
		Invoke("HideNoteMsg", 2);
	}

	private void HideNoteMsg()
	{
		Obj_NoteMsg.SetActive(false);
	}

	/// <summary>
	/// 删除物体
	/// </summary>
	/// <param name="destroyGO">Destroy GO.</param>
	public void DestroyGameObject(GameObject destroyGO)
	{
		// Unused assets are unloaded after each destroy.
		Destroy(destroyGO);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 隐藏消息盒子
	/// </summary>
	public void HideBoxMsg()
	{
		// Destroys the first UIShowBox found; Obj_BoxMsg then compares equal to null under Unity's
		// destroyed-object check, so ShowBoxMsg creates a new box.
		UIShowBox boxMsg = FindObjectOfType(typeof(UIShowBox)) as UIShowBox;
		if (boxMsg != null)
		{
			DestroyGameObject(boxMsg.gameObject);
		}
	}

	/// <summary>
	/// 设置 分辨率
	/// </summary>
	private void SetResolution()
	{
		int width;
		int height;
		// Screens larger than 1440x900 in both directions get a fixed 1440x900 window; smaller
		// ones get a 16:10 window fitted inside.
		if (Screen.currentResolution.width > 1440 && Screen.currentResolution.height > 900)
		{
			width = 1440;
			height = 900;
		}
		else
		{
			// For a height of 768: 768 * 0.037037037 gives 28, the height becomes 768 - 88 = 680
			// and the width 1.6 * 680 = 1088, giving 1088x680.
			int tempHeight = Screen.currentResolution.height;
			int tempHeightClient = (int)(Screen.currentResolution.height * 0.037037037f);
			tempHeight -= (tempHeightClient + 60);
			
			int tempWidth = (int)(1.6 * tempHeight);
			if (tempWidth > Screen.currentResolution.width)
			{
				// When the 16:10 width is wider than the screen, the width becomes the screen
				// width minus 60 and the height is 0.625 of that width.
				tempWidth = Screen.currentResolution.width - 60;
				tempHeight = (int)(0.625 * tempWidth);
			}
			
			width = tempWidth;
			height = tempHeight;
		}
		ResolutionHeight = height;
		ResolutionWidth = width;
		// The window is always set in windowed mode.
		Screen.SetResolution(width, height, false);
	}

	/// <summary>
	/// 从登陆界面检查游戏是否需要更新
	/// </summary>
	public void CheckIsNeedUpdate()
	{
		// Runs only when the server config turns updating on; an update is started when
		// "BRITETRO." plus the exe version differs from the serial number in the B center message.
		string exeVersion = CommonManager.GetHallExeVersion();
		string fullVersion = "BRITETRO." + exeVersion;

		bool isNeedUpdate = ConfigInfo.IsNeedUpdate;
		if (isNeedUpdate)
		{
			Debug.Log(" fullVersion:" + fullVersion + 
			          "  m_strGameSerialNO:" + CommonManager.TrimByteString(CommonManager.ByteArrayToString(NetBServer.Instance.BCenterMsg.m_strGameSerialNO)));
			if (!fullVersion.Equals(CommonManager.TrimByteString(CommonManager.ByteArrayToString(NetBServer.Instance.BCenterMsg.m_strGameSerialNO))))
			{
				string gameName = ConfigInfo.WindowTitle;
				// Drops the last character of the hall directory, the trailing separator, for the
				// -s argument.
				string installPath = CommonManager.GetHallDirectory().Substring(0, CommonManager.GetHallDirectory().Length - 1);
				string updateLink = CommonManager.TrimByteString(CommonManager.ByteArrayToString(NetBServer.Instance.BCenterMsg.m_strDownLoadUpdatepADDR));
				// A random float query value keeps the updater from getting a cached version file.
				string newVersion = updateLink + "/update_version.txt?xRand=" + UnityEngine.Random.Range(1f, 10000000000f);
				string exeParams = "-n " + QuoteArg(gameName) + " -s " + QuoteArg(installPath) + " -v " + QuoteArg(exeVersion) + " -ul " + QuoteArg(updateLink) + " -uv " + QuoteArg(newVersion) + " -sm 1";
				Debug.Log(" CheckIsNeedUpdate exeParams:" + exeParams + " fullVersion:" + fullVersion + " m_strGameSerialNO:" + NetBServer.Instance.BCenterMsg.m_strGameSerialNO); 

				try
				{
					System.Diagnostics.ProcessStartInfo procInfo = new System.Diagnostics.ProcessStartInfo(CommonManager.GetHallDirectory() + "update.exe", exeParams);
					// The game quits only after update.exe starts; if the launch throws, a note is
					// shown and the game keeps running.
					System.Diagnostics.Process.Start(procInfo);
					HallManager.Instance.QuitGame();
				}
				catch(Exception)
				{
					ShowNoteMsg("启动更新程序失败！");
				}
			}
		}
	}

	/// <summary>
	/// 将参数用引号包起来
	/// </summary>
	private static string QuoteArg(string value)
	{
		// Removes embedded double quotes and wraps the value in quotes; null gives "\"\"", and
		// ab"c gives "abc".
		return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
	}

	/// <summary>
	/// 显示消息盒子
	/// </summary>
	/// <param name="msg">Message.</param>
	/// <param name="confirmEvent">Confirm event.</param>
	/// <param name="isOnlyConfirm">Only show the confirm button.</param>
	public void ShowBoxMsg(string msg, NGUIButtonEvent.ButtonEvent confirmEvent, bool isOnlyConfirm)
	{
		// The box is created once, then reused while it exists, and is parented under
		// Parent_SystemBox with position and scale reset.
		if (Obj_BoxMsg == null)
		{
			Obj_BoxMsg = Instantiate(Resources.Load("Prefab/NGUI/ShowMsgBox")) as GameObject;
			Obj_BoxMsg.transform.parent = Parent_SystemBox;
			Obj_BoxMsg.transform.localPosition = Vector3.zero;
			Obj_BoxMsg.transform.localScale = Vector3.one;
		}
		// Each call replaces the text and confirm callback on the same box.
		Obj_BoxMsg.GetComponent<UIShowBox>().ShowBoxMsg(msg, confirmEvent, isOnlyConfirm);
	}
}
