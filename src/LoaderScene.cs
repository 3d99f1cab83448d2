/*
 * Loads the Hall scene additively in the background. Once the load reports full progress and the
 * timer has run out, it enables a fade tween whose finish callback destroys this loader object and
 * unloads unused assets. Pressing Escape quits at any time.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 开始界面，启动游戏，加载主大厅场景
/// </summary>
public class LoaderScene : MonoBehaviour
{
    float LoadLevelTime = 0f;
    public UIButton UIBtn_Background;
    AsyncOperation async;
    bool IsComplete = false;


    IEnumerator Start()
    {
        //背景点击直接进入游戏
        EventDelegate.Set(UIBtn_Background.onClick, OnBtnBackgroundPress);

        async = Application.LoadLevelAdditiveAsync("Hall");

        //加载完毕标志
        yield return async;

        Debug.Log("Loading scene complete  time:" + Time.realtimeSinceStartup);
    }

    void OnBtnBackgroundPress()
    {

        LoadLevelTime = 0f;
    }

    public TweenAlpha MyTweenAlpha;
    void Update()
    {
        //退出系统
        if (Input.GetKey(KeyCode.Escape))
        {
            Debug.Log("退出游戏！");
            Application.Quit();
        }
        LoadLevelTime -= Time.deltaTime;
        // IsComplete lets this branch run only once. The async value it reads is assigned in Start
        // before the first yield, so it is already set by the first Update.
        if (LoadLevelTime <= 0 && async.progress >= 1 && !IsComplete)
        {
            IsComplete = true;
            Debug.Log("跳转场景 Hall");


            MyTweenAlpha.enabled = true;
            MyTweenAlpha.SetOnFinished(DestroyGameOject);


        }

    }

    void DestroyGameOject()
    {
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();

    }
}
