/*
 * Item definition whose Info-tagged fields hold its editable settings: icon, text, use rules,
 * cooldown, linked skills, and use conditions and actions. The remaining cooldown and the
 * looked-up icon sprite are runtime state kept alongside. ItemDataArray is the typed collection
 * that finds items by id.
 */
using UnityEngine;

/// <summary>
/// 物品数据
/// </summary>
public class ItemData : ObjectData
{
    /// <summary>
    /// 触发的物品
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public static ItemData triggerItemData;

    [Info(Name = "图标", SetType = typeof(Sprite))]
    public string iconPath = "Null";

    [Info(Name = "物品介绍")]
    public string text = string.Empty;

    [Info(Name = "可以使用")]
    public bool canUse = true;

    [Info(Name = "可以连续使用", Explain = "按住使用键时连续使用")]
    public bool canCU;

    [Info(Name = "获得后自动使用")]
    public bool autoUse;

    [Info(Name = "可使用次数", Explain = "小于0时无限使用")]
    public int canUseCount = -1;

    [Info(Name = "使用完后删除")]
    public bool useEndDelete = true;

    [Info(Name = "冷却时间")]
    public float cdTime;

    [Info(Name = "关联技能")]
    public SkillAssociationData[] relatedSkills;

    [Info(Name = "关联值", Explain = "关联技能使用的值（例如增加的资源名字）")]
    public string relatedValue;

    [Info(Name = "使用条件")]
    public ConditionDataArray useCondition;

    [Info(Name = "使用动作")]
    public ActionDataArray useAction;

    //剩余冷却时间
    private float cdTime_;

    private Sprite sprite;
    private string spritePath;

    public ItemData()
    {
        name = "自定义物品";
    }

    public Sprite GetSprite()
    {
        // The sprite is looked up again when the icon path changes. With useNull false a missing
        // icon gives null, so the lookup is retried on every call until it succeeds.
        if (sprite == null || spritePath != iconPath)
        {
            sprite = SpriteManager.GetSprite(iconPath, false);
            spritePath = iconPath;
        }
        return sprite;
    }

    /// <summary>
    /// 剩余冷却时间
    /// </summary>
    public float GetCDTime()
    {
        return cdTime_;
    }

    public void SetCDTime(float time)
    {
        // Negative values are clamped, e.g. -0.2 is stored as 0.
        cdTime_ = time < 0 ? 0 : time;
    }

    /// <summary>
    /// 重新开始冷却
    /// </summary>
    public void ReCDTime()
    {
        // Restarts the cooldown by copying the configured cdTime into the remaining time.
        cdTime_ = cdTime;
    }

    /// <summary>
    /// 可使用次数（无限时显示-1）
    /// </summary>
    public int GetCanUseCount()
    {
        // Every negative count, e.g. -5, is reported as -1, meaning unlimited.
        return canUseCount < 0 ? -1 : canUseCount;
    }
}

/// <summary>
/// 物品数据数组
/// </summary>
public class ItemDataArray : DataArray
{
    public ItemDataArray()
    {
        SetType<ItemData>();
        da = new ItemData[0];
    }

    public ItemData GetItemData(string id)
    {
        return GetData<ItemData>(id);
    }
}
