/*
 * Hidden block that becomes visible when a target unit touches it. Init sets the sprite fully
 * transparent. An entering target makes it opaque, with a sound only if it was not already opaque.
 * Once no units are in contact, it fades back out over fadeTime seconds; with the default -1, it
 * stays visible.
 */
using static Data;
using UnityEngine;

[SkillInfo(Name = "碰撞显示", AffectTargetType = "Player")]
public class SK_CollisionShow : Skill {
    private float fadeTime_;
    private SpriteRenderer sr;
    [Info(Name = "重新隐藏所需时间")]
    public float fadeTime = -1;
    protected override void OnInit()
    {
        sr = unit.us.sr;
        if (sr) {
            Color c = sr.color;
            c.a = 0;
            sr.color = c;
        }
    }
    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (TargetDetection(targetUnit) && sr) {
            Color c = sr.color;
            if (c.a != 1) {
                MusicManager.CreateSound(MusicManager.Get("IW_Appear"));
            }
            c.a = 1;
            sr.color = c;
            fadeTime_ = 0;
            IsReLoadSkill = true;
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        if (uc != null && uc.GetCollisionUnitCount() <= 0) {
            fadeTime_ = 1;
        }
    }

    public override void OnUpdate()
    {
        if (fadeTime_ > 0 && fadeTime > 0) {
            // fadeTime_ falls from 1 to 0, so with fadeTime 2 the alpha drops by half each second;
            // Lerp clamps it at 0.
            fadeTime_ -= Time.deltaTime / fadeTime;
            if (sr) {
                Color c = sr.color;
                c.a = Mathf.Lerp(0, 1, fadeTime_);
                sr.color = c;
            }
        }
    }
}
