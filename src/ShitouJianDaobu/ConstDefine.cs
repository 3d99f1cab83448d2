/*
 * Holds the sprite names for the winning scissors, rock and paper hands, which the arena screens
 * use when showing a chosen hand.
 */
namespace ShitouJianDaobu
{
    /// <summary>
    /// 石头剪刀布的图片名
    /// </summary>
    public static class ConstDefine
    {
        public static string handStringJDWin = "UI_ShiTou_JianDao_Win";     //剪刀
        public static string handStringSTWin = "UI_ShiTou_ShiTou_Win";      //石头
        public static string handStringBUWin = "UI_ShiTou_Bu_Win";          //布
    }
}
