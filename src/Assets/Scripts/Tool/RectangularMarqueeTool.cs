/*
 * Grid-snapped rectangular marquee for the editor. A press fixes a cell and dragging stretches
 * rectNode over the covered cells. On release it collects the colliders inside on the current
 * depth and layer, keeps one smallest-z collider per overlapping group, and passes them with the
 * press point to E_OnSelectEnd. Cell size follows GridData through E_OnSetGridSize. clickPos is
 * shared by the touch handlers and Update, and Data.NullVector2 marks no drag. Open and Close
 * toggle the object, and its enable handlers attach and detach the touch and grid events.
 */
using UnityEngine;
using System.Collections.Generic;

public class RectangularMarqueeTool : MonoBehaviour
{
    public delegate void D_OnSelectEnd(RaycastHit2D[] hitArray, Vector2 pos);

    public event D_OnSelectEnd E_OnSelectEnd;

    // 初始化选中框 大小
    public Vector2 initSize;

    // 最小选中大小
    public Vector2 minSize;

    // 选中框节点
    public Transform rectNode;

    // 选中矩形
    public Transform rect;

    // 选中框材质
    private Material rectMat;

    /// <summary>
    /// Overwritten with GameEditor.Depth on each release; the selection covers z from depth - 0.99
    /// to depth.
    /// </summary>
    public float depth;

    private UI_FloatingText ft;

    /// <summary>
    /// When true, presses are ignored and releases skip the selection query.
    /// </summary>
    public bool closeControl;

    // 点击开始
    private Vector2 clickPos = Data.NullVector2;

    // 记录碰撞过得物品
    private List<RaycastHit2D> list = new List<RaycastHit2D>();

    // 过滤器
    private ContactFilter2D cf2d = new ContactFilter2D();

    // 碰撞过的碰撞器
    private Collider2D[] c2ds = new Collider2D[20];

    // 射线击中
    private RaycastHit2D hit = new RaycastHit2D();

    // 清理
    private void Clear()
    {
        clickPos = Data.NullVector2;
    }

    void OnEnable()
    {
        XTouch.GetInstance();
        XTouch.E_TouchStart += this.TouchStart;
        XTouch.E_TouchEnd += this.TouchEnd;
        GridData.E_OnSetGridSize += OnSetGridSize;
    }

    void OnDisable()
    {
        XTouch.E_TouchStart -= this.TouchStart;
        XTouch.E_TouchEnd -= this.TouchEnd;
        GridData.E_OnSetGridSize -= OnSetGridSize;
    }

    // 开启
    public void Open()
    {
        Clear();
        this.gameObject.SetActive(true);
    }

    // 关闭
    public void Close()
    {
        Clear();
        this.gameObject.SetActive(false);
    }

    void Awake()
    {
        rectMat = rect.GetComponent<MeshRenderer>().material;
        // Sorting order 100 draws the rectangle over lower-ordered sprites, and zero scale hides
        // it until a drag.
        rect.GetComponent<MeshRenderer>().sortingOrder = 100;
        rectNode.localScale = Vector3.zero;

        SetMinSizeAndInitSize();
    }

    private void Start()
    {
        ft = UI_FloatingTextManager.CreateFloatingText("", rect);
        ft.SetFontStyle(FontStyle.Bold);
    }

    // 设置最小选中大小
    private void SetMinSizeAndInitSize()
    {
        // minSize plus initSize equals InitGridSize, which Update uses as the size of a press
        // without movement.
        minSize = GridData.GridSize;
        initSize = GridData.InitGridSize - GridData.GridSize;
    }

    // 设置网格大小
    private void OnSetGridSize(Vector2 size)
    {
        // 设置最小选中大小
        SetMinSizeAndInitSize();
    }

    //最小像素和坐标对齐
    private Vector2 PosNormalize(Vector2 pos)
    {
        pos = Camera.main.ScreenToWorldPoint(pos);

        // A zero or negative size leaves that axis unsnapped; for example, size 0.5 maps x 1.3 to
        // round(2.6) * 0.5 = 1.5.
        if (minSize.x > 0)
            pos.x = Mathf.Round(pos.x * 1 / minSize.x) * minSize.x;

        if (minSize.y > 0)
            pos.y = Mathf.Round(pos.y * 1 / minSize.y) * minSize.y;

        return pos;
    }

    //触碰开始
    private void TouchStart(TouchInfo ti)
    {
        if (ti.touchID < -1)
            return;

        // On phones only touch 0 drives the marquee, so a second finger cannot restart it.
        if (Data.GamePlatform == GamePlatform.Phone && ti.touchID != 0)
            return;

        if (closeControl)
            return;

        clickPos = PosNormalize(ti.initTouchPos);

        this.transform.position = new Vector3(clickPos.x, clickPos.y, this.transform.position.z);
    }

