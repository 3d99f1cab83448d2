/*
 * Runs a carousel of up to five game tiles and, when there are more than five games, a row of page
 * toggles. Awake reads slot position, scale and depth from marker objects; ShowInfo chooses the
 * slots, builds the page toggles and creates tiles for the first games. One step, MoveLeft or
 * MoveRight, destroys the tile at one end and tweens the rest one slot over, and Update, at a
 * mid-step timer, shifts the tile array and creates the entering tile, wrapping round the game
 * list. Arrow buttons, page toggles and clicks on off-centre tiles chain steps in coroutines, each
 * waiting for the previous step to end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGame : MonoBehaviour
{
    /// <summary>
    /// 节点列表父物体，用来移动
    /// </summary>
    public Transform      Parent_GameItem;

    /// <summary>
    /// 左拨按钮
    /// </summary>
    public UIButton       UIBtn_Left;

    /// <summary>
    /// 右拨按钮
    /// </summary>
    public UIButton UIBtn_Right;

    /// <summary>
    /// 原节点数据，最大为5个
    /// </summary>
    public MoveGameInfo[] Src_MoveInfos;

    /// <summary>
    /// 替换的节点数据
    /// </summary>
    public MoveGameInfo[] New_MoveInfos;

    /// <summary>
    /// 游戏项列表
    /// </summary>
    [System.NonSerialized]
    public UIGameItem[]   UIGameItem_GameList;

    /// <summary>
    /// 游戏节点
    /// </summary>
    public GameObject      Pre_GameItem;

    /// <summary>
    /// 中间的游戏项
    /// </summary>
    [System.NonSerialized]
    public int             MiddleIndex;

    /// <summary>
    /// Seconds left in the running step; MoveLeft and MoveRight start only while it is zero or
    /// below, and wait until Update has counted it down.
    /// </summary>
    float      MoveTimeLeft;
    /// <summary>
    /// Countdown to the point where Update shifts the tile array and creates the entering tile:
    /// half the step for a left move, step / 1.6 for a right move, so 0.25 s gives 0.125 s or
    /// 0.15625 s.
    /// </summary>
    float      MoveTimeHalfLeft;

    /// <summary>
    /// Slot markers; each one's local position, scale and the number after the last underscore in
    /// its name become one entry of Src_MoveInfos.
    /// </summary>
    public GameObject[] Objs_OldPos = new GameObject[5];

    /// <summary>
    /// 快速移到中心的时间
    /// </summary>
    [System.NonSerialized]
    public float           FastMoveTime = 0.1f;

    /// <summary>
    /// 慢速移动的时间
    /// </summary>
    [System.NonSerialized]
    public float           SlowMoveTime = 0.25f;

    MOVEDIRECTION          MoveDirection;

    public Transform Parent_Page;

    public GameObject Pre_Page;

    public List<GameInfo> GameInfoList = new List<GameInfo>();

    [System.NonSerialized]
    public List<UIPage>    UIPageList = new List<UIPage>();

    [System.NonSerialized]
    public int             CurrentPageIndex;

    MOVEDIRECTION          PageMoveDirection;

    /// <summary>
    /// Steps still left in a page jump; while above zero the entering tile takes CurrentGameIndex
    /// and CreateGameItem leaves the page toggles alone.
    /// </summary>
    int                    MoveNum;

    /// <summary>
    /// Game index the next page-jump step brings in; MovePage moves it by one after each step.
    /// </summary>
    int                    CurrentGameIndex;

    [System.NonSerialized]
    public bool            IsMoveEnable =true;

    /// <summary>
    /// True while an arrow press or a tile click is stepping the carousel; it blocks further arrow
    /// presses and page jumps.
    /// </summary>
    [System.NonSerialized]
    public bool            IsMoveByButton;

    public static bool IsCanMove = true;

    void Awake()
    {
        // One entry per marker. A name such as Slot_3 gives depth 3; a suffix that is not a number
        // leaves Depth at 0, since TryParse writes 0 when it fails.
        Src_MoveInfos = new MoveGameInfo[Objs_OldPos.Length];
        for (int i = 0; i < Objs_OldPos.Length; i++)
        {
            MoveGameInfo tempInfo = new MoveGameInfo();
            tempInfo.Position = Objs_OldPos[i].transform.localPosition;
            tempInfo.Scale = Objs_OldPos[i].transform.localScale;

            try
            {
                string markerName = Objs_OldPos[i].gameObject.name;
                int.TryParse(markerName.Substring(markerName.LastIndexOf("_") + 1), out tempInfo.Depth);
            }
            catch
            { }

            Src_MoveInfos[i] = tempInfo;
        }
        EventDelegate.Set(UIBtn_Left.onClick, OnBtnMoveLeft);
        EventDelegate.Set(UIBtn_Right.onClick, OnBtnMoveRight);

    }

    /// <summary>
    /// 销毁当前挂事件的对象
    /// </summary>
    public void DestroyGameObjs()
    {
        for (int i = 0; i < UIGameItem_GameList.Length; i++)
        {
            if (UIGameItem_GameList[i] != null)
            {
                UIGameItem_GameList[i].OnItemHover(false);
            }
        }
    }

    public void ShowInfo()
    {
        // The game list is copied from HallManager only the first time, and each SortIndex is the
        // game's position in that list, which the wrap-around and page arithmetic rely on.
        if (GameInfoList.Count <= 0)
        {
            for (int i = 0; i < HallManager.GameList.Count; i++)
            {
                GameInfo gameInfo = new GameInfo();
                //游戏列表排序
                gameInfo.SortIndex = i;
                gameInfo.GameStruct = HallManager.GameList[i];
                GameInfoList.Add(gameInfo);
            }
        }

        // Both arrow sprites are reset to the alpha their TweenAlpha starts from on every call,
        // even after the tiles exist.
        UIBtn_Left.tweenTarget.GetComponent<UISprite>().alpha = UIBtn_Left.gameObject.GetComponent<TweenAlpha>().from;
        UIBtn_Right.tweenTarget.GetComponent<UISprite>().alpha = UIBtn_Right.gameObject.GetComponent<TweenAlpha>().from;

        if (UIGameItem_GameList != null)
        {
            return;
        }

        // Fewer than five games use consecutive markers from index 1, e.g. three games take
        // markers 1 to 3 with the centre at tile 1; five or more take all five with the centre at
        // tile 2. No games give empty arrays and no tiles.
        if (GameInfoList.Count < 5)
        {
            New_MoveInfos = new MoveGameInfo[GameInfoList.Count];
            if (GameInfoList.Count == 1)
            {
                New_MoveInfos[0] = (MoveGameInfo)(Src_MoveInfos[1].Clone());

                MiddleIndex = 0;
            }
            else if (GameInfoList.Count == 2)
            {
                New_MoveInfos[0] = (MoveGameInfo)(Src_MoveInfos[1].Clone());
                New_MoveInfos[1] = (MoveGameInfo)(Src_MoveInfos[2].Clone());

                MiddleIndex = 1;
            }
            else if (GameInfoList.Count == 3)
            {
                New_MoveInfos[0] = (MoveGameInfo)(Src_MoveInfos[1].Clone());
                New_MoveInfos[1] = (MoveGameInfo)(Src_MoveInfos[2].Clone());
                New_MoveInfos[2] = (MoveGameInfo)(Src_MoveInfos[3].Clone());

                MiddleIndex = 1;
            }
            else if (GameInfoList.Count == 4)
            {
                New_MoveInfos[0] = (MoveGameInfo)(Src_MoveInfos[1].Clone());
                New_MoveInfos[1] = (MoveGameInfo)(Src_MoveInfos[2].Clone());
                New_MoveInfos[2] = (MoveGameInfo)(Src_MoveInfos[3].Clone());
                New_MoveInfos[3] = (MoveGameInfo)(Src_MoveInfos[4].Clone());

                MiddleIndex = 1;
            }
        }
        else
        {
            New_MoveInfos = new MoveGameInfo[5];
            for (int i = 0; i < 5; i++)
            {
                New_MoveInfos[i] = (MoveGameInfo)(Src_MoveInfos[i].Clone());
            }

            MiddleIndex = 2;
        }

        if (GameInfoList.Count > 5)
        {
            // Page count rounds up: 12 games give 12 / 5 = 2, plus one for the remainder, so 3
            // pages.
            int pageCount = GameInfoList.Count / 5;
            if (GameInfoList.Count % 5 > 0)
            {
                pageCount++;
            }

            for (int i = 0; i < pageCount; i++)
            {
                GameObject obj = Instantiate(Pre_Page) as GameObject;
                obj.name = "item" + i;
                obj.transform.parent = Parent_Page;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
                UIPage item = obj.GetComponent<UIPage>();
                item.PageIndex = i;
                item.ShowPage_CallBack = ShowPage;
                UIPageList.Add(item);
            }

            Parent_Page.GetComponent<UIGrid>().repositionNow = true;
        }

        UIGameItem_GameList = new UIGameItem[New_MoveInfos.Length];
        for (int i = 0; i < New_MoveInfos.Length; i++)
        {
            CreateGameItem(GameInfoList[i], i);
        }
    }
    /// <summary>
    /// 游戏下载完成回调
    /// </summary>
    /// <param name="gameID"></param>
    public void DownLoadComplete(uint gameID)
    {
        for (int i = 0; i < UIGameItem_GameList.Length; i++)
        {
            if (UIGameItem_GameList[i] != null)
            {
                if (UIGameItem_GameList[i].GameInfo.GameStruct.uNameID == gameID)
                {
                    UIGameItem_GameList[i].ShowInfo();
                }
            }
        }
    }
    void CreateGameItem(GameInfo gameInfo, int index)
    {
        MoveGameInfo moveInfo = New_MoveInfos[index];

        GameObject obj = Instantiate(Pre_GameItem) as GameObject;
        obj.transform.parent = Parent_GameItem;
        obj.transform.localPosition = moveInfo.Position;
        obj.transform.localScale = moveInfo.Scale;
        obj.name = "item" + gameInfo.SortIndex;

        UIGameItem gameItem = obj.GetComponent<UIGameItem>();
        gameItem.GameInfo = gameInfo;
        gameItem.Index = index;
        gameItem.UIGameManager = this;
        gameItem.UITexture_Game.depth = moveInfo.Depth;

        gameItem.ShowInfo();
        if (index == MiddleIndex)
        {
            gameItem.OnItemHover(true);
        }

        UIGameItem_GameList[index] = gameItem;

        //处理显示Page
        if (MoveNum <= 0 && UIPageList.Count > 0)
        {
            // Page number is SortIndex + 1 over five, rounded up, then made zero-based: SortIndex
            // 7 gives 8 / 5 = 1, the remainder bumps it to 2, so toggle 1; SortIndex 4 gives
            // exactly 1, so toggle 0.
            int pageIndex = (gameInfo.SortIndex + 1) / 5;
            if ((gameInfo.SortIndex + 1) % 5 > 0)
            {
                pageIndex++;
            }

            UIPageList[pageIndex - 1].MyToggle.value = true;
        }
    }

    void OnBtnMoveLeft()
    {
        // The left button runs IEMoveRight and the right button IEMoveLeft; the flag ignores
        // presses until the started step has finished.
        if (!IsMoveByButton)
        {
            IsMoveByButton = true;
            StartCoroutine(IEMoveRight());
        }
    }
    IEnumerator IEMoveLeft()
    {
        yield return StartCoroutine(MoveLeft(SlowMoveTime));
        IsMoveByButton = false;
    }
    void OnBtnMoveRight()
    {
        if (!IsMoveByButton)
        {
            IsMoveByButton = true;
            StartCoroutine(IEMoveLeft());
        }
    }
    IEnumerator IEMoveRight()
    {
        yield return StartCoroutine(MoveRight(SlowMoveTime));

        IsMoveByButton = false;
    }

    public IEnumerator MoveLeft(float moveTime)
    {
        // A step starts only when no other step is running, the time is positive and there are at
        // least two tiles; otherwise the coroutine ends at once and nothing moves.
        if (MoveTimeLeft <= 0 && moveTime > 0 && UIGameItem_GameList.Length > 1)
        {
            // The leaving tile is destroyed at once, while its array slot is overwritten only when
            // Update shifts the array at the half-time mark.
            Destroy(UIGameItem_GameList[0].gameObject);

            MoveTimeLeft = moveTime;
            MoveTimeHalfLeft = MoveTimeLeft / 2;
            MoveDirection = MOVEDIRECTION.MOVE_LEFT;
            for (int i = 1; i < UIGameItem_GameList.Length; i++)
            {
                UIGameItem_GameList[i].StartMove(New_MoveInfos[i - 1], moveTime);
            }
            // Waiting here lets callers yield on this coroutine to chain steps one after another.
            while (MoveTimeLeft > 0)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
    public IEnumerator MoveRight(float moveTime)
    {
        if (MoveTimeLeft <= 0 && moveTime > 0 && UIGameItem_GameList.Length > 1)
        {
            Destroy(UIGameItem_GameList[UIGameItem_GameList.Length - 1].gameObject);

            MoveTimeLeft = moveTime;
            MoveTimeHalfLeft = MoveTimeLeft / 1.6f;
            MoveDirection = MOVEDIRECTION.MOVE_RIGHT;
            for (int i = 0; i < UIGameItem_GameList.Length - 1; i++)
            {
                UIGameItem_GameList[i].StartMove(New_MoveInfos[i + 1], moveTime);
            }
            while (MoveTimeLeft > 0)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
    void Update()
    {

        // While disabled, neither countdown advances, so array shifts and tile creation pause; the
        // tiles' own tweens run in UIGameItem and are not stopped here.
        if (!IsMoveEnable)
        {
            return;
        }

        if (MoveTimeLeft > 0)
        {
            MoveTimeLeft -= Time.deltaTime;
        }

        if (MoveTimeHalfLeft > 0)
        {
            MoveTimeHalfLeft -= Time.deltaTime;
            // The half countdown always ends before the full one, so the shift and the new tile
            // happen while the step's coroutine is still waiting.
            if (MoveTimeHalfLeft <= 0)
            {
                if (MoveDirection == MOVEDIRECTION.MOVE_LEFT)
                {
                    for (int i = 1; i < UIGameItem_GameList.Length; i++)
                    {
                        UIGameItem_GameList[i - 1] = UIGameItem_GameList[i];
                        UIGameItem_GameList[i - 1].Index = i - 1;
                    }

                    GameInfo gameInfo = null;
                    // The entering tile shows the game after the last visible one, wrapping to
                    // game 0: with 7 games and the last tile at SortIndex 6, game 0 comes in.
                    if (UIGameItem_GameList[New_MoveInfos.Length - 1].GameInfo.SortIndex + 1 < GameInfoList.Count)
                    {
                        gameInfo = GameInfoList[UIGameItem_GameList[New_MoveInfos.Length - 1].GameInfo.SortIndex + 1];
                    }
                    else
                    {
                        gameInfo = GameInfoList[0];
                    }
                    // A page jump brings in the games of the chosen page instead.
                    if (MoveNum > 0)
                    {
                        gameInfo = GameInfoList[CurrentGameIndex];
                    }

                    CreateGameItem(gameInfo, New_MoveInfos.Length - 1);
                }
                else
                {
                    for (int i = UIGameItem_GameList.Length - 1; i > 0; i--)
                    {
                        UIGameItem_GameList[i] = UIGameItem_GameList[i - 1];
                        UIGameItem_GameList[i].Index = i;
                    }

                    GameInfo gameInfo = null;
                    // The entering left tile shows the game before the first visible one, wrapping
                    // to the last game when the first is game 0.
                    if (UIGameItem_GameList[0].GameInfo.SortIndex - 1 >= 0)
                    {
                        gameInfo = GameInfoList[UIGameItem_GameList[0].GameInfo.SortIndex - 1];
                    }
                    else
                    {
                        gameInfo = GameInfoList[GameInfoList.Count-1];
                    }
                    if (MoveNum > 0)
                    {
                        gameInfo = GameInfoList[CurrentGameIndex];
                    }
                    CreateGameItem(gameInfo, 0);
                }
            }
        }
    }

    public void ShowPage(int pageIndex)
    {
        int disIndex = pageIndex - CurrentPageIndex;
        if (disIndex == 0)
        {
            return;
        }

        CurrentPageIndex = pageIndex;

        // CurrentPageIndex is updated first, so a page chosen during a button move is recorded but
        // not scrolled to.
        if (IsMoveByButton)
        {
            return;
        }

        List<int> gameIndexList = new List<int>();

        // Targets are the page's five games or, for a page that would run past the end, the last
        // five: with 12 games page 2 gives 7 to 11.
        if (pageIndex * 5 + 5 > GameInfoList.Count)
        {
            for (int i = 5; i > 0; i--)
            {
                gameIndexList.Add(GameInfoList.Count - i);
            }
        }
        else
        {
            for (int i = pageIndex * 5; i < pageIndex * 5 + 5; i++)
            {
                gameIndexList.Add(i);
            }
        }


        // Counts visible tiles whose game is already a target; if all five are, nothing moves.
        int alreadyContinNum = 0;

        //已经存在数字的个数
        for (int i = 0; i < UIGameItem_GameList.Length; i++)
        {
            for (int j = 0; j < gameIndexList.Count; j++)
            {
                if (UIGameItem_GameList[i].GameInfo.SortIndex == gameIndexList[j])
                {
                    alreadyContinNum++;
                }
            }
        }

        if (alreadyContinNum == 5)
        {
            return;
        }

        // A partial overlap counts only when the tile at the entering end (the last tile for a
        // forward jump, the first for a backward one) is a target; otherwise all five targets are
        // brought in.
        if (alreadyContinNum > 0)
        {
            if (disIndex > 0)
            {
                if (!gameIndexList.Contains(UIGameItem_GameList[UIGameItem_GameList.Length - 1].GameInfo.SortIndex))
                {
                    alreadyContinNum = 0;
                }
            }
            else
            {
                if (!gameIndexList.Contains(UIGameItem_GameList[0].GameInfo.SortIndex))
                {
                    alreadyContinNum = 0;
                }
            }
        }

        // Example: tiles show games 3 to 7 and page 1 (games 5 to 9) is chosen; the overlap of 3
        // is kept, so two steps bring in games 8 and 9, starting at gameIndexList[3] = 8.
        MoveNum = gameIndexList.Count - alreadyContinNum;
        // A forward jump is stored as MOVE_RIGHT, which MovePage carries out with MoveLeft steps;
        // a backward jump starts from the highest missing target and counts down.
        if (disIndex > 0)
        {
            PageMoveDirection = MOVEDIRECTION.MOVE_RIGHT;
            CurrentGameIndex = gameIndexList[0 + alreadyContinNum];
        }
        else
        {
            PageMoveDirection = MOVEDIRECTION.MOVE_LEFT;
            CurrentGameIndex = gameIndexList[gameIndexList.Count - 1 - alreadyContinNum];
        }

        StartCoroutine(MovePage());
    }

    IEnumerator MovePage()
    {
        // Each step gets SlowMoveTime divided by the step count, so five steps take 0.05 s each
        // and the jump lasts about one slow move.
        int moveSteps = MoveNum;
        while (MoveNum > 0)
        {
            if (PageMoveDirection == MOVEDIRECTION.MOVE_LEFT)
            {
                yield return StartCoroutine(MoveRight(SlowMoveTime / moveSteps));
                CurrentGameIndex--;
            }
            else
            {
                yield return StartCoroutine(MoveLeft(SlowMoveTime / moveSteps));
                CurrentGameIndex++;
            }

            // MoveNum drops after each step, so during the last step it is still 1 and
            // CreateGameItem does not reset the page toggle.
            MoveNum--;
        }
    }

    enum MOVEDIRECTION
    {
        MOVE_LEFT,
        MOVE_RIGHT
    }
}
