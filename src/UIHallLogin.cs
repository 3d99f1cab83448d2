/*
 * Runs the hall login panel. At start it rebuilds HallManager.DicUserNamePwd from player prefs,
 * puts the last stored account into the inputs, and wires the buttons and the name input to their
 * handlers. Picking or typing a name goes through SetAcount, which looks up the password in that
 * shared dictionary, and the drop-down of names is rebuilt from the same dictionary each time it
 * opens. A login press checks the inputs, stores them on HallManager, starts a reconnect coroutine
 * and shows a loading message. Update lets Enter trigger the same login once a five-second
 * cooldown has run out and no registration form is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Britetro.ServiceSDK.Data;

public class UIHallLogin : MonoBehaviour {

    public UIInput Input_LoginName;

    public UIInput Input_Pass;
   
    public UIButton UIBtn_Login;
    public UIButton UIBtn_Regist;
    public UIButton UIBtn_ForgetPass;
    public UIButton UIBtn_UserNameList;
    public Transform Parent_UserNameList;
    public GameObject Obj_UserNameList;
    public GameObject Pre_UserNameItem;
    public UISprite UISprite_Login;
	public UIToggle UIToggle_RememberPass; //记住密码的开关

    /// <summary>
    /// Seconds left before Enter may trigger another login. OnLoginPress sets it to 5 and Update
    /// counts it down.
    /// </summary>
    private float LeftTime = 0;

    /// <summary>
    /// True while the drop-down of stored names is open. Flipped by OnBtnShowUserNameList.
    /// </summary>
    private bool IsShowUserNameList;

    /// <summary>
    /// Item objects created by ShowUserNameList, which destroys them at the start of its next
    /// rebuild.
    /// </summary>
    private List<GameObject> UserNameItemList = new List<GameObject>();

	public UISpriteAnimation SpriteAni_Coin;

    // Use this for initialization
    IEnumerator Start()
    {
        // Reading prefs and wiring handlers are delayed until the end of the first frame.
        yield return new WaitForEndOfFrame();

        // Clearing first makes the dictionary hold only what the stored string contains. Entries
        // from an earlier Start are dropped rather than being reported as duplicates.
        HallManager.DicUserNamePwd.Clear();
        // The stored list, encrypted, has the form "name&password|name&password|..."; empty
        // segments between separators are skipped. A list saved in plain text by an older version
        // is read as it is and saved encrypted at the next login.
        string userNamePwdList = CommonManager.GetStringPlayerPrefs(HallManager.Key_UserNamePWDList, string.Empty);
        // Any exception from Decrypt is swallowed, and userNamePwdList keeps the raw stored value.
        try { userNamePwdList = CommonManager.Decrypt(userNamePwdList); } catch (System.Exception) { }
        if (!string.IsNullOrEmpty(userNamePwdList))
        {
             string[] userNamePwds = userNamePwdList.Split('|');
             for (int i = 0; i < userNamePwds.Length; i++)
             {
                 if (!string.IsNullOrEmpty(userNamePwds[i]))
                 {
                     // A segment "n1&p1" splits into ["n1", "p1"]. The first occurrence of a name
                     // wins, and later ones are only logged.
                     string[] userNamePwd = userNamePwds[i].Split('&');

                    if (!HallManager.DicUserNamePwd.ContainsKey(userNamePwd[0]))
                        HallManager.DicUserNamePwd.Add(userNamePwd[0], userNamePwd[1]);
                    else
                        Debug.Log("DicUserNamePwd.ContainsKey(" + userNamePwd[0] + ")");
                }
            }
        }

        // The last name in the key enumeration is prefilled. Nothing is prefilled when no names
        // are stored.
        List<string> userNameList = new List<string>(HallManager.DicUserNamePwd.Keys);

        if (userNameList.Count > 0)
        {
            SetAcount(userNameList[userNameList.Count - 1]);
        }

        UIToggle_RememberPass.value = HallManager.IsRememberPass;

        EventDelegate.Set(UIBtn_Login.onClick, OnLoginPress);
        EventDelegate.Set(UIBtn_Regist.onClick, OnBtnRegistPress);
        EventDelegate.Set(UIBtn_ForgetPass.onClick, OnBtnForgetPass);
        EventDelegate.Set(UIBtn_UserNameList.onClick, OnBtnShowUserNameList);
        // The list background's own button also calls the toggle, so clicking it closes an open
        // list.
        EventDelegate.Set(Obj_UserNameList.GetComponent<UIButton>().onClick, OnBtnShowUserNameList);

        // Each change to the name input re-runs SetAcount, so the password field follows the typed
        // name.
        EventDelegate.Set(Input_LoginName.onChange, OnInputLogingNameChange);

		SpriteAni_Coin.gameObject.SetActive(false);

        // Registers this panel on the HallManager singleton. The call below is then made through
        // that reference with the configured visibility flag.
        HallManager.Instance.m_UIHallLogin = this;
        if (HallManager.Instance.m_UIHallLogin != null)
            HallManager.Instance.m_UIHallLogin.ShowOrHideRememberPass(ConfigInfo.IsShowRememberPass);
    }

    void OnInputLogingNameChange()
    {
        SetAcount(Input_LoginName.value);
    }


    public void OnBtnShowUserNameList()
    {
        // Each call flips the state. The background sprite and the item parent are shown or hidden
        // together, and the items are rebuilt on every opening.
        IsShowUserNameList = !IsShowUserNameList;
        if (IsShowUserNameList)
        {
            Obj_UserNameList.GetComponent<UISprite>().enabled = true;
            Parent_UserNameList.gameObject.SetActive(true);
            ShowUserNameList();
        }
        else
        {
            Parent_UserNameList.gameObject.SetActive(false);
            Obj_UserNameList.GetComponent<UISprite>().enabled = false;
        }
    }

    /// <summary>
    /// Writes the name into the input and fills the password from the stored dictionary. Any name
    /// not stored, such as a partly typed one, clears the password field.
    /// </summary>
    public void SetAcount(string loginName)
    {
        Input_LoginName.value = loginName;
        if (HallManager.DicUserNamePwd.ContainsKey(loginName))
        {
            Input_Pass.value = HallManager.DicUserNamePwd[loginName];
        }
        else
        {
            Input_Pass.value = string.Empty;
        }
    }

	public void ShowOrHideRememberPass(bool isShow)
	{
		if(UIToggle_RememberPass != null)
		{
			UIToggle_RememberPass.gameObject.SetActive(isShow);
			// Besides showing or hiding the toggle, this moves it to a fixed local position and
			// sets its Label_JZMM child's font size to 26.
			UIToggle_RememberPass.transform.localPosition = new Vector3(-121f, -19f, 0f);
			UIToggle_RememberPass.transform.FindChild("Label_JZMM").GetComponent<UILabel>().fontSize = 26;
		}
	}

    //显示登陆名列表
    public void ShowUserNameList()
    {
        // Destroys the items from the previous rebuild before creating new ones.
        for (int i = 0; i < UserNameItemList.Count; i++)
        {
            Destroy(UserNameItemList[i]);
        }
        List<string> userNameList = new List<string>(HallManager.DicUserNamePwd.Keys);
        if (userNameList.Count <= 0)
            return;
        // The background is 30 units tall per name, so 4 stored names give a height of 120.
        Obj_UserNameList.GetComponent<UISprite>().height = 30 * userNameList.Count;
        // Items are created in reverse key order, starting from the last name. Each gets this
        // panel as HallLoginManager and its name in the label.
        for (int i = userNameList.Count - 1; i >= 0; i--)
        {

            GameObject item = Instantiate(Pre_UserNameItem) as GameObject;
            item.transform.parent = Parent_UserNameList;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            item.GetComponent<UIUserNameItem>().HallLoginManager = this;
            item.GetComponent<UIUserNameItem>().UILbl_UserName.text = userNameList[i];
            UserNameItemList.Add(item);
        }

        // Asks the grid to lay out the new children.
        Parent_UserNameList.GetComponent<UIGrid>().repositionNow = true;
    }

    void OnLoginPress()
    {
        // Login is refused, with no message here, unless HallManager.CheckIsLoginBServer returns
        // true.
        if (!HallManager.Instance.CheckIsLoginBServer())
            return;

        // Only the name is trimmed, so a name made only of spaces counts as empty. The password is
        // taken exactly as typed.
        string loginName = Input_LoginName.value.Trim();
        string password = Input_Pass.value;

        if (string.IsNullOrEmpty(loginName))
        {
            Loading.Instance.ShowNoteMsg("请输入登陆名");
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            Loading.Instance.ShowNoteMsg("请输入密码");
            return;
        }

        // The credentials are passed on through HallManager's static fields, not as arguments to
        // the reconnect.
        HallManager.LoginName = loginName;
        HallManager.Password = password;

        // Blocks Enter-triggered logins for the next 5 seconds (see Update).
        LeftTime = 5;
        // The reconnect coroutine runs on the NetController singleton's ZServerManager, not on
        // this panel.
        StartCoroutine(NetController.Instance.ZServerManager.DisAndConnectZServer());

        Loading.Instance.ShowLoadingMsg("正在登录中", "登陆超时！");
    }

	public IEnumerator PlayInsertCoinAni()
	{
	
		SpriteAni_Coin.gameObject.SetActive(true);
		SpriteAni_Coin.ResetToBeginning();
		Debug.Log("  frames:"+SpriteAni_Coin.frames+"  framesPerSecond:"+SpriteAni_Coin.framesPerSecond);
		// The duration in seconds is frames divided by frame rate. For example, 20 frames at 10
		// fps give 2 seconds, and the sound starts halfway, at 1 second.
		float time=(float)SpriteAni_Coin.frames/(float)SpriteAni_Coin.framesPerSecond;
		yield return new WaitForSeconds(time/2);

		SpriteAni_Coin.gameObject.audio.Play();
		
		yield return new WaitForSeconds(time/2);

		// After the full duration, server info is requested first and then this panel is destroyed
		// through OnBtnClosePress.
		HallManager.Instance.OnRequestServerInfo();
		OnBtnClosePress();

	}

    void Update()
    {
        // LeftTime can end slightly below zero. Once it is at or below 0, the main Return key or
        // keypad Enter calls OnLoginPress.
        if (LeftTime > 0)
            LeftTime -= Time.deltaTime;
        if (LeftTime <= 0)
        {
            if (Input.GetKeyDown(KeyCode.Return)||Input.GetKeyDown("enter"))
            {
                // Enter is ignored while FindObjectOfType finds an active UIRegist, so it cannot
                // submit a login behind the registration form.
                UIRegist RegistObj = FindObjectOfType(typeof(UIRegist)) as UIRegist;
                if (RegistObj == null)
                {
                    OnLoginPress();
                }
            }
        }
    }

    void OnBtnRegistPress()
    {
        // Registration has the same server check as login.
        if (!HallManager.Instance.CheckIsLoginBServer())
            return;

        Debug.LogError("   @@@@@@@ IsShowRegistAgency:"+ConfigInfo.IsShowRegistAgency);
        GameObject registObj;
        //是否显示代理号
        if(ConfigInfo.IsShowRegistAgency)
		     registObj = Instantiate(Resources.Load("Prefab/Login/Login_Regist_T")) as GameObject;
        else
             registObj = Instantiate(Resources.Load("Prefab/Login/Login_Regist")) as GameObject;

        // The form is placed under this panel at unit scale and zero offset, and is given this
        // panel as UILoginManager.
        registObj.transform.parent = transform;
        registObj.transform.localScale = Vector3.one;
        registObj.transform.localPosition = Vector3.zero;
        registObj.GetComponent<UIRegist>().UILoginManager = this;

		// Switches UISprite_Login to the sprite named UI_Regist_Teg.
		UISprite_Login.spriteName = "UI_Regist_Teg";
    }


    void OnBtnForgetPass()
    {
        // Opens the password-recovery address from ConfigInfo with Application.OpenURL.
        Application.OpenURL(ConfigInfo.URL_GETPASS);
    }


   
    public void OnBtnClosePress()
    {
        // Destroys the whole panel through Loading.Instance rather than with Destroy directly.
        Loading.Instance.DestroyGameObject(gameObject);
    }

}
