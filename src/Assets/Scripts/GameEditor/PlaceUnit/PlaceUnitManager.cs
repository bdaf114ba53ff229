/*
 * Static factory and lookup for placed units in the editor. Creation builds a GameObject with a
 * PlaceUnit, attaches it to a level, attaches a sprite (new from a prefab or taken from an
 * existing one), sets its layer, and raises E_OnCreatePlaceUnit so listeners can record it.
 * Deletion raises E_OnDeletePlaceUnit before destroying the object, and searches go level by level
 * through LevelManager.GetAllLevel, returning the first match.
 */
using UnityEngine;

/// <summary>
/// 放置单位管理器：在编辑器中创建、删除、查找放置的单位
/// </summary>
public class PlaceUnitManager
{
    public delegate void D_PlaceUnit(PlaceUnit pu);

    /// <summary>
    /// 创建了放置单位
    /// </summary>
    public static event D_PlaceUnit E_OnCreatePlaceUnit;

    /// <summary>
    /// 删除了放置单位
    /// </summary>
    public static event D_PlaceUnit E_OnDeletePlaceUnit;

    /// <summary>
    /// 在编辑器中手动放置了单位
    /// </summary>
    public static event D_PlaceUnit E_OnUseEditorCreate;

    /// <summary>
    /// 创建新的放置单位
    /// </summary>
    /// <param name="type">单位类型</param>
    /// <param name="pos">世界坐标</param>
    /// <param name="level">关卡</param>
    /// <param name="pus">使用的图片（为空时新建）</param>
    /// <param name="copySprite">复制图片（否则直接使用这个图片）</param>
    /// <param name="sendEvent">运行创建事件（关卡记录这个单位）</param>
    public static PlaceUnit CreatePlaceUnit(string type, Vector3 pos, Level level, PlaceUnitSprite pus = null, bool copySprite = true, bool sendEvent = true)
    {
        // The type passed in is resolved to unit data, and the data's own type is stored in pud.
        UnitData ud = GameData.GetInstance().uda.GetUnitData(type);
        PlaceUnitData pud = new PlaceUnitData();
        // Each new placed unit gets a fresh ID from Tool.GetID.
        pud.ID = Tool.GetID();
        pud.type = ud.type;

        PlaceUnit pu = new GameObject(ud.name).AddComponent<PlaceUnit>();
        pu.pud = pud;
        pu.SetLevel(level);
        // Set after SetLevel, so pos stays a world position whatever parent the level provides.
        pu.transform.position = pos;

        if (pus == null)
        {
            // Unit size is treated as pixels and scaled by 0.01 to world units, e.g. 200×100
            // becomes 2×1.
            pus = CreatePlaceUnitSprite(pu, ud, ud.GetSize() * 0.01f);
        }
        else
        {
            if (copySprite)
            {
                // With copySprite the given sprite is cloned; otherwise that same object is moved
                // under the new unit.
                pus = Object.Instantiate(pus.gameObject).GetComponent<PlaceUnitSprite>();
            }
            pus.transform.SetParent(pu.transform, false);
            pus.transform.localPosition = Vector3.zero;
            pus.transform.localEulerAngles = Vector3.zero;
            // Turns off per-frame overlap checking and its red tint on the reused sprite, which
            // may have been the cursor preview.
            pus.SetCollisionDetection(false);
            ud.SetSpriteRenderer(pus.sr);
            pus.sr.sortingOrder = ud.sortingOrder;
        }
        pu.pus = pus;
        pu.SetLayer(ud.Layer);

        if (sendEvent && E_OnCreatePlaceUnit != null)
        {
            E_OnCreatePlaceUnit(pu);
        }
        return pu;
    }

    /// <summary>
    /// 按放置单位数据创建（加载游戏时）
    /// </summary>
    public static PlaceUnit CreatePlaceUnit(PlaceUnitData pud, Level level)
    {
        UnitData ud = pud.GetUnitData();
        PlaceUnit pu = new GameObject(ud.name).AddComponent<PlaceUnit>();
        pu.pud = pud;
        pu.SetLevel(level);
        // Position and rotation are local, so after SetLevel they are relative to the level's
        // transform.
        pu.transform.localPosition = pud.pos.ToVector3();
        pu.transform.localEulerAngles = pud.rotate.ToVector3();

        pu.pus = CreatePlaceUnitSprite(pu, ud, pud.GetWorldSize());
        pu.pus.sr.flipX = pud.flipX;
        pu.pus.sr.flipY = pud.flipY;
        pu.pus.SetSpriteDrawMode(pud.sdm);
        // A layer saved in the data takes priority over the unit type's default layer.
        pu.SetLayer(pud.layer != null ? pud.layer : ud.Layer);

        if (E_OnCreatePlaceUnit != null)
        {
            E_OnCreatePlaceUnit(pu);
        }
        return pu;
    }

    /// <summary>
    /// Creates the sprite from the editor prefab as a child at the unit's origin and sizes it in
    /// world units.
    /// </summary>
    static PlaceUnitSprite CreatePlaceUnitSprite(PlaceUnit pu, UnitData ud, Vector2 size)
    {
        PlaceUnitSprite pus = OBJ.Create("Editor/PlaceUnitSprite", pu.transform).GetComponent<PlaceUnitSprite>();
        pus.transform.localPosition = Vector3.zero;
        pus.Set(ud, size);
        pus.sr.sortingOrder = ud.sortingOrder;
        return pus;
    }

    /// <summary>
    /// 删除放置单位
    /// </summary>
    public static void DeletePlaceUnit(PlaceUnit pu)
    {
        if (pu == null)
            return;
        // The event fires before the destroy call, so listeners can still read and unregister the
        // unit.
        if (E_OnDeletePlaceUnit != null)
        {
            E_OnDeletePlaceUnit(pu);
        }
        OnDeletePlaceUnit(pu);
    }

    /// <summary>
    /// 销毁放置单位的对象（关卡删除时直接调用）
    /// </summary>
    public static void OnDeletePlaceUnit(PlaceUnit pu)
    {
        // Unity destroys the object at the end of the frame, so the reference remains non-null
        // until then.
        Object.Destroy(pu.gameObject);
    }

    /// <summary>
    /// 在编辑器中手动放置了单位
    /// </summary>
    public static void OnUseEditorCreate(PlaceUnit pu)
    {
        if (E_OnUseEditorCreate != null)
        {
            E_OnUseEditorCreate(pu);
        }
    }

    /// <summary>
    /// 获取使用这个单位数据的放置单位
    /// </summary>
    public static PlaceUnit GetPlaceUnit(UnitData ud)
    {
        // Returns the first match in level order, or null if no level has one.
        Level[] levels = LevelManager.GetAllLevel();
        for (int i = 0; i < levels.Length; i++)
        {
            PlaceUnit pu = levels[i].GetPlaceUnit(ud);
            if (pu != null)
                return pu;
        }
        return null;
    }

    /// <summary>
    /// 获取这个类型的放置单位
    /// </summary>
    public static PlaceUnit GetPlaceUnit_Type(string type)
    {
        Level[] levels = LevelManager.GetAllLevel();
        for (int i = 0; i < levels.Length; i++)
        {
            for (int j = 0; j < levels[i].puList.Count; j++)
            {
                // Compares the stored type string exactly; the first match in level and list order
                // wins.
                if (levels[i].puList[j].pud.type == type)
                    return levels[i].puList[j];
            }
        }
        return null;
    }
}
