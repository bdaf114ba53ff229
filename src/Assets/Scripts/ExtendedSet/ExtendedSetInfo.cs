/*
 * Holds the player-adjustable extended settings as one lazily loaded shared instance. GetInstance
 * loads it from InternalData under KEY on first use and falls back to the field defaults when
 * nothing is stored. Save writes that same instance back and then calls ShowFPS.Run so the FPS
 * setting takes effect.
 */
using UnityEngine;

public class ExtendedSetInfoData {
    public enum RectShowMode {
        [Info(Name = "设置窗口大小")]
        Window,
        [Info(Name = "添加黑框")]
        Frame
    }

    public enum PMMode {
        [Info(Name = "弹幕")]
        Barrage,
        [Info(Name = "文本")]
        Text,
        [Info(Name = "弹幕和文本")]
        All
    }

    const string KEY = "[ESID]";

    [Info(Name = "开启玩家留言")]
    public bool openPM = true;
    [Info(Name = "玩家留言模式")]
    public PMMode pmMode = PMMode.Barrage;
    [Info(Name = "最大玩家留言数量")]
    public int maxPM = -1;
    [Info(Name = "默认弹幕大小")]
    public int defBSize = 14;
    [Info(Name = "默认弹幕行数")]
    public int defBLineNumber = 3;
    [Info(Name = "默认弹幕显示时间")]
    public int defBShowTime = 8;

    [Info(Name = "开启录像功能")]
    public bool openREC = true;
    [Info(Name = "开启回放功能(世界纪录)")]
    public bool openPlayback = true;

    [Info(Name = "显示FPS")]
    public bool showFPS;

    /// <summary>
    /// Excluded from JSON, so it is never stored, and every Load leaves it at Frame.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public RectShowMode rectShowMode = RectShowMode.Frame;

    [Info(Name = "自动复活时间")]
    public float autoReviveTime = -1;

    static ExtendedSetInfoData instance;

    public static ExtendedSetInfoData GetInstance() {
        if (instance == null) {
            instance = Load();
        }

        return instance;
    }

    /// <summary>
    /// Returns a fresh object on each call and leaves the cached instance alone; only GetInstance
    /// caches the result.
    /// </summary>
    public static ExtendedSetInfoData Load() {
        ExtendedSetInfoData esid = InternalData.Load<ExtendedSetInfoData>(KEY);
        if (esid == null) {
            esid = new ExtendedSetInfoData();
        }
        return esid;
    }

    public static void Save() {
        InternalData.Save(KEY, GetInstance());
        ShowFPS.Run();
    }
}
