/*
 * Runs standalone Unity experiments from one MonoBehaviour. Start shortens a nickname, converts a
 * seconds count to a DateTime and exercises a dictionary. Update measures how fast the mouse is
 * dragged upward. Coroutines fetch web data with WWW and parse the JSON or XML they get back, and
 * they must be started with StartCoroutine to run. TestMonoXML turns a bundled XML resource into
 * PropInfo objects, and OnGUI draws the mouse position. The shared state is OriginPosition and
 * OriginTime, which are written when the button is pressed and read while it is held.
 */
using UnityEngine;
using System.Collections;
using Mono.Xml;
using System.Security;
using System.Collections.Generic;
using System.Xml;
using LitJson;
using Britetro.ServiceSDK.Data;
using Britetro.ServiceSDK.Common;

/// <summary>
/// Test 关于一些关键技术的测试
/// </summary>
public class Test : MonoBehaviour
{
		bool IsCuoPaiStatus = false;
		float OriginTime = 0f;
		/// <summary>
		/// Upward drag speed in pixels per second, kept after release until a later drag overwrites
		/// it.
		/// </summary>
		public float Speed = 0f;
		Dictionary<string,string> dicNameList = new Dictionary<string, string>();
		Vector3 OriginPosition = Vector3.zero;
		Vector3 CurrentPosition = Vector3.zero;

		string xmlStr = string.Empty;
		string LogStr = string.Empty;

	/// <summary>
	/// Dictionary.Add throws ArgumentException on an existing key, so Start calls this for hms1002
	/// only after removing that key.
	/// </summary>
	void Add (string key,string value)
	{
				dicNameList.Add (key, value);
		}


		void Start () 
		{
				string newNickName = "222222";
				string nickStr = string.Empty;
				// Keeps at most six characters. "222222" has length 6, so it is kept whole, while
				// "1234567" would become "123456".
				if (newNickName.Length > 6) {
						nickStr = newNickName.Substring (0, 6);
				} else {
						nickStr = newNickName;
				}
				Debug.LogError ("  newNickName:" + nickStr);
				// Adds the seconds to 1970-01-01 08:00, an epoch shifted by eight hours, and gives
				// a DateTime of Unspecified kind.
				System.DateTime dateTime = new System.DateTime (1970, 1, 1, 8, 0, 0).AddSeconds (1435202244);
				Debug.LogError ("  dataTime:" + dateTime);


				dicNameList.Add("hms1002", "hms1002");
				dicNameList.Add ("hms1001", "hms1001");
				dicNameList.Add ("hms1003", "hms1003");
				dicNameList.Add ("hms1004", "hms1004");
				dicNameList.Remove ("hms1002");
				// Logs the three keys left after the removal, in whatever order the dictionary
				// enumerates them.
				foreach (KeyValuePair<string, string> pName in dicNameList) 
				{
					Debug.LogError (pName.Key.ToString ());
				}
				Add ("hms1002", "hms1002");
	}

		void Update ()
		{
		// True only in the frame the button goes down, so the start point and time are captured
		// once per drag.
		if (Input.GetMouseButtonDown(0))
				{
						OriginPosition = Input.mousePosition;
						OriginTime = Time.time;
						Debug.Log ("开始移动 111");
				}
				if (Input.GetMouseButton(0))
				{
					Debug.Log(" 正在移动");
					// Speed is updated only when the cursor is more than 10 px above the start.
					// With a start y of 100 and a current y of 160 after 0.5 s, Speed is 120 px/s.
					// In the press frame the difference is 0, so the division never runs with zero
					// elapsed time.
					if(Input.mousePosition.y - OriginPosition.y > 10f)
					{
						Speed = (Input.mousePosition.y - OriginPosition.y)/(Time.time - OriginTime);
					}
				} 
				// Speed is not reset here, so a drag that never passes 10 px reports the previous
				// value.
				if (Input.GetMouseButtonUp(0))
				{
						Debug.Log("移动结束！  OriginPosition:" +OriginPosition +"  currentMousePosition:"+Input.mousePosition + " Speed:"+Speed);
				}
		}

