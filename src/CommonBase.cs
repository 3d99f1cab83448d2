/*
 * Base MonoBehaviour for hall managers. Every instance reads the same static SUserDetailInfo
 * through MyUserInfo, so a field changed through one instance is seen by all of them. HandleData
 * logs a message's three IDs unless a subclass overrides it, and the box and destroy helpers pass
 * straight to Loading.Instance.
 */
using UnityEngine;

/// <summary>
/// 大厅管理的基类：保存当前登录的玩家信息，处理消息的默认入口
/// </summary>
public class CommonBase : MonoBehaviour
{
    /// <summary>
    /// 当前登录的玩家，静态和实例的 MyUserInfo 是同一个对象
    /// </summary>
    public static SUserDetailInfo _MyUserInfo = new SUserDetailInfo();

    public SUserDetailInfo MyUserInfo
    {
        get { return _MyUserInfo; }
    }

    /// <summary>
    /// 子类没有处理的消息
    /// </summary>
    public virtual void HandleData(NetMessageHead headStruct, byte[] mainMsg)
    {
        Debug.Log("没有处理的消息 dwMainID:" + headStruct.dwMainID + " dwAssistantID:" + headStruct.dwAssistantID + " dwHandleCode:" + headStruct.dwHandleCode);
    }

    public virtual void OnApplicationQuit()
    {
    }

    public void ShowBoxMsg(string msg)
    {
        Loading.Instance.ShowBoxMsg(msg, delegate { }, true);
    }

    public void DestroyGameObject(GameObject destroyGO)
    {
        Loading.Instance.DestroyGameObject(destroyGO);
    }
}
