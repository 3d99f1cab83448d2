/*
 * Gives access to a GameManager in the scene: Instance searches for one on first use and caches
 * it, returning null if none exists. Start and FlashUserInfo do nothing.
 */
using UnityEngine;

/* 
    功能描述：游戏管理器
*/
public class GameManager : GameBase
{
    #region 属性
    // 单例
    private static GameManager myInstance;

    #endregion

    #region 方法
    void Start ()
    {

    }

    /// <summary>
    /// 刷新用户信息
    /// </summary>
    public void FlashUserInfo()
    {
    }

    public static GameManager Instance
    {
        get {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return myInstance;
        }
    }

    #endregion
}
