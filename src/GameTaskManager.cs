/*
 * Gives access to a GameTaskManager in the scene: Instance searches for one on first use and
 * caches it; while none exists it returns null and searches again on each call. Start and
 * HandleTaskData are empty.
 */
using UnityEngine;

/*  
    功能描述：游戏管理每日任务
 */
public class GameTaskManager : MonoBehaviour
{
    #region 属性
    #endregion

    #region 方法
    // 任务单例
    private static GameTaskManager myInstance;

    void Start()
    {

    }

    /// <summary>
    /// 接受数据
    /// </summary>
    /// <param name="headStruct"></param>
    /// <param name="mainMsg"></param>
    public void HandleTaskData(NetMessageHead headStruct, byte[] mainMsg)
    {

    }

    public static GameTaskManager Instance
    {
        get {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(GameTaskManager)) as GameTaskManager;
            }
            return myInstance;
        }
    }
    #endregion
}
