/*
 * Fires a timed laser from the unit's left edge. Each fixed step counts up a cooldown, and when it
 * expires a "Laser_" unit is spawned, parented to this unit and set to delete after the duration.
 * SetLaser then runs every fixed step: it raycasts to find the beam's length, grows a charge value
 * from 0 to 1, and drives the beam's alpha, thickness and collision from that charge.
 */
using UnityEngine;

[SkillInfo(Name = "激光器", AffectTargetType = "Obstacle", TargetType = SkillData.TargetType.NonPlayerUnit)]
public class SK_Laser : Skill
{
    UnitData laserUD;
    [Info(Name = "冷却时间")]
    public float cd = 4;
    /// <summary>
    /// Counts fixed time since the last shot; a cd of 0 or less never fires.
    /// </summary>
    float cd_;
    [Info(Name = "激光蓄力时间")]
    public float laserDamageTime = 1.5f;
    [Info(Name = "激光持续时间")]
    public float duration = 2.5f;
    Unit laser;
    Vector2 initLaserSize;
    /// <summary>
    /// The charge fraction from 0 to 1; collision turns on when it reaches 1.
    /// </summary>
    float laserDamageTime_;

    protected override void OnInit()
    {
        base.OnInit();

        this.laserUD = GameData.GetInstance().uda.GetUnitData("Laser_");
    }

    void SetLaser()
    {
        if (this.laser == null) return;

        var initPos = this.unit.GetPos_Pivot(new Vector2(-1, 0), true, 0);
        var hits = Physics2D.RaycastAll(initPos, -this.transform.right);
        var hit = new RaycastHit2D();
        for (int i = 0; i < hits.Length; i++)
        {
            if (this.uc)
            {
                // Skips hits on the uc object and on this unit's own children, and on units that
                // fail target detection. The first remaining hit, in the order RaycastAll returns
                // them, sets the beam length.
                if (hits[i].transform == this.uc.transform || hits[i].transform.IsChildOf(this.transform)) continue;
            }

            var unit = hits[i].transform.GetComponentInParent<Unit>();
            if (unit)
            {
                if (!this.TargetDetection(unit)) continue;
            }

            hit = hits[i];

            break;
        }

        if (this.laserDamageTime_ < 1 && this.laserDamageTime > 0)
        {
            // Example: a 1.5 s charge at a 0.02 s fixed step reaches 1 after about 75 steps.
            this.laserDamageTime_ += Time.fixedDeltaTime / this.laserDamageTime;
        }

        var alphaT = this.laserDamageTime_;
        // While charging, the value used is fixed at 0.25: alpha becomes 0.625 and the beam height
        // a quarter of its initial size. At full charge, alpha is 1 and the beam has full height.
        if (alphaT < 1) alphaT = 0.25f;

        this.laser.SetAlpha(Mathf.Lerp(0.5f, 1f, alphaT), false);

        // With nothing hit, the beam is drawn 100 units long.
        if (!hit) hit.distance = 100;
        this.laser.SetSize_Pivot(new Vector2(hit.distance, Mathf.Lerp(0f, this.initLaserSize.y, alphaT)), new Vector2(1, 0));

        if (this.laserDamageTime_ >= 1)
        {
            this.laser.SetCollisionEnabled(true);
        }
        else
        {
            this.laser.SetCollisionEnabled(false);
        }
    }
    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if (this.cd > 0)
        {
            this.cd_ += Time.fixedDeltaTime;
            if (this.cd_ >= this.cd)
            {
                this.Shoot();

                this.cd_ = 0;
            }
        }

        this.SetLaser();
    }

    void Shoot()
    {
        var initPos = this.unit.GetPos_Pivot(new Vector2(-1, 0), true, 0);

        if (this.laserUD != null)
        {
            this.laser = Unit.Create(laserUD);
            this.laser.SetPos_Pivot(initPos, new Vector2(1, 0), 0);
            this.laser.SetRotate_Pivot(this.unit.GetRotate(), new Vector2(1, 0));
            this.laser.SetParent(this.unit);

            this.laser.Delete_I(this.duration);

            this.laserDamageTime_ = 0;

            // The beam's full size is captured right after creation, before SetLaser shrinks it
            // for the charging phase.
            this.initLaserSize = this.laser.GetSize(true);
            this.SetLaser();
        }
    }
}
