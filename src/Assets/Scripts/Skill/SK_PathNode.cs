/*
 * Links this unit and a pointed-at target into a path chain. When the skill starts, each side gets
 * a PathNode component if it lacks one, and this node's Next and the target's Last are set to
 * point at each other.
 */
using UnityEngine;

[SkillInfo(Name = "路径节点")]
public class SK_PathNode : Skill, IPointing {
    [Info(Name = "目标")]
    public Unit target;

    public void OnPointing(Unit unit) {
        target = unit;
    }

    protected override void OnStart() {
        base.OnStart();

        if (target) {
            PathNode pn = gameObject.GetComponent<PathNode>();
            if (!pn) {
                pn = gameObject.AddComponent<PathNode>();
            }
            PathNode l_pn = target.gameObject.GetComponent<PathNode>();
            if (!l_pn) {
                l_pn = target.gameObject.AddComponent<PathNode>();
            }
            pn.Next = l_pn;
            l_pn.Last = pn;
        }

    }
}
