/*
 * Runs the rank panel: it shows the player's nickname and money, builds rank rows from
 * FamilyServer's coop rank list, and lets the player edit a signature. At start it wires the four
 * buttons and, unless HallManager.HasGetUserSignature is set, fetches the signature from the web
 * service under a loading message. The edit box is filled from HallManager's user info. Saving
 * sends user id, sex, nickname and the new signature, with the two text fields Base64-encoded, and
 * on success writes them back into that user info and refreshes it.
 */
using UnityEngine;
using System.Collections;
using Britetro.ServiceSDK.Data;
using System.Collections.Generic;
using Britetro.ServiceSDK.Common;
using LitJson;
using System;

public class UIRank : MonoBehaviour {

    public UILabel UILbl_NickName;
    public UILabel UILbl_Money;

    public UIButton UIBtn_EditSing;
    public UIButton UIBtn_Exit;
    public UIButton UIBtn_EditOK;
    public UIButton UIBtn_EditClose;

    public GameObject obj_Rank_Item;
    public GameObject obj_Paren_Item;
    public GameObject obj_EditBox;
    public UIInput UIInput_Sing;

    private static UIRank myInstance;
    /// <summary>
    /// Searches the scene with FindObjectOfType only when the cached value compares equal to null.
    /// A destroyed component also compares equal to null under Unity's rules, so it is searched for
    /// again.
    /// </summary>
    public static UIRank Instance
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(UIRank)) as UIRank;
            }
            return myInstance;
        }
    }

    /// <summary>
    /// Rows created by InitItem.
    /// </summary>
    List<GameObject> ItemList = new List<GameObject>();

	// Use this for initialization
	void Start () {
        EventDelegate.Set(UIBtn_EditSing.onClick, OnBtnEditSing);
        EventDelegate.Set(UIBtn_Exit.onClick, OnBtnExit);
        EventDelegate.Set(UIBtn_EditOK.onClick, OnBtnEditOK);
        EventDelegate.Set(UIBtn_EditClose.onClick, OnBtnEditClose);

        // These labels are filled once from CommonBase._MyUserInfo, while the signature code uses
        // HallManager.Instance.MyUserInfo.
        UILbl_NickName.text = CommonBase._MyUserInfo.szNickName;
        UILbl_Money.text = CommonBase._MyUserInfo.iMoney.ToString();
        
        //得到玩家自己的宣言
        if (!HallManager.HasGetUserSignature)
        {
            Loading.Instance.ShowLoadingMsg("获取玩家的游戏宣言", "获取超时！");
            StartCoroutine(GetUserSignature());
        }
    }

    /// <summary>
    /// 初始化 排行榜
    /// </summary>
    public void InitItem()
    {
        // Destroys the rows from an earlier call through Loading.Instance before building new
        // ones.
        if (ItemList != null)
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                Loading.Instance.DestroyGameObject(ItemList[i]);
            }
        }
        // No rows are built for a null or empty list, but the grid is still asked to reposition.
        if (FamilyServer.Instance.CoopRankList != null && FamilyServer.Instance.CoopRankList.Count > 0)
        {
            for (int i = 0; i < FamilyServer.Instance.CoopRankList.Count; i++)
            {
                GameObject item = Instantiate(obj_Rank_Item) as GameObject;
                item.SetActive(true);
                item.transform.parent = obj_Paren_Item.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                // Each row is reset to zero position and rotation and unit scale under the parent,
                // so the grid decides where it goes.
                item.transform.localEulerAngles = Vector3.zero;
                UIRankItem RankItem = item.GetComponent<UIRankItem>();
				RankItem.SetData(FamilyServer.Instance.CoopRankList[i]);
                ItemList.Add(item);
            }
            
        }

        obj_Paren_Item.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// 编辑个性 宣言
    /// </summary>
    public void OnBtnEditSing()
    {
        obj_EditBox.SetActive(true);
        // The box opens showing the current signature from HallManager's user info.
        UIInput_Sing.text = HallManager.Instance.MyUserInfo.szSignature;
    }

    /// <summary>
    /// 编辑保存
    /// </summary>
    public void OnBtnEditOK()
    {
        // The box is hidden at once, and the result arrives later as a note message.
        StartCoroutine(CommitUserInfo());
        obj_EditBox.SetActive(false);
    }

    /// <summary>
    /// 编辑界面退出
    /// </summary>
    public void OnBtnEditClose()
    {
        obj_EditBox.SetActive(false);
    }

    /// <summary>
    /// 退出排行榜
    /// </summary>
    public void OnBtnExit()
    {
        // Only deactivates the panel, so the rows and the fetched signature remain.
        gameObject.SetActive(false);
    }

    IEnumerator  GetUserSignature()
    {
        List<Parameter> param = new List<Parameter>();
        param.Add(new Parameter("uId", HallManager.Instance.MyUserInfo.uiUserID.ToString()));
        param.Add(new Parameter("gId", "10900500"));
        // dt is the current local time down to ten-thousandths of a second, so each request URL
        // differs.
        param.Add(new Parameter("dt", DateTime.Now.ToString("yyyyMMddHHmmssffff")));
        string webUrl = ConfigInfo.WEB_SERVICE_URL + "/GetUserInfo.britetro?" + ParameterUtils.GetParamesQuery(param);

        Debug.Log("  请求玩家的个性签名 webUrl:" + webUrl);
        webUrl = webUrl.Replace(" ", string.Empty);
        WWW www = new WWW(webUrl);

        yield return www;
        // The loading message shown in Start is hidden before the result is checked.
        Loading.Instance.HideLoadingMsg();

        if (!string.IsNullOrEmpty(www.error))
        {
            Loading.Instance.ShowNoteMsg("获取失败！");
        }
        else
        {
            string dataStr = www.text;
            Debug.Log("  @@@@@@@@@ dataStr:" + dataStr);
            JsonData jd = JsonMapper.ToObject(dataStr);

            string code = jd["code"].ToString();
            string msg = jd["msg"].ToString();
            // On code 1000 the signature is stored in HallManager's user info. Other codes change
            // nothing and show no message.
            if (code.Equals("1000"))
            {
                HallManager.Instance.MyUserInfo.szSignature = jd["data"]["Signature"].ToString();
            }

        }
    }

    /// <summary>
    /// 上传玩家的资料
    /// </summary>
    /// <returns></returns>
    IEnumerator CommitUserInfo()
    {
        string nickName = HallManager.Instance.MyUserInfo.szNickName;
        string signature = UIInput_Sing.value;
        // Sex is sent as 1 when bBoy is true and 0 otherwise, and it is turned back into a bool on
        // success.
        int bBoy = HallManager.Instance.MyUserInfo.bBoy ? 1 : 0;

        List<Parameter> param = new List<Parameter>();
        param.Add(new Parameter("uId", HallManager.Instance.MyUserInfo.uiUserID.ToString()));
        param.Add(new Parameter("sex", bBoy.ToString()));

        // The nickname is the current one, unchanged. Both text fields go through
        // CommonManager.Base64Encode before entering the query.
        param.Add(new Parameter("nickName", CommonManager.Base64Encode(nickName)));
        param.Add(new Parameter("signature", CommonManager.Base64Encode(signature)));
        param.Add(new Parameter("issign", "0"));

        string webUrl = ConfigInfo.WEB_SERVICE_URL + "/EditUserInfo.britetro?" + ParameterUtils.GetParamesQuery(param);

        webUrl = webUrl.Replace(" ", string.Empty);
        Debug.Log(webUrl);

        WWW www = new WWW(webUrl);

        yield return www;
        // HideLoadingMsg runs here even though OnBtnEditOK shows no loading message.
        Loading.Instance.HideLoadingMsg();

        if (!string.IsNullOrEmpty(www.error))
        {
            Loading.Instance.ShowNoteMsg("修改资料失败！");
        }
        else
        {
            string dataStr = www.text;

            JsonData jd = JsonMapper.ToObject(dataStr);

            string code = jd["code"].ToString();
            string msg = jd["msg"].ToString();
            if (code.Equals("1000"))
            {
                Loading.Instance.ShowNoteMsg("修改成功！");

                // Only after code 1000 is the local user info updated and FlashUserInfo called.
                // The plain signature is stored, not the encoded one.
                HallManager.Instance.MyUserInfo.szSignature = signature;
                HallManager.Instance.MyUserInfo.bBoy = bBoy == 1;
                HallManager.Instance.MyUserInfo.szNickName = nickName;
                HallManager.Instance.FlashUserInfo();
            }
            else
            {
                // Any other code appends the server's msg to the failure text.
                Loading.Instance.ShowNoteMsg("修改失败，" + msg);
            }
        }
    }
}
