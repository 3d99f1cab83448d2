/*
 * The arena list panel. It takes desk records from NetWServer.DeskStationList and keeps only those
 * of the user's agency unless ConfigInfo.IsShowAllLeiTaiList is set. It then sorts them latest end
 * time first and shows them eight per page in eight reused rows. listSInfo, listMaxCount, maxPage
 * and curPage are set by RefreshSInfo and read by RefreshPage and the paging buttons. The panel
 * also hosts the password dialog shared by all rows and a search by typed desk number.
 */
using UnityEngine;
using ShitouJianDaobu;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds the fixed set of row components. RefreshPage fills the first N rows from the list in order
/// and hides the rest; records beyond the row count are dropped, and a null list leaves every row
/// unchanged.
/// </summary>
public class UILeiTaiPage
{
    public UILeiTaiPage()
    {
        PageList = new List<UILeiTaiItem>();
    }

    public List<UILeiTaiItem> PageList { get; set; }

    public void AddItem(UILeiTaiItem it)
    {
        PageList.Add(it);
    }

    public void RefreshPage(List<MSG_GR_DeskStation2> listInfo)
    {
        int len = 0;
        if (listInfo != null)
        {
            len = listInfo.Count;

            for (int i = 0; i < PageList.Count; i++)
            {
                UILeiTaiItem item = PageList[i];
                if (i < len)
                {
                    item.gameObject.SetActive(true);
                    item.RefreshUI(listInfo[i]);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Re-evaluates buttons on every row, hidden ones included, using each row's last record.
    /// </summary>
    public void RefreshItemsState()
    {
        foreach (UILeiTaiItem item in PageList)
        {
            item.SetItemState();
        }
    }
}

public class UILeiTaiList : MonoBehaviour {

	GameObject leiTaiItemPrefab;
	UIScrollView letTaiListView;
	UIGrid	leiTaiGrid;
	UIInput	searchInput;
	GameObject btnRefresh, btnSearch;
	GameObject btnSy, btnWy;
	GameObject btnPrePage, btnNextPage;

	GameObject uiDialog;
	GameObject btnDialogClose, btnDialogOk;
	[System.NonSerialized]
	public UIInput dialogInput;

	// 列表显示 / 当前页 / 最大页数
	List<MSG_GR_DeskStation2> listSInfo = new List<MSG_GR_DeskStation2>();
	UILeiTaiPage leiTaiPage;
	/// <summary>
	/// curPage is a zero-based page index, listMaxCount is the size of listSInfo, and maxPage is
	/// the number of eight-record pages.
	/// </summary>
	int curPage, listMaxCount, maxPage;

	UILabel tPageText;

	/// <summary>
	/// Assigned in Awake, so the most recently awakened panel is the one returned.
	/// </summary>
	static UILeiTaiList _instance = null;
	public static UILeiTaiList Instance
	{
		get{return _instance;}
	}

	// Use this for initialization
	void Awake () 
	{	
		_instance = this;

		ConfigUI ();
		ConfigEvent ();
		InitPageItems ();
	}

	void Start()
	{
		
	}

	void OnEnable()
	{
		// Each time the panel is shown, the password dialog is closed and its text cleared.
		OnDialogClose ();
		dialogInput.value = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    #region UI
    void ConfigUI()
	{
		// Template row, kept inactive; the eight visible rows are clones of it.
		leiTaiItemPrefab = transform.Find ("Item_LT").gameObject;
		letTaiListView = transform.Find ("Scroll View").GetComponent<UIScrollView> ();
		leiTaiGrid = transform.Find ("Scroll View/Grid").GetComponent<UIGrid> ();
		searchInput = transform.Find ("Input_TH").GetComponent<UIInput> ();
		btnRefresh = transform.Find ("Button_Refrash").gameObject;
		btnSearch = transform.Find ("Button_Search").gameObject;
		btnSy = transform.Find ("Button_SY").gameObject;
		btnWy = transform.Find ("Button_WY").gameObject;
		btnPrePage = transform.Find ("Button_PageUp").gameObject;
		btnNextPage = transform.Find ("Button_PageDown").gameObject;
		uiDialog = transform.Find ("PassWord_Team").gameObject;
		btnDialogClose = transform.Find ("PassWord_Team/Button_Close").gameObject;
		btnDialogOk = transform.Find ("PassWord_Team/Button_OK").gameObject;
		dialogInput = transform.Find ("PassWord_Team/Input_PW").GetComponent<UIInput> ();
		tPageText = transform.Find ("Label_Page").GetComponent<UILabel> ();
	}

	void ConfigEvent()
	{
		EventDelegate.Add (btnRefresh.GetComponent<UIButton> ().onClick, OnRefresh);
		EventDelegate.Add (btnSearch.GetComponent<UIButton> ().onClick, OnSearch);
		EventDelegate.Add (btnSy.GetComponent<UIButton> ().onClick, OnSy);
		EventDelegate.Add (btnWy.GetComponent<UIButton> ().onClick, OnWy);
		EventDelegate.Add (btnPrePage.GetComponent<UIButton> ().onClick, OnPrePage);
		EventDelegate.Add (btnNextPage.GetComponent<UIButton> ().onClick, OnNextPage);
		EventDelegate.Add (searchInput.onSubmit, OnSubmit);

		// The dialog OK button is wired per row in PopPasswordDialog, not here.
		EventDelegate.Add (btnDialogClose.GetComponent<UIButton>().onClick, OnDialogClose);
	}

	// 初始化列表中的每一项
	void InitPageItems()
	{
		leiTaiPage = new UILeiTaiPage ();
		leiTaiItemPrefab.gameObject.SetActive (false);
		uiDialog.gameObject.SetActive (false);

		tPageText.text = "0/0";
		
		// Eight rows, matching the page size of 8 used in RefreshSInfo and RefreshPage.
		for (int i = 0; i < 8; i++)
		{
			// The clone is activated before AddComponent so the item's Awake runs at once and
			// finds its widgets. It is deactivated again and linked back through master.
			UIFunction.InstantiateGo (leiTaiItemPrefab, delegate(UnityEngine.Object ini) {
				GameObject obj = ini as GameObject;
				obj.transform.parent = leiTaiGrid.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				obj.SetActive(true);

				UILeiTaiItem item = obj.AddComponent<UILeiTaiItem>();
				leiTaiPage.AddItem(item);

				obj.SetActive(false);
				item.enabled = true;
				item.master = this;
			});
			
		}
		
		leiTaiGrid.Reposition ();
	}

    #endregion

	// 对T列表进行排序
	void SortFunc(ref List<MSG_GR_DeskStation2> list)
	{
		list.Sort (delegate(MSG_GR_DeskStation2 a, MSG_GR_DeskStation2 b) {
			// The negated comparison sorts descending: end times 100 and 200 give 200 first.
			return -(a.nEndTime.CompareTo(b.nEndTime));
		});
	}

	// 刷新列表信息
	/// <summary>
	/// 刷新列表信息
	/// </summary>
	public void RefreshSInfo()
	{
		// 1. 判断链接状态
		if (NetWServer.Instance.WServerSocket.IsConnect)
		{
			// 1. 刷新列表数据
			if (NetWServer.Instance.DeskStationList != null && NetWServer.Instance.DeskStationList.Count > 0)
			{
				List<MSG_GR_DeskStation2> tmpList = new List<MSG_GR_DeskStation2>(NetWServer.Instance.DeskStationList.Values);
				List<MSG_GR_DeskStation2> filteredList = new List<MSG_GR_DeskStation2> ();

				if (tmpList.Count > 0)
				{
					for (int i = 0; i < tmpList.Count; i++)
					{
						MSG_GR_DeskStation2 mi = tmpList[i];
						// With the show-all flag off, only desks whose nAgencyID matches the
						// user's agency are kept.
						if(!ConfigInfo.IsShowAllLeiTaiList)
						{
							if(mi.nAgencyID == CommonBase._MyUserInfo.uAgencyID)
							{
								filteredList.Add(mi);
							}
						}
						else
						{
							filteredList.Add(mi);
						}
					}

					if (filteredList.Count > 0)
					{
						listSInfo = new List<MSG_GR_DeskStation2>(filteredList);
						
						// 进行排序
						SortFunc (ref listSInfo);
						
						int len = listSInfo.Count;
						listMaxCount = len;
						
						int totalPage = 0;
						// Rounds up: 17 records give 17 % 8 = 1, so 2 + 1 = 3 pages, while 16
						// records give exactly 2.
						if((len % 8) == 0)
						{
							totalPage = len / 8;
						}
						else
						{
							totalPage = len / 8 + 1;
						}
						
						maxPage = totalPage;	
						
						// The current page is kept while still valid. Example: on index 3 with the
						// list shrunk to 2 pages, curPage becomes 1; with 0 pages it stays 0.
						if(curPage >= maxPage)
						{
							curPage = maxPage;
							curPage--;
							if(curPage < 0) curPage = 0;
						}
						
						RefreshPage (curPage);
					}
					else
					{
						// No desk passed the filter, so the label reads 0/0 and every row is
						// hidden.
						listSInfo = new List<MSG_GR_DeskStation2>();
						listMaxCount = 0;
						maxPage = 0;
						curPage  = 0;
						tPageText.text = curPage.ToString() + "/" + maxPage;
						leiTaiPage.RefreshPage(listSInfo);
						
						letTaiListView.ResetPosition ();
						leiTaiGrid.Reposition ();
					}
				}
				else
				{
					listSInfo = new List<MSG_GR_DeskStation2>(NetWServer.Instance.DeskStationList.Values);
					listMaxCount = 0;
					maxPage = 0;
					curPage = 0;
					
					tPageText.text = curPage.ToString() + "/" + maxPage;
					leiTaiPage.RefreshPage(listSInfo);
					
					letTaiListView.ResetPosition ();
					leiTaiGrid.Reposition ();
				}
            }
			else
			{
				listSInfo = new List<MSG_GR_DeskStation2>();
				listMaxCount = 0;
				maxPage = 0;
				curPage = 0;
				
				tPageText.text = curPage.ToString() + "/" + maxPage;
				leiTaiPage.RefreshPage(listSInfo);
				
				letTaiListView.ResetPosition ();
				leiTaiGrid.Reposition ();
			}
		}	
		else
		{
			// While disconnected nothing on screen changes; the state is only logged.
			Debug.LogError("游戏石头剪刀布 w服务器未连接");
		}

	}

	// 刷新项目状态
	public void RefreshItemsState()
	{
		leiTaiPage.RefreshItemsState();
	}

	// 刷新对应指定页的擂台信息， 注意：页索引从０开始
	void RefreshPage(int page)
	{
		// Slice bounds: with 17 records, page 1 gives 8 to 16 and page 2 gives 16 to 17.
		int st = page * 8;
		int end = (page * 8 + 8) > listMaxCount ? (listMaxCount) : (page * 8 + 8);
		curPage = page;

		if (curPage < 0) curPage = 0;
		if(curPage >= maxPage)
		{
			curPage = maxPage;
			curPage--;
		}

		if (listMaxCount > 0 )
		{
			// The label is one-based: index 0 of 3 pages shows 1/3.
			tPageText.text = (curPage + 1).ToString() + "/" + maxPage;
		}
		else
		{
			tPageText.text = "0/" + maxPage;
		}

		List<MSG_GR_DeskStation2> tmp = new List<MSG_GR_DeskStation2> ();
		for (; st < end; st++)
		{
			tmp.Add(listSInfo[st]);
		}

		leiTaiPage.RefreshPage (tmp);
	}

	// 关闭对话框
	public void OnDialogClose()
	{
		uiDialog.gameObject.SetActive (false);
	}

	public void PopPasswordDialog(UILeiTaiItem item)
	{
		uiDialog.gameObject.SetActive (true);
		// Old handlers are cleared so OK and submit reach only the row that opened the dialog.
		btnDialogOk.GetComponent<UIButton> ().onClick.Clear ();
		dialogInput.onSubmit.Clear ();
		EventDelegate.Add (btnDialogOk.GetComponent<UIButton> ().onClick, item.OnDialogOk);
		EventDelegate.Add (dialogInput.onSubmit, item.OnDialogOk);
	}

	void searchItem()
	{
		string tmp = searchInput.value;
		tmp = tmp.Trim ();

		if (string.IsNullOrEmpty (tmp))
		{
			Loading.Instance.ShowNoteMsg("您输入了空字符。");
			return ;
		}

		// Only the digits 0 to 9 pass, so signs, spaces and letters are all rejected.
		char[] cs = searchInput.value.ToCharArray ();
		bool hasNonDigit = false;
		for (int i = 0; i < cs.Length; i++)
		{
			char c = cs[i] ;
			if ((c >= '0') && (c <= '9'))
				continue;
			
			hasNonDigit = true;
			break;
		}
		
		if (hasNonDigit)
		{
			Loading.Instance.ShowNoteMsg("您输入了非法数字。");
			return ;
		}

		// Typed numbers are one-based and converted to the zero-based bDeskNo before comparing; a
		// number too large for an int becomes -1, which matches no desk.
		int deskNo;
		int.TryParse (searchInput.value, out deskNo);
		// Example: typing 12 gives deskNo 12 and the text "11", which matches a desk whose bDeskNo
		// is 11.
		tmp = (deskNo - 1).ToString ();
		// 更新界面
		List<MSG_GR_DeskStation2> s = new List<MSG_GR_DeskStation2> ();
		// Only the filtered list from the last refresh is searched. Matches go into the rows
		// without changing curPage or the page label.
		foreach (MSG_GR_DeskStation2 si in listSInfo)
		{
			if (si.bDeskNo.ToString().Equals(tmp))
			{
				s.Add(si);
			}
		}

		if (s.Count <= 0)
		{
			// The empty callback means confirming just closes the box.
			Loading.Instance.ShowBoxMsg("您查找的擂台不存在", delegate() {}, false);
			return ;
		}

		leiTaiPage.RefreshPage (s);
		
		letTaiListView.ResetPosition ();
		leiTaiGrid.Reposition ();
	}

	// 刷新
	void OnRefresh()
	{
		RefreshSInfo ();
	}
	// 搜索
	void OnSearch()
	{
		searchItem ();
	}
	// 输入完毕
	void OnSubmit()
	{
		searchItem ();
	}
	// 首页
	void OnSy()
	{
		RefreshPage (0);
	}
	// 尾页
	void OnWy()
	{
		// With no pages, page 0 is requested instead of -1.
		if (maxPage <= 0)
		{
			RefreshPage (0);
		}
		else
		{
			RefreshPage (maxPage - 1);
		}	
	}
	// 下一页
	void OnNextPage()
	{
		// Next page stops at the last page: at index 2 of 3 pages, curPage stays 2.
		curPage++;
		if (curPage >= maxPage)
		{
			curPage = maxPage - 1;
		}
		if (curPage < 0)
			curPage = 0;

		RefreshPage (curPage);
	}

	// 上一页
	void OnPrePage()
	{
		// Previous page stops at index 0.
		curPage--;
		if (curPage < 0)
			curPage = 0;
		RefreshPage (curPage);
	}
}
