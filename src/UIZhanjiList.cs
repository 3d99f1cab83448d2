/*
 * Pages the history records in DataMgr.Inistance.HistoryList, eight per page, through a fixed set
 * of row objects. Awake stores the instance, finds the child widgets, binds the four buttons and
 * builds eight rows into a UIZhanjiPage. RefreshSInfo recomputes the page count and redraws. Each
 * button then calls RefreshPage with a new index, which slices the list and hands the slice to the
 * page. curPage persists across refreshes and is kept within range.
 */
using System.Collections.Generic;
using UnityEngine;
using ShitouJianDaobu;


public class UIZhanjiList : MonoBehaviour
{

    private GameObject zhanJiItemPrefab;
    private UIScrollView zhanJiListView;
    private UIGrid zhanJiGrid;
    private GameObject btnSy;
    private GameObject btnWy;
    private GameObject btnPrePage;
    private GameObject btnNextPage;
    private UILabel tPageText;

    private List<MSG_GET_JianDao_Record> listSInfo = new List<MSG_GET_JianDao_Record>();
    private UIZhanjiPage zhanJiPage;

    private int curPage;
    private int listMaxCount;
    private int maxPage;

    private static UIZhanjiList _instance = null;

    /// <summary>
    /// Set in each Awake, so it returns the most recently awoken list.
    /// </summary>
    public static UIZhanjiList Instance
    {
        get { return UIZhanjiList._instance; }
    }

    void Awake()
    {
        UIZhanjiList._instance = this;
        this.ConfigUI();
        this.ConfigEvent();
        this.InitPageItems();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //界面配置
    void ConfigUI()
    {
        this.zhanJiItemPrefab = this.transform.Find("Item_ZJ").gameObject;
        this.zhanJiListView = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
        this.zhanJiGrid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
        this.btnSy = this.transform.Find("Button_SY").gameObject;
        this.btnWy = this.transform.Find("Button_WY").gameObject;
        this.btnPrePage = this.transform.Find("Button_PageUp").gameObject;
        this.btnNextPage = this.transform.Find("Button_PageDown").gameObject;
        this.tPageText = this.transform.Find("Label_Page").GetComponent<UILabel>();
    }

    //逻辑绑定
    void ConfigEvent()
    {
        EventDelegate.Add(this.btnSy.GetComponent<UIButton>().onClick, this.OnSy);
        EventDelegate.Add(this.btnWy.GetComponent<UIButton>().onClick, this.OnWy);
        EventDelegate.Add(this.btnPrePage.GetComponent<UIButton>().onClick, this.OnPrePage);
        EventDelegate.Add(this.btnNextPage.GetComponent<UIButton>().onClick, this.OnNextPage);
    }

    //初始化page
    void InitPageItems()
    {
        this.zhanJiPage = new UIZhanjiPage();

        // The template stays hidden; only its clones are shown.
        this.zhanJiItemPrefab.gameObject.SetActive(false);
        this.tPageText.text = "0/0";

        // Eight rows match the page size used in RefreshSInfo and RefreshPage.
        for (int i = 0; i < 8; i++)
        {
            UIFunction.InstantiateGo(this.zhanJiItemPrefab, ini =>
            {
                var it = ini as GameObject;
                it.transform.parent = this.zhanJiGrid.transform;
                it.transform.localPosition = Vector3.zero;
                it.transform.localScale = Vector3.one;
                // The row is activated before AddComponent, so UIZhanjiItem.Awake runs at once and
                // caches its widgets; the row is then hidden until a page fills it.
                it.SetActive(true);

                var itsc = it.AddComponent<UIZhanjiItem>();
                zhanJiPage.AddItem(itsc);


                it.SetActive(false);
                itsc.enabled = true;
            });
        }

        this.zhanJiGrid.Reposition();
    }

    #region 刷新界面数据

    //刷新数据
    public void RefreshSInfo()
    {
        this.listSInfo = DataMgr.Inistance.HistoryList;
        var count = listSInfo.Count;
        this.listMaxCount = count;

        var page = 0;
        // Rounds up: 16 records give 2 pages, 17 give 3 and 0 give 0.
        if (count % 8 == 0)
        {
            page = count / 8;
        }
        else
        {
            page = count / 8 + 1;
        }

        this.maxPage = page;
        // Keeps the current page in range after the list shrinks; with 0 pages curPage becomes -1,
        // RefreshPage raises it to 0 and the label shows "1/0".
        if (this.curPage >= this.maxPage)
        {
            this.curPage = this.maxPage - 1;
        }
        this.RefreshPage(this.curPage);
    }


    //刷新每页数据
    void RefreshPage(int page)
    {
        if (page < 0)
        {
            page = 0;
        }
        // For page 2 with 17 records, st is 16 and ed is min(24, 17) = 17, which gives one record.
        int st = page * 8;
        var ed = page * 8 + 8 > this.listMaxCount ? this.listMaxCount : page * 8 + 8;

        this.curPage = page;
        // The label shows the page one-based over the total, for example "3/3".
        this.tPageText.text = (this.curPage + 1).ToString() + "/" + this.maxPage;
        var listinfo = new List<MSG_GET_JianDao_Record>();
        for (; st < ed; st++)
        {
            listinfo.Add(this.listSInfo[st]);
        }
        this.zhanJiPage.RefreshPage(listinfo);
    }

    #endregion

    #region 交互响应

    //最新
    void OnSy()
    {
        this.RefreshPage(0);
    }

    //最早的
    void OnWy()
    {
        // With no pages, this passes -1, which RefreshPage raises to 0.
        this.RefreshPage(this.maxPage - 1);
    }

    //下一页
    void OnNextPage()
    {
        // Clamped to the last page; with no pages it ends at -1, and RefreshPage then uses 0.
        this.curPage++;
        if (this.curPage >= this.maxPage)
        {
            this.curPage = this.maxPage - 1;
        }
        this.RefreshPage(this.curPage);
    }

    //上一页
    void OnPrePage()
    {
        // Clamped at the first page.
        this.curPage--;
        if (this.curPage < 0)
        {
            this.curPage = 0;
        }
        this.RefreshPage(this.curPage);
    }

    #endregion
}
