/*
 * Describes a placeable unit type: appearance, size, skills, physics, color, layer and placement
 * rules, with JsonIgnore fields used only at runtime or in the editor. Sprites, animation data and
 * the associated unit are fetched on demand through GameData or SpriteManager. Each result is
 * cached against the id or path it came from and reloaded when that id or path changes. Placement
 * checks go through an optional delegate, and the origin-placement methods first remove the placed
 * unit found for this data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UnitData : ObjectData
{
    public enum UnitLayer
    {
        [Info(Name = "单位")]
        Unit,
        [Info(Name = "玩家")]
        Player,
        [Info(Name = "怪物")]
        Monster,
    }
    public enum Test
    {
        haha, wawa
    }
    public delegate bool D_PlaceDetection();

    [Newtonsoft.Json.JsonIgnore]
    public bool hide = false;//场景中不显示的物体
    [Newtonsoft.Json.JsonIgnore]
    public int placeDepth;

    [Newtonsoft.Json.JsonIgnore]
    public string layer;
    [Newtonsoft.Json.JsonIgnore]
    public UI_PlaceObjectPanel.PlaceMode placeMode = UI_PlaceObjectPanel.PlaceMode.All;
    [Newtonsoft.Json.JsonIgnore]
    public UI_PlaceObjectPanel.PlaceMode initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Common;
    [Newtonsoft.Json.JsonIgnore]
    public bool usePlaceCollision = true;
    //单位类型
    private enum UnitType
    {
        [Info(Name = "普通单位")]
        U,
        [Info(Name = "运动单位")]
        PU,
        [Info(Name = "角色单位")]
        CU
    }

    [Newtonsoft.Json.JsonIgnore]
    public string Layer
    {
        get
        {
            // Falls back to the name of the ul enum value when no layer string is set.
            if (layer == null) return ul.ToString();
            return layer;
        }
    }

    [Info(Name = "游戏中显示")]
    public bool active = true;
    [Info(Name = "目标类型")]
    public string targetType;

    public void AddTargetType(string type)
    {
        // targetType is a comma-separated list: adding A and then B gives A,B. The guard is a
        // substring test on the whole list, so a type already contained in it is not appended
        // again.
        if (targetType != null && targetType.Contains(type)) return;

        if (targetType == null) targetType = type;
        else targetType = targetType + "," + type;
    }

    [Info(Name = "图标", SetType = typeof(Sprite))]
    public string iconPath = string.Empty;

    public string path = string.Empty;

    [Info(Name = "帮助信息")]
    public string helpText = string.Empty;

    [Info(Name = "单位介绍")]
    public string describe = string.Empty;
    /// <summary>
    /// 默认方向角度
    /// </summary>
    [Info(Name = "默认方向角度")]
    [Newtonsoft.Json.JsonProperty(PropertyName = "dda")]
    public float defDirectionAngle;

    [Info(Name = "初始宽度")]
    public int width = 64;
    [Info(Name = "初始高度")]
    public int height = 64;

    [Info(Name = "动画路径", SetType = typeof(AnimationData))]
    public string animationPath;

    [Info(Name = "深度")]
    public int sortingOrder;
    /// <summary>
    /// 关联单位数据(死亡召唤物用)
    /// </summary>
    [Info(Name = "关联单位数据", SetType = typeof(UnitData))]
    public string associatedUnitData;

    /// <summary>
    /// Skill ids that are not saved to JSON; GetSkillArray resolves them, while sads holds the
    /// saved skill links.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    [Info(Serialized = false)]
    public string[] skill = new string[0];

    [Info(Name = "技能")]
    public SkillAssociationData[] sads = new SkillAssociationData[0];

    /// <summary>
    /// Stored as a string, with the UnitType enum given as its editor type; defaults to U.
    /// </summary>
    [Info(Name = "单位类型", SetType = typeof(UnitType), Explain = "RU =\n角色单位(如玩家使用的人物，游戏中的怪物)\nMU =\n运动单位(如一块会移动的平台)\n空 =\n普通单位(如墙壁)")]
    public string unitType = "U";

    private UnitData associatedUnitData_;
    /// <summary>
    /// 关联单位数据(自动设置)
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public UnitData AssociatedUnitData
    {
        get
        {
            // Reloads when an id is set but nothing is cached, or when the cached unit's id
            // differs; a lookup that returns null is retried on the next access.
            if (associatedUnitData_ == null && associatedUnitData != null || associatedUnitData_ != null && associatedUnitData_.id != associatedUnitData)
            {
                associatedUnitData_ = GameData.GetInstance().uda.GetUnitData(associatedUnitData);
            }
            else if (associatedUnitData == null)
            {
                associatedUnitData_ = null;
            }
            return associatedUnitData_;
        }
    }

    [Info(Name = "中心点", SetType = typeof(Vector2))]
    public VectorData pivot;

    public Vector2 GetSize()
    {
        Vector2 size = new Vector2(width, height);
        Sprite s = GetSprite();
        if (s)
        {
            // A non-positive width or height is replaced by the sprite's size, so width 0 and
            // height 64 with a 32x48 sprite give (32, 64). Without a sprite the values are
            // returned as set.
            if (width <= 0)
                size.x = s.rect.size.x;
            if (height <= 0)
                size.y = s.rect.size.y;
        }
        return size;
    }
    public bool ContainsSkill(Type skillType)
    {
        if (skillType == null) return false;
        if (sads == null) return false;

        for (int i = 0; i < sads.Length; i++)
        {
            // Matches only the association id against the type's simple name.
            if (sads[i].id == skillType.Name) return true;
        }
        return false;
    }
    /// <summary>
    /// 选择区域检测
    /// </summary>
    /// <returns></returns>
    public bool PlaceDetection()
    {
        if (De_PlaceDetection != null) return De_PlaceDetection();
        return true;
    }
    /// <summary>
    /// 放置起始点
    /// </summary>
    /// <returns></returns>
    public bool PlaceOrigin()
    {
        // Origins may only be placed in the initial level; anywhere else a message is shown and
        // placement is refused.
        if (!LevelManager.CurrentLevel.ld.isInit)
        {
            UI_Aikesi.Instance.AddTextContent("起始点只能放置在初始关卡！", 6);
            return false;
        }
        // Removes the placed unit found for this data, if any, so the new origin replaces it
        // instead of adding a second one.
        PlaceUnit pu = PlaceUnitManager.GetPlaceUnit(this);
        if (pu != null)
            PlaceUnitManager.DeletePlaceUnit(pu);
        return true;

    }
    public bool PlaceOrigin_Test()
    {
        // Same replacement as PlaceOrigin without the initial-level check, looking the placed unit
        // up in the current level.
        PlaceUnit pu = LevelManager.CurrentLevel.GetPlaceUnit(this);
        if (pu != null)
            PlaceUnitManager.DeletePlaceUnit(pu);
        return true;
    }
    [Info(Name = "死亡后自动删除")]
    public bool autoDelete = true;


    [Info(Name = "碰撞数据")]
    public ColliderData colliderData = new ColliderData();
    [Info(Name = "刚体数据")]
    public RigidbodyData rigidbodyData = new RigidbodyData();
    [Info(Name = "颜色数据")]
    public ColorData colorData = new ColorData(255,255,255,255);

    [Newtonsoft.Json.JsonIgnore]
    public bool canSetSize = true;

    [Newtonsoft.Json.JsonIgnore]
    public string type
    {
        // Alias for id.
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
    /// <summary>
    /// 获取技能
    /// </summary>
    public SkillAssociationData GetSkill(Type type)
    {
        for (int i = 0; i < sads.Length; i++)
        {
            // Matches either the association id or the type of its resolved skill data against the
            // type's simple name; the first match wins.
            if (sads[i].id == type.Name || sads[i].SD.type == type.Name)
                return sads[i];
        }
        return null;
    }

    /// <summary>
    /// 获取技能数据
    /// </summary>
    /// <returns></returns>
    public SkillData[] GetSkillArray()
    {
        SkillData[] sd = new SkillData[skill.Length];
        for (int i = 0; i < skill.Length; i++)
        {
            // Each id is resolved through GameData's skill array, and the result keeps the same
            // order as skill.
            sd[i] = GameData.GetInstance().sda.GetSkillData(skill[i]);
        }
        return sd;
    }
    /// <summary>
    /// 设置图像
    /// </summary>
    public void SetImage(Image image)
    {
        if (image != null)
        {
            image.sprite = GetSprite();
            // Tints with colorData, which is opaque white by default.
            image.color = colorData.ToColor();
        }
    }
    /// <summary>
    /// 设置图像
    /// </summary>
    public void SetSpriteRenderer(SpriteRenderer sr)
    {
        if (sr != null)
        {
            sr.sprite = GetSprite();
            sr.color = colorData.ToColor();
        }
    }

    [Info(Name = "层级")]
    public UnitLayer ul;

    /// <summary>
    /// Starts at -1 until SetMaxPlaceNumber is called.
    /// </summary>
    private int maxPlaceNumber = -1;
    public void SetMaxPlaceNumber(int value)
    {
        maxPlaceNumber = value;
    }
    public int GetMaxPlaceNumber()
    {
        return maxPlaceNumber;
    }
    public UnitData()
    {
        name = "自定义单位";
    }
    private Sprite sprite;
    private string spritePath;

    /// <summary>
    /// 获取图像
    /// </summary>
    /// <returns></returns>
    public Sprite GetSprite()
    {
        // Animation data, when it resolves, takes precedence over the icon.
        if (GetAnimationData() != null)
        {
            return GetAnimationData().GetSprite();
        }
        // Reloads when nothing is cached or the icon path has changed; Unity's bool check also
        // treats a destroyed sprite as missing.
        if (!sprite || spritePath != iconPath)
        {
            sprite = SpriteManager.GetSprite(iconPath);
            spritePath = iconPath;
        }
        return sprite;
    }
    private AnimationData ad; private string adID;
    public AnimationData GetAnimationData()
    {
        // Cached by path; a lookup that returns null is repeated on each call.
        if (ad == null || adID != animationPath)
        {
            ad = GameData.GetInstance().ada.GetAnimationData(animationPath);
            adID = animationPath;
        }
        return ad;
    }

    public ObjectAttributesDataArray oada;
    /// <summary>
    /// Optional check used by PlaceDetection; when it is unset, placement is always allowed.
    /// </summary>
    public UnitData.D_PlaceDetection De_PlaceDetection;
}
