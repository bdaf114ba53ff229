/*
 * Stores animations as named lists of frames and resolves each frame's sprite lazily through
 * SpriteManager. AnimationDataArray.LoadInternalData builds the built-in animations from sprites
 * named "animation&state&frame": it groups them by the first two parts, orders frames by the
 * integer third part and registers one AnimationData per group as non-editable internal data.
 * Lookups go through DataArray.GetData, so a game entry with the same id is found before an
 * internal one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 动画数据：一组动画信息（Idle、Run……）
/// </summary>
public class AnimationData : ObjectData
{
    /// <summary>
    /// 动画信息
    /// </summary>
    public AnimationInfoData[] aidArray = new AnimationInfoData[0];

    /// <summary>
    /// Default display name for animations created in the game; LoadInternalData overwrites it with
    /// the group key.
    /// </summary>
    public AnimationData()
    {
        name = "自定义动画";
    }

    /// <summary>
    /// 获取动画信息
    /// </summary>
    public AnimationInfoData GetAnimationInfoData(string name)
    {
        // Linear search by state name; the first match wins, and null is returned when no state
        // has that name.
        for (int i = 0; i < aidArray.Length; i++)
        {
            if (aidArray[i].name == name)
                return aidArray[i];
        }
        return null;
    }

    /// <summary>
    /// 第一个动画的第一帧
    /// </summary>
    public Sprite GetSprite()
    {
        // Returns null when there are no animations or the first one has no frames;
        // LoadInternalData puts Idle first, so for internal animations this is usually Idle's
        // first frame.
        if (aidArray.Length > 0 && aidArray[0].GetSpriteArray().Length > 0)
            return aidArray[0].GetSpriteArray()[0];
        return null;
    }
}

/// <summary>
/// 动画信息：一个动画的帧
/// </summary>
public class AnimationInfoData
{
    [Info(Name = "名字")]
    public string name;

    [Info(Name = "标签")]
    public string tag;

    [Info(Name = "优先级")]
    public int priority;

    [Info(Name = "循环")]
    public bool loop = true;

    [Info(Name = "播放时间")]
    public float playTime = 1;

    /// <summary>
    /// 每一帧的图片ID
    /// </summary>
    public string[] iconPath = new string[0];

    private Sprite[] sprites;
    private string[] spritePaths;

    public Sprite[] GetSpriteArray()
    {
        // The cache is compared with iconPath by reference, so assigning a new array (as
        // SetSpriteArray does) rebuilds it, while changing elements of the same array in place
        // leaves the old sprites cached.
        if (sprites == null || spritePaths != iconPath)
        {
            sprites = new Sprite[iconPath.Length];
            for (int i = 0; i < iconPath.Length; i++)
            {
                sprites[i] = SpriteManager.GetSprite(iconPath[i], false);
            }
            spritePaths = iconPath;
        }
        return sprites;
    }

    public void SetSpriteArray(SpriteData[] sds)
    {
        // Only the ids are stored here; the sprites are resolved on the next GetSpriteArray call
        // because the array reference has changed.
        iconPath = new string[sds.Length];
        for (int i = 0; i < sds.Length; i++)
        {
            iconPath[i] = sds[i].id;
        }
    }
}

/// <summary>
/// 动画数据数组
/// 内部动画来自名字为 "动画&状态&帧" 的内部图片
/// </summary>
public class AnimationDataArray : DataArray
{
    public AnimationDataArray()
    {
        SetType<AnimationData>();
        da = new AnimationData[0];
    }

    /// <summary>
    /// 所有动画数据
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public AnimationData[] adArray
    {
        get
        {
            return GetAllDataArray<AnimationData>();
        }
    }

    public override void LoadInternalData()
    {
        base.LoadInternalData();

        Dictionary<string, SortedDictionary<string, SortedDictionary<int, string>>> dic = new Dictionary<string, SortedDictionary<string, SortedDictionary<int, string>>>();
        Sprite[] spList = SpriteManager.GetAllSprite();
        for (int i = 0; i < spList.Length; i++)
        {
            string[] strs = spList[i].name.Split('&');
            int index;
            // Names that do not split into exactly three parts, or whose third part is not an
            // integer, are skipped; for example "Hero&Run&2" becomes animation "Hero", state
            // "Run", frame 2.
            if (strs.Length != 3 || !int.TryParse(strs[2], out index))
                continue;
            if (!dic.ContainsKey(strs[0]))
                dic.Add(strs[0], new SortedDictionary<string, SortedDictionary<int, string>>());
            if (!dic[strs[0]].ContainsKey(strs[1]))
                dic[strs[0]].Add(strs[1], new SortedDictionary<int, string>());
            // If two sprites give the same animation, state and frame number, the one seen later
            // overwrites the earlier one.
            dic[strs[0]][strs[1]][index] = spList[i].name;
        }

        foreach (var item in dic)
        {
            AnimationData ad = new AnimationData();
            ad.id = item.Key;
            ad.name = item.Key;
            ad.classify = "内部动画";
            List<AnimationInfoData> list = new List<AnimationInfoData>();
            foreach (var state in item.Value)
            {
                AnimationInfoData aid = new AnimationInfoData();
                aid.name = state.Key;
                // SortedDictionary yields frames in ascending index order and gaps are dropped, so
                // frames 0, 2 and 5 become a three-frame sequence.
                aid.iconPath = new List<string>(state.Value.Values).ToArray();
                //Idle 放在第一个
                if (aid.name == "Idle")
                    list.Insert(0, aid);
                else
                    list.Add(aid);
            }
            ad.aidArray = list.ToArray();
            // Each group is registered as internal, non-editable data; an existing internal entry
            // with the same id is replaced.
            AddInternalData(ad, true, false);
        }
    }

    public AnimationData GetAnimationData(string id)
    {
        return GetData<AnimationData>(id);
    }
}
