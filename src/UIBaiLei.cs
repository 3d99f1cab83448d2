using UnityEngine;

/// <summary>
/// 摆擂界面
/// </summary>
public class UIBaiLei : MonoBehaviour
{
    /// <summary>
    /// 显示摆擂配置
    /// </summary>
    public void ShowInfo()
    {
        // TODO
    }

    /// <summary>
    /// 擂台变化后刷新
    /// </summary>
    public void RefreshInfo()
    {
        // TODO
    }
}
