/*
 * Holds the row components of one page and fills them in order from a slice. The first len rows
 * are shown and refreshed, rows beyond the slice are hidden, and a null slice leaves every row as
 * it was.
 */
using System.Collections.Generic;
using UnityEngine;
using ShitouJianDaobu;

//输赢记录显示
public class UIZhanjiPage
{

    public List<UIZhanjiItem> PageList { get; set; }
    
    public UIZhanjiPage()
    {
        this.PageList = new List<UIZhanjiItem>();
    }

    public void AddItem(UIZhanjiItem it)
    {
        this.PageList.Add(it);
    }

    public void RefreshPage(List<MSG_GET_JianDao_Record> listInfo)
    {
        int len = 0;
        if (listInfo != null)
        {
            len = listInfo.Count;
            for (int i = 0; i < this.PageList.Count; i++)
            {
                var it = this.PageList[i];
                if (i < len)
                {
                    it.gameObject.SetActive(true);
                    it.RefreshUI(listInfo[i]);
                }
                else
                {
                    it.gameObject.SetActive(false);
                }
            }
        }
    }
}
