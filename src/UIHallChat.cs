/*
 * Runs the hall chat box. It sends chat text as a paid broadcast, shows received messages,
 * scrolls, and switches between a small and a full window. Sending checks the text, then the item
 * count for the chosen broadcast type, and only then clears the input and sends a TAG_BOARDCAST
 * with main ID 140. ShowChatRecord rebuilds every line from the two message lists that HallManager
 * holds. Each rebuild drops bigLaba-list messages that are older than a minute.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;


using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;

using LitJson;

using UnityEngine;
using DredgeDataMode;

/// <summary>
/// 大厅中的聊天界面
/// </summary>
public class UIHallChat : MonoBehaviour
{
    public UIButton UIBtn_BuyLaba1;
    public UIButton UIBtn_BuyLaba2;
    public UIButton UIBtn_Send;
    
    //滚动条
    public UIButton UIBtn_ScrollDown;
    public UIButton UIBtn_ScrollUp;

    //最大化 最小化按钮
    public UIButton UIBtn_MinWindow;
    public UIButton UIBtn_MaxWindow;

    //滚动条
    public UIScrollBar UIScrollBar_Chat;
    //条目父节点
    public Transform Parent_Trans;
    //条目子节点预制体
    public GameObject Pre_ChatItem;
    //动画
    public AnimationClip Ani_Min;
    public AnimationClip Ani_Max;

    /// <summary>
    /// True while the full window is shown. This enables sending with the Enter key.
    /// </summary>
    [NonSerialized]
    public bool IsMax;
    public Animation Animation_Chat;

    public UIInput UIInput_Chat;
    public UILabel UILbl_LabaNum;

    //聊天记录条目池
    private List<GameObject> ChatRecordItemList = new List<GameObject>();
    
    //商城界面
    [NonSerialized]
    public UIShop TheUIShop;

	/// <summary>
	/// Shows the current bigLaba count once when the panel starts.
	/// </summary>
	void Start () {
        EventDelegate.Set(UIBtn_BuyLaba1.onClick, OnBtnBuyLabaPress);
        EventDelegate.Set(UIBtn_BuyLaba2.onClick, OnBtnBuyLabaPress);
        EventDelegate.Set(UIBtn_Send.onClick, OnBtnSendPress);

        EventDelegate.Set(UIBtn_ScrollDown.onClick, OnBtnScrollDownPress);
        EventDelegate.Set(UIBtn_ScrollUp.onClick, OnBtnScrollUpPress);

        EventDelegate.Set(UIBtn_MinWindow.onClick, OnBtnMinWindowPress);
        EventDelegate.Set(UIBtn_MaxWindow.onClick, OnBtnMaxWindowPress);
        ShowLabaNum();
    }

    //刷新 喇叭数量
    public void ShowLabaNum()
    {
        UILbl_LabaNum.text = "(" + CommonBase._MyUserInfo.bigLaba + ")";
    }

    
    /// <summary>
    /// Both buy buttons open the same shop. A shop is created only when none is held; a destroyed
    /// shop compares equal to null in Unity, so it is created again.
    /// </summary>
    void OnBtnBuyLabaPress()
    {
        if (TheUIShop == null)
        {
            GameObject m_prefab = Instantiate(Resources.Load("Prefab/Hall/Hall_Shop")) as GameObject;
            m_prefab.transform.parent = Loading.Instance.Parent_SecondUI;
            m_prefab.transform.localPosition = Vector3.zero;
            m_prefab.transform.localScale = Vector3.one;
            TheUIShop = m_prefab.GetComponent<UIShop>();
        }
    }

    void Update()
    {
        if (IsMax)
        {
            // Checks both the main Return key and the keypad Enter key.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown("enter"))
            {
                OnBtnSendPress();
            }
        }
    }

    void OnBtnSendPress()
    {
        // OnBtnSendPress always sends as type 1.
        string chatMsg = UIInput_Chat.value.Trim();
        if (String.IsNullOrEmpty(chatMsg))
        {
            Loading.Instance.ShowNoteMsg("发送的聊天信息不能为空！");
            return;
        }

        byte[] chatMsgByte = CommonManager.StringToByteArray(chatMsg);
        // The text is limited to 255 bytes after conversion, not 255 characters, so multibyte text
        // hits the limit sooner.
        int chatMsgMax = 255;
        if (chatMsgByte.Length > chatMsgMax)
        {
            Loading.Instance.ShowNoteMsg("发送的聊天信息太长了！");
            return;
        }
        SendLabaMsg(1, chatMsg);
    }

    /// <summary>
    /// Prop IDs: 1 uses bigLaba with sub ID 7, 2 uses smallLaba with sub ID 8, and any other value
    /// uses superLaba with sub ID 10. The local counts are not decremented here.
    /// </summary>
    public void SendLabaMsg(int npropID, string chatMsg)
    {
        string msg = string.Empty;
        bool isEnoughProp = false;
        int subID = 0;
        if (npropID == 1)
        {
            msg = "大喇叭";
            if (CommonBase._MyUserInfo.bigLaba > 0)
                isEnoughProp = true;
            subID = 7;
        }
        else if (npropID == 2)
        {
            msg = "小喇叭";
            if (CommonBase._MyUserInfo.smallLaba > 0)
                isEnoughProp = true;
            subID = 8;
        }
		else
		{
			msg = "超级喇叭";
			if (CommonBase._MyUserInfo.superLaba > 0)
				isEnoughProp = true;
			subID = 10;
		}
        
        if (!isEnoughProp)
        {
            Loading.Instance.ShowBoxMsg(msg + "不足，请您购买后再使用！", delegate() { }, true);
            return;
        }
        // The input is cleared only after the item check passes, so a refused message keeps its
        // text.
        UIInput_Chat.value = string.Empty;
        
        //发送消息
        TAG_BOARDCAST chatMassage = new TAG_BOARDCAST();
        chatMassage.nPropID = npropID;
        chatMassage.dwUserID = CommonBase._MyUserInfo.uiUserID;
        chatMassage.crColor = 0;
        chatMassage.iAreaID = ConfigInfo.AreaID;
        // The length field is always 256, the size of the message buffer.
        chatMassage.iLength = 256;
        chatMassage.szMessage = CommonManager.StringToByteArray(chatMsg, 256);
        chatMassage.szUserName = CommonManager.StringToByteArray(CommonBase._MyUserInfo.szNickName, 32);
        NetZServer.Instance.ZServerSocket.SendData<TAG_BOARDCAST>(chatMassage, 140, subID);
    }

    void OnBtnScrollUpPress()
    {
        // Each press moves the bar by 0.1. At either end, the else branch only reassigns the end
        // value.
        if (UIScrollBar_Chat.value > 0f)
        {
            UIScrollBar_Chat.value = UIScrollBar_Chat.value - 0.1f;
        }
        else
        {
            UIScrollBar_Chat.value = 0f;
        }
    }

    void OnBtnScrollDownPress()
    {
        if (UIScrollBar_Chat.value <1f)
        {
            UIScrollBar_Chat.value = UIScrollBar_Chat.value + 0.1f;
        }
        else
        {
            UIScrollBar_Chat.value = 1f;
        }
    }

    void OnBtnMinWindowPress()
    {
        // PlayQueued waits for the current clip to finish, so quick toggles do not cut an
        // animation off.
        Animation_Chat.PlayQueued(Ani_Min.name);
        IsMax = false;
    }

    void OnBtnMaxWindowPress()
    {
        Animation_Chat.PlayQueued(Ani_Max.name);
        IsMax = true;
    }

    /// <summary>
    /// 根据消息池里的内容 显示聊天内容
    /// </summary>
    public void ShowChatRecord()
    {
        //清包条目
        for (int i = 0; i < ChatRecordItemList.Count; i++)
        {
            // Unity's Destroy takes effect at the end of the frame. Clearing the list here drops
            // the old references immediately.
            Destroy(ChatRecordItemList[i]);
        }
        ChatRecordItemList.Clear();
        //清楚大于一分钟的小喇叭信息
        List<ChatMessage> deleteList = new List<ChatMessage>(HallManager.LabaMessageList);
        for (int i = 0; i < deleteList.Count; i++)
        {
            ChatMessage chatItem = deleteList[i];
            if (Time.time - chatItem.ReceiveTime >60)
            {
                HallManager.LabaMessageList.RemoveAll(item=>item.ID==chatItem.ID);
            }
        }

        // Ordinary chat messages come first, followed by the bigLaba-list messages, each in its
        // list's order.
        List<ChatMessage> chatList = new List<ChatMessage>();
        for (int i = 0; i < HallManager.ChatMessageList.Count; i++)
        {
            chatList.Add(HallManager.ChatMessageList[i]);
        }
        for (int i = 0; i < HallManager.LabaMessageList.Count; i++)
        {
            chatList.Add(HallManager.LabaMessageList[i]);
        }

        for (int i = 0; i < chatList.Count; i++)
        {
            ChatMessage chatItem = chatList[i];
            GameObject go = Instantiate(Pre_ChatItem) as GameObject;
            go.transform.parent = Parent_Trans;
          
            go.GetComponent<UILabel>().text = chatItem.Message;
            go.SetActive(true);

            go.name = "item" + i;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            ChatRecordItemList.Add(go);
        }
        // Tells the UITable to lay out the new lines again.
        Parent_Trans.GetComponent<UITable>().repositionNow = true;
    }
}
