/*
 * Builds and runs the scrolling lobby of tables for the current room. ShowInfo clears the old
 * tables and picks a layout parent and a tables-per-screen count from the seats per table.
 * ShowDeskList then creates one UIDeskItem per table and seats the users already present, and
 * ShowInfo adds one page dot per screen of tables. ShowPage, the arrow buttons and the dots set a
 * target position, and StartMove and Update slide the scroll transform and the panel clip offset
 * toward it over a fixed time. Sit and leave events come in with server desk numbers and are
 * routed to the matching UIDeskItem through DicDeskItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 牌桌
/// </summary>
public class UIDesk : MonoBehaviour
{
    public UILabel UILbl_RoomName;
    public UIButton UIBtn_Return;
    /// <summary>
    /// 临时的GM按钮
    /// </summary>
    public UIButton UIBtn_GM;

    /// <summary>
    /// 牌桌预制件
    /// </summary>
    public Transform Parent_DeskItem1;
    public Transform Parent_DeskItem2;
    public Transform Parent_DeskItem3;
    public Transform Parent_DeskItem5;
    public Transform Parent_DeskItem6;
    public Transform Parent_DeskItem8;


    /// <summary>
    /// NGUI滚屏
    /// </summary>
    public Transform Trans_UIScroll;
    public UIPanel UIPanel_Clip;
    public UIButton UIBtn_Left;
    public UIButton UIBtn_Right;
    /// <summary>
    /// Grid of the chosen layout parent; its cellWidth is the width of one table and drives every
    /// paging calculation.
    /// </summary>
    UIGrid CurrentUIGrid;
    /// <summary>
    /// Slide speed in units per second, set by StartMove so the slide ends as TimeLeft reaches
    /// zero.
    /// </summary>
    float MoveSpeed;
    //button是否点击
    [NonSerialized]
    public bool CanButtonMove = false;
    private float FullScreenWidth;//全屏宽度
    /// <summary>
    /// Seconds left in the current slide; while it is above zero, ShowPage refuses new page
    /// requests.
    /// </summary>
    private float TimeLeft;//剩余时间
    /// <summary>
    /// 下面的圆点
    /// </summary>
    public Transform Parent_Page;
    public GameObject Pre_Page;
    //当前桌子页面
    int CurrentPageIndex;

    /// <summary>
    /// Targets set by StartMove; Update moves toward them and snaps exactly onto them when the time
    /// runs out.
    /// </summary>
    private Vector3 TargetLocalPos = Vector3.zero;
    private Vector2 TargetClipOffset = Vector3.zero;

    /// <summary>
    /// Static because UIDeskItem and UIDeskSeat read it to convert between combined station numbers
    /// and per-table seats; ShowInfo sets it on every rebuild.
    /// </summary>
    [NonSerialized]
    public static bool IsBJLVirtualDeskType = false;

    /// <summary>
    /// 目前桌子列表，对应CurrentRoomDesk的key
    /// </summary>
    List<int> DeskNumList = new List<int>();
    /// <summary>
    /// 存放所有的牌桌UI逻辑
    /// </summary>
    Dictionary<int, UIDeskItem> DicDeskItem = new Dictionary<int, UIDeskItem>();
    /// <summary>
    /// 在屏幕中的桌子数量
    /// </summary>
    int DeskNumInScreen = 1;

    [NonSerialized]
    public List<UIPage> UIPageList = new List<UIPage>();
    // Use this for initialization
    void Start()
    {
        EventDelegate.Set(UIBtn_Return.onClick, OnBtnReturn);
        EventDelegate.Set(UIBtn_Left.onClick, OnBtnLeft);
        EventDelegate.Set(UIBtn_Right.onClick, OnBtnRight);
        EventDelegate.Set(UIBtn_GM.onClick, OnBtnGM);


        // Start only switches the GM button on; for other users it keeps whatever active state the
        // prefab gave it.
        if (CommonBase._MyUserInfo.iMasterPower == 1)
        {
            UIBtn_GM.gameObject.SetActive(true);
        }
    }

    public void ShowInfo()
    {
        // Rebuilds the whole table view for the current room, so it can be called again on
        // re-entry; old table objects are destroyed first and every scroll state field is reset.
        DestroyDeskObjs();
        // Puts each arrow sprite back to its TweenAlpha start alpha so a fade left over from a
        // previous visit does not carry over.
        UIBtn_Left.tweenTarget.GetComponent<UISprite>().alpha = UIBtn_Left.gameObject.GetComponent<TweenAlpha>().from;
        UIBtn_Right.tweenTarget.GetComponent<UISprite>().alpha = UIBtn_Right.gameObject.GetComponent<TweenAlpha>().from;

        //房间ID
        UILbl_RoomName.text = NetWServer.Instance.CurrentRoomInfo.szGameRoomName;


        DeskNumList = new List<int>();
        DicDeskItem = new Dictionary<int, UIDeskItem>();
        TargetLocalPos = Vector3.zero;
        TargetClipOffset = Vector3.zero;
        MoveSpeed = 0;
        TimeLeft = 0;
        CanButtonMove = false;

        # region 牌桌布局

        Transform parenTrans = null;
        int deskPeopleCount = 0;
        // Worked out before the layout is chosen so ShowDeskList, the item and seat methods and
        // the sit/leave routing all see the mode of the room being shown.
        IsBJLVirtualDeskType = CommonManager.IsBJLVirtualDeskType(NetWServer.Instance.CurrentRoomInfo.dwRoomRule, NetWServer.Instance.BJLVirtualDeskCfg);

        deskPeopleCount = GetDeskPeopleCount();


        // Seats per table select the layout parent and how many tables fit on one screen; 4-seat
        // tables share the 6-seat parent. Any count not listed leaves parenTrans null.
        if (deskPeopleCount == 1)
        {
            parenTrans = Parent_DeskItem1;
            DeskNumInScreen = 8;
        }
        else if (deskPeopleCount == 6)
        {
            parenTrans = Parent_DeskItem6;
            DeskNumInScreen = 2;
        }
        else if (deskPeopleCount == 4)
        {
            parenTrans = Parent_DeskItem6;
            DeskNumInScreen = 2;
        }
        else if (deskPeopleCount == 2)
        {
            parenTrans = Parent_DeskItem2;
            DeskNumInScreen = 2;
        }
        else if (deskPeopleCount == 3)
        {
            parenTrans = Parent_DeskItem3;
            DeskNumInScreen = 2;
        }
        else if (deskPeopleCount == 5)
        {
            parenTrans = Parent_DeskItem5;
            DeskNumInScreen = 2;
        }
        else if (deskPeopleCount == 8)//德州扑克
        {
            parenTrans = Parent_DeskItem8;
            DeskNumInScreen = 1;
        }


        //牌桌数目
        if (parenTrans == null)
        {
            // Returns after the old tables were already destroyed, so the view stays empty with no
            // page dots rebuilt.
            Debug.LogError("房间人数不正确！ uDeskPeople:" + deskPeopleCount);
            return;
        }

        # endregion

        CurrentUIGrid = parenTrans.GetComponent<UIGrid>();
        // Width of one screen of tables, e.g. 2 tables with a cellWidth of 400 give 800; one page
        // step moves the content by this amount.
        FullScreenWidth = DeskNumInScreen * CurrentUIGrid.cellWidth;

        // Moves the content back to the first page while keeping its y and z.
        Trans_UIScroll.localPosition = new Vector3(0, Trans_UIScroll.localPosition.y, Trans_UIScroll.localPosition.z);
        UIPanel_Clip.clipOffset = new Vector3(0, 0);
        CanButtonMove = false;


        # region 滚动页面及页码

        ShowDeskList(parenTrans, deskPeopleCount);
        // Rounds up to whole pages, e.g. 5 tables at 2 per screen give 2 full pages plus 1 for the
        // remainder, so 3.
        int pageCount = DeskNumList.Count / DeskNumInScreen;
        if (DeskNumList.Count % DeskNumInScreen > 0)
        {
            pageCount++;
        }

        //清空数据
        CurrentPageIndex = 0;
        // Removes the dots from the previous build before new ones are made.
        for (int i = 0; i < UIPageList.Count; i++)
        {
            UnityEngine.Object.Destroy(UIPageList[i].gameObject);
        }
        UIPageList.Clear();

        // One page shows no dots; with two or more, each dot gets its index and calls ShowPage
        // when chosen.
        if (pageCount > 1)
        {
            for (int i = 0; i < pageCount; i++)
            {
                GameObject pageObj = UnityEngine.Object.Instantiate(Pre_Page) as GameObject;
                pageObj.name = "item" + i;
                pageObj.transform.parent = Parent_Page;
                pageObj.transform.localPosition = Vector3.zero;
                pageObj.transform.localScale = Vector3.one;
                pageObj.SetActive(true);


                UIPage uiPage = pageObj.GetComponent<UIPage>();
                uiPage.PageIndex = i;
                uiPage.ShowPage_CallBack = ShowPage;
                UIPageList.Add(uiPage);
            }

            Parent_Page.GetComponent<UIGrid>().repositionNow = true;
            //初始化第一页为选中状态
            UIPageList[CurrentPageIndex].MyToggle.value = true;
        }
        # endregion
    }


    /// <summary>
    /// 显示当前页
    /// </summary>
    /// <param name="pageIndex"></param>
    public void ShowPage(int pageIndex)
    {
        // While a slide is running, the request is dropped and the current page's toggle is set
        // again so the dots keep showing the page actually on screen.
        if (TimeLeft > 0)//如果当前正在滚屏，重置为当前页
        {
            if (UIPageList.Count > 1)
            {
                UIPageList[CurrentPageIndex].MyToggle.value = true;
            }
            return;
        }


        if (pageIndex == CurrentPageIndex)
        {
            return;
        }
        CurrentPageIndex = pageIndex;
        if (UIPageList.Count > 1)
        {
            UIPageList[CurrentPageIndex].MyToggle.value = true;
        }
        // The target x is clamped between zero and the point where the last table meets the right
        // edge. For example, 5 tables with a cellWidth of 400 and 2 per screen give clipEndPos
        // 2000 − 800 = 1200, so page 2 wants −1600 and is held at −1200.
        float targetX = -pageIndex * FullScreenWidth;

        float clipEndPos = CurrentUIGrid.cellWidth * DeskNumList.Count - FullScreenWidth;
        if (clipEndPos < 0)
        {
            clipEndPos = 0;
        }

        if (targetX < -clipEndPos)
        {
            targetX = -clipEndPos;
        }
        if (targetX > 0)
        {
            targetX = 0;
        }
        // The clip offset is moved to the opposite sign of the position, by the same distance.
        StartMove(new Vector3(targetX, Trans_UIScroll.localPosition.y, Trans_UIScroll.localPosition.z),
            new Vector3(Mathf.Abs(targetX), 0, 0));
    }


    /// <summary>
    /// 获取每个桌子的人数
    /// </summary>
    /// <returns></returns>
    public int GetDeskPeopleCount()
    {
        // In virtual mode the seats per table come from the virtual table settings rather than
        // from the room's own seat count.
        if (CommonManager.IsBJLVirtualDeskType(NetWServer.Instance.CurrentRoomInfo.dwRoomRule, NetWServer.Instance.BJLVirtualDeskCfg))
        {
            return NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount;
        }
        else
        {
            return (int)NetWServer.Instance.CurrentRoomInfo.uDeskPeople;
        }
    }
    /// <summary>
    /// 销毁预制件
    /// </summary>
    public void DestroyDeskObjs()
    {
        // The values are copied into a list first so the objects can be destroyed without touching
        // the dictionary while it is being walked; the dictionary is cleared afterwards.
        List<UIDeskItem> uiDeskItemList = new List<UIDeskItem>(DicDeskItem.Values);
        for (int i = 0; i < uiDeskItemList.Count; i++)
        {
            UnityEngine.Object.Destroy(uiDeskItemList[i].gameObject);
        }
        DicDeskItem.Clear();

        //清理缓存函数
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// 刷新桌子
    /// </summary>
    /// <param name="DeskNo"></param>
    public void updateDesk(int DeskNo)
    {
        // Desk numbers with no item on screen are ignored.
        if (DicDeskItem.ContainsKey(DeskNo))
        {
            DicDeskItem[DeskNo].ShowInfo();
        }
    }
    /// <summary>
    /// 显示牌桌列表
    /// </summary>
    /// <param name="parentTrans"></param>
    /// <param name="deskPeopleCount"></param>
    private void ShowDeskList(Transform parentTrans, int deskPeopleCount)
    {
        if (IsBJLVirtualDeskType)
        {
            int count = 0;
            // In virtual mode the table count is the smaller of room seats divided by seats per
            // table and the configured virtual table count. For example, 100 seats at 6 per table
            // give 16, and a configured count of 10 gives 10 tables, numbered 0 to 9.
            int countByPeople = (int)NetWServer.Instance.CurrentRoomInfo.uDeskPeople / NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount;
            int vdeskCount = NetWServer.Instance.BJLVirtualDeskCfg.iVirtualDeskCount;
            if (countByPeople < vdeskCount)
            {
                count = countByPeople;
            }
            else
            {
                count = vdeskCount;
            }

            DeskNumList = new List<int>();
            for (int i = 0; i < count; i++)
            {
                DeskNumList.Add(i);
            }        

        }
        else
        {
            // Otherwise there is one table for each desk the server has listed, keyed by its desk
            // number.
            DeskNumList = new List<int>(NetWServer.Instance.DicDeskList.Keys);
        }

        // Sorting sets the left-to-right order the grid shows and the order the pages follow.
        DeskNumList.Sort();
        for (int i = 0; i < DeskNumList.Count; i++)
        {
            // The prefab is chosen by seats per table, e.g. a count of 6 loads DeskItem_6.
            GameObject deskItemObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Table/DeskItem_" + deskPeopleCount)) as GameObject;

            deskItemObj.transform.parent = parentTrans;
            deskItemObj.transform.localPosition = Vector3.zero;
            deskItemObj.transform.localScale = Vector3.one;
            deskItemObj.SetActive(true);

            UIDeskItem uiDeskItem = deskItemObj.GetComponent<UIDeskItem>();
            // DeskIndex and UIDeskManager must be set before Init, because Init has each seat run
            // ShowInfo, which reads both.
            uiDeskItem.DeskIndex = DeskNumList[i];
            uiDeskItem.UIDeskManager = this;
            uiDeskItem.Init();
            uiDeskItem.ShowInfo();
            if (IsBJLVirtualDeskType)
            {
                // All virtual tables share server desk 0; table i, seat j reads station i ×
                // seats-per-table + j, e.g. table 2, seat 3 at 6 seats reads station 15.
                DeskInfo deskInfo = NetWServer.Instance.DicDeskList[0];
                for (int j = 0; j < NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount; j++)
                {
                    if ( deskInfo.DeskUsers[i * NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount + j] != null)
                    {
                        uiDeskItem.Action_UserSit(deskInfo.DeskUsers[i * NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount + j]);
                    }
                }
            }
            else
            {
                DeskInfo deskInfo = NetWServer.Instance.DicDeskList[DeskNumList[i]];
                for (int j = 0; j < deskInfo.DeskUsers.Length; j++)
                {
                    if (deskInfo.DeskUsers[j] != null)
                    {
                        uiDeskItem.Action_UserSit(deskInfo.DeskUsers[j]);
                    }
                }
            }
            // Keys are unique because they come from dictionary keys or a 0..count−1 range, so Add
            // does not meet a duplicate.
            DicDeskItem.Add(DeskNumList[i], uiDeskItem);
        }

        parentTrans.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// 有玩家坐下
    /// </summary>
    /// <param name="userInfo"></param>
    public void Action_UserSit(SUserBaseInfo userInfo)
    {
        int deskNO = 0;
        if (IsBJLVirtualDeskType)
        {
            // In virtual mode the table is the combined station divided by seats per table, e.g.
            // station 15 at 6 seats goes to table 2; otherwise the server desk number is used as
            // it is.
            deskNO = userInfo.iDeskStation / NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount;
        }
        else
        {
            deskNO = userInfo.iDeskNO;
        }


        if (DicDeskItem.ContainsKey(deskNO) == false)
        {
            Debug.LogError("!DicDeskItem.ContainsKey(" + deskNO + ")");
            return;
        }
        DicDeskItem[deskNO].Action_UserSit(userInfo);
    }
    /// <summary>
    /// 有玩家站起（离开桌子）
    /// </summary>
    /// <param name="userID"></param>
    /// <param name="deskNO"></param>
    /// <param name="deskStation"></param>
    public void Action_UserLeave(int userID, int deskNO, int deskStation)
    {
        Debug.Log("   Action_UserLeave  deskNO:" + deskNO + "   deskStation:" + deskStation);
        if (IsBJLVirtualDeskType)
        {
            // The combined station is split into a table and a seat, e.g. station 15 at 6 seats
            // becomes table 2, seat 3, and the desk number passed in is replaced.
            deskNO = deskStation / NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount;
            deskStation = deskStation % NetWServer.Instance.BJLVirtualDeskCfg.iDeskPeopleCount;

        }

        if (DicDeskItem.ContainsKey(deskNO) == false)
        {
            Debug.LogError("!DicDeskItem.ContainsKey(" + deskNO + ")");
            return;
        }

        DicDeskItem[deskNO].Action_UserLeave(userID, deskStation);
    }

    void Update()
    {
        // Slides only while CanButtonMove is true; UIDeskItem.OnPress clears it, which freezes a
        // slide where it is.
        if (CanButtonMove)
        {
            if (TimeLeft > 0)
            {
                // MoveTowards never overshoots, so each frame moves at most speed × frame time
                // toward the target.
                Trans_UIScroll.localPosition = Vector3.MoveTowards(Trans_UIScroll.localPosition, TargetLocalPos, Time.deltaTime * MoveSpeed);
                UIPanel_Clip.clipOffset = Vector2.MoveTowards(UIPanel_Clip.clipOffset, TargetClipOffset, Time.deltaTime * MoveSpeed);
                TimeLeft -= Time.deltaTime;
                if (TimeLeft <= 0)
                {
                    // Snaps exactly to the target when time runs out, so the final position does
                    // not depend on frame timing.
                    Trans_UIScroll.localPosition = TargetLocalPos;
                    UIPanel_Clip.clipOffset = TargetClipOffset;
                }
            }
        }
    }


    /// <summary>
    /// 开始移动
    /// </summary>
    /// <param name="targetLocalPos"></param>
    /// <param name="targetClipOffset"></param>
    void StartMove(Vector3 targetLocalPos, Vector2 targetClipOffset)
    {
        TargetLocalPos = targetLocalPos;
        TargetClipOffset = targetClipOffset;
        // The distance is measured on the scroll position only, and the same speed is used for the
        // clip offset.
        float distance = (targetLocalPos - Trans_UIScroll.localPosition).magnitude;

        // The slide duration depends on how many tables share a screen: 0.7 s for one, 0.3 s for
        // two and 0.4 s otherwise.
        if (DeskNumInScreen == 1)
        {
            TimeLeft = 0.7f;
        }
        else if (DeskNumInScreen == 2)
        {
            TimeLeft = 0.3f;
        }
        else
        {
            TimeLeft = 0.4f;
        }

        // Speed is set so the distance is covered in the chosen time, e.g. 1200 units in 0.3 s
        // gives 4000 units per second.
        MoveSpeed = distance / TimeLeft;
        CanButtonMove = true;
    }


    void OnBtnLeft()
    {
        int pageIndex = CurrentPageIndex - 1;
        if (pageIndex < 0)
        {
            return;
        }
        ShowPage(pageIndex);
    }
    void OnBtnRight()
    {
        // Rounds up the page count the same way ShowInfo does, so the right arrow stops at the
        // last dot.
        int allPageCount = DeskNumList.Count / DeskNumInScreen;
        if (DeskNumList.Count % DeskNumInScreen > 0)
        {
            allPageCount++;
        }

        int pageIndex = CurrentPageIndex + 1;
        if (pageIndex >= allPageCount)
        {
            return;
        }
        ShowPage(pageIndex);
    }

    /// <summary>
    /// 临时的GM按钮
    /// </summary>
    void OnBtnGM()
    {
        // Opens the GM panel from a resource prefab under the loader's second UI layer.
        GameObject gmObj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Hall/Hall_Super")) as GameObject;
        gmObj.transform.parent = Loading.Instance.Parent_SecondUI;
        gmObj.transform.localPosition = Vector3.zero;
        gmObj.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// 回到话费大厅选择房间界面
    /// </summary>
    void OnBtnReturn()
    {
        // While the socket client is connected, the user must confirm before the room list is
        // shown; otherwise the room list is shown at once.
        if (SocketServer.Instance.IsClientConnect)
        {
            Loading.Instance.ShowBoxMsg("你正在游戏中，确定要退出吗？", () =>
            {
                HallUIManager.Instance.ShowRoomList();
            }, false);//点击确定就回到roomlist界面
        }
        else
        {
            HallUIManager.Instance.ShowRoomList();
        }
    }

}
