/*
 * Fills this object with a grid of sprite images, each randomly scaled, rotated and jittered, and
 * scrolls them downward forever. Start measures the root canvas into a rect padded by 50 on every
 * side, and then CreateFo builds the grid once. Update moves every image in foList by foMove each
 * frame. When an image drops below the rect, Update puts it back at the top with a new random
 * scale and rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UI_BG : MonoBehaviour
{

    public Sprite foSprite;   //伙伴标志(Fellow Officials)

    int xFoCount = 8;  //伙伴标志x轴数量
    int yFoCount = 6;   //y轴数量

    float minFoSize = 0.15f;  //最小伙伴标志尺寸
    float maxFoSize = 0.2f;  //最大尺寸

    // 标志偏移
    float minFoOffset = -50;
    float maxFoOffset = 50;
    Vector2 foMove = new Vector2(0, -30);

    float minXFoOffsetPerLayer = 25;   //每层X标志偏移
    float maxXFoOffsetPerLayer = 50;   //最大
    /// <summary>
    /// Never assigned, so it stays 0 and rows get no extra vertical shift.
    /// </summary>
    float yFoOffsetPerLayer;    //每层Y标志偏移

    float minFoRotate;    //最小标志旋转
    float maxFoRotate = 360;   //最大

    RectTransform rootRt;
    Rect r;
    List<Image> foList = new List<Image>();
    void Start()
    {
        rootRt = transform.root.GetComponent<RectTransform>();
        r = new Rect();
        var size = rootRt.sizeDelta;
        // Example: a root of 800x600 gives a rect from (-50,-50) to (850,650), which is 900x700 in
        // size.
        r.min = new Vector2(-50, -50);
        r.max = size + new Vector2(50, 50);
        CreateFo();
    }

    void OnDestroy()
    {
        foList.Clear();
        foList = null;
    }

    void Update()
    {
        for (int i = 0; i < foList.Count; i++)
        {
            RectTransform rt = foList[i].rectTransform;
            rt.anchoredPosition += foMove * Time.deltaTime;
            // Only y is reset, so each image keeps its x and stays in its column.
            if (rt.anchoredPosition.y < r.yMin)
            {
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, r.yMax);
                rt.localScale = UnityEngine.Random.Range(minFoSize, maxFoSize) * Vector3.one;
                rt.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(minFoRotate, maxFoRotate));
            }
        }
    }

    void CreateFo()
    {
        // With the 900x700 rect, cells are 112.5 wide and about 116.7 tall, and 8 columns by 6
        // rows make 48 images.
        Vector2 offset = new Vector2(r.size.x / xFoCount, r.size.y / yFoCount);
        float xOffsetAdd = 0, yOffsetAdd = 0;

        for (int i = 0; i < yFoCount; i++)
        {
            for (int j = 0; j < xFoCount; j++)
            {
                Image img = new GameObject("FO", typeof(Image)).GetComponent<Image>();

                img.transform.SetParent(transform, false);

                img.sprite = foSprite;
                img.SetNativeSize();
                img.transform.localScale = UnityEngine.Random.Range(minFoSize, maxFoSize) * Vector3.one;
                img.rectTransform.anchorMin = new Vector2(0, 0);
                img.rectTransform.anchorMax = new Vector2(0, 0);

                img.rectTransform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(minFoRotate, maxFoRotate));

                // One random value is added to both x and y, so the jitter runs along the
                // diagonal.
                img.rectTransform.anchoredPosition =
                    new Vector2(offset.x * j + xOffsetAdd, offset.y * i + yOffsetAdd) +
                    UnityEngine.Random.Range(minFoOffset, maxFoOffset) * Vector2.one;

                foList.Add(img);
            }
            // Each later row shifts further right by a random 25 to 50 on top of the rows before
            // it, which staggers the grid.
            xOffsetAdd += UnityEngine.Random.Range(minXFoOffsetPerLayer, maxXFoOffsetPerLayer);
            yOffsetAdd += yFoOffsetPerLayer;
        }
    }
}
