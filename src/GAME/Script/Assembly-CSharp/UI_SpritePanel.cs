/*
 * Single shared picker that lists every SpriteData as a UI_SpriteFrame. Each Create call reuses or
 * builds the instance, rebuilds the frame list from SpriteManager and clears any earlier
 * selection. With a single-item callback, a click reports that sprite and hides the panel. With an
 * array callback, clicks gather frames and show a small thumbnail for each in imageArray, and
 * AddSprite reports them all. While active, the panel is registered with UIManager along with
 * AddSprite and Close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_SpritePanel : MonoBehaviour
{
    public delegate void D_OnSelect(SpriteData sd);
    public event D_OnSelect E_OnSelect;

    public delegate void D_OnSelect_Array(SpriteData[] sda);
    public event D_OnSelect_Array E_OnSelect_Array;

    /// <summary>
    /// Kept across calls; this class only hides the instance, so later Create calls reuse it.
    /// </summary>
    static UI_SpritePanel instance;

    public UI_SelectPanel sp;

    List<UI_SpriteFrame> sfList = new List<UI_SpriteFrame>();
    List<UI_SpriteFrame> selectSfList = new List<UI_SpriteFrame>();

    private void OnEnable()
    {
        UIManager.AddUI(gameObject, AddSprite, Close);
    }
    void OnDisable()
    {
        UIManager.RemoveUI(gameObject);
    }
    private void Awake()
    {
    }
    public static UI_SpritePanel Create() {
        if (!instance)
        {
            instance = OBJ.CreateUI("UI/GameEditor/UI_SpritePanel", UI_GameEditor.CanHideTransfrom).GetComponent<UI_SpritePanel>();
        }
        else {
            instance.gameObject.SetActive(true);
        }

        // Old frames are destroyed and the list emptied before refilling, so sprites added or
        // removed since the last opening show up.
        for (int i = 0; i < instance.sfList.Count; i++)
        {
            Destroy(instance.sfList[i].gameObject);
        }
        instance.sfList.Clear();
        SpriteData[] spda = SpriteManager.GetAllSpriteData();
        for (int i = 0; i < spda.Length; i++)
        {
            instance.Add(spda[i]);
        }

        instance.ClearSelectSpriteFrame();
        // A high sibling index moves the panel toward the end of its parent's children, so it
        // draws over them.
        instance.transform.SetSiblingIndex(100);
        return instance;
    }
    /// <summary>
    /// Clears the single-item callback so that OnSelect takes the array branch.
    /// </summary>
    public static UI_SpritePanel Create(D_OnSelect_Array callback)
    {
        UI_SpritePanel sp = Create();
        sp.E_OnSelect = null;
        sp.E_OnSelect_Array = callback;
        return sp;
    }
    /// <summary>
    /// Only sets the single-item handler; OnSelect checks it first, so it wins over any array
    /// handler left from earlier.
    /// </summary>
    public static UI_SpritePanel Create(D_OnSelect callback)
    {
        UI_SpritePanel sp = Create();
        sp.E_OnSelect = callback;
        return sp;
    }

    void Add(SpriteData sd) {
        UI_SpriteFrame sf = UI_SpriteFrame.Create(sd,grid);
        sfList.Add(sf);
        sf.E_OnClick += OnSelect;   
    }
    /// <summary>
    /// In array mode, a second click on the same frame adds it again, so the reported array can
    /// hold duplicates.
    /// </summary>
    void OnSelect(UI_SpriteFrame sf) {
        if (E_OnSelect!=null)
        {
            E_OnSelect(sf.sd);
            gameObject.SetActive(false);
        }
        else if (E_OnSelect_Array!=null){
            SelectSpriteFrame(sf);
            selectSfList.Add(sf);
        }
    }
    public Transform grid;
    public RectTransform imageArray;
    /// <summary>
    /// GetComponentsInChildren also returns imageArray itself, which is skipped so that only the
    /// thumbnails are destroyed.
    /// </summary>
    void ClearSelectSpriteFrame() {
        for (int i = 0; i < selectSfList.Count; i++)
        {
            CancelSelectSpriteFrame(selectSfList[i]);
        }
        selectSfList.Clear();

        RectTransform[] rtArray = imageArray.GetComponentsInChildren<RectTransform>();
        for (int i = 0; i < rtArray.Length; i++)
        {
            if (rtArray[i]!=imageArray)
            {
                Destroy(rtArray[i].gameObject);
            }
        }

        
    }
    void SelectSpriteFrame(UI_SpriteFrame sf) {
        // Each thumbnail is a holder object with an Image child under imageArray. The Image
        // ignores raycasts so thumbnails do not block clicks, and it is sized from a 24*24 box.
        GameObject parent = new GameObject("parent", new System.Type[] { typeof(RectTransform) }  );
        parent.transform.SetParent(imageArray,false);


        GameObject image = new GameObject("Image",new System.Type[] { typeof(Image) });

        image.GetComponent<Image>().raycastTarget = false;
        image.GetComponent<Image>().sprite = sf.image.sprite;
        image.GetComponent<RectTransform>().sizeDelta = Tool.GetSpriteSize(image.GetComponent<Image>().sprite,new Vector2(24,24));

        image.transform.SetParent(parent.transform, false);

    }
    void CancelSelectSpriteFrame(UI_SpriteFrame sf) {
    }


    public void Close() {
        E_OnSelect = null;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Case-insensitive substring filter on frame names; an empty query shows every frame.
    /// </summary>
    public void Lookup(InputField IF) {
        Debug.Log(333);
        for (int i = 0; i < sfList.Count; i++)
        {
            if (sfList[i].nameText.text.ToUpper().Contains(IF.text.ToUpper())|| IF.text==string.Empty)
            {
                sfList[i].gameObject.SetActive(true);
            }
            else {
                sfList[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Builds the array in click order from selectSfList; the panel hides even when no array
    /// handler is set.
    /// </summary>
    public void AddSprite() {
        if (E_OnSelect_Array != null) {
            SpriteData[] sda = new SpriteData[selectSfList.Count];
            for (int i = 0; i < selectSfList.Count; i++)
            {
                sda[i] = selectSfList[i].sd;
            }
            E_OnSelect_Array(sda);
        }
        gameObject.SetActive(false);
    }
}
