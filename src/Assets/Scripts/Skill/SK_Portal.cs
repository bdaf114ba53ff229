/*
 * Moves units that touch the portal from the up direction. With a target unit set, the entering
 * unit is deactivated and queued, and OnFixedUpdate slides it to an exit point in front of the
 * target and pushes it out. With targetPos set, the unit is placed there at once. A sound plays on
 * every such contact.
 */
using System.Collections.Generic;
using UnityEngine;

[SkillInfo(Name = "传送门")]
public class SK_Portal : Skill, IPointing {
    [Info(Name = "目标坐标")]
    public Vector2 targetPos;

    [Info(Name = "目标单位")]
    public Unit targetUnit;

    [Info(Name = "传送速度")]
    public float speed = 10f;

    /// <summary>
    /// Units in transit; each entry is removed once its unit reaches its target.
    /// </summary>
    private List<Transinformation> transinformationList = new List<Transinformation>();
    public class Transinformation{
        public Unit unit;
        public Vector2 initPos;
        public Vector2 targetPos;
        public Vector2 dir;
        public float speed;
    }

    public void OnPointing(Unit target) {
        targetUnit = target;
    }

    public override void OnFixedUpdate() {
        base.OnFixedUpdate();

        // Each step moves speed * fixedDeltaTime toward the target; with speed 10 and a 0.02 step
        // that is 0.2 units.
        for (int i = 0; i < transinformationList.Count; i++) {
            transinformationList[i].unit.SetPos(Vector2.MoveTowards(transinformationList[i].unit.Pos2D,
            transinformationList[i].targetPos, transinformationList[i].speed * Time.fixedDeltaTime), 0);

            // MoveTowards returns the target exactly once it is within reach, so this equality
            // test ends the trip.
            if(transinformationList[i].unit.Pos2D == transinformationList[i].targetPos)
            {
                if (transinformationList[i].unit.pu)
                {
                    transinformationList[i].unit.SetActive(true);
                    transinformationList[i].unit.pu.ClearForce();
                    transinformationList[i].unit.pu.AddForce(transinformationList[i].dir * 200f, ForceMode2D.Force);
                }
                transinformationList.RemoveAt(i);
                // Steps back so the element shifted into slot i is not skipped.
                i--;
            }
        }
    }

    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci) {
        base.OnEnter_CollisionInfo(ci);

        if(ci.tcdv == Vector2.up)
        {
            if (targetUnit != null)
            {
                Vector2 dir = targetUnit.transform.TransformDirection(Vector2.up);
                // Exit point: the target's pivot on its local up side, 0.1 further out, plus half
                // the entering unit's size along that direction, so the unit appears clear of the
                // target.
                Vector2 pos = targetUnit.GetPos_Pivot(dir) + dir * 0.1f + ci.unit.GetSize_Scale(dir * 0.5f);

                ci.unit.SetActive(false);

                Transinformation t = new Transinformation();
                t.unit = ci.unit;
                t.initPos = t.unit.Pos2D;
                t.targetPos = pos;
                t.dir = dir;
                t.speed = speed;
                transinformationList.Add(t);
            }
            // A zero vector counts as no target position.
            if (targetPos != new Vector2())
            {
                ci.unit.SetPos(targetPos, 0);
            }

            MusicManager.CreateSound(MusicManager.Get("TP"), false);
        }
    }
}
