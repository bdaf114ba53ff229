/*
 * Block that fades away after being touched and can come back. A qualifying contact starts a fade
 * driven by fadeTime_. A completed hide disables the collider and starts the reset countdown, and
 * Show re-enables the collider and fades the sprite back in. isHide picks the fade direction, four
 * flags filter which contact sides start the hide, and an optional animation plays while the block
 * fades.
 */
using static Data;
using UnityEngine;
[SkillInfo(Name = "碰撞隐藏", AffectTargetType = "Player", TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_CollisionHide : Skill {
    /// <summary>
    /// Fade progress from 1 down to 0; with fadeTime 0.75, it decreases by deltaTime / 0.75 each
    /// frame, so a full fade takes 0.75 s.
    /// </summary>
    private float fadeTime_;
    private float resetTime_;
    private AnimationData ad;
    private Sprite defSp;
    private SpriteRenderer sr;
    /// <summary>
    /// True means the running fade hides the block; Show sets it false for the fade-in, and the end
    /// of that fade sets it back to true.
    /// </summary>
    private bool isHide = true;
    [Info(Name = "使用动画", SetType = typeof(AnimationData))]
    public string adID = "Brick_Danger";
    [Info(Name = "渐变所需时间")]
    public float fadeTime = 0.75f;
    [Info(Name = "可否恢复")]
    public bool canReset = true;
    [Info(Name = "恢复所需时间")]
    public float resetTime = 2.0f;
    [Info(Name = "碰撞上方运行")]
    public bool collisionUpRun = true;
    [Info(Name = "碰撞下方运行")]
    public bool collisionDownRun = true;
    [Info(Name = "碰撞左方运行")]
    public bool collisionLeftRun = true;
    [Info(Name = "碰撞右方运行")]
    public bool collisionRightRun = true;

    protected override void OnInit()
    {
        sr = unit.us.sr;
        ad = GameData.GetInstance().ada.GetAnimationData(adID);
        if (ad != null) {
            ad = (AnimationData)Tool.CopyOjbect(ad);
        }
        defSp = sr.sprite;
    }
    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        base.OnEnter_CollisionInfo(ci);
        if (sr && TargetDetection(ci.unit)) {
            if (ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Left && !collisionLeftRun) {
                return;
            }
            if (ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Right && !collisionRightRun) {
                return;
            }
            if (ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Up && !collisionUpRun) {
                return;
            }
            if (ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Down && !collisionDownRun) {
                return;
            }
            if (ad != null && unit.GetUnitAnimation() == null) {
                // The Idle clip's play time is matched to fadeTime.
                AnimationInfoData aid = ad.GetAnimationInfoData("Idle");
                if (aid != null) {
                    aid.playTime = fadeTime;
                }
                unit.SetUnitAnimation(ad);
            }
            if (fadeTime_ <= 0) {
                fadeTime_ = 1;
                if (fadeTime_ <= 0) {
                    Hide();
                }
            }
            else {
                // A contact during the fade-in turns it into a hide from the same progress: at
                // fadeTime_ 0.4, the alpha jumps from 0.6 to 0.4 and then falls to 0.
                isHide = true;
            }
        }
    }
    public override void OnUpdate()
    {
        if (resetTime_ > 0 && canReset) {
            resetTime_ -= Time.deltaTime;
            if (resetTime_ <= 0) {
                Show();
            }
        }
        if (fadeTime_ > 0) {
            fadeTime_ -= Time.deltaTime / fadeTime;
            if (isHide) {
                // Because fadeTime_ falls, Lerp(0, 1, t) takes the alpha from 1 to 0, while the
                // else branch takes it from 0 to 1.
                SetSpriteAlpha(Mathf.Lerp(0, 1, fadeTime_));
            }
            else {
                SetSpriteAlpha(Mathf.Lerp(1, 0, fadeTime_));
            }
            if (fadeTime_ <= 0) {
                if (isHide) {
                    Hide();
                }
                else {
                    isHide = true;
                }
            }
        }
    }
    private void SetSpriteAlpha(float value)
    {
        if (sr) {
            Color c = sr.color;
            c.a = value;
            sr.color = c;
        }
    }
    private void Hide()
    {
        fadeTime_ = 0;
        resetTime_ = resetTime;
        c2d.enabled = (false);
        SetSpriteAlpha(0);
        if (ad != null) {
            unit.SetUnitAnimation(null);
            unit.SetSprite(defSp);
        }
    }
    private void Show()
    {
        resetTime_ = 0;
        c2d.enabled = (true);
        // Alpha 1 is overridden on the next update by the fade-in, which starts near 0.
        SetSpriteAlpha(1);
        fadeTime_ = 1;
        isHide = false;
    }
}
