/*
 * Drives the account registration dialog. Start wires the buttons and the field-change handlers,
 * sets the referral-code hint and then loads the user agreement text from the web service. The
 * change handlers revert any keystroke that breaks the allowed character set. OnBtnOKPress checks
 * every field in a fixed order and stops at the first failure, then either sends the registration
 * at once or starts a connection. SendRegisterMsg reads the same input fields again to build the
 * registration packet, so those fields must still hold the checked values when it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using Britetro.ServiceSDK.Common;
using Britetro.ServiceSDK.Data;

public class UIRegist : MonoBehaviour
{
	#region Public Vars

	#region BaseButton

	/// <summary>
	/// 关闭界面
	/// </summary>
	public UIButton UIBtn_Close;

	/// <summary>
	/// 点击背景关闭
	/// </summary>
	public UIButton UIBtn_BackClose;

	/// <summary>
	/// 用户协议按钮
	/// </summary>
	public UIButton UI_Btn_LabProto;

	/// <summary>
	/// 确定
	/// </summary>
	public UIButton UIBtn_OK;

	#endregion

	#region InputField

	/// <summary>
	/// 账号
	/// </summary>
	public UIInput UIInput_NewLoginName;
	/// <summary>
	/// 密码
	/// </summary>
	public UIInput UIInput_NewPassword;

	/// <summary>
	/// 昵称
	/// </summary>
	public UIInput UIInput_NickName;

	/// <summary>
	/// 介绍人(推荐码)
	/// </summary>
	public UIInput UIInput_Agency;

	#endregion

	#region 登录界面

	[NonSerialized]
	public UIHallLogin UILoginManager;


	#endregion


	public GameObject Obj_Regist;

	public GameObject UserAgreement;


	public UIToggle Toggle_Male;

	public UIToggle Toggle_Female;

	public UIToggle Toggle_Agree;



	public UILabel Label_UserAgreement;

	#endregion

	#region Private Vars

	private String OldLoginName = String.Empty;
	private String OldPass = String.Empty;

	#endregion


	#region Function

	/// <summary>
	/// Runs as a coroutine and does not finish until the agreement text request has completed.
	/// UIBtn_BackClose is not wired here.
	/// </summary>
	IEnumerator Start()
	{
		EventDelegate.Set(UIBtn_Close.onClick, OnBtnClosePress);
		EventDelegate.Set(UI_Btn_LabProto.onClick, ShowUserAgreement);
		EventDelegate.Set(UIBtn_OK.onClick, OnBtnOKPress);

		EventDelegate.Set(UIInput_NewLoginName.onChange, OnInputUserNameChange);
		EventDelegate.Set(UIInput_NewPassword.onChange, OnInputPassWordChange);

		// The hint under the referral-code field only changes when the field is configured to
		// show. It then says whether the code is required, following IsMustRegistAgency.
		if (ConfigInfo.IsShowRegistAgency)
		{
			if (ConfigInfo.IsMustRegistAgency)
			{
				//推荐码为正整数（必填)
				UIInput_Agency.transform.FindChild("Label").GetComponent<UILabel>().text = "推荐码为正整数（必填）";
			}
			else
			{
				//推荐码为正整数（非必填)
				UIInput_Agency.transform.FindChild("Label").GetComponent<UILabel>().text = "推荐码为正整数（非必填）";
			}
		}

		yield return StartCoroutine(LoadUserAgreementText());
	}

	/// <summary>
	/// Keeps the last accepted value in OldLoginName and writes it back whenever new text fails
	/// RegexName. For example, "abc" followed by typing "!" gives "abc!", which is reset to "abc".
	/// An empty field is skipped, so clearing it leaves OldLoginName unchanged, and an invalid
	/// first character then restores the earlier accepted value.
	/// </summary>
	private void OnInputUserNameChange()
	{
		if (!string.IsNullOrEmpty(UIInput_NewLoginName.value))
		{
			if (RegexName(UIInput_NewLoginName.value))
			{
				OldLoginName = UIInput_NewLoginName.value;
			}
			else
			{
				UIInput_NewLoginName.value = OldLoginName;
			}
		}
	}

	/// <summary>
	/// Uses the same revert-on-invalid rule as the login name handler, with OldPass as the fallback
	/// value.
	/// </summary>
	private void OnInputPassWordChange()
	{
		if (!string.IsNullOrEmpty(UIInput_NewPassword.value))
		{
			if (RegexName(UIInput_NewPassword.value))
			{
				OldPass = UIInput_NewPassword.value;
			}
			else
			{
				UIInput_NewPassword.value = OldPass;
			}
		}
	}

	/// <summary>
	/// Matches one or more ASCII letters, digits, underscores or hyphens and nothing else. An empty
	/// string does not match.
	/// </summary>
	public bool RegexName(string str)
	{
		return Regex.IsMatch(str, @"^[A-Za-z0-9_-]+$");
	}

	private void OnBtnClosePress()
	{
		// Resets the login screen's sprite before the dialog destroys itself. UILoginManager must
		// therefore be assigned before the close button is pressed.
		UILoginManager.UISprite_Login.spriteName = "UI_Login_Teg";
		Destroy(this.gameObject);
	}
	/// <summary>
	/// Destroies the register object.
	/// </summary>
	public void DestroyRegisterObject()
	{
		Loading.Instance.DestroyGameObject(this.gameObject);
	}
	public void OnBtnOKPress()
	{
		//开始注册
		String newLoginName = UIInput_NewLoginName.value.Trim();
		String newversionnickname = UIInput_NickName.value.Trim();
		String newPassword = UIInput_NewPassword.value.Trim();
		//介绍人
		string agency = string.Empty;

		if (UIInput_Agency != null)
		{
			agency = UIInput_Agency.value.Trim();
		}

		// The checks run in this order, and only the first failing one is shown. Login name must
		// be 6–15 characters and nickname 2–12 after trimming. Password must be 6–16 characters,
		// must differ from the login name and must not be "123456". Then the agreement toggle must
		// be on, and the referral code is checked last.
		if (string.IsNullOrEmpty(newLoginName))
		{
			Loading.Instance.ShowNoteMsg("账号不能为空！");
			return;
		}
		if (newLoginName.Length < 6 || newLoginName.Length > 15)
		{
			Loading.Instance.ShowNoteMsg("账号长度不正确，不能小于6位或者大于15位！");
			return;
		}

		if (newversionnickname.Length < 2 || newversionnickname.Length > 12)
		{
			Loading.Instance.ShowNoteMsg("昵称长度不正确，不能小于2位或者大于12位！");
			return;
		}

		if (string.IsNullOrEmpty(newPassword))
		{
			Loading.Instance.ShowNoteMsg("密码不能为空！");
			return;
		}
		if (newPassword.Length < 6 || newPassword.Length > 16)
		{
			Loading.Instance.ShowNoteMsg("密码长度不正确，不能小于6位或者大于16位！");
			return;
		}
		if (newLoginName.Equals(newPassword))
		{
			Loading.Instance.ShowNoteMsg("用户名和密码不能一致,请重新输入！");
			return;
		}
		if (newPassword.Equals("123456"))
		{
			Loading.Instance.ShowNoteMsg("密码太简单了,请重新输入！");
			return;
		}

		if (!Toggle_Agree.value)
		{
			Loading.Instance.ShowNoteMsg("请您先同意条款");
			return;
		}
		// agencyID stays 0 when the field is empty. int.TryParse accepts forms such as "007",
		// which becomes 7, but rejects "1.5" and values beyond the int range.
		int agencyID = 0;
		if (!string.IsNullOrEmpty(agency))
		{
			//推荐码为大于0的整数
			if (!int.TryParse(agency, out agencyID))
			{
				Loading.Instance.ShowNoteMsg("请输入正确的推荐码（大于0的整数）！");
				return;
			}

			if (agencyID <= 0)
			{
				Loading.Instance.ShowNoteMsg("推荐码要大于0！");
				return;
			}
		}

		// A required code is only enforced when the field is also shown. An empty field or a value
		// of 0 or less is then rejected.
		if (ConfigInfo.IsShowRegistAgency && ConfigInfo.IsMustRegistAgency)
		{
			if (string.IsNullOrEmpty(agency) || agencyID <= 0)
			{
				Loading.Instance.ShowNoteMsg("推荐码不能为空，请填写大于0的整数！");
				return;
			}
		}

		// The credentials are stored before the connection state is checked. When no socket is
		// open, only ConnnectZServer is called here and no registration is sent.
		HallManager.LoginName = newLoginName;
		HallManager.Password = newPassword;
		Loading.Instance.ShowLoadingMsg("正在注册中", "注册超时！");
		if (NetController.Instance.ZServerManager.ZServerSocket.IsConnect)
		{
			SendRegisterMsg();
		}
		else
		{
			NetController.Instance.ZServerManager.ConnnectZServer();
		}
	}
	public void SendRegisterMsg()
	{
		//开始注册
		String newLoginName = UIInput_NewLoginName.value.Trim();
		String newversionnickname = UIInput_NickName.value.Trim();
		String newPassword = UIInput_NewPassword.value.Trim();

		//介绍人
		string agency = string.Empty;

		if (UIInput_Agency != null)
		{
			agency = UIInput_Agency.value.Trim();
		}
		int agencyID = 0;

		// A failed parse is not reported here. It leaves agencyID at 0, which selects the default
		// ConfigInfo.WBFlag below.
		int.TryParse(agency, out agencyID);
		//发送用户名、昵称、用户密码
		byte[] tempLoginName = CommonManager.StringToByteArray(newLoginName, 20);
		byte[] tempNewversionnickname = CommonManager.StringToByteArray(newversionnickname, 61);
		string tempPassword = string.Empty;
		// Each of at most the first 16 bytes of the EncryptPwd output becomes two lowercase hex
		// digits. Sixteen bytes therefore give a 32-character string.
		byte[] encryptBuffer = CommonManager.EncryptPwd(newPassword);
		for (int i = 0; i < 16 && i < encryptBuffer.Length; i++)
		{
			tempPassword += encryptBuffer[i].ToString("x2");
		}
		//唯一标识
		String identify = WindowManager.GetUniqueIdentifier();
		Debug.Log("唯一标识   identify:" + identify);

		MSG_C_REG_QUICK msg = new MSG_C_REG_QUICK(0);
		msg.bBoy = (byte)(Toggle_Male.value ? 1 : 0);
		msg.szName = tempLoginName;
		msg.nickName = tempNewversionnickname;
		// The strings are packed with the lengths 20, 61, 50 and 128 for name, nickname, hashed
		// password and device identifier.
		msg.szMD5Pass = CommonManager.StringToByteArray(tempPassword, 50);
		msg.szToken = CommonManager.StringToByteArray(identify, 128);
		msg.iAreaID = ConfigInfo.AreaID;
		//如果有推荐码，用填的推荐码，如果没有，用默认的
		if (agencyID > 0)
		{
			msg.iWBFlag = agencyID;
		}
		else
		{
			msg.iWBFlag = ConfigInfo.WBFlag;
		}
		NetController.Instance.ZServerManager.ZServerSocket.SendData(msg, 100, 11);
	}


	private void ShowUserAgreement()
	{
		Debug.Log("ShowUserAgreement");
		UserAgreement.SetActive(true);
		Obj_Regist.SetActive(false);
	}

	public void HideUserAgreement()
	{
		Debug.Log("HideUserAgreement");

		// Does nothing when the registration panel is already visible. This also makes calls from
		// AgreeUserAgreement harmless in that state.
		if (Obj_Regist.activeInHierarchy)
		{
			return;
		}

		UserAgreement.SetActive(false);
		Obj_Regist.SetActive(true);
	}


	public void AgreeUserAgreement()
	{
		// Ticks the toggle first, so returning to the form shows the agreement as accepted.
		Toggle_Agree.value = true;

		HideUserAgreement();
	}

	/// <summary>
	/// 加载用户协议文本
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoadUserAgreementText()
	{
		List<Parameter> param = new List<Parameter>();
		param.Add(new Parameter("areaId", ConfigInfo.AreaID.ToString()));

		string webUrl = ConfigInfo.WEB_SERVICE_URL + "/Treaty.britetro?" + ParameterUtils.GetParamesQuery(param);
		Debug.Log("  请求用户协议的详细内容 webUrl:" + webUrl);
		// Every space is removed from the whole URL after it is logged, including any spaces
		// inside the query values.
		webUrl = webUrl.Replace(" ", string.Empty);

		WWW www = new WWW(webUrl);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning(www.error);
			Loading.Instance.ShowNoteMsg("获取用户协议失败！");
		}
		else
		{
			LitJson.JsonData jd = LitJson.JsonMapper.ToObject(www.text);

			string code = jd["code"].ToString();
			string msg = jd["msg"].ToString();
			// Only the code "1000" counts as success. Any other code shows the server's msg text
			// instead.
			if (code.Equals("1000"))
			{
				//成功
				String content = jd["data"].ToString();
				//移除html标签，并把&nbsp;替换成空格
				String pattern = "</?[^>]*>";
				// The pattern removes anything from "<" to the next ">". For example,
				// "<p>A&nbsp;B</p>\r\n\r\n\r\nC" becomes "A&nbsp;B\r\n\r\n\r\nC" and then
				// "AB\r\nC". The &nbsp; entity is deleted rather than turned into a space. Runs of
				// CRLFs shrink in two passes: triples first, then doubles.
				content = Regex.Replace(content, pattern, string.Empty);
				content = Regex.Replace(content, "&nbsp;", string.Empty).Replace("&mdash;", "—").Replace("&ldquo;", "“").Replace("&rdquo;", "”").Replace("\r\n\r\n\r\n", "\r\n").Replace("\r\n\r\n", "\r\n");
				//加上一段空格 
				content = "                                          " + content;
				Debug.Log("content:" + content);
				Label_UserAgreement.text = content;
			}
			else
			{
				Loading.Instance.ShowNoteMsg(msg);
			}
		}
	}
	#endregion

}
