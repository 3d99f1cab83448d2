/*
 * Runs one carousel game tile: it loads the game's image, tweens itself to the slot UIGame
 * assigns, sets a grey or full tint, and shows download progress for its game. UIGame sets
 * GameInfo, Index and UIGameManager on creation and calls StartMove for each step; this tile's
 * Update then moves it and, when the step time runs out, sets its tint. A click on the centre tile
 * enters the game's rooms, and a click elsewhere steps the carousel until this tile is centred.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameItem : MonoBehaviour
{
    public GameInfo GameInfo;

    /// <summary>
    /// Slot position in UIGame's tile array, kept current by UIGame when it shifts the array.
    /// </summary>
    [System.NonSerialized]
    public int      Index;

    /// <summary>
    /// 图片
    /// </summary>
    public UITexture  UITexture_Game;

    public UIGameItemHover GameItemHover;

    float           MovePosSpeed;
    float           MoveScaleSpeed;

    MoveGameInfo        TargetMoveInfo;

    Transform           MyTranform;

    /// <summary>
    /// Seconds left in the current tween; Update moves the tile only while it is positive.
    /// </summary>
    float MoveLeftTime = 0;

    [System.NonSerialized]
    public UIGame UIGameManager;

    public UITexture UITexture_HoveLight;

    /// <summary>
    /// 下载进度条
    /// </summary>
    public UISlider UISlider_Download;
    /// <summary>
    /// 下载标签
    /// </summary>
    public UILabel UILbl_DownloadNote;

    void Start()
    {
        MyTranform = transform;
    }

    /// <summary>
    /// Blocks further entry attempts until EnterGameRoom finishes.
    /// </summary>
    bool IsEntering;

    public void ShowInfo()
    {
        uint currentGameID = CommonManager.GetResourcesGameID(this.GameInfo.GameStruct.uNameID);
        // The image is looked up by the resources game ID; a local version of "0.0" selects the
        // path with the _U suffix.
        if (CommonManager.GetLocalGameVersion(this.GameInfo.GameStruct.uNameID).Equals("0.0"))
        {
            UITexture_Game.mainTexture = Resources.Load("Image/JT/" + currentGameID + "_U") as Texture;
        }
        else
        {
            UITexture_Game.mainTexture = Resources.Load("Image/JT/" + currentGameID) as Texture;
        }
        UITexture_Game.MakePixelPerfect();
    }

    public void OnItemHover(bool isOver)
    {
        if (isOver)
        {
            UITexture_Game.color = new Color(1, 1, 1);
        }
        else
        {
            if (Index != UIGameManager.MiddleIndex)
            {
                // Non-centre tiles are greyed to 128/255, about 0.5, per channel; the centre tile
                // keeps its current tint.
                UITexture_Game.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f);
            }
        }
    }

    public void OnBtnClick()
    {
        if (Index == UIGameManager.MiddleIndex)
        {
            if (!IsEntering)
            {
                Debug.Log("  进入游戏" + GameInfo.GameStruct.uNameID);

                IsEntering = true;
                StartCoroutine(EnterGameRoom());
            }
        }
        else
        {
            StartCoroutine(MoveMuch());
        }
    }

    IEnumerator EnterGameRoom()
    {
        // Nothing but clearing IsEntering happens while a download for this game is listed in
        // DicWWWDownLoader.
        if (!HallUIManager.Instance.DicWWWDownLoader.ContainsKey(GameInfo.GameStruct.uNameID))
        {
            HallManager.CurrentGameID = GameInfo.GameStruct.uNameID;

            List<RoomInfo> roomList = HallManager.DicGameRoomList[GameInfo.GameStruct.uNameID];

            Debug.Log("  Count:" + roomList.Count + " IsNeedUpdate:" + ConfigInfo.IsNeedUpdate);

            if (roomList.Count > 0)
            {
                //表示游戏需要升级
                if (ConfigInfo.IsNeedUpdate && HallUIManager.Instance.CheckIsNeedUpdateGame(GameInfo.GameStruct.uNameID, roomList[0].uVer))
                {
                    // The update check uses the first room's version; the tile waits for the
                    // download coroutine before allowing another entry.
                    string localVersion = CommonManager.GetLocalGameVersion(GameInfo.GameStruct.uNameID);
                    yield return StartCoroutine(HallUIManager.Instance.DownLoadGame(GameInfo.GameStruct.uNameID, localVersion));
                }
                else
                {
                    HallUIManager.Instance.ShowRoomList();
                }
            }
            else
            {
                Loading.Instance.ShowNoteMsg("房间列表为空！");
            }
        }

        IsEntering = false;

    }

    IEnumerator MoveMuch()
    {
        // Setting IsMoveByButton blocks arrow presses and page jumps until all steps are done.
        UIGameManager.IsMoveByButton = true;

        // Index 4 with MiddleIndex 2 gives two MoveLeft steps of SlowMoveTime / 2 = 0.125 s each;
        // a negative count gives MoveRight steps.
        int moveSteps = Index - UIGameManager.MiddleIndex;
        if (moveSteps > 0)
        {
            for (int i = 0; i < moveSteps; i++)
            {
                yield return StartCoroutine(UIGameManager.MoveLeft(UIGameManager.SlowMoveTime / moveSteps));

            }
        }
        else
        {
            for (int i = 0; i < -moveSteps; i++)
            {
                yield return StartCoroutine(UIGameManager.MoveRight(UIGameManager.SlowMoveTime / -moveSteps));
            }
        }

        UIGameManager.IsMoveByButton = false;
    }
    public void StartMove(MoveGameInfo targetMoveInfo, float moveTime)
    {
        TargetMoveInfo = targetMoveInfo;

        MoveLeftTime = moveTime;

        // Speeds are distance over time so MoveTowards arrives within moveTime: 200 units over
        // 0.25 s gives 800 units per second.
        MovePosSpeed = (TargetMoveInfo.Position - MyTranform.localPosition).magnitude / moveTime;

        MoveScaleSpeed = (TargetMoveInfo.Scale - MyTranform.localScale).magnitude / moveTime;

        // Depth is set at once, so draw order matches the target slot for the whole tween.
        UITexture_Game.depth = TargetMoveInfo.Depth;
    }

    void Update()
    {
        if (TargetMoveInfo != null && MoveLeftTime > 0)
        {
            MoveLeftTime -= Time.deltaTime;
            MyTranform.localPosition = Vector3.MoveTowards(MyTranform.localPosition, TargetMoveInfo.Position, MovePosSpeed * Time.deltaTime);
            MyTranform.localScale = Vector3.MoveTowards(MyTranform.localScale, TargetMoveInfo.Scale, MoveScaleSpeed * Time.deltaTime);
            if (MoveLeftTime <= 0)
            {
                // Snapping to the target closes any gap left when the final frame's step fell
                // short.
                MyTranform.localPosition = TargetMoveInfo.Position;
                MyTranform.localScale = TargetMoveInfo.Scale;
                if (Index == UIGameManager.MiddleIndex)
                {
                    OnItemHover(true);
                }
                else
                {
                    // A non-centre tile under the pointer stays lit.
                    if (!GameItemHover.IsHover)
                    {
                        OnItemHover(false);
                    }
                }
            }
        }
		
        //下载按钮
        if (GameInfo != null)
        {
            if (HallUIManager.Instance.DicWWWDownLoader.ContainsKey(GameInfo.GameStruct.uNameID))
            {
                if (!UISlider_Download.gameObject.activeInHierarchy)
                {
                    UISlider_Download.gameObject.SetActive(true);
                }

                UISlider_Download.value = HallUIManager.Instance.DicWWWDownLoader[GameInfo.GameStruct.uNameID].www.progress;

                if (HallUIManager.Instance.DicWWWDownLoader[GameInfo.GameStruct.uNameID].CurrentState == DownLoadState.DLS_Downloding)
                {
                    if (HallUIManager.Instance.DicWWWDownLoader[GameInfo.GameStruct.uNameID].IsNewInstall)
                    {
                        UILbl_DownloadNote.text = "游戏下载中";
                    }
                    else
                    {
                        UILbl_DownloadNote.text = "游戏更新中";
                    }
                }
                else
                {
                    UILbl_DownloadNote.text = "游戏安装中";
                }
            }
            else
            {
                if (UISlider_Download.gameObject.activeInHierarchy)
                {
                    UISlider_Download.gameObject.SetActive(false);
                }
            }
        }
    }

}
