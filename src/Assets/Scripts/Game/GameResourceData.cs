/*
 * Describes one shown game resource: its name, lazily loaded icon, starting value, display and
 * save options, and thresholds that IsReachBase and IsReachMax each report once. Members marked
 * JsonIgnore, including the colours and the show and world-save modes, are skipped by
 * Newtonsoft.Json. They keep their initial values after loading.
 */
using UnityEngine;
using Newtonsoft.Json;

public class GameResourceData
{
    public enum ShowMode
    {
        Time,
        Common
    }
    public enum WorldSaveMode
    {
        Common,
        Cumulative,
        Extra
    }
    [Info(Name = "名字")]
    public string name;
    [JsonIgnore]
    public string Name
    {
        get {
            // Known built-in names map to Chinese display labels; any other name is shown as it
            // is.
            if (name == "Gold")
            {
                return "金币";
            }
            else if (name == "Star")
            {
                return "星星";
            }
            else if (name == "Diamond")
            {
                return "钻石";
            }
            else if (name == "Death")
            {
                return "死亡次数";
            }
            else if (name == "Time")
            {
                return "时间";
            }
            return name; 
        }    
    }
    [Info(Name = "使用图标")]
    public bool useIcon = true;
    /// 图标
    Sprite sprite;
    [Info(Name = "图标", SetType = typeof(Sprite))]
    public string iconID;
    [JsonIgnore]
    public Sprite icon
    {
        get
        {
            // The sprite is looked up from iconID once and cached. A null result is looked up
            // again on the next access.
            if (sprite==null&&iconID != null)
            {
                sprite = SpriteManager.GetSprite(iconID);
            }
            return sprite; 
        }
        set 
        {
            sprite = value;
            // The setter stores the sprite's path as well, so a serialized iconID reloads the same
            // icon.
            iconID = SpriteManager.GetPath(value);
        }
    }
    /// <summary>初始值</summary>
    [Info(Name = "初始值")]
    public float value = 0;
    /// <summary>值文本</summary>
    [Info(Name = "值文本")]
    public string valueText;
    /// <summary>是否显示</summary>
    [Info(Name = "是否显示")]
    public bool isShow = true;
    /// <summary>基础值</summary>
    [Info(Name = "基础值")]
    public float baseValue = -1;
    /// <summary>最大值</summary>
    [Info(Name = "最大值")]
    public float maxValue = -1;
    /// <summary>最大值 </summary>
    float currentMaxValue = -1;
    //是否达到最大值
    bool isReachMax = false;
    /// <summary>是否达到最大值</summary>
    public bool IsReachMax()
    {
        // The latch resets whenever maxValue differs from the last value seen, so a new limit can
        // fire again. The starting -1 matches the default maxValue, so the first call does not
        // reset it.
        if (currentMaxValue != maxValue)
        {
            isReachMax = false;
            currentMaxValue = maxValue;
        }
        // Once fired, the check returns false even if value falls and rises again, until maxValue
        // changes. Example: maxValue 100 with value 100 gives true, a second call gives false, and
        // setting maxValue to 150 arms it again.
        if (isReachMax)
        {
            return false;
        }
        // A maxValue of zero or less turns the check off.
        if (maxValue > 0 && value >= maxValue)
        {
            isReachMax = true;
            return true;
        }
        return false;
    }
    /// <summary>基础值 </summary>
    float currentBaseValue = -1;
    //是否达到基础值
    bool isReachBase = false;
    /// <summary>是否达到基础值</summary>
    public bool IsReachBase()
    {
        // Works the same way as the max check: a changed baseValue clears the latch so the new
        // threshold can fire.
        if (currentBaseValue != baseValue)
        {
            isReachBase = false;
            currentBaseValue = baseValue;
        }
        if (isReachBase)
        {
            return false;
        }
        // A baseValue of zero or less, including the default -1, never fires. Example: baseValue
        // 50 with value 60 gives true once, then false until baseValue changes.
        if (baseValue > 0 && value >= baseValue)
        {
            isReachBase = true;
            return true;
        }
        return false;
    }
    [JsonIgnore]
    public ShowMode sm = ShowMode.Common;
    /// <summary>保存数据</summary>
    [Info(Name = "保存数据")]
    public bool saveData = true;
    /// <summary>竞速模式分数</summary>
    [Info(Name = "竞速模式分数")]
    public float score = 0;
    /// <summary>世界保存模式</summary>
    [JsonIgnore]
    public WorldSaveMode wsm = WorldSaveMode.Common;

    /// <summary>普通模式颜色</summary>
    [JsonIgnore]
    public Color defaultColor = Color.white;
    /// <summary>当只基础值大于0并且数值超出基础值可显示的颜色</summary>
    [JsonIgnore]
    public Color OverstepBaseValueColor = Color.green;
    /// <summary>当最大值大于0并且数值超出最大值可显示的颜色</summary>
    [JsonIgnore]
    public Color OverstepMaxValueColor=Color.red;

    [JsonIgnore]
    public bool canOverstepMaxValue=false;

    [JsonIgnore]
    public bool useAnimation = true;
}
