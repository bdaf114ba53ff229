/// <summary>
/// Spawns units of the unitType data at this object's position on a repeat: createTime_ counts down
/// by deltaTime and resets to createTime per spawn. Positive maxCreateNumber caps the count; zero
/// or below is unlimited.
/// </summary>
public class SK_CreateUnit : Skill
{
    [Info(Name = "单位类型", SetType = typeof(UnitData))]
    public string unitType;

    [Info(Name = "创建时间")]
    public float createTime;

    float createTime_;

    [Info(Name = "最大创建数量")]
    public int maxCreateNumber;

    int createNumber;

    UnitData ud;

    [Info(Name = "初始创建")]
    public bool initCreate = true;

    protected override void OnInit()
    {
        // When initCreate is true, createTime_ stays 0, so the first unit spawns on the first
        // update.
        if (!initCreate)
        {
            createTime_ = createTime;
        }

        ud = GameData.GetInstance().uda.GetUnitData(unitType);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if ((maxCreateNumber > 0 && createNumber < maxCreateNumber) || maxCreateNumber <= 0)
        {
            createTime_ -= UnityEngine.Time.deltaTime;
            if (createTime_ <= 0)
            {
                Unit.Create(ud, transform.position);
                createTime_ = createTime;
                createNumber++;
            }
        }
    }
}
