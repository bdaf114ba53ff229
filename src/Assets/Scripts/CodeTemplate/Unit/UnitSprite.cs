/*
 * Draws a unit's image on a child object. The size is stored in pixels and shown at 100 pixels per
 * world unit. In Simple draw mode it is shown by scaling the transform; in other modes, by setting
 * the renderer's size. Every size, sprite or draw-mode change goes through UpdateSize, which can
 * also resize the unit's collider. Colors are set either directly or relative to the color from
 * the unit data.
 */
using UnityEngine;

/// <summary>
/// 单位精灵（单位的图片：精灵、大小、颜色、透明度、显示类型）
/// 大小以像素为单位，100像素为1个世界单位
/// </summary>
public class UnitSprite : MonoBehaviour
{
    public SpriteRenderer sr;
    public Unit unit;
    //大小改变时是否自动更新碰撞器的大小（使用默认碰撞数据时）
    public bool autoUpdateColiderSize = true;
    public Vector2 initSpriteSize;
    public Vector2 spriteSize;

    Color initColor = Color.white;

    public static UnitSprite Create(Transform parent, Unit unit)
    {
        GameObject go = new GameObject("UnitSprite");
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        UnitSprite us = go.AddComponent<UnitSprite>();
        // sr must exist before SetUnitData, which writes to it.
        us.sr = go.AddComponent<SpriteRenderer>();
        us.unit = unit;
        us.SetUnitData(unit.UD);
        return us;
    }

    public void SetUnitData(UnitData ud)
    {
        initColor = ud.colorData.ToColor();
        sr.color = initColor;
        sr.sortingOrder = ud.sortingOrder;
        sr.sprite = ud.GetSprite();
        initSpriteSize = ud.GetSize();
        //放置的单位使用放置时的大小与显示类型
        if (unit && unit.pud != null)
        {
            // The draw mode is set before the size, so UpdateSize uses the placed unit's mode.
            sr.drawMode = unit.pud.sdm;
            SetSpriteSize(unit.pud.size.ToVector2());
        }
        else
        {
            SetSpriteSize(initSpriteSize);
        }
    }

    public void SetSprite(Sprite sp)
    {
        // Rescales because, in Simple mode, the scale depends on the new sprite's bounds. This
        // keeps the displayed size the same.
        sr.sprite = sp;
        UpdateSize();
    }

    public void SetSpriteDrawMode(SpriteDrawMode sdm)
    {
        sr.drawMode = sdm;
        UpdateSize();
    }

    public SpriteDrawMode GetSpriteDrawMode()
    {
        return sr.drawMode;
    }

    /// <summary>
    /// 设置大小（像素）
    /// </summary>
    public void SetSpriteSize(Vector2 size)
    {
        spriteSize = size;
        UpdateSize();
    }

    public Vector2 GetSpriteSize()
    {
        return spriteSize;
    }

    /// <summary>
    /// 设置世界大小（包含单位的缩放）
    /// </summary>
    public void SetSpriteWorldSize(Vector2 size)
    {
        Vector3 s = transform.parent ? transform.parent.localScale : Vector3.one;
        // Divides out the parent unit's scale and converts to pixels. A zero scale axis gives size
        // 0. Example: world width 3 under parent scale 2 gives 150 pixels.
        SetSpriteSize(new Vector2(s.x == 0 ? 0 : size.x / Mathf.Abs(s.x), s.y == 0 ? 0 : size.y / Mathf.Abs(s.y)) * 100f);
    }

    /// <summary>
    /// 世界大小（不含单位的缩放）
    /// </summary>
    public Vector2 GetWorldSize()
    {
        return spriteSize * 0.01f;
    }

    /// <summary>
    /// 平铺模式直接设置显示大小，普通模式缩放精灵
    /// </summary>
    void UpdateSize()
    {
        Vector2 size = GetWorldSize();
        if (sr.drawMode == SpriteDrawMode.Simple)
        {
            // Example: spriteSize 200×100 is 2×1 world units, so a sprite with 1×1 bounds gets
            // localScale (2, 1). Without a sprite, the scale is 1.
            Vector2 spSize = sr.sprite ? (Vector2)sr.sprite.bounds.size : Vector2.zero;
            transform.localScale = new Vector3(spSize.x > 0 ? size.x / spSize.x : 1, spSize.y > 0 ? size.y / spSize.y : 1, 1);
        }
        else
        {
            transform.localScale = Vector3.one;
            sr.size = size;
        }
        if (autoUpdateColiderSize && unit && unit.uc)
        {
            unit.uc.UpdateSize();
        }
    }

    public Color GetColor()
    {
        return sr.color;
    }

    public Color GetInitColor()
    {
        return initColor;
    }

    public void SetColor(Color c)
    {
        sr.color = c;
    }

    /// <summary>
    /// 按初始颜色的比例设置颜色
    /// </summary>
    public void SetColorScale(Color c)
    {
        // Multiplies each channel by the initial one. Example: initial alpha 0.8 and c.a 0.5 give
        // 0.4.
        sr.color = new Color(initColor.r * c.r, initColor.g * c.g, initColor.b * c.b, initColor.a * c.a);
    }

    public void SetColorToDefault()
    {
        sr.color = initColor;
    }

    public void SetAlpha(float a)
    {
        Color c = sr.color;
        c.a = a;
        sr.color = c;
    }

    public void SetAlphaToDefault()
    {
        SetAlpha(initColor.a);
    }
}
