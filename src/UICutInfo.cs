/*
 * Shows a disconnect report. Start wires the close button, and ShowCutInfo fills the labels from a
 * MSG_S_GAME_NET_CUT_FINISH_INFO message and builds one table row for each ';'-separated detail
 * entry.
 */
using System;
using UnityEngine;
using MSG;


public class UICutInfo : MonoBehaviour
{
    /// <summary>
    /// 断线信息标题头
    /// </summary>
    public UILabel UILbl_Note;
    /// <summary>
    /// 以前游戏额度
    /// </summary>
    public UILabel UILbl_PreMoney;
    /// <summary>
    /// 现在游戏额度
    /// </summary>
    public UILabel UILbl_AfterMoney;
    /// <summary>
    /// 输赢额度
    /// </summary>
    public UILabel UIlbl_LostWin;
    /// <summary>
    /// 游戏结果
    /// </summary>
    public UILabel UILbl_Result;
    /// <summary>
    /// 表格的父物体
    /// </summary>
    public Transform Parent_Table;
    /// <summary>
    /// 创建的预设内容的名称
    /// </summary>
    public GameObject Pre_Item;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton UIBtn_Close;

    void Start()
    {
        EventDelegate.Set(UIBtn_Close.onClick, OnBtnClose);
    }

    public void ShowCutInfo(MSG_S_GAME_NET_CUT_FINISH_INFO msg)
    {
        // tmNetCut is added as seconds to the fixed base DateTime, whose hour field of 8 moves
        // every shown time eight hours past the base. The room name bytes are converted and
        // trimmed before use.
        UILbl_Note.text = "您于" + new DateTime(1970, 1, 1, 8, 0, 0).AddSeconds(msg.tmNetCut).ToString("yyyy-MM-dd HH:mm:ss") + "，在\"" + CommonManager.TrimByteString(CommonManager.ByteArrayToString(msg.szRoomName)) + "\"的第" + msg.iGameRoundCnt + "局游戏中断线";
        UILbl_PreMoney.text = msg.iPreMoney + CommonManager.GetMoneyName();
        UILbl_AfterMoney.text = msg.iAfterMoney + CommonManager.GetMoneyName();
        // The result label, the win/loss label and the table are optional and are skipped when
        // unassigned.
        if (UILbl_Result != null)
        {
            UILbl_Result.text = CommonManager.TrimByteString(CommonManager.ByteArrayToString(msg.szGameResult));
        }
        if (UIlbl_LostWin != null) 
        {
            UIlbl_LostWin.text = msg.iWinLoseMoney.ToString();
        }

        if (Parent_Table != null)
        {
            string tempResult = CommonManager.TrimByteString(CommonManager.ByteArrayToString(msg.szGameDetail));
            // Each piece becomes one label row. An empty detail string still gives one empty row,
            // and "a;b;" gives three rows, the last one empty.
            string[] m_items = tempResult.Split(';');
            for (int i = 0; i < m_items.Length; i++)
            {

                GameObject Go = Instantiate(Pre_Item) as GameObject;
                Go.transform.parent = Parent_Table;
                Go.transform.localPosition = Vector3.zero;
                Go.transform.localScale = Vector3.one;
                Go.SetActive(true);
                Go.GetComponent<UILabel>().text = m_items[i];

            }
            // The new rows were all placed at local zero, so the UITable is asked to lay them out.
            Parent_Table.GetComponent<UITable>().repositionNow = true;
        }
    }

    void OnBtnClose()
    {
        Loading.Instance.DestroyGameObject(this.gameObject);
    }
}
