/// <summary>
/// 目标类型管理：单位的目标类型是用逗号分开的类型名，如"Obstacle,CU"
/// </summary>
public class TargetTypeManager
{
    /// <summary>
    /// 检测单位的目标类型中是否有需要的类型之一
    /// </summary>
    /// <param name="unitTargetType">单位的目标类型</param>
    /// <param name="targetType">需要的目标类型，可以用逗号分开多个</param>
    public static bool Detection(string unitTargetType, string targetType)
    {
        // Null on either side means no match.
        if (unitTargetType == null || targetType == null)
        {
            return false;
        }
        // Both lists are split on commas without trimming, so entries must match exactly. Example:
        // unit "Obstacle,CU" with wanted "Player,CU" matches on the second wanted entry and
        // returns true.
        string[] unitTypes = unitTargetType.Split(',');
        string[] types = targetType.Split(',');
        for (int i = 0; i < types.Length; i++)
        {
            if (System.Array.IndexOf(unitTypes, types[i]) >= 0)
            {
                return true;
            }
        }
        return false;
    }
}
