/// <summary>
/// 伤害数据
/// </summary>
public class DamageData
{
    /// <summary>
    /// 伤害值
    /// </summary>
    public float damageValue;

    public DamageData(float damageValue)
    {
        this.damageValue = damageValue;
    }

    /// <summary>
    /// 实际造成的伤害（不会小于0）
    /// </summary>
    public float GetDamageValue()
    {
        return damageValue < 0 ? 0 : damageValue;
    }
}
