/// <summary>
/// 指向：放置时指向另一个单位的技能（传送门、路径节点、按钮等）
/// </summary>
public interface IPointing
{
    void OnPointing(Unit target);
}
