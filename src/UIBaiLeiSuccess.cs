using UnityEngine;

/// <summary>
/// 摆擂成功界面
/// </summary>
public class UIBaiLeiSuccess : MonoBehaviour
{
    /// <summary>
    /// 显示摆擂成功的信息
    /// </summary>
    public void ShowInfo()
    {
        // TODO
    }
}
