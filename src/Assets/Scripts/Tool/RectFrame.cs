/*
 * Lets a press-and-drag draw a grid-snapped selection rectangle and reports what it covers.
 * TouchStart snaps the press point and moves this object there. Update then resizes
 * selectFrameNode each frame toward the snapped pointer. TouchEnd box-casts the covered area,
 * passes the hits to E_OnSelectEnd and collapses the frame. clickPos carries the drag between
 * these calls, and Data.NullVector2 means no drag is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class RectFrame : MonoBehaviour
{
    // 事件
    public delegate void D_OnSelectEnd(RaycastHit2D[] hitArray);
    /// <summary>
    /// Raised from TouchEnd only while the object is active, with every collider the frame's box
    /// cast hits.
    /// </summary>
    public event D_OnSelectEnd E_OnSelectEnd;

    // 最小像素
    public Vector2 minimumPixel;

    // 选择框节点
    public Transform selectFrameNode;

    // 选择框
    public Transform selectFrame;

    // 选择框的材质球
    private Material selectFrameMat;

    // 点击坐标
    private Vector2 clickPos = Data.NullVector2;

    // 清除数据
    public void Clear()
    {
        // Stops Update from resizing the frame until the next press.
        clickPos = Data.NullVector2;
    }

    void OnEnable()
    {
        XTouch.E_TouchStart += this.TouchStart;
        XTouch.E_TouchEnd += this.TouchEnd;
    }

    void OnDisable()
    {
        XTouch.E_TouchStart -= this.TouchStart;
        XTouch.E_TouchEnd -= this.TouchEnd;
    }

    void Awake()
    {
        // Reading material gives this renderer its own material instance.
        selectFrameMat = selectFrame.GetComponent<MeshRenderer>().material;
    }

    //最小像素和坐标对齐
    private Vector2 PosNormalize(Vector2 pos)
    {
        // A non-positive cell size is replaced by 0.01 in the field itself, which keeps the
        // divisions below finite.
        if (minimumPixel.x <= 0)
            minimumPixel.x = 0.01f;

        if (minimumPixel.y <= 0)
            minimumPixel.y = 0.01f;

        pos = Camera.main.ScreenToWorldPoint(pos);

        // Rounds to the nearest cell multiple; for example, cell 0.5 and world x 1.3 give
        // round(2.6) * 0.5 = 1.5.
        pos = new Vector2((Mathf.Round(pos.x * 1 / minimumPixel.x) * minimumPixel.x), (Mathf.Round(pos.y * 1 / minimumPixel.y) * minimumPixel.y));

        return pos;
    }

    //触碰开始
    private void TouchStart(TouchInfo ti)
    {
        if (ti.touchID < -1)
            return;

        clickPos = PosNormalize(ti.initTouchPos);

        this.transform.position = new Vector3(clickPos.x, clickPos.y, this.transform.position.z);
    }

    //触碰结束
    private void TouchEnd(TouchInfo ti)
    {
        if (ti.touchID < -1)
            return;

        clickPos = Data.NullVector2;

        if (null != E_OnSelectEnd && this.gameObject.activeSelf)
        {
            //得到当被选择的所有物体
            RaycastHit2D[] hitArray = Physics2D.BoxCastAll(selectFrame.transform.position, selectFrameNode.transform.localScale - new Vector3(0.05f, 0.05f), 0, Vector2.zero);

            E_OnSelectEnd(hitArray);
        }

        // Zero scale hides the frame until the next drag.
        selectFrameNode.localScale = Vector3.zero;
    }

    //碰撞检测
    private RaycastHit2D[] CheckCollide()
    {
        Vector2 row = new Vector2(selectFrameNode.transform.localScale.x / minimumPixel.x, selectFrameNode.transform.localScale.y / minimumPixel.y);

        Vector2 initPos = (Vector2)(selectFrame.transform.position) + new Vector2(selectFrameNode.transform.localScale.x * -0.5f, selectFrameNode.transform.localScale.y * 0.5f);

        List<RaycastHit2D> dataList = new List<RaycastHit2D>();

        for (int x = 0; x < row.x; ++x)
        {
            for (int y = 0; y < row.y; ++y)
            {
                RaycastHit2D[] hit = Physics2D.BoxCastAll(initPos + new Vector2(x * minimumPixel.x, y * -minimumPixel.y) + new Vector2(minimumPixel.x * 0.5f, -minimumPixel.y * 0.5f), minimumPixel - new Vector2(0.05f, 0.05f), 0, Vector2.zero);

                int hitID = 0;

                for (int i = 0; i < hit.Length; ++i)
                {
                    if (i == 0)
                    {
                        hitID = i;
                    }
                    else
                    {
                        //选取最上面的那个物体
                        if (hit[i].transform.position.z < hit[hitID].transform.position.z)
                            hitID = i;
                    }
                }

                if (hit.Length > 0)
                    dataList.Add(hit[hitID]);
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

        Vector2 nodeOffset = new Vector2(minimumPixel.x, minimumPixel.y) * 0.5f;

        // Extends the span by one cell so both the pressed and the current cell are covered. For
        // example, with cell (1, 1), clickPos (0, 0) and pointer (2, -1), the offset becomes (3,
        // -2). The node sits at (-0.5, 0.5), the top-left corner of the pressed cell, and the
        // scale is (3, 2).
        if (initOffest.x >= 0)
        {
            initOffest.x += minimumPixel.x;
            nodeOffset.x *= -1;
        }
        else
        {
            initOffest.x -= minimumPixel.x;
        }

        if (initOffest.y <= 0)
        {
            initOffest.y -= minimumPixel.y;
        }
        else
        {
            nodeOffset.y *= -1;
            initOffest.y += minimumPixel.y;
        }

        selectFrameNode.localPosition = nodeOffset;

        // selectFrame is shifted half a unit toward the drag so that, scaled by the node, the
        // rectangle grows from the node's corner in the drag direction; in the example above it
        // goes to (0.5, -0.5).
        nodeOffset = Vector2.one * 0.5f;

        if (initOffest.x < 0)
            nodeOffset.x *= -1;

        if (initOffest.y < 0)
            nodeOffset.y *= -1;

        selectFrame.transform.localPosition = nodeOffset;
        selectFrameNode.localScale = new Vector3(Mathf.Abs(initOffest.x), Mathf.Abs(initOffest.y), 1);
    }
}
