/*
 * Static helpers for the rock-paper-scissors screens: synchronous prefab instantiation with an
 * immediate callback, conversion of Unix seconds to local time, and opening the settings panel
 * under the loading manager's second UI layer.
 */
using System;
using UnityEngine;

namespace ShitouJianDaobu
{
    /// <summary>
    /// 石头剪刀布模块的公用方法
    /// </summary>
    public static class UIFunction
    {
        public static MonoBehaviour mono;                   //当前的石头剪刀布界面

        /// <summary>
        /// 实例化预设，完成后立即回调
        /// </summary>
        public static void InstantiateGo(GameObject go, Action<UnityEngine.Object> callBack)
        {
            // Instantiate is synchronous, so callBack receives the finished object before this
            // method returns.
            UnityEngine.Object obj = UnityEngine.Object.Instantiate(go);
            if (callBack != null)
            {
                callBack(obj);
            }
        }

        /// <summary>
        /// Unix 时间（秒）转为本地时间
        /// </summary>
        public static DateTime CToDateTime(double seconds)
        {
            // Seconds are added to the Unix epoch in UTC and then shifted into the device's time
            // zone. Example: 3600 is one hour past the epoch in UTC, shown in local time.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
        }

        /// <summary>
        /// 打开游戏设置界面
        /// </summary>
        public static void LoadGameSet()
        {
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefab/NGUI/Hall_Set")) as GameObject;
            // The as-cast gives null if the resource is missing or not a GameObject, and this line
            // would then throw.
            obj.transform.parent = Loading.Instance.Parent_SecondUI;
            // Resetting local position and scale after parenting keeps the panel centred at unit
            // scale under its new parent.
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }
    }
}
