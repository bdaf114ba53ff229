/*
 * Detects a target once, in a fixed direction. OnInit turns the angle into a local direction. Each
 * fixed update then box-casts the unit's collider bounds along that direction in world space. It
 * looks for a living unit, other than its own, that passes TargetDetection for
 * inductiveTargetType. On the first match it switches itself off and calls OnInductive, which
 * subclasses override. SetActive(true) arms it again.
 */
using UnityEngine;

/// <summary>
/// 感应信息
/// </summary>
public class InductiveInfo
{
}

/// <summary>
/// 感应技能：目标单位进入感应方向上的范围时触发
/// </summary>
public class InductiveSkill : Skill
{
    [Info(Name = "感应角度", Explain = "0为上方，180为下方")]
    public float angle = 180;

    [Info(Name = "感应范围", Explain = "小于等于0表示不限距离")]
    public float range = 0;

    [Info(Name = "感应目标类型")]
    public string inductiveTargetType = "Player";

    //感应方向（局部）
    protected Vector2 inductiveDir;

    bool isActive = true;

    protected override void OnInit()
    {
        base.OnInit();
        inductiveDir = Tool.AngleToVector_New(angle);
    }

    /// <summary>
    /// 设置是否继续感应
    /// </summary>
    public void SetActive(bool be)
    {
        isActive = be;
    }

    /// <summary>
    /// 把局部方向换算成世界方向
    /// </summary>
    public Vector2 CDirection(Vector2 dir)
    {
        return transform.TransformDirection(dir);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        if (!isActive || uc == null || uc.c2d == null)
        {
            return;
        }
        Bounds b = uc.c2d.bounds;
        Vector2 dir = CDirection(inductiveDir).normalized;
        // A range of 0 or less does not mean unlimited here: the cast goes 1000 units.
        RaycastHit2D[] hits = Physics2D.BoxCastAll(b.center, b.size, 0, dir, range > 0 ? range : 1000f);
        for (int i = 0; i < hits.Length; i++)
        {
            Unit u = hits[i].collider ? Unit.Get(hits[i].collider.gameObject) : null;
            if (u == null || u == unit || u.IsDeath() || !TargetDetection(u, inductiveTargetType))
            {
                continue;
            }
            // Cleared before the callback, so an override can call SetActive(true) to keep
            // sensing.
            SetActive(false);
            OnInductive(new InductiveInfo());
            break;
        }
    }

    /// <summary>
    /// 感应到目标时
    /// </summary>
    protected virtual void OnInductive(InductiveInfo ii)
    {
    }
}
