/*
 * Settings panel for background music. It loads the track choice and two volumes from GameSet into
 * three toggles and two sliders, then saves the user's changes to PlayerPrefs. Each change writes
 * its key before it calls GameSet.Init. Track changes and background-volume changes also restart
 * the background music through Loading.Instance.PlayBGMusic. Closing destroys the panel through
 * Loading.Instance.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;

public class UIGameSet : MonoBehaviour
{
    #region 属性
    public UIToggle Toggle_BG1;                 // 背景音乐1开关
    public UIToggle Toggle_BG2;                 // 背景音乐2开关
    public UIToggle Toggle_BG3;                 // 背景音乐3开关
    public UISlider UISlider_BG;                // 背景音量
    public UISlider UISlider_Music;             // 游戏音乐
    public UIButton UIBtn_BackClose;            // 关闭界面
    #endregion

    #region 方法

    private IEnumerator Start()
    {
        // Setup runs after the first frame ends. The stored values are assigned before any handler
        // is set, so loading them neither saves anything nor restarts the music.
        yield return new WaitForEndOfFrame();

        // 设置当前状态
        Toggle_BG1.value = GameSet.BGMusic == 1;
        // A BGMusic value outside 1 to 3 leaves all three toggles off.
        Toggle_BG2.value = GameSet.BGMusic == 2;
        Toggle_BG3.value = GameSet.BGMusic == 3;

        // 设置音量
        UISlider_BG.value = GameSet.BGMusicVolume;
        UISlider_Music.value = GameSet.GameMusicVolume;

        EventDelegate.Set(Toggle_BG1.onChange, OnToggle_BGValueChange);
        EventDelegate.Set(Toggle_BG2.onChange, OnToggle_BGValueChange);
        EventDelegate.Set(Toggle_BG3.onChange, OnToggle_BGValueChange);
        // Slider values are saved only when a drag finishes, not while the user is still dragging.
        UISlider_BG.onDragFinished = OnSlider_BGValueFinish;
        UISlider_Music.onDragFinished = OnSlider_MusicValueFinish;
        EventDelegate.Set(UIBtn_BackClose.onClick, OnBtnClose);
    }

    /// <summary>
    ///  背景音乐音量值改变
    /// </summary>
    private void OnSlider_BGValueFinish()
    {
        PlayerPrefs.SetFloat(GameSet.Key_BGMusicVolume, UISlider_BG.value);
        ResetBGMusic();
    }

    /// <summary>
    ///  音效音乐音量值改变
    /// </summary>
    private void OnSlider_MusicValueFinish()
    {
        PlayerPrefs.SetFloat(GameSet.Key_GameMusicVolume, UISlider_Music.value);
        GameSet.Init();
    }

    /// <summary>
    ///  背景音乐
    /// </summary>
    void ResetBGMusic()
    {
        GameSet.Init();
        StartCoroutine(Loading.Instance.PlayBGMusic());
    }

    /// <summary>
    ///  背景音乐开关状态变化
    /// </summary>
    private void OnToggle_BGValueChange()
    {
        // The toggles are checked in order 1, 2, 3 and the first one that is on wins. If none is
        // on, nothing is saved and the music is not restarted.
        if (Toggle_BG1.value)
        {
            PlayerPrefs.SetInt(GameSet.Key_BGMusic, 1);
            ResetBGMusic();
        }
        else if (Toggle_BG2.value)
        {
            PlayerPrefs.SetInt(GameSet.Key_BGMusic, 2);
            ResetBGMusic();
        }
        else if (Toggle_BG3.value)
        {
            PlayerPrefs.SetInt(GameSet.Key_BGMusic, 3);
            ResetBGMusic();
        }
    }

    /// <summary>
    ///  关闭
    /// </summary>
    public void OnBtnClose()
    {
        Loading.Instance.DestroyGameObject(gameObject);
    }
    #endregion
}
