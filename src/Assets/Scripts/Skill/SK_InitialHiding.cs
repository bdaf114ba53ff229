/*
 * Deactivates the unit's GameObject at init, so it starts hidden.
 */
using UnityEngine;

[SkillInfo(Name = "初始隐藏")]
public class SK_InitialHiding : Skill
{
    protected override void OnInit()
    {
        unit.gameObject.SetActive(false);
    }
}
