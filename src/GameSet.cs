/// <summary>
/// Sound settings kept in static fields, next to the PlayerPrefs key names for them. Init reads the
/// saved BGMusic value and both volumes through CommonManager, falling back to 1 and 0.3 when
/// nothing is saved. Until Init runs, all three keep their field defaults of 1.
/// </summary>
public class GameSet
{
    public static readonly string Key_BGMusic = "key_bgmusic";
    public static readonly string Key_GameMusic = "key_gamemusic";
    public static readonly string Key_BGMusicVolume = "key_bgmusicvolume";
    public static readonly string Key_GameMusicVolume = "key_gamemusicvolume";
    public static readonly string Key_BGMusicOff = "key_bgmusicoff";
    public static readonly string Key_GameMusicOff = "key_gamemusicoff";

    // 是否关闭游戏本身的背景声音
    public static bool IsBGMusicOff = false;
    // 是否关闭游戏本身的游戏背景声音
    public static bool IsGameMusicOff = false;

    public static int BGMusic = 1;
    public static float GameMusicVolume = 1f;
    public static float BGMusicVolume = 1f;

    public static void Init()
    {
        BGMusic = CommonManager.GetIntPlayerPrefs(GameSet.Key_BGMusic, 1);
        BGMusicVolume = CommonManager.GetFloatPlayerPrefs(GameSet.Key_BGMusicVolume, 0.3f);
        GameMusicVolume = CommonManager.GetFloatPlayerPrefs(GameSet.Key_GameMusicVolume, 0.3f);
    }
}
