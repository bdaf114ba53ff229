/*
 * A placement cursor for a grid level editor. A preview sprite follows the pointer, snapped to the
 * grid, and a press then release turns it into placed units according to CreateMode. Common stamps
 * one unit per frame while dragging, Pull and Tile stretch the single preview, and Rect lays out a
 * grid of copies that are all committed on release. TouchStart records clickPos, Update dispatches
 * on the mode each frame, and TouchEnd clears clickPos and commits. Choosing a unit type through
 * SetPlaceUnitType arms placement and closes the marquee tool. Passing null reopens the marquee,
 * whose hits OnSelectFrameEnd loads into the shared pua selection.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlaceUnitControl : MonoBehaviour
{
    public GameObject frame;
    public PlaceUnitSprite placeUnitSprite;
    RectangularMarqueeTool rmt;
    public PlaceUnitArray pua;
    [SerializeField]
    Vector2 clickPos = Data.NullVector2;
    /// <summary>
    /// World position of the preview at press time, used as the fixed corner when Pull or Tile
    /// drags resize it.
    /// </summary>
    Vector2 clickPos_;
    Vector2 currentPos;
    /// <summary>
    /// Raw world position of the pointer, refreshed every Update, unlike currentPos which is
    /// grid-snapped.
    /// </summary>
    Vector2 currentPos_;
    Vector2 pos;
    public Transform placeUnitNode;
    /// <summary>
    /// Column and row counts of the Rect-mode grid. They are at least 1 while a Rect drag runs,
    /// because RectCreate always pushes the count one step away from zero.
    /// </summary>
    int pusXCount;//int pus数量
    int pusYCount;
    /// <summary>
    /// World size of the preview sprite, refreshed whenever its size is set. Rect mode uses it as
    /// the cell pitch.
    /// </summary>
    Vector2 pusSize;
    Sprite pusSprite;
    UnitData ud;
    /// <summary>
    /// Maps signed cell indices to the Rect-mode copies under placeUnitNode. A negative index means
    /// the drag went left or down. It is emptied on commit or when the unit type is cleared.
    /// </summary>
    Dictionary<Vector2, PlaceUnitSprite> pusDic = new Dictionary<Vector2, PlaceUnitSprite>();
    UI_PlaceObjectPanel.PlaceMode createMode;
    public string CreateType
    {
        get
        {
            return UI_GameEditor.GetInstance().pu.currentEditorType;
        }
    }
    /// <summary>
    /// The setter also switches the preview's draw mode: Tile gives a tiled sprite, and every other
    /// mode gives a simple one.
    /// </summary>
    public UI_PlaceObjectPanel.PlaceMode CreateMode
    {
        get
        {
            return createMode;
        }
        set
        {
            createMode = value;
            if (createMode == UI_PlaceObjectPanel.PlaceMode.Tile)
            {
                placeUnitSprite.SetSpriteDrawMode(SpriteDrawMode.Tiled);
            }
            else
            {
                placeUnitSprite.SetSpriteDrawMode(SpriteDrawMode.Simple);
            }
        }
    }
    float CreateDepth
    {
        get
        {
            return GameEditor.Depth;
        }
    }
    public bool closeControl = false;
    /// <summary>
    /// Set back to true on every press. CreatePlaceUnit sets it to false when the sprite does not
    /// use collision, so a Common drag then stamps only once.
    /// </summary>
    bool canContinuousCreate = true;
    /// <summary>
    /// Preview world size captured at press, so the Pull and Tile sizes are measured from the
    /// original footprint and do not compound each frame.
    /// </summary>
    Vector2 placeInitSize;
    /// <summary>
    /// Most recently created unit. Alt-placement links it to the next unit through pud.SetPointer.
    /// It is reset whenever a new unit type is chosen.
    /// </summary>
    PlaceUnit lastCreatedPlaceUnit;
    /// <summary>
    /// Input and depth events are subscribed only while enabled, and OnDisable removes the same
    /// three handlers.
    /// </summary>
    void OnEnable()
    {
        XTouch.E_TouchStart += TouchStart;
        XTouch.E_TouchEnd += TouchEnd;
        EventManager.E_OnSetDepth += OnSetDepth;
    }
    void OnDisable()
    {
        XTouch.E_TouchStart -= TouchStart;
        XTouch.E_TouchEnd -= TouchEnd;
        EventManager.E_OnSetDepth -= OnSetDepth;
    }
    private void Awake()
    {
        UI_GameEditor.GetInstance().pop.E_OnSelectUnitData += SetPlaceUnitType;
        pua = UI_GameEditor.GetInstance().ap.puap.pua;//选中的单位就是属性窗口的按钮和按键操作的单位
        rmt = GameEditor.GetInstance().rmt;
        rmt.E_OnSelectEnd += OnSelectFrameEnd;
    }
    /// <summary>
    /// Keeps x and y and moves only z, so the preview and the Rect copies under placeUnitNode
    /// render at the editor's current depth.
    /// </summary>
    private void OnSetDepth(float depth)
    {
        placeUnitNode.position = new Vector3(placeUnitNode.transform.position.x, placeUnitNode.transform.position.y, depth);
        transform.position = new Vector3(transform.position.x, transform.position.y, depth);
    }
    /// <summary>
    /// Without Control or Alt held, the marquee replaces the selection; with either key held, it
    /// adds to it. Each hit is resolved through GetComponentInParent, so a hit on a child collider
    /// still selects its unit, and hits with no PlaceUnit are skipped. Only the first selected unit
    /// is shown in the attribute panel.
    /// </summary>
    void OnSelectFrameEnd(RaycastHit2D[] hitArray, Vector2 pos)
    {
        if (!XInput.IsPressControlKey() && !XInput.IsPressAltlKey())
        {
            pua.ClearPlaceUnit();
        }
        PlaceUnit pu = null;
        for (int i = 0; i < hitArray.Length; i++)
        {
            pu = hitArray[i].transform.GetComponentInParent<PlaceUnit>();
            if (pu)
            {
                pua.AddPlaceUnit(pu);
            }
        }
        //在放置单位属性窗口中编辑选中的单位
        if (pua.list.Count > 0)
        {
            UI_AttributePanel ap = UI_GameEditor.GetInstance().ap;
            ap.OpenPanel(ap.puap.gameObject);
            ap.puap.Set(pua.list[0]);
        }
    }
    /// <summary>
    /// A null frame disarms placement in the same way as choosing no unit type.
    /// </summary>
    void OnSelectPlaceUnitFrame(UI_PlaceUnitSelectFrame pusf)
    {
        if (!pusf)
        {
            SetPlaceUnitType(null);
            return;
        }
        SetPlaceUnitType(pusf.ud);
    }
    Vector2 PosNormalize(Vector2 pos)
    {
        pos = Tool.ScreenPosToGridWorldPos(pos);
        return pos;
    }
    /// <summary>
    /// The guards run in order: a closed control, an active Vector2 or Vector3 pick in the variable
    /// panel, a touchID below -1, and no unit type. On phones, pos is set from the initial touch
    /// before those guards. In Rect mode the single preview is hidden because the grid copies stand
    /// in for it during the drag.
    /// </summary>
    private void TouchStart(TouchInfo ti)
    {
        if (closeControl)
        {
            return;
        }
        if(UI_VarValueSelectPanel.GetCurrentSelectionType()== typeof(Vector2)|| UI_VarValueSelectPanel.GetCurrentSelectionType() == typeof(Vector3))
        {
            return;
        }
        if (Data.GamePlatform == GamePlatform.Phone)
        {
            pos = ti.initTouchPos;
        }
        if (ti.touchID < -1 || ud == null)
        {
            return;
        }

        clickPos = placeUnitSprite.GetNormalizePos(ti.initTouchPos);
        clickPos_ = placeUnitSprite.transform.position;
        placeInitSize = placeUnitSprite.GetSpriteWorldSize();
        CreateMode = UI_GameEditor.GetInstance().pop.CurrentPlaceMode;
        if (CreateMode == UI_PlaceObjectPanel.PlaceMode.Rect)
        {
            placeUnitSprite.gameObject.SetActive(false);
        }
        canContinuousCreate = true;
    }
    /// <summary>
    /// Acts only on a press that TouchStart recorded. clickPos is cleared first, so the direct
    /// Update call at the end moves the preview back to the pointer instead of continuing the drag.
    /// Common mode commits nothing here, because its units were already created during the drag.
    /// Pull and Tile commit the stretched preview and then reset it to the unit's default size.
    /// </summary>
    private void TouchEnd(TouchInfo ti)
    {
        if (ti.touchID < -1 || ud == null || clickPos == Data.NullVector2)
        {
            return;
        }
        clickPos = Data.NullVector2;
        if (CreateMode == UI_PlaceObjectPanel.PlaceMode.Rect)
        {
            CreatePlaceUnit();
            placeUnitSprite.gameObject.SetActive(true);
        }
        else if (CreateMode == UI_PlaceObjectPanel.PlaceMode.Pull || CreateMode == UI_PlaceObjectPanel.PlaceMode.Tile)
        {
            CreatePlaceUnit(placeUnitSprite);
            SetPusSize(ud.GetSize() * 0.01f);
        }
        Update();
    }
    /// <summary>
    /// The rect spans from the press anchor to the grid-snapped drag offset. Its size is added to
    /// the size captured at press, and its center is converted to a position relative to this
    /// transform before it is applied.
    /// </summary>
    void SetPlaceSize()
    {
        Rect rect = Tool.CreateRect(clickPos_,clickPos_+ Tool.WorldPosToGridWorldPos(currentPos_ - clickPos_));
        SetPusSize(placeInitSize + rect.size);
        SetPusPos(rect.center - (Vector2)transform.position);
    }
    void SizeCreate()
    {
        SetPlaceSize();
    }
    void ContinuousCreate()
    {
        CreatePlaceUnit(placeUnitSprite);
    }

    /// <summary>
    /// The cell pitch is pusSize, raised to at least one grid cell and swapped when the preview is
    /// turned 90 or 270 degrees. The drag distance is divided by the pitch, truncated, and moved
    /// one step away from zero so the start cell is counted. With a pitch of 1, a drag of 2.4 gives
    /// (int)2.4 = 2, then 3 columns. A drag of -0.3 gives 0, which is not negative, so it becomes
    /// one column on the positive side.
    /// </summary>
    void RectCreate(Vector2 pos)
    {
        Vector2 useSize = pusSize;
        if (useSize.x < GridData.GridSize.x)
        {
            useSize.x = GridData.GridSize.x;
        }
        if (useSize.y < GridData.GridSize.y)
        {
            useSize.y = GridData.GridSize.y;
        }
        if (Mathf.RoundToInt(placeUnitSprite.transform.localEulerAngles.z) == 90 || Mathf.RoundToInt(placeUnitSprite.transform.localEulerAngles.z) == 270)
        {
            float temp = useSize.x;
            useSize.x = useSize.y;
            useSize.y = temp;
        }
        pos = Camera.main.ScreenToWorldPoint(pos);
        int x = (int)((pos - clickPos).x / useSize.x);
        int y = (int)((pos - clickPos).y / useSize.y);
        if (x < 0)
        {
            x -= 1;
        }
        else
        {
            x += 1;
        }
        if (y < 0)
        {
            y -= 1;
        }
        else
        {
            y += 1;
        }
        pusXCount = Mathf.Abs(x);
        pusYCount = Mathf.Abs(y);

        Vector2 offset = new Vector2(x * useSize.x * 0.5f, y * useSize.y * 0.5f);
        if (offset.x < 0)
        {
            offset.x += (useSize.x * 0.5f);
        }
        else
        {
            offset.x -= (useSize.x * 0.5f);
        }
        if (offset.y < 0)
        {
            offset.y += (useSize.y * 0.5f);
        }
        else
        {
            offset.y -= (useSize.y * 0.5f);
        }
        // The signed counts carry the drag direction on each axis into SetPlaceUnitSprite.
        Vector2 currSize = new Vector2(x, y);
        SetPlaceUnitSprite(currSize);
    }
    /// <summary>
    /// Public, and also called from TouchEnd. When idle or in Common mode the preview tracks the
    /// pointer. In Rect mode during a press, pos is still the screen mouse position when it reaches
    /// RectCreate.
    /// </summary>
    public void Update()
    {
        pos = Input.mousePosition;
        currentPos = PosNormalize(pos);
        currentPos_ = Camera.main.ScreenToWorldPoint(pos);
        if (clickPos == Data.NullVector2 || CreateMode == UI_PlaceObjectPanel.PlaceMode.Common)
        {
            pos = placeUnitSprite.GetNormalizePos(pos);
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }
        if (clickPos != Data.NullVector2 && ud != null)
        {
            if (CreateMode == UI_PlaceObjectPanel.PlaceMode.Tile || createMode == UI_PlaceObjectPanel.PlaceMode.Pull)
            {
                SizeCreate();
            }
            else if (CreateMode == UI_PlaceObjectPanel.PlaceMode.Common && canContinuousCreate)
            {
                ContinuousCreate();
            }
            else if (CreateMode == UI_PlaceObjectPanel.PlaceMode.Rect)
            {
                RectCreate(pos);
            }
            else if(CreateType =="橡皮擦")
            {
                DeletePlaceUnit(placeUnitSprite);
            }
        }
    }
    void ClearPlaceUnitSpriteDic()
    {
        foreach (var item in pusDic.Values)
        {
            Destroy(item.gameObject);
        }
        pusDic.Clear();
        // Resets the node's local offset so the next grid starts from the preview's origin.
        placeUnitNode.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// Copies that lie beyond the new extent are pruned first. Shrinking from 4 to 2 columns
    /// removes x=2 and x=3. If the drag flips sign, every cell on the old side goes too, because a
    /// positive x always satisfies x &gt;= a negative size. Only missing cells are then created, so
    /// copies kept from earlier frames are not rebuilt. Each copy's position is its index times the
    /// pitch plus the sprite's offset, with its z taken from the preview.
    /// </summary>
    void SetPlaceUnitSprite(Vector2 size)
    {
        Vector2 useSize = pusSize;
        if (useSize.x < GridData.GridSize.x)
        {
            useSize.x = GridData.GridSize.x;
        }
        if (useSize.y < GridData.GridSize.y)
        {
            useSize.y = GridData.GridSize.y;
        }

        if (Mathf.RoundToInt(placeUnitSprite.transform.localEulerAngles.z) == 90 || Mathf.RoundToInt(placeUnitSprite.transform.localEulerAngles.z) == 270)
        {
            float temp = useSize.x;
            useSize.x = useSize.y;
            useSize.y = temp;
        }

        List<Vector2> keyList = new List<Vector2>();
        foreach (var item in pusDic.Keys)
        {
            if (item.x >= size.x && item.x > 0)
            {
                keyList.Add(item);
            }
            else if (item.x <= size.x && item.x < 0)
            {
                keyList.Add(item);
            }
            else if (item.y >= size.y && item.y > 0)
            {
                keyList.Add(item);
            }
            else if (item.y <= size.y && item.y < 0)
            {
                keyList.Add(item);
            }
        }
        for (int i = 0; i < keyList.Count; i++)
        {
            Destroy(pusDic[keyList[i]].gameObject);
            pusDic.Remove(keyList[i]);
        }
        for (int x = 0; x < pusXCount; x++)
        {
            for (int y = 0; y < pusYCount; y++)
            {
                Vector2 index = new Vector2(x, y);
                if (size.x < 0)
                {
                    index.x *= -1;
                }
                if (size.y < 0)
                {
                    index.y *= -1;
                }
                if (!pusDic.ContainsKey(index))
                {
                    PlaceUnitSprite pus = OBJ.Create("Editor/PlaceUnitSprite", placeUnitNode).GetComponent<PlaceUnitSprite>();
                    pus.Set(ud, pusSize);
                    pus.SetCollisionDetection(true);
                    pus.transform.localEulerAngles = placeUnitSprite.transform.localEulerAngles;
                    pus.transform.localPosition = new Vector2(index.x * useSize.x, index.y * useSize.y) + pus.GetOffsetPos(true);
                    pus.transform.localPosition = new Vector3(pus.transform.localPosition.x, pus.transform.localPosition.y, placeUnitSprite.transform.localPosition.z);
                    pusDic.Add(index, pus);
                }
            }
        }
    }
    /// <summary>
    /// A non-null type arms placement: the marquee closes, the frame turns transparent, the preview
    /// is reset, and the unit-data panel opens. Null reverses each of these and also forgets any
    /// press, so a pending TouchEnd does nothing.
    /// </summary>
    public void SetPlaceUnitType(UnitData ud)
    {
        this.ud = ud;
        if (ud != null)
        {
            placeUnitSprite.gameObject.SetActive(true);
            placeUnitSprite.SetCollisionDetection(true);
            SetPusInfo(ud);
            rmt.Close();
            frame.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

            UI_GameEditor.GetInstance().ap.OpenPanel(UI_GameEditor.GetInstance().ap.pusap.gameObject);
            UI_GameEditor.GetInstance().ap.pusap.Set(ud);
        }
        else
        {
            ClearPlaceUnitSpriteDic();
            rmt.Open();
            frame.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            placeUnitSprite.gameObject.SetActive(false);
            clickPos = Data.NullVector2;
            UI_GameEditor.GetInstance().ap.ClosePanel(UI_GameEditor.GetInstance().ap.pusap.gameObject);
        }
    }
    /// <summary>
    /// GetSize is scaled by 0.01 to give world units. Rotation, draw mode and flips are reset so
    /// each new type starts from a plain preview.
    /// </summary>
    void SetPusInfo(UnitData ud)
    {
        pusSprite = SpriteManager.GetSprite(ud.iconPath, false);
        placeUnitSprite.Set(ud, ud.GetSize() * 0.01f);
        pusSize = placeUnitSprite.GetSpriteWorldSize();
        placeUnitSprite.sr.sortingOrder = 100;

        SetPusRotate(Vector3.zero);
        placeUnitSprite.sr.drawMode = SpriteDrawMode.Simple;
        placeUnitSprite.sr.flipX = false;
        placeUnitSprite.sr.flipY = false;
        lastCreatedPlaceUnit = null;
    }
    /// <summary>
    /// Adds a delta to the current world size. A result with any axis at zero or below is ignored
    /// by SetPusSize.
    /// </summary>
    public void ASPusSize(Vector2 size)
    {
        if (ud == null)
        {
            return;
        }
        SetPusSize(placeUnitSprite.GetWorldSize() + size);
    }
    /// <summary>
    /// When the preview is turned 90 or 270 degrees, the axes are swapped so the size given in
    /// world axes maps onto the sprite's local axes. The sorting order is applied again after Set,
    /// and pusSize is refreshed.
    /// </summary>
    public void SetPusSize(Vector2 size)
    {
        if (ud == null)
        {
            return;
        }
        if (size.x <= 0 || size.y <= 0)
        {
            return;
        }
        if (Mathf.RoundToInt(placeUnitSprite.transform.localEulerAngles.z) == 90 || Mathf.RoundToInt(placeUnitSprite.transform.localEulerAngles.z) == 270)
        {
            float temp = size.x;
            size.x = size.y;
            size.y = temp;
        }
        placeUnitSprite.Set(ud, size);
        placeUnitSprite.sr.sortingOrder = 100;
        pusSize = placeUnitSprite.GetSpriteWorldSize();
    }
    public void SetPusPos(Vector3 pos)
    {
        if (ud == null)
        {
            return;
        }
        placeUnitSprite.SetPos(pos);
    }
    /// <summary>
    /// The relative move builds on the local position, while ASPusRotate below builds on the world
    /// eulerAngles.
    /// </summary>
    public void ASPusPos(Vector3 pos)
    {
        if (ud == null)
        {
            return;
        }
        SetPusPos(placeUnitSprite.transform.localPosition + pos);
    }
    public void SetPusRotate(Vector3 rotate)
    {
        if (ud == null)
        {
            return;
        }
        placeUnitSprite.SetRotate(rotate);
    }
    public void ASPusRotate(Vector3 rotate)
    {
        if (ud == null)
        {
            return;
        }
        SetPusRotate(placeUnitSprite.transform.eulerAngles + rotate);
    }
    /// <summary>
    /// Unlike the size, position and rotation setters, the flips do not check ud. They are copied
    /// onto each unit that CreatePlaceUnit creates.
    /// </summary>
    public void FlipPusX()
    {
        placeUnitSprite.sr.flipX = !placeUnitSprite.sr.flipX;
    }
    public void FlipPusY()
    {
        placeUnitSprite.sr.flipY = !placeUnitSprite.sr.flipY;
    }
    /// <summary>
    /// Deletes every existing unit in the sprite's collision list.
    /// </summary>
    void DeletePlaceUnit(PlaceUnitSprite pus)
    {
        if (!pus)
        {
            return;
        }
        for (int i = 0; i < pus.collisionPlaceUnitList.Count; i++)
        {
            PlaceUnitManager.DeletePlaceUnit(pus.collisionPlaceUnitList[i]);
        }
    }
    /// <summary>
    /// Collision is refreshed first, because both the Shift erase and the overlap test read it. A
    /// copy (any pus other than the preview) is destroyed on each rejected path. On success it is
    /// passed to PlaceUnitManager.CreatePlaceUnit and not destroyed here, and the preview itself is
    /// never destroyed. If the sprite overlaps a unit while Alt is held, the last created unit
    /// points at that unit, or clears its pointer when the overlap is itself.
    /// </summary>
    public void CreatePlaceUnit(PlaceUnitSprite pus)
    {
        if (!pus)
        {
            return;
        }
        pus.CheckCollision(true);
        pus.CheckAllCollisionPlaceUnit();//查看是否有已经存在的使用碰撞物体
        if (XInput.IsPressKey(KeyCode.LeftShift))
        {
            if (pus.collisionPlaceUnitList.Count > 0)
            {
                DeletePlaceUnit(pus);
            }
            if (pus != placeUnitSprite)
            {
                Destroy(pus.gameObject);
            }
            return;
        }
        if (!pus.useCollision)//如果左键滑动生成不使用碰撞，则不再生成物块
        {
            canContinuousCreate = false;
        }
        if (pus.collisionPlaceUnitList.Count > 0 && XInput.IsPressAltlKey() && lastCreatedPlaceUnit)//其他物块有顺便联动
        {
            if (lastCreatedPlaceUnit != pus.collisionPlaceUnitList[0])
            {
                lastCreatedPlaceUnit.pud.SetPointer(pus.collisionPlaceUnitList[0]);
            }
            else
            {
                lastCreatedPlaceUnit.pud.SetPointer(null);
            }
        }
        if (!UI_GameEditor.GetInstance().pop.UnitDataCanPlace(ud))
        {
            UI_Aikesi.Instance.AddTextContent("超出可放置最大数量！", 1);
            if (pus != placeUnitSprite)
            {
                Destroy(pus.gameObject);
            }
            return;
        }
        // A unit is created only when nothing overlaps and the unit data allows placement.
        // Otherwise the code falls through to the cleanup at the end.
        if (!pus.isCollision && ud.PlaceDetection())
        {
            PlaceUnit pu;
            if (pus != placeUnitSprite)
            {
                pu = PlaceUnitManager.CreatePlaceUnit(ud.type, pus.transform.position, LevelManager.CurrentLevel, pus, false,true);
            }
            else
            {
                pu = PlaceUnitManager.CreatePlaceUnit(ud.type, pus.transform.position, LevelManager.CurrentLevel, pus, true,true);
            }
            if (pu)
            {
                pu.transform.localRotation = placeUnitSprite.transform.localRotation;
                pu.transform.localPosition = new Vector3(pu.transform.localPosition.x, pu.transform.localPosition.y, CreateDepth);
                pu.pus.sr.flipX = placeUnitSprite.sr.flipX;
                pu.pus.sr.flipY = placeUnitSprite.sr.flipY;
                PlaceUnitManager.OnUseEditorCreate(pu);
                if (CreateMode == UI_PlaceObjectPanel.PlaceMode.Tile)
                {
                    pu.pus.SetSpriteDrawMode(SpriteDrawMode.Tiled);
                    pu.pud.sdm = SpriteDrawMode.Tiled;
                }
                if (XInput.IsPressAltlKey() && lastCreatedPlaceUnit)
                {
                    lastCreatedPlaceUnit.pud.SetPointer(pu);
                }
                // A unit whose layer is null keeps it. Only a non-null layer that differs from the
                // current one is moved to the current layer.
                if (pu.UD != null && pu.UD.layer != null && pu.UD.layer != UI_GameEditor.GetInstance().pop.CurrentLayer)
                {
                    pu.SetPlaceUnitDataLayer(UI_GameEditor.GetInstance().pop.CurrentLayer);
                }
                lastCreatedPlaceUnit = pu;
                return;
            }
        }
        if (pus != placeUnitSprite)
        {
            Destroy(pus.gameObject);
        }
    }
    /// <summary>
    /// Commits every Rect copy. The dictionary is cleared without destroying anything, because the
    /// overload above has already destroyed each copy or handed it off.
    /// </summary>
    public void CreatePlaceUnit()
    {
        foreach (var item in pusDic.Values)
        {
            CreatePlaceUnit(item);
        }
        pusDic.Clear();
    }

}
