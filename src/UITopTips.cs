/*
 * Fades a button's tip in or out: OnHover plays TweenAlpha_Tips forward for true and in reverse
 * for false.
 */
using UnityEngine;

/*
    功能描述：大厅顶部按钮提示框
 */
public class UITopTips : MonoBehaviour
{
    #region 属性
    public TweenAlpha TweenAlpha_Tips;

    #endregion

    #region 方法

    void Start()
    {
    }

    /// <summary>
    ///  是否按钮上
    /// </summary>
    /// <param name="isHover"></param>
    public void OnHover(bool isHover)
    {
        if (isHover)
        {
            // The tween is enabled first in both branches.
            TweenAlpha_Tips.enabled = true;
            TweenAlpha_Tips.PlayForward();
        }
        else
        {
            TweenAlpha_Tips.enabled = true;
            TweenAlpha_Tips.PlayReverse();
        }
    }
    #endregion
}
