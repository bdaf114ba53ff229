/// <summary>
/// Each physics step moves the unit along angle at moveSpeed per second; OnInit makes its rigidbody
/// kinematic. Entering a matching target adds 180 degrees, and canTurn blocks another reversal
/// until the next physics step has moved it.
/// </summary>
public class SK_CyclicMove : Skill
{
    [Info(Name = "移动角度")]
    public float angle = 90;

    [Info(Name = "移动速度")]
    public float moveSpeed = 1.5f;

    bool canTurn;

    protected override void OnInit()
    {
        base.OnInit();
        if (r2d)
        {
            r2d.bodyType = UnityEngine.RigidbodyType2D.Kinematic;
            r2d.useFullKinematicContacts = true;
        }
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        transform.position += (UnityEngine.Vector3)Tool.AngleToVector(angle) * moveSpeed * UnityEngine.Time.fixedDeltaTime;

        if (!canTurn)
        {
            canTurn = true;
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (TargetDetection(targetUnit) && canTurn)
        {
            angle += 180;
            canTurn = false;
        }
    }
}
