/*
 * Moves the unit during physics steps toward the current PathNode at speed units per second. The
 * path starts at the pointed target, which gets a PathNode component if it has none. With
 * isCollisionRun set, the unit waits until a unit of collisionTargetType enters. At each node it
 * follows Next, or Last while going back. At an open end it turns around, and on coming back to
 * the first node of a closed loop it keeps circling, unless loopEndStop halts it.
 */
using UnityEngine;

/// <summary>
/// 路径移动：沿着指向的路径节点移动，到达终点后返回（或停止）
/// </summary>
[SkillInfo(Name = "路径移动")]
public class SK_PathMove : Skill, IPointing
{
    [Info(Name = "第一个节点")]
    public Unit target;

    [Info(Name = "移动速度")]
    public float speed = 2;

    [Info(Name = "碰撞后运行")]
    public bool isCollisionRun;

    [Info(Name = "碰撞目标类型")]
    public string collisionTargetType = "Player";

    [Info(Name = "循环结束后停止")]
    public bool loopEndStop;

    /// <summary>
    /// Kept so that reaching it again through Next or Last can be recognised as a closed loop.
    /// </summary>
    PathNode first;
    PathNode current;
    bool isRun;
    /// <summary>
    /// When true, the unit follows Last links instead of Next.
    /// </summary>
    bool isBack;

    public void OnPointing(Unit target)
    {
        this.target = target;
    }

    protected override void OnStart_()
    {
        base.OnStart_();
        if (target)
        {
            first = target.GetComponent<PathNode>();
            if (!first)
            {
                first = target.gameObject.AddComponent<PathNode>();
            }
            current = first;
            isRun = !isCollisionRun;
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (isCollisionRun && current != null && TargetDetection(targetUnit, collisionTargetType))
        {
            isRun = true;
        }
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        if (!isRun || current == null)
        {
            return;
        }
        Vector2 pos = Vector2.MoveTowards(unit.GetPos(), current.GetPos(), speed * Time.fixedDeltaTime);
        unit.SetPos(pos);
        // Exact comparison works because MoveTowards returns the target itself once it is within
        // one step.
        if (pos != current.GetPos())
        {
            return;
        }
        //到达节点，选择下一个节点
        PathNode next = isBack ? current.Last : current.Next;
        // Example: open path A→B→C: at C, Next is null, so isBack flips and the unit heads back to
        // B. Closed loop A→B→C→A: at C, next is A (first), so it goes on to A without turning.
        if (next == null || next == first)
        {
            if (loopEndStop)
            {
                isRun = false;
                return;
            }
            if (next == null)
            {
                isBack = !isBack;
                next = isBack ? current.Last : current.Next;
            }
        }
        // A lone node with no links leaves next null, so current stays the same and the unit rests
        // on that node.
        if (next != null)
        {
            current = next;
        }
    }
}
