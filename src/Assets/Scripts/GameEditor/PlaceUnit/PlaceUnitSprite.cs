/*
 * Sprite child of a placed unit that draws the unit and detects overlap with other placed units.
 * Its size is stored in pixels and turned into world units through a 0.01 factor, swapping width
 * and height when rotated by 90 or 270 degrees. Overlap is found with a zero-distance box cast
 * and, when detection is switched on, checked every frame to tint the sprite red. GetOffsetPos
 * supplies a half-cell shift so units with an even cell count line up with the grid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 放置单位的图片：显示单位，检测与已放置单位的碰撞
/// </summary>
public class PlaceUnitSprite : MonoBehaviour
{
    public SpriteRenderer sr;

    /// <summary>
    /// 放置时检测碰撞（不能与其他单位重叠）
    /// </summary>
    public bool useCollision = true;

    /// <summary>
    /// 与其他使用碰撞的单位重叠
    /// </summary>
    public bool isCollision;

    /// <summary>
    /// 重叠的已放置单位
    /// </summary>
    public List<PlaceUnit> collisionPlaceUnitList = new List<PlaceUnit>();

    /// <summary>
    /// 图片大小（像素）
    /// </summary>
    public Vector2 spriteSize;

    //每帧检测碰撞
    private bool collisionDetection;

    private UnitData ud;

    void Update()
    {
        // Runs only after both Set has supplied unit data and SetCollisionDetection(true) was
        // called.
        if (!collisionDetection || ud == null)
            return;
        CheckCollision(true);
        // The colour is reset each frame, so the red tint goes away as soon as the overlap ends.
        Color c = ud.colorData.ToColor();
        if (isCollision)
        {
            c = Color.red;
            c.a = 0.5f;
        }
        sr.color = c;
    }

    /// <summary>
    /// 设置单位和大小（世界单位）
    /// </summary>
    public void Set(UnitData ud, Vector2 size)
    {
        this.ud = ud;
        ud.SetSpriteRenderer(sr);
        useCollision = ud.usePlaceCollision;
        // Stored in pixels, e.g. a world size of 1.5×1 is stored as 150×100.
        spriteSize = size * 100;
        sr.size = size;
        GetComponent<BoxCollider2D>().size = size;
    }

    /// <summary>
    /// 开启每帧碰撞检测
    /// </summary>
    public void SetCollisionDetection(bool be)
    {
        collisionDetection = be;
    }

    /// <summary>
    /// 查找重叠的已放置单位
    /// </summary>
    public void CheckAllCollisionPlaceUnit()
    {
        collisionPlaceUnitList.Clear();
        // A zero direction makes the cast test only overlap at the current position; shrinking the
        // box by 0.05 keeps units that merely share an edge from counting.
        RaycastHit2D[] hits = Physics2D.BoxCastAll(transform.position, GetWorldSize() - new Vector2(0.05f, 0.05f), 0, Vector2.zero);
        for (int i = 0; i < hits.Length; i++)
        {
            PlaceUnit pu = hits[i].collider.GetComponentInParent<PlaceUnit>();
            // GetComponentInParent maps a hit collider to its unit; the unit's own sprite and
            // repeated hits on one unit are skipped.
            if (pu != null && pu.pus != this && !collisionPlaceUnitList.Contains(pu))
            {
                collisionPlaceUnitList.Add(pu);
            }
        }
    }

    /// <summary>
    /// 检测碰撞
    /// </summary>
    /// <param name="onlyUseCollision">只算使用碰撞的单位</param>
    public bool CheckCollision(bool onlyUseCollision)
    {
        CheckAllCollisionPlaceUnit();
        isCollision = false;
        for (int i = 0; i < collisionPlaceUnitList.Count; i++)
        {
            // With onlyUseCollision false, any overlap counts; otherwise both this sprite and the
            // other unit's sprite must have useCollision set.
            if (!onlyUseCollision || (useCollision && collisionPlaceUnitList[i].pus.useCollision))
            {
                isCollision = true;
                break;
            }
        }
        return isCollision;
    }

    /// <summary>
    /// 屏幕坐标对齐到网格后的世界坐标
    /// </summary>
    public Vector2 GetNormalizePos(Vector2 screenPos)
    {
        return Tool.ScreenPosToGridWorldPos(screenPos) + GetOffsetPos(true);
    }

    /// <summary>
    /// 对齐网格的偏移（格子数为偶数时偏移半格）
    /// </summary>
    /// <param name="useRotate">使用旋转后的大小</param>
    public Vector2 GetOffsetPos(bool useRotate)
    {
        Vector2 size = useRotate ? GetWorldSize() : GetSpriteWorldSize();
        Vector2 grid = GridData.GridSize;
        Vector2 offset = Vector2.zero;
        // An even cell count needs a half-cell offset to sit on the grid, e.g. grid 1, width 2
        // rounds to 2 cells, so x is offset by 0.5, while width 3 gets no offset.
        if (Mathf.RoundToInt(size.x / grid.x) % 2 == 0)
            offset.x = grid.x * 0.5f;
        if (Mathf.RoundToInt(size.y / grid.y) % 2 == 0)
            offset.y = grid.y * 0.5f;
        return offset;
    }

    /// <summary>
    /// 图片大小（世界单位）
    /// </summary>
    public Vector2 GetSpriteWorldSize()
    {
        return spriteSize * 0.01f;
    }

    /// <summary>
    /// 旋转后的大小（世界单位）
    /// </summary>
    public Vector2 GetWorldSize()
    {
        Vector2 size = GetSpriteWorldSize();
        // The angle is rounded, so 89.7 counts as 90; only 90 and 270 swap width and height, and
        // other angles keep the original size.
        int z = Mathf.RoundToInt(transform.eulerAngles.z);
        if (z == 90 || z == 270)
        {
            size = new Vector2(size.y, size.x);
        }
        return size;
    }

    public void SetPos(Vector3 pos)
    {
        transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
    }

    public void SetRotate(Vector3 rotate)
    {
        transform.localEulerAngles = rotate;
    }

    public void SetSpriteDrawMode(SpriteDrawMode sdm)
    {
        sr.drawMode = sdm;
        // After changing draw mode the renderer size is reapplied from the stored pixel size.
        sr.size = GetSpriteWorldSize();
    }
}
