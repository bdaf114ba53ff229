/*
 * Editor panel that lists the animations of one AnimationData as UI_AnimationFrame rows inside a
 * grid. Set rebuilds the rows from the data's array, Add appends a new entry both to the data and
 * to the rows, and Delete removes it from both; rows report deletions and finished sprite edits
 * back through delegates. After a sprite edit the grid is widened, one frame later, to fit the
 * widest row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 动画编辑面板
/// </summary>
public class UI_AnimationEditor : MonoBehaviour {

    public RectTransform grid;

    public Button addButton;

    AnimationData ad;

    float minWidth;

    List<UI_AnimationFrame> list = new List<UI_AnimationFrame>();
    bool updateGridSize = true;

    void Start()
    {
        addButton.onClick.AddListener(Add);
        // The starting grid width is the lower bound used when resizing.
        minWidth = ((grid.transform) as RectTransform).sizeDelta.x;
    }

    public void Set(AnimationData ad)
    {
        this.ad = ad;
        Clear();
        for (int i = 0; i < ad.aidArray.Length; i++)
        {
            Add(ad.aidArray[i]);
        }
        gameObject.SetActive(true);
    }

    void Clear()
    {
        for (int i = 0; i < list.Count; i++)
        {
            Destroy(list[i].gameObject);
        }
        list.Clear();
    }

    /// <summary>
    /// Runs only when flagged and takes the widest row grid; if that exceeds the starting width,
    /// 100 is added. Example: start 400, widest row 520, so the grid becomes 620 wide with cells
    /// 610 wide.
    /// </summary>
    void LateUpdate()
    {
        if (updateGridSize)
        {
            updateGridSize = false;
            float width = minWidth;
            for (int i = 0; i < list.Count; i++)
            {
                if (((list[i].grid.transform as RectTransform).sizeDelta.x > width))
                {
                    width = (list[i].grid.transform as RectTransform).sizeDelta.x;
                }
            }
            if (width != minWidth)
            {
                width += 100;
                grid.sizeDelta = new Vector2(width, grid.sizeDelta.y);
                grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width - 10, grid.GetComponent<GridLayoutGroup>().cellSize.y);
            }
        }
    }

    public void Add()
    {
        AnimationInfoData aid = new AnimationInfoData();
        // A new entry starts with a single "Null" icon path; the first animation added to an empty
        // set is named Idle.
        aid.iconPath = new string[] { "Null" };
        if (ad != null)
        {
            if (ad.aidArray.Length <= 0)
            {
                aid.name = "Idle";
            }

            // Arrays have fixed length, so the data's array is replaced by a copy one element
            // longer.
            AnimationInfoData[] aidArray_new = new AnimationInfoData[ad.aidArray.Length + 1];
            ad.aidArray.CopyTo(aidArray_new, 0);
            aidArray_new[aidArray_new.Length - 1] = aid;
            ad.aidArray = aidArray_new;
        }
        Add(aid);
    }

    public void Add(AnimationInfoData aid)
    {
        UI_AnimationFrame af = UI_AnimationFrame.Create(grid, aid);
        af.De_OnDelete = Delete;

        af.De_OnSetAnimationEnd = UpdateGridSize;
        list.Add(af);
    }

    public void UpdateGridSize()
    {
        // The flag is raised on the following frame, so LateUpdate measures the row sizes after
        // the edit's frame.
        StartCoroutine(UpdateGridSize_I());
    }

    public IEnumerator UpdateGridSize_I()
    {
        yield return null;
        updateGridSize= true;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="af"></param>
    public void Delete(UI_AnimationFrame af)
    {
        if (ad != null)
        {
            list.Remove(af);
            // Builds an array one shorter, copying every entry except the deleted row's data.
            int j = 0;
            AnimationInfoData[] aidArray_new = new AnimationInfoData[ad.aidArray.Length - 1];
            for (int i = 0; i < ad.aidArray.Length; i++)
            {
                if (ad.aidArray[i] != af.aid)
                {
                    aidArray_new[j] = ad.aidArray[i];
                    j++;
                }
            }
            ad.aidArray = aidArray_new;
        }
    }
}
