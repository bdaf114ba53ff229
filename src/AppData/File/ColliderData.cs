/// <summary>
/// 碰撞数据
/// </summary>
public class ColliderData
{
    /// <summary>
    /// 碰撞模式
    /// </summary>
    public enum CollisionMode
    {
        [Info(Name = "实体")]
        Entity,
        [Info(Name = "触发器")]
        Trigger,
        [Info(Name = "无碰撞")]
        None,
    }

    [Info(Name = "碰撞器类型", Explain = "Box、Circle、Polygon、Capsule")]
    public string colliderType = Data.C_BOX;

    [Info(Name = "碰撞模式")]
    public CollisionMode collisionMode = CollisionMode.Entity;

    /// <summary>
    /// A negative width, such as the default -1, takes the width from the sprite; IsDefault
    /// requires both sizes to be negative.
    /// </summary>
    [Info(Name = "宽", Explain = "小于0时使用图片大小")]
    public float sizeX = -1;

    [Info(Name = "高", Explain = "小于0时使用图片大小")]
    public float sizeY = -1;

    [Info(Name = "宽偏移")]
    public float sizeOffsetX;

    [Info(Name = "高偏移")]
    public float sizeOffsetY;

    [Info(Name = "Y偏移")]
    public float offsetY;

    [Info(Name = "半径", Explain = "圆形碰撞器的半径，方形碰撞器的圆角")]
    public float radius;

    [Info(Name = "多边形顶点")]
    public VectorData[] p;

    /// <summary>
    /// 是否为默认碰撞（大小跟随图片）
    /// </summary>
    public bool IsDefault()
    {
        // colliderType, collisionMode and the two size offsets are not checked, so a collider that
        // changes only those still counts as default.
        return sizeX < 0 && sizeY < 0 && offsetY == 0 && radius == 0 && p == null;
    }
}
