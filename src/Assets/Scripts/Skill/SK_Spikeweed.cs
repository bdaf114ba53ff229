/*
 * Runs a spike trap. At start it creates the spike unit from spikeweedType, parented to this unit
 * and rotated by angle. OnFixedUpdate then cycles it through four phases: hidden while waiting for
 * interval, rising over showTime, staying for stayTime, and sinking over hideTime. isShow, isStay
 * and isBackspace hold the phase, and moveTime holds the 0 to 1 progress of the current move. The
 * delay is spent once, before the first cycle.
 */
using UnityEngine;

[SkillInfo(Name = "地刺陷阱")]
public class SK_Spikeweed : Skill {
    [Info(Name = "地刺类型", SetType = typeof(UnitData))]
    public string spikeweedType = "Spikes";

    [Info(Name = "初始出现")]
    public bool initShow = false;

    [Info(Name = "延时")]
    public float delay = 0;

    [Info(Name = "出现角度")]
    public float angle;

    [Info(Name = "出现间隔")]
    public float interval = 2;
    /// <summary>
    /// Time counted while hidden; initShow starts it full, so the first rise comes right after the
    /// delay.
    /// </summary>
    private float interval_;

    [Info(Name = "出现时间")]
    public float showTime = 0.25f;

    [Info(Name = "停留时间")]
    public float stayTime = 1;

    [Info(Name = "隐藏时间")]
    public float hideTime = 0.25f;

    private Unit spikeweed;
    private bool isShow;
    private float stayTime_;
    private bool isStay;
    private float moveTime;
    /// <summary>
    /// Distance between the hidden and raised positions, set in OnStart_.
    /// </summary>
    private float moveDis;
    private bool isBackspace;

    private UnitData SpikeweedType {
        get {
            return GameData.GetInstance().uda.GetUnitData(spikeweedType);
        }
    }

    protected override void OnInit() {
        base.OnInit();

        if (initShow) {
            interval_ = interval;
        }
    }

    public override void OnFixedUpdate() {
        base.OnFixedUpdate();

        // Without a spike unit, as when spikeweedType is not found, the cycle does not run.
        if (spikeweed == null) {
            return;
        }

        if (isShow) {
            if (!isStay) {
                if (!isBackspace) {
                    if (showTime > 0) {
                        // Example: showTime 0.25 and a 0.02 step add 0.08 per step, so the rise
                        // takes about 13 steps; a time of zero finishes in one step.
                        moveTime += Time.fixedDeltaTime / showTime;
                    }
                    else {
                        moveTime = 1;
                    }
                    spikeweed.SetPos(new Vector2(0, Mathf.Lerp(0, moveDis, moveTime)), 1);

                    if (moveTime >= 1) {
                        SpikeweedMoveEnd_Show();
                        moveTime = 0;
                    }
                }
                else {
                    if (hideTime > 0) {
                        moveTime += Time.fixedDeltaTime / hideTime;
                    }
                    else {
                        moveTime = 1;
                    }
                    spikeweed.SetPos(new Vector2(0, Mathf.Lerp(moveDis, 0, moveTime)), 1);

                    if (moveTime >= 1) {
                        SpikeweedMoveEnd_Hide();
                        moveTime = 0;
                    }

                }
            }
        }

        // Checked after the movement above, so a hide that finishes in this step starts counting
        // the interval in the same step.
        if (!isShow) {
            if (delay > 0) {
                // delay is used up in place and never restored, so it applies only before the
                // first rise.
                delay -= Time.fixedDeltaTime;
                return;
            }

            // With the defaults one cycle lasts about 2 + 0.25 + 1 + 0.25 = 3.5 seconds.
            interval_ += Time.fixedDeltaTime;
            if (interval_ >= interval) {
                interval_ = 0;
                isShow = true;
                isBackspace = false;
                spikeweed.SetActive(true);
            }
        }
        else {
            if (isStay) {
                stayTime_ += Time.fixedDeltaTime;
                if (stayTime_ >= stayTime) {
                    stayTime_ = 0;
                    isStay = false;
                    isBackspace = true;
                }
            }
        }
    }

    protected override void OnStart_() {
        base.OnStart_();

        if (SpikeweedType != null) {
            spikeweed = Unit.Create(SpikeweedType, unit.GetPos(), null);
            // Half this unit's height plus half the spike's height: a spike of height 1 on a block
            // of height 1 rises by 1.
            moveDis = unit.GetSize(false).y * 0.5f + spikeweed.GetSize(false).y * 0.5f;
            spikeweed.SetDepth(unit.GetDepth() + 0.01f);
            spikeweed.SetRotate(angle + unit.GetRotate_Direction());
            spikeweed.SetParent(unit);
        }
    }

    private void SpikeweedMoveEnd_Show() {
        isStay = true;
    }

    private void SpikeweedMoveEnd_Hide() {
        isShow = false;
        spikeweed.SetActive(false);
    }
}
