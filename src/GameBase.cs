using UnityEngine;

/// <summary>
/// 游戏管理的基类
/// </summary>
public class GameBase : MonoBehaviour
{
}
