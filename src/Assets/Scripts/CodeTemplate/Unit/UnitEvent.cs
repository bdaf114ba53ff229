/// <summary>
/// 单位事件（触发器与技能监听），带X的请勿在触发器中使用
/// </summary>
public enum UnitEvent
{
    /// <summary>
    /// Members are numbered by position, starting with Init at 0. Inserting or reordering one
    /// changes the number of every member after it. Each Info Name is the label shown for its
    /// event.
    /// </summary>
    [Info(Name = "初始化(X)")]
    Init,
    [Info(Name = "受到伤害")]
    Damage,
    [Info(Name = "受到伤害后")]
    DamageEnd,
    [Info(Name = "死亡(X)")]
    Death,
    [Info(Name = "复活")]
    Revive,
    [Info(Name = "删除")]
    Delete,
    [Info(Name = "死亡或删除(X)")]
    DeathOrDelete,
    [Info(Name = "开始移动")]
    MoveStart,
    [Info(Name = "移动结束")]
    MoveEnd,
    [Info(Name = "开始缩放")]
    ScaleStart,
    [Info(Name = "缩放结束")]
    ScaleEnd,
    [Info(Name = "添加状态")]
    AddState,
    [Info(Name = "移除状态")]
    RemoveState,
    [Info(Name = "按下控制键(X)")]
    ControlKeyInputStart,
    [Info(Name = "按住控制键(X)")]
    ControlKeyInput,
    [Info(Name = "松开控制键(X)")]
    ControlKeyInputEnd,
    [Info(Name = "开始使用技能")]
    UseSkillStart,
    [Info(Name = "使用技能")]
    UseSkill,
    [Info(Name = "结束使用技能")]
    UseSkillEnd,
    [Info(Name = "交互")]
    Interaction,
    [Info(Name = "添加物品")]
    AddItem,
    [Info(Name = "累加物品")]
    AccItem,
    /// <summary>
    /// AddOrAccItem is its own member beside AddItem and AccItem, not a combination of their
    /// values.
    /// </summary>
    [Info(Name = "添加或累加物品")]
    AddOrAccItem,
    [Info(Name = "选择物品")]
    SelectItem,
    [Info(Name = "使用物品")]
    UseItem,
}