		IEnumerator EditUserInfo()
		{
				List<Parameter> param = new List<Parameter>();
				param.Add(new Parameter("uId", "10086"));
				param.Add(new Parameter("sex", "1"));
				param.Add(new Parameter("nickName", "tester1005"));
				param.Add(new Parameter("signature", "你好吗"));

				string webUrl = ConfigInfo.WEB_SERVICE_URL + "/EditUserInfo.britetro?" + ParameterUtils.GetParamesQuery(param);
				Debug.Log(" webUrl:" + webUrl);
				WWW www = new WWW(webUrl);
				// Suspends the coroutine until the request completes.
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
						Debug.Log("@@@@ error:" + www.error);
				} 
				else
				{
						string dataStr = www.text;
						// Expects the response to be a JSON object carrying code and msg.
						JsonData jd = JsonMapper.ToObject(dataStr);
						string code = jd ["code"].ToString ();
						string msg = jd ["msg"].ToString ();

						Debug.Log("@@@@ dataStr:" + dataStr +"  code:" + code + "  msg:" + msg);
				}
		}

	private void GetJsonData()
	{
		string editUserUrl = "Xml/" + "EditUserInfo";
		// The path is relative to a Resources folder and has no extension. A missing asset makes
		// Resources.Load return null, which fails on ToString.
		string t = Resources.Load (editUserUrl).ToString ();
	}

		/// <summary>
		/// 检测是否为最新版本
		/// </summary>
		IEnumerator GetVersion()
		{
				string url = ConfigInfo.WEB_SITE_URL + "/Config/config.xml";
				WWW getData = new WWW(url);	
				yield return getData;
				if(!string.IsNullOrEmpty(getData.error))
				{
						Debug.LogError("  GetVersion:" +getData.error);
						yield break;
				}

				string xmlData =  getData.text.Trim();
				SecurityParser sp = new SecurityParser ();
				sp.LoadXml(xmlData);
				SecurityElement SE = sp.ToXml ();
				string webServerVersion = string.Empty;
				string androidUrl = string.Empty;
				string iphoneUrl = string.Empty;

				// Only direct children of the root are read, and a repeated tag overwrites the
				// earlier value.
				foreach(SecurityElement s in SE.Children)
				{
						if(s.Tag.Equals("version"))
						{
								webServerVersion = s.Text.Trim();
								Debug.Log ("  webServerVersion:"+webServerVersion);
						}
						else if(s.Tag.Equals("androidUrl"))
						{
								androidUrl = s.Text.Trim();
								Debug.Log ("  androidUrl:"+androidUrl);
						}
						else if(s.Tag.Equals("iphoneUrl"))
						{
								iphoneUrl = s.Text.Trim();
								Debug.Log ("  iphoneUrl:"+iphoneUrl);
						}
				}
				
				// Reuses the parser for the bundled version file.
				sp.LoadXml(Resources.Load("Xml/version").ToString());
				SE = sp.ToXml ();
				string currentVersion = string.Empty;
				
				foreach(SecurityElement s in SE.Children)
				{
						if(s.Tag.Equals("version"))
						{
								currentVersion = s.Text.Trim();
								Debug.Log ("  webServerVersion:"+currentVersion);
						}
				}

				// Exact string comparison, so "1.0" and "1.0.0" count as different, and two
				// missing tags (both empty) count as equal.
				if(currentVersion.Equals(webServerVersion))
				{
						Debug.Log("版本相同");
				}
				else 
				{
						Debug.LogError("版本不相同");
				}
		}


		IEnumerator ConnectNet()
		{
				string url = "http://www.baidu.com";
				WWW getData = new WWW(url);	
				yield return getData;
				
				// Success is judged by a null error rather than an empty one.
				if (getData.error != null) 
				{
						Debug.Log("失败！！" + getData.error);
				} 
				else 
				{
						Debug.Log("成功！！");
				}
		}

		public void TestMonoXML()
		{
				List<PropInfo> propInfoList = new List<PropInfo>();
				SecurityParser sp = new SecurityParser ();
				string xmlFile = "Xml/prop";
				sp.LoadXml(Resources.Load(xmlFile).ToString());
				SecurityElement SE = sp.ToXml ();
				foreach(SecurityElement s in SE.Children)
				{
						if(s.Tag.Equals("item"))
						{
								PropInfo propInfo = new PropInfo();
								// Unknown tags are ignored and missing ones leave PropInfo
								// defaults. int.Parse throws FormatException on non-numeric text.
								foreach(SecurityElement s1 in s.Children)
								{
										switch(s1.Tag)
										{
										case "propid":{ 		
														propInfo.Propid = int.Parse(s1.Text);
														break;
												}
										case "price":{ 			
														propInfo.Price = int.Parse(s1.Text);
														break;
												}
										case "vipprice":{		
														propInfo.Vipprice = int.Parse(s1.Text);
														break;
												}
										case "propname":{
														propInfo.Propname = s1.Text;
														break;
												}
										case "moneyType":{
														propInfo.MoneyType = int.Parse(s1.Text);
														break;
												}
										case "intro":{
														propInfo.Intro = s1.Text;
														break;
												}
										case "presentGold":{
														propInfo.PresentGold = int.Parse(s1.Text);
														break;
												}
									}
								}
								propInfoList.Add(propInfo);
								// xmlStr keeps growing across items and calls, with no separator
								// between entries.
								xmlStr = xmlStr + "Propid:"+propInfo.Propid+" Propname:"+propInfo.Propname+" PresentGold:"+propInfo.PresentGold;
						}
				}
		}

	#region Test Code

		/// <summary>
		/// 测试打印到某一界面的log
		/// </summary>
		void OnGUI()
		{
			// Input.mousePosition is in pixels with its origin at the bottom-left and is shown
			// raw.
			Vector3 relaPosition = Input.mousePosition;

			string logStr = "mouseX:" + relaPosition.x + " mouseY:" + relaPosition.y+ " width:" + Screen.width+ " height:" + Screen.height;

			GUI.Label (new Rect(50f, 50f, 400f, 200f), logStr);
		}
	#endregion

  void FixedUpdate()
  {
  }
	/// <summary>
	/// Unity calls this when every camera stops seeing a renderer on this GameObject.
	/// </summary>
	void OnBecameInvisible() {
	}
	void OnBecameVisible() {
	}
}
