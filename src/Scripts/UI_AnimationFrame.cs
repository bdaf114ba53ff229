/*
 * One row of the animation editor: it shows the sprites of a single AnimationInfoData as
 * thumbnails, plays it in a preview and offers editing controls. Awake builds a chain of
 * UI_EditFrame controls, each parented under the previous one; Set binds the value controls to the
 * data, refreshes the thumbnails and starts the preview. Sprite editing goes through
 * UI_SpritePanel, whose result is written into the data before the thumbnails are rebuilt and the
 * owner is notified; deletion notifies the owner before destroying the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_AnimationFrame : MonoBehaviour {

    public delegate void D_OnDelete(UI_AnimationFrame af);
    public delegate void D_OnSetAnimationEnd();

    public UnitAnimation ua;

    public GridLayoutGroup grid;

    UI_EditFrame addEf;
    UI_EditFrame editEf;
    UI_EditFrame clearEf;
    UI_EditFrame nameEF;
    UI_EditFrame tagEF;
    UI_EditFrame playTimeEF;
    UI_EditFrame priorityEF;
    UI_EditFrame loopEF;

    UI_EditFrame deleteEF;

    /// <summary>
    /// 编辑面板
    /// </summary>
    [SerializeField]
    public RectTransform editPanel;

    public AnimationInfoData aid;

    public D_OnDelete De_OnDelete;

    public D_OnSetAnimationEnd De_OnSetAnimationEnd;

    List<Image> imageList = new List<Image>();

	void Awake()
    {      

        // Each control is created under the previous control's transform, so the order of these
        // calls is the order of the chain.
        editEf = UI_EditFrame.CreateButton(editPanel.transform, "编辑动画",OnClickEditAnimation);
        nameEF = UI_EditFrame.Create(editEf.transform, "名字");
        tagEF = UI_EditFrame.Create(nameEF.transform, "标签");
        playTimeEF = UI_EditFrame.Create(tagEF.transform, "播放时间");
        priorityEF = UI_EditFrame.Create(playTimeEF.transform, "优先级");
        loopEF = UI_EditFrame.Create(priorityEF.transform, "循环");
        deleteEF = UI_EditFrame.CreateButton(loopEF.transform, "<color=red>删除</color>", OnClickDeleteAnimation);
    }

    /// <summary>
    /// 点击了编辑动画的按钮
    /// </summary>
    void OnClickEditAnimation()
    {
        UI_SpritePanel.Create(OnSetAnimationEnd);
    }

    /// <summary>
    /// 点击了删除动画的按钮
    /// </summary>
    void OnClickDeleteAnimation()
    {
        // A row with no bound data ignores delete, so the owner is never asked to remove a null
        // entry.
        if (aid == null)
        {
            return;
        }
        // The owner is told first, while this row and its data still exist; the row destroys
        // itself afterwards.
        if (De_OnDelete != null)
            De_OnDelete(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// 编辑动画结束
    /// </summary>
    /// <param name="sps"></param>
    void OnSetAnimationEnd(SpriteData[] sps)
    {
        if (aid != null)
        {
            // The sprites are stored before UpdateImage, which reads them back from the data.
            aid.SetSpriteArray(sps);
        }

        UpdateImage();

        // The owner callback runs last, after the new thumbnails have been added.
        if (De_OnSetAnimationEnd != null)
            De_OnSetAnimationEnd();
    }

    void OnSetNameEnd(string name)
    {

    }

    void OnSetPlayTimeEnd(string time)
    {

    }

    void OnSetLoopEnd(bool be)
    {

    }

    /// <summary>
    /// 清空图片
    /// </summary>
    void ClearImage()
    {
        for (int i = 0; i < imageList.Count; i++)
        {
            // Each image sits inside its own holder object, so destroying the holder removes both.
            Destroy(imageList[i].transform.parent.gameObject);
        }
        imageList.Clear();
    }

    /// <summary>
    /// 添加图片
    /// </summary>
    /// <param name="sp"></param>
    void AddImage(Sprite sp)
    {
        // The holder is the grid cell; the image inside it is sized by Tool.GetSpriteSize against
        // the grid's cell size.
        RectTransform rt = new GameObject("ImageBottom", typeof(RectTransform)).GetComponent<RectTransform>();
        Image img = new GameObject("Image", typeof(Image)).GetComponent<Image>();
        rt.transform.SetParent(grid.transform,false);
        img.transform.SetParent(rt, false);
        img.transform.localPosition = Vector2.zero;
        img.sprite = sp;
        img.GetComponent<RectTransform>().sizeDelta = Tool.GetSpriteSize(img.sprite, grid.cellSize);
        imageList.Add(img);
    }

    /// <summary>
    /// 更新图片
    /// </summary>
    void UpdateImage()
    {
        if (aid == null)
        {
            return;
        }
        ClearImage();
        for (int i = 0; i < aid.GetSpriteArray().Length; i++)
        {
            AddImage(aid.GetSpriteArray()[i]); 
        }
    }

    public void Set(AnimationInfoData aid)
    {
        this.aid = aid;
        // Each control receives the data object together with one member name given as a string.
        nameEF.ValueEdit(aid, "name");
        playTimeEF.ValueEdit(aid, "playTime");
        tagEF.ValueEdit(aid, "tag");
        priorityEF.ValueEdit(aid, "priority");
        loopEF.ValueEdit(aid, "loop");


        UpdateImage();
        ua.Play(aid,true);
    }

    public static UI_AnimationFrame Create(Transform parent, AnimationInfoData aid)
    {
        // Set runs straight after instantiation, relying on Awake having already created the
        // controls it binds.
        UI_AnimationFrame af = OBJ.CreateUI("UI/GameEditor/UI_AnimationFrame", parent).GetComponent<UI_AnimationFrame>();
        af.Set(aid);
        
        return af;
    }

}
