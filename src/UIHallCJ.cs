/*
 * Drives a prize wheel panel and the network messages that feed it. UIHallCJMgr asks for the wheel
 * configuration. When the server says to show the wheel, BackCJConfig creates the panel named
 * Hall_CJ and UpdateRewardList fills its prize labels. Clicking open sends the draw request, and
 * HandleHallCJ passes the reply to RequestCJReward, which picks a stop slot and sets the state
 * that Update acts on each frame. The wheel spins, slows, settles, announces the prize, shows coin
 * waves, tweens them away, adds the prize to the local user's money and destroys the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DredgeDataMode;

/// <summary>
/// The wheel has 30 slots of 12 degrees each, because PanRates sums to 30. It turns in the negative
/// z direction, so slot n begins near angle -(n-1)*12.
/// </summary>
public class UIHallCJ : MonoBehaviour
{
    public UIButton UI_Btn_Open;
    public UIButton UI_Btn_Close;

    public Transform UI_Pan;
    public BoxCollider BarCollider;


    /// <summary>
    /// Prize labels; a server entry with iUIIndex k writes to element k-1.
    /// </summary>
    public List<UILabel> RewardList;

    /// <summary>
    /// Count of 12-degree slots the wheel has passed in the current spin, starting at 1.
    /// </summary>
    private int PanIndex = 0;
    private float PanCurTime = 0;



    /// <summary>
    /// 转盘中奖金额
    /// </summary>
    private int GetReward = 0;

    /// <summary>
    /// 转盘总共几份
    /// </summary>
    private int[] PanRates = { 1, 6, 2, 4, 3, 4, 6, 4 };

    /// <summary>
    /// 转盘当前状态
    /// </summary>
    private int PanCurState = 4;
    /// <summary>
    /// 转盘停留的位置
    /// </summary>
    private int PanStopIndex = 0;

    /// <summary>
    /// 转盘最小的转速
    /// </summary>
    private float MinRotSpeed = 3;
    /// <summary>
    /// 转盘当前转速
    /// </summary>
    private float PanSpeed = 0;

    /// <summary>
    /// 转盘的当前角度
    /// </summary>
    private float PanLastAngle = 0;

    /// <summary>
    /// 转盘回弹的角度
    /// </summary>
    private float ToBackAngle = 0;

    /// <summary>
    /// Set once the tick sound for the current slot has played, and cleared when the wheel enters
    /// the next slot.
    /// </summary>
    private bool IsPlayMusic = false;

    /// <summary>
    /// 1 means the pointer swings back to rest; 0 means the wheel rolls back onto the slot.
    /// RequestCJReward picks one at random.
    /// </summary>
    private int IsBack = 0;

    /// <summary>
    /// Offset in degrees past the slot start at which the pointer-return ending begins.
    /// </summary>
    private float StopAngle = 0;

    /// <summary>
    /// Prize amounts in ascending order. A prize's position in this list selects its coin animation
    /// in HandleCoin.
    /// </summary>
    private List<int> RewardValues = new List<int>();

    private List<GameObject> CoinList = new List<GameObject>();

    /// <summary>
    /// Coins and Counts are indexed by prize rank: Coins gives the total coins shown and Counts
    /// gives how many waves they are split into.
    /// </summary>
    private int[] Coins = {1, 2, 3, 4, 6, 8 ,6 ,10 };
    private int[] Counts = { 1, 1, 1, 1, 1, 1, 2, 2 };

    /// <summary>
    /// Waves still to show, coins per wave, and the leftover that replaces Coin in the final wave
    /// when it is not zero.
    /// </summary>
    private int CoinCount = 0;
    private int CoinLast = 0;
    private int Coin = 0;

    /// <summary>
    /// The open button's collider stays enabled until OpenReward disables it, so only one draw is
    /// requested per panel.
    /// </summary>
    void Start()
    {
        BoxCollider bc = UI_Btn_Open.gameObject.GetComponent<BoxCollider>();
        if (bc)
            bc.enabled = true;

        EventDelegate.Set(UI_Btn_Close.onClick, OnCJClose);
        EventDelegate.Set(UI_Btn_Open.onClick, OnCJOpen);
    }

    /// <summary>
    /// 更新转盘奖励列表
    /// </summary>
    /// <param name="RewardInfo"></param>
    public void UpdateRewardList(List<TagDWRouletteInfo> RewardInfo)
    {
        // Labels whose iUIIndex falls past the end of RewardList keep their old text, and their
        // amounts are left out of RewardValues.
        RewardValues.Clear();
        for (int i = 0; i < RewardInfo.Count; i++)
        {
            if (RewardInfo[i].iUIIndex - 1 >= RewardList.Count)
                continue;

            UILabel curLbl = RewardList[RewardInfo[i].iUIIndex - 1];
            curLbl.text = RewardInfo[i].iGameMoeny.ToString();

            RewardValues.Add(RewardInfo[i].iGameMoeny);
        }

        // Sorting makes a value's index its rank, where 0 is the smallest prize.
        RewardValues.Sort();
    }

    /// <summary>
    /// 转盘进行转动
    /// </summary>
    /// <param name="mainMsg"></param>
    public void RequestCJReward(byte[] mainMsg)
    {
        MSG_S_DW_ROULETTE_OPEN_REWARD reward = DataParse.BytesToStruct<MSG_S_DW_ROULETTE_OPEN_REWARD>(mainMsg);
        // Maps the server's slot number to a PanRates segment: 1 stays 1, and any other k becomes
        // 10-k. For example, 2 becomes 8 and 9 becomes 1.
        int index = reward.iUIIndex != 1 ? 10 - reward.iUIIndex : reward.iUIIndex;
        GetReward = reward.iGameMoeny;
        PanIndex = 1;
        PanCurTime = 0;

        // The integer overload of Range excludes its upper bound, so IsBack is 0 or 1. StopAngle
        // is a float in [13, 15.1].
        IsBack = UnityEngine.Random.Range(0, 2);
        StopAngle = UnityEngine.Random.Range(13, 15.1f);

        // Update starts calling PanRotation from the next frame.
        PanCurState = (int)PanState.OntRotation;

        // For example, with segment 3: rateCount = 1+6+2 = 9, and the stop slot is Range(8, 10),
        // so 8 or 9. The pointer-return ending subtracts one more.
        int rateCount = 0;
        if (index > 1)
        { 
            //计算终点位置
            for (int i = 0; i < index; i++)
            {
                rateCount += PanRates[i];
            }

            PanStopIndex = UnityEngine.Random.Range(rateCount - PanRates[index - 1] + 1, rateCount + 1);
            PanStopIndex = IsBack >= 1 ? (PanStopIndex - 1) : PanStopIndex;
        }
        else
            PanStopIndex = 1;

        // Clears the coin list so this spin's coins are tracked from an empty list.
        CoinList.Clear();
    }

    
    /// <summary>
    /// Update uses the values as an int. The spin ends in one of two ways: PanRotationTO then
    /// EndRotation, or PanBack then EndRotation. EndRotation then moves to StopRotation. The
    /// initial state of 4 keeps Update idle until a draw reply arrives.
    /// </summary>
    private enum PanState
    {
        /// <summary>
        /// 转盘第一次旋转 推背
        /// </summary>
        OntRotation = 0,

        /// <summary>
        /// 转盘第二次旋转
        /// </summary>
        TwoRotation = 1,

        /// <summary>
        /// 转盘第三次旋转
        /// </summary>
        ThreeRotation = 2,

        EndRotation = 3,

        StopRotation = 4,

        PanBack = 5,

        /// <summary>
        /// 固定位置 停转
        /// </summary>
        PanRotationTO = 6

    }

    //音乐播放
    void PlayStart()
    {
        AudioManager.PlayEffectAudio("Start");
    }


    /// <summary>
    /// Destroys the panel right away, including during a spin, and then frees assets that nothing
    /// references.
    /// </summary>
    public void OnCJClose()
    {
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    

    void OnCJOpen()
    {
        // The start sound plays after 0.5 s and the server request is sent after 1 s; a second
        // click before then sends no second request.
        if (IsInvoking("OpenReward"))
            return;
        Invoke("PlayStart", 0.5f);
        Invoke("OpenReward", 1f);
    }

    /// <summary>
    /// Runs one second after the click. It disables the open button before sending, so the wheel
    /// cannot be asked to spin twice.
    /// </summary>
    void OpenReward()
    {
        BoxCollider bc = UI_Btn_Open.gameObject.GetComponent<BoxCollider>();
        if (bc)
            bc.enabled = false;
        
        UIHallCJMgr.Instance.ResquestCJReward();
    }

    void Update()
    {
        switch (PanCurState)
        {
            case (int)PanState.OntRotation://第一次旋转
                PanRotation();
                break;
            case (int)PanState.PanBack:
                PanBack();
                break;
            case (int)PanState.TwoRotation://第二次旋转
                break;
            case (int)PanState.ThreeRotation://第三次旋转
                break;
            case (int)PanState.EndRotation://第一次旋转停止
                PanRotationEnd();
                break;
            case (int)PanState.PanRotationTO:
                PanRotationTO();
                break;
            case (int)PanState.StopRotation://转动结束
                break;
        }
    }

    void PanRotation()
    {
        PanCurTime += Time.deltaTime;
        // The wheel passes 40 slots (41 for the pointer-return ending) beyond the stop slot at
        // full speed before it slows, which makes at least one extra turn.
        int rateCount = IsBack == 1 ? 41 : 40;
        //转盘停止
        if (PanIndex >= (PanStopIndex + rateCount))
        {
            // Slows by 55 degrees per second each second, down to a floor of 3.
            if (PanSpeed != MinRotSpeed)
            {
                PanSpeed -= Time.deltaTime * 55;
                PanSpeed = PanSpeed < MinRotSpeed ? MinRotSpeed : PanSpeed;
            }
        }
        else
        {
            // Speed rises by 100 degrees per second each second and is capped at 255. For example,
            // after 0.5 s the speed is 50.
            if (PanCurTime <= 1.1f)
            {
                PanSpeed = PanCurTime * 100;
            }
            else
            {
                PanSpeed = PanCurTime * 100;
                PanSpeed = PanSpeed > 255 ? 255: PanSpeed;
            }
            
        }

        float curAngle = 0f;
        float barAngle = 0f;
        // Settling begins only when the speed is 20 or less and the current slot matches the stop
        // slot modulo 30. The pointer-return ending triggers once the angle passes StopAngle into
        // the slot. The roll-back ending triggers 8 degrees into the slot.
        if (PanSpeed <= 20 && (PanIndex % 30) == PanStopIndex % 30)
        {
            if (PanLastAngle <= -(PanIndex - 1) * 12 - StopAngle && IsBack == 1)
            {
                ToBackAngle = BarCollider.gameObject.transform.localEulerAngles.z;
                PanCurState = (int)PanState.PanRotationTO;
                return;
            }
            else if (PanLastAngle <= -(PanIndex - 1) * 12 - 8 && IsBack != 1)
            {
                ToBackAngle = BarCollider.gameObject.transform.localEulerAngles.z;
                PanCurState = (int)PanState.PanBack;
                return;
            }

            // Both branches move the wheel by speed times frame time.
            curAngle = PanLastAngle - PanSpeed * Time.deltaTime;
        }
        else
        {
            curAngle = PanLastAngle - PanSpeed * Time.deltaTime;
        }

        PanLastAngle = curAngle;

        UI_Pan.localEulerAngles = new Vector3(0, 0, curAngle);

        // The slot counter advances 16 degrees past the slot start, which is 4 degrees after the
        // next slot begins.
        if (curAngle < (-(PanIndex - 1) * 12 - 16))
        {
            IsPlayMusic = false;
            PanIndex++;
        }

        // The pointer's swing range depends on speed. At speed 51 (t = 0.2) it swings from 5.6 to
        // 32.8 degrees, and at full speed from 28 to 36.
        float startValue = Linear(0f, 28f, PanSpeed / 255f);
        float endValue = Linear(32f, 36f, PanSpeed / 255f);

        

        if (PanSpeed < 100)
        {
            // Below speed 100, the pointer rises between 3.8 and 12 degrees into the slot and
            // falls between 12 and 14. Mathf.Lerp clamps its fraction to 0..1.
            if (curAngle <= -(PanIndex - 1) * 12 - 3.8f && curAngle >= -(PanIndex - 1) * 12 - 12)
            {
                barAngle = Linear(startValue, endValue, (-(PanIndex - 1) * 12 - 4 - curAngle) / (12 - 3.8f));
                BarCollider.gameObject.transform.localEulerAngles = new Vector3(0, 0, barAngle);
            }
            else if (curAngle <= -(PanIndex - 1) * 12 - 12 && curAngle >= -(PanIndex - 1) * 12 - 14)
            {
                barAngle = Linear(endValue, startValue, (-(PanIndex - 1) * 12 - 11 - curAngle) / (14 - 12));
                BarCollider.gameObject.transform.localEulerAngles = new Vector3(0, 0, barAngle);
            }
        }
        else if (PanSpeed < 200)
        {
            // At speed 100 and above, the pointer rises between 3.8 and 11 degrees and falls
            // between 11 and 16.
            if (curAngle <= -(PanIndex - 1) * 12 - 3.8f && curAngle >= -(PanIndex - 1) * 12 - 11)
            {
                barAngle = Linear(startValue, endValue, (-(PanIndex - 1) * 12 - 4 - curAngle) / (11 - 3.8f));
                BarCollider.gameObject.transform.localEulerAngles = new Vector3(0, 0, barAngle);
            }
            else if (curAngle <= -(PanIndex - 1) * 12 - 11 && curAngle >= -(PanIndex - 1) * 12 - 16)
            {
                barAngle = Linear(endValue, startValue, (-(PanIndex - 1) * 12 - 4 - curAngle) / (16 - 11));
                BarCollider.gameObject.transform.localEulerAngles = new Vector3(0, 0, barAngle);
            }
        }
        else
        {
            if (curAngle <= -(PanIndex - 1) * 12 - 3.8f && curAngle >= -(PanIndex - 1) * 12 - 11)
            {
                barAngle = Linear(startValue, endValue, (-(PanIndex - 1) * 12 - 4 - curAngle) / (11 - 3.8f));
                BarCollider.gameObject.transform.localEulerAngles = new Vector3(0, 0, barAngle);
            }
            else if (curAngle <= -(PanIndex - 1) * 12 - 11 && curAngle >= -(PanIndex - 1) * 12 - 16)
            {
                barAngle = Linear(endValue, startValue, (-(PanIndex - 1) * 12 - 4 - curAngle) / (16 - 11));
                BarCollider.gameObject.transform.localEulerAngles = new Vector3(0, 0, barAngle);
            }
        }

        
        // Plays the tick sound once per slot, after the wheel passes 12 degrees into it.
        if (curAngle < (-(PanIndex - 1) * 12 - 12) && !IsPlayMusic)
        {
                IsPlayMusic = true;
                AudioManager.PlayEffectAudio("Reel1");

        }
    }

    /// <summary>
    /// Swings the pointer back toward 0 at 20 degrees per second, starting from the z angle saved
    /// when settling began. The wheel stays still.
    /// </summary>
    void PanRotationTO()
    {
        PanSpeed = 20;
        ToBackAngle -= PanSpeed * Time.deltaTime;

        if (ToBackAngle < 0)
        {
            PanCurState = (int)PanState.EndRotation;
            ToBackAngle = 0;
        }

        BarCollider.gameObject.transform.localEulerAngles = new Vector3(0, 0, ToBackAngle);
    }

    /// <summary>
    /// Turns the wheel back in the positive direction at 3 degrees per second. The pointer lerps
    /// from its saved angle toward -4 as the wheel returns past the 8-degree mark, reaching -4
    /// after 5.2 degrees.
    /// </summary>
    void PanBack()
    {
        float curAngle = 0;
        PanSpeed = MinRotSpeed;
        curAngle = PanLastAngle + PanSpeed * Time.deltaTime;
        // Once the wheel is within 3.8 degrees of the slot start, it snaps to 3.7 degrees into the
        // slot, the pointer resets to 0 and the spin ends.
        if (PanLastAngle > (-(PanIndex - 1) * 12 - 3.8f))
        {
            PanCurState = (int)PanState.EndRotation;

            curAngle = -(PanIndex - 1) * 12 - 3.7f;

            UI_Pan.localEulerAngles = new Vector3(0, 0, curAngle);
            BarCollider.gameObject.transform.localEulerAngles = Vector3.zero;
            return;
        }

        float targetAngle = 0;
        targetAngle = curAngle + (PanIndex - 1) * 12 + 8;
        targetAngle = targetAngle < 0 ? 0 : targetAngle;
        float barAngle = Linear(ToBackAngle, -4f , targetAngle / 5.2f);
        
        BarCollider.gameObject.transform.localEulerAngles = new Vector3(0, 0, barAngle);

        PanLastAngle = curAngle;
        UI_Pan.localEulerAngles = new Vector3(0, 0, curAngle);
    }

    /// <summary>
    /// Runs for a single frame: it moves to StopRotation right away, so the message, the win sound
    /// and the coin sequence happen once.
    /// </summary>
    void PanRotationEnd()
    {
        PanCurState = (int)PanState.StopRotation;
        Loading.Instance.ShowNoteMsg("恭喜您中了" + GetReward + "游戏币");
        AudioManager.PlayEffectAudio("win");
        Invoke("HandleCoin", 1f);
    }


    #region 动画缓动函数

    float Linear(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, value);
    }

    /// <summary>
    /// At value 0 this returns start and at 1 it returns end, following a circular curve.
    /// </summary>
    float EaseInCirc(float start, float end, float value)
    {
        end -= start;
        return -end * (Mathf.Sqrt(1 - value * value) - 1) + start;
    }

    /// <summary>
    /// Decrementing value first reverses the curve, so the output rises fastest near value 0.
    /// </summary>
    float EaseOutCirc(float start, float end, float value)
    {
        value--;
        end -= start;
        return end * Mathf.Sqrt(1 - value * value) + start;
    }

    #endregion



    /// <summary>
    /// Example: rank 6 means Coins 6 and Counts 2, which gives two waves of 3 coins and a leftover
    /// of 0. Rank 2 means one wave of 3 coins.
    /// </summary>
    void HandleCoin()
    {
        int coinIndex = GetCoinIndexByCoin();
        Debug.Log("coinIndex"+coinIndex + "getReward"+GetReward);
        CoinCount = Counts[coinIndex];
        CoinLast = Coins[coinIndex] % Counts[coinIndex];
        Coin = Coins[coinIndex] / Counts[coinIndex];

        // Each wave shows at most 20 coins.
        Coin = Mathf.Min(20, Coin);
        CoinLast = Mathf.Min(20, CoinLast);

        ShowCion();
    }

    //根据具体金币绑定相对的 paritem
    int GetCoinIndexByCoin()
    {
        // Returns the prize's rank in RewardValues. A prize not in the list falls back to rank 0.
        int dataCount = RewardValues.Count;
        for (int i = 0; i < dataCount; i++)
        {
            if (RewardValues[i] == GetReward)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Shows one coin wave and calls itself again every second. After the last wave, TweenCoin is
    /// scheduled, and the next ShowCion call returns at once because CoinCount is 0.
    /// </summary>
    void ShowCion()
    {
        int showCount = Coin;
        if (CoinCount == 0)
            return;

        // In the last wave, a nonzero leftover replaces the normal per-wave count.
        if (CoinCount == 1)
        {
            showCount = CoinLast == 0 ? Coin : CoinLast;
        }

        for (int i = 0; i < showCount; i++)
        {
            GameObject ani_Coin = Instantiate(Resources.Load("Prefab/Hall/Ani_Coin")) as GameObject;
            ani_Coin.transform.parent = transform;

            float showx = 0;
            if (i <= 7)
            {
                // The first eight coins alternate around x = -50 in 60-unit steps: -50, -110, 10,
                // -170, 70, and so on.
                showx = i % 2 == 0 ? (-50) + ((i + 1) / 2) * 60 : (-50) - ((i + 1) / 2) * 60;
            }
            else
            {
                // Coins after the eighth get a random integer x from -280 up to 179.
                showx = UnityEngine.Random.Range(-280, 180);
            }
            

            ani_Coin.transform.localPosition = new Vector3(showx, -320, 0);
            ani_Coin.transform.localEulerAngles = Vector3.zero;
            ani_Coin.transform.localScale = Vector3.one;
            ani_Coin.name = "Ani_Coin" + i;

            Animation m_animation = ani_Coin.GetComponent<Animation>();
            m_animation.Play("Coin");
            m_animation.wrapMode = WrapMode.Once;

            CoinList.Add(ani_Coin);
        }

        CoinCount--;
        AudioManager.PlayEffectAudio("coin");
        Invoke("ShowCion", 1f);

        if (CoinCount == 0)
            Invoke("TweenCoin", 1f);
    }

    /// <summary>
    /// Starts each coin's position tween from the coin's current position, and its scale tween from
    /// the beginning.
    /// </summary>
    void TweenCoin()
    {
        for (int i = 0; i < CoinList.Count; i++)
        {
            TweenPosition tp = CoinList[i].GetComponent<TweenPosition>();
            TweenScale ts = CoinList[i].GetComponent<TweenScale>();

            if (tp)
            {
                tp.from = CoinList[i].transform.localPosition;
                tp.enabled = true;
                tp.ResetToBeginning();
            }
            if(ts)
            {
                ts.enabled = true;
                ts.ResetToBeginning();
            }
        }

        Invoke("DestoryCoin", 1f);
    }

    /// <summary>
    /// Adds the prize to the local money total, refreshes the user info displays, then destroys the
    /// coins and the panel.
    /// </summary>
    void DestoryCoin()
    {
        Debug.Log("转盘前金币 ="+CommonBase._MyUserInfo.iMoney);
        CommonBase._MyUserInfo.iMoney += GetReward;
        Debug.Log("转盘后金币 =" + CommonBase._MyUserInfo.iMoney);
        HallManager.Instance.FlashUserInfo();

        if (NetWServer.Instance != null)
            NetWServer.Instance.FlashUserInfo();

        for (int i = 0; i < CoinList.Count; i++)
        {
            HallManager.Instance.DestroyGameObject(CoinList[i]);
        }

        AudioManager.StopAudio("coin");
        HallManager.Instance.DestroyGameObject(gameObject);
    }

}


/// <summary>
/// Lazily created singleton that sends the wheel requests and routes their replies. Both requests
/// use the same message type and main ID; only the sub ID differs.
/// </summary>
public class UIHallCJMgr
{
    private static UIHallCJMgr instance;

    public static UIHallCJMgr Instance
    {
        get 
        {
            if (instance == null)
                instance = new UIHallCJMgr();
            return instance;
        }
    }
    
    /// <summary>
    /// 开始抽奖请求
    /// </summary>
    public void ResquestCJConfig()
    {
        // Sub ID 80 asks for the wheel configuration. If the socket chain is not set up, nothing
        // is sent and no error is reported.
        MSG_C_DW_ROULETTE_GETINFO msg = new MSG_C_DW_ROULETTE_GETINFO();
        msg.iUsreID = CommonBase._MyUserInfo.uiUserID;

        //发送消息
        if (NetController.Instance != null && NetController.Instance.ZServerManager != null
            && NetController.Instance.ZServerManager.ZServerSocket != null)
        {
            NetController.Instance.ZServerManager.ZServerSocket
                .SendData<MSG_C_DW_ROULETTE_GETINFO>(msg, 16777223, 80);
        }
    }

    /// <summary>
    /// 请求抽奖 奖励信息
    /// </summary>
    public void ResquestCJReward()
    {
        MSG_C_DW_ROULETTE_GETINFO msg = new MSG_C_DW_ROULETTE_GETINFO();
        msg.iUsreID = CommonBase._MyUserInfo.uiUserID;

        //发送消息
        if (NetController.Instance != null && NetController.Instance.ZServerManager != null
            && NetController.Instance.ZServerManager.ZServerSocket != null)
        {
            // Sub ID 81 asks for the draw itself.
            NetController.Instance.ZServerManager.ZServerSocket
                .SendData<MSG_C_DW_ROULETTE_GETINFO>(msg, 16777223, 81);
        }
    }

    /// <summary>
    /// A nonzero handle code on a draw reply means the server refused the draw, and the user sees a
    /// note that the draw has already been made today.
    /// </summary>
    public void HandleHallCJ(NetMessageHead head, byte[] mainMsg)
    {
        if (head.dwAssistantID == 80)
        {
            BackCJConfig(mainMsg);
        }
        else if (head.dwAssistantID == 81)
        { 
            if(head.dwHandleCode == 0)
            {
                BackCJReward(mainMsg);
            }
            else
            {
                Loading.Instance.ShowNoteMsg("开奖失败，今天已开奖!");
            }
        }
    }

    /// <summary>
    /// 开始抽奖配置
    /// </summary>
    /// <param name="mainMsg"></param>
    private void BackCJConfig(byte[] mainMsg)
    {
        MSG_S_DW_ROULETTE_INFO info = DataParse.BytesToStruct<MSG_S_DW_ROULETTE_INFO>(mainMsg);
        int structLen = DataParse.GetStructLength<MSG_S_DW_ROULETTE_INFO>();

        // When iShowRoulette is not 1, no panel is created.
        if (info.iShowRoulette == 1)
        {
            // The fixed-size header is followed by a list of prize entries, and the bytes after
            // the header are parsed as that list.
            int restLen = mainMsg.Length - structLen;
            byte[] dataBytes = new byte[restLen];
            Array.Copy(mainMsg, structLen, dataBytes, 0, restLen);
            List<TagDWRouletteInfo> RewardInfo = DataParse.ByteListToStructList<TagDWRouletteInfo>(dataBytes);

            GameObject m_CJ = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Hall/Hall_CJ")) as GameObject;
            // BackCJReward finds the panel by this name.
            m_CJ.name = "Hall_CJ";

            // Places the panel under the PanelSecond/UIStretch/Group hierarchy, with zero offset
            // and unit scale.
            GameObject hideGroup = GameObject.Find("PanelSecond").transform.FindChild("UIStretch").transform.FindChild("Group").gameObject;

            m_CJ.transform.parent = hideGroup.transform;
            m_CJ.transform.localPosition = Vector3.zero;
            m_CJ.transform.localScale = Vector3.one;

            UIHallCJ uihallCJ = m_CJ.GetComponent<UIHallCJ>();
            if (uihallCJ)
            {
                uihallCJ.UpdateRewardList(RewardInfo);
            }
        }
    }

    /// <summary>
    /// 抽奖 奖励配置
    /// </summary>
    /// <param name="mainMsg"></param>
    private void BackCJReward(byte[] mainMsg)
    {
        //转动转盘 发放奖励
        GameObject uihallCJ = GameObject.Find("Hall_CJ");
        // If the panel has been closed, the draw reply is dropped.
        if (!uihallCJ)
            return;

        UIHallCJ cj = uihallCJ.GetComponent<UIHallCJ>();
        if(cj)
        {
            cj.RequestCJReward(mainMsg);
        }
    }

}
