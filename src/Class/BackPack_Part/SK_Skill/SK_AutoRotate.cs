/*
 * Rotates the unit every fixed step. It turns either continuously at rotateSpeed per second or,
 * when rotateTime is positive, in jumps of rotateSpeed each time that interval has passed.
 * Optionally, children are counter-rotated so they keep their orientation.
 */
using static Data;
using UnityEngine;

[Info(Name = "自动旋转")]
public class SK_AutoRotate : Skill
{
    [Info(Name = "旋转速度")]
    public float rotateSpeed = 120;
    [Info(Name = "子节点旋转")]
    public bool nodeRotation = true;
    [Info(Name = "指定时间旋转")]
    public float rotateTime = 0.0f;
    private float rotateTime_ = 0.0f;
    private Unit[] units;
    public override void OnFixedUpdate()
    {
        if (rotateTime > 0) {
            rotateTime_ += Time.fixedDeltaTime;
            if (rotateTime_ > rotateTime) {
                // The accumulator restarts at zero, dropping any time beyond rotateTime.
                rotateTime_ = 0;
                Rotate(rotateSpeed);
            }
        }
        else {
            Rotate(rotateSpeed * Time.fixedDeltaTime);
        }
    }

    private void Rotate(float rotateSpeed)
    {
        unit.SetRotateOffset(rotateSpeed);
        if (!nodeRotation) {
            // Children are fetched again on each call; the result includes the unit itself, which
            // is skipped so its own rotation is not undone.
            units = GetComponentsInChildren<Unit>();
            for (int i = 0; i < units.Length; i++) {
                if (units[i] == unit) {
                    continue;
                }
                units[i].SetRotateOffset(-rotateSpeed);
            }
        }
    }
}