    //触碰结束
    private void TouchEnd(TouchInfo ti)
    {
        if (ti.touchID < -1)
            return;

        if (Data.GamePlatform == GamePlatform.Phone && ti.touchID != 0)
            return;

        clickPos = Data.NullVector2;
        ft.SetText("");

        if (!closeControl && null != E_OnSelectEnd && this.gameObject.activeSelf)
        {
            depth = GameEditor.Depth;

            LayerMask layerMask;

            // "All" uses every layer the main camera renders; any other name selects only that
            // layer's bit.
            if (UI_GameEditor.GetInstance().pop.CurrentLayer == "All")
            {
                layerMask = Camera.main.cullingMask;
            }
            else
            {
                layerMask = 1 << LayerMask.NameToLayer(UI_GameEditor.GetInstance().pop.CurrentLayer);
            }

            cf2d.useDepth = true;
            cf2d.useLayerMask = true;
            // For example, depth 3 selects colliders with z in [2.01, 3].
            cf2d.minDepth = depth - 0.99f;
            cf2d.maxDepth = depth;
            cf2d.layerMask = layerMask;

            // Overlap test at the rect's position; the 0.05 shrink excludes objects that only
            // touch the edge.
            RaycastHit2D[] hitArray = Physics2D.BoxCastAll(rect.position, rectNode.localScale - new Vector3(0.05f, 0.05f), 0, Vector2.zero, 0, cf2d.layerMask, cf2d.minDepth, cf2d.maxDepth);

            for (int i = 0; i < hitArray.Length; ++i)
            {
                // hit is a default RaycastHit2D with no collider, so it converts to false; this
                // skips entries without a collider, including those cleared by an earlier group.
                if ((bool)hitArray[i] == (bool)hit)
                    continue;

                // Fills c2ds, capped at its 20 slots, with colliders overlapping this one that
                // pass the same depth and layer filter; num is their count.
                int num = hitArray[i].collider.OverlapCollider(cf2d, c2ds);

                if (num > 0)
                {
                    Collider2D c2d = hitArray[i].collider;
                    float z = c2d.transform.localPosition.z;

                    // Keeps whichever of the hit collider and its overlaps has the smallest local
                    // z.
                    for (int d = 0; d < num; ++d)
                    {
                        if (z > c2ds[d].transform.localPosition.z)
                        {
                            c2d = c2ds[d];
                            z = c2d.transform.localPosition.z;
                        }
                    }

                    // Adds the chosen collider's hit and clears the hits of it and its overlaps,
                    // so a stacked group yields one entry. If the chosen collider is not among the
                    // box hits, the group adds nothing.
                    for (int h = 0; h < hitArray.Length; ++h)
                    {
                        if (hitArray[h].collider == c2d)
                        {
                            list.Add(hitArray[h]);
                            hitArray[h] = hit;
                            continue;
                        }

                        for (int k = 0; k < num; ++k)
                        {
                            if (hitArray[h].collider == c2ds[k])
                            {
                                hitArray[h] = hit;
                                continue;
                            }
                        }
                    }

                    continue;
                }

                list.Add(hitArray[i]);
            }

            hitArray = list.ToArray();
            // list is a reused field, so it is emptied for the next release.
            list.Clear();

            if (null != E_OnSelectEnd)
            {
                E_OnSelectEnd(hitArray, this.transform.position);
            }
        }

        rectNode.localScale = Vector3.zero;
    }

    //碰撞检测
    private RaycastHit2D[] CollisionDetection(int depth = 0)
    {
        Vector2 row = new Vector2(rectNode.transform.localScale.x / minSize.x, rectNode.transform.localScale.y / minSize.y);
        Vector2 initPos = (Vector2)(rect.position) + new Vector2(rectNode.transform.localScale.x * -0.5f, rectNode.transform.localScale.y * 0.5f);
        List<RaycastHit2D> dataList = new List<RaycastHit2D>();

        for (int x = 0; x < row.x; ++x)
        {
            for (int y = 0; y < row.y; ++y)
            {
                RaycastHit2D hit = Physics2D.Raycast(initPos + new Vector2(x * minSize.x, y * -minSize.y) + new Vector2(minSize.x * 0.5f, -minSize.y * 0.5f), Vector2.zero, 0, 1 << LayerMask.NameToLayer("PlaceUnitSprite"), depth - 0.99f, depth);

                if (!!hit && !dataList.Contains(hit))
                {
                    dataList.Add(hit);
                }
            }
        }

        RaycastHit2D[] resultArray = dataList.ToArray();

        dataList.Clear();
        dataList = null;
        return resultArray;
    }

    //更新
    public void Update()
    {
        Vector2 mousePos = Input.mousePosition;

        if (clickPos == Data.NullVector2)
            return;

        mousePos = PosNormalize(mousePos);

        Vector2 initOffest = new Vector2((mousePos - clickPos).x, (mousePos - clickPos).y);

        // Half of InitGridSize. The span is widened by its full value so the pressed and current
        // cells are both covered.
        Vector2 nodeOffset = minSize + initSize;
        nodeOffset = new Vector2(nodeOffset.x, nodeOffset.y) * 0.5f;

        // For example, with minSize (1, 1), initSize (0, 0), clickPos (0, 0) and pointer (2, -1),
        // the offset becomes (3, -2). rectNode sits at (-0.5, 0.5), the pressed cell's top-left
        // corner, and the scale is (3, 2). A press without movement gives a scale equal to
        // InitGridSize.
        if (initOffest.x >= 0)
        {
            initOffest.x += nodeOffset.x * 2;
            nodeOffset.x *= -1;
        }
        else
        {
            initOffest.x -= nodeOffset.x * 2;
        }

        if (initOffest.y <= 0)
        {
            initOffest.y -= nodeOffset.y * 2;
        }
        else
        {
            initOffest.y += nodeOffset.y * 2;
            nodeOffset.y *= -1;
        }

        rectNode.localPosition = nodeOffset;

        // rect is shifted half a unit toward the drag so the scaled rectangle grows away from
        // rectNode's corner.
        nodeOffset = Vector2.one * 0.5f;

        if (initOffest.x < 0)
            nodeOffset.x *= -1;

        if (initOffest.y < 0)
            nodeOffset.y *= -1;

        rect.localPosition = nodeOffset;
        rectNode.localScale = new Vector3(Mathf.Abs(initOffest.x), Mathf.Abs(initOffest.y), 1);
    }
}
