/*
 * Attaches skills to game objects as components. It resolves a skill id to a Skill subclass by
 * using the type name in that id's skill data, or the id itself when no data exists. The Skill
 * component is added, and its attribute overrides are copied onto it, taken either from the
 * association record or from the game's stored attribute data for that skill.
 */
using UnityEngine;

/// <summary>
/// 技能管理：按技能数据的ID（技能类名）为物体添加技能，并设置技能的属性
/// </summary>
public static class SkillManager
{
    static System.Type GetSkillType(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        SkillData sd = GameData.GetInstance().sda.GetSkillData(id);
        // The type is looked up in the assembly that declares Skill, so the name must be the full
        // type name. Without skill data, an id such as a class name is used as the type name
        // directly.
        System.Type type = typeof(Skill).Assembly.GetType(sd != null && !string.IsNullOrEmpty(sd.type) ? sd.type : id);
        if (type == null || !typeof(Skill).IsAssignableFrom(type))
        {
            return null;
        }
        return type;
    }

    static Skill AddSkill(GameObject go, string id)
    {
        System.Type type = GetSkillType(id);
        if (type == null)
        {
            Debug.LogError("没有找到技能：" + id);
            return null;
        }
        Skill sk = (Skill)go.AddComponent(type);
        // sd stays null when the id resolved as a plain class name without skill data.
        sk.sd = GameData.GetInstance().sda.GetSkillData(id);
        return sk;
    }

    /// <summary>
    /// 按单位数据中的技能关联数据创建技能，并设置关联的属性
    /// </summary>
    public static Skill CreateSkill(GameObject go, SkillAssociationData sad)
    {
        if (sad == null)
        {
            return null;
        }
        Skill sk = AddSkill(go, sad.id);
        if (sk != null && sad.oada != null)
        {
            sad.oada.SetObjectAttributes(sk);
        }
        return sk;
    }

    /// <summary>
    /// 按技能ID创建技能，并设置游戏中为该技能数据修改过的属性
    /// </summary>
    public static Skill CreateSkillAndObjectAttributesDataArray(string id, GameObject go)
    {
        Skill sk = AddSkill(go, id);
        // Without skill data there is nothing to look up overrides for, so the skill keeps its
        // default field values.
        if (sk != null && sk.sd != null)
        {
            ObjectAttributesDataArray oada = GameData.GetInstance().aada.GetObjectAttributeDataArray(sk.sd, false);
            if (oada != null)
            {
                oada.SetObjectAttributes(sk);
            }
        }
        return sk;
    }
}
