/*
 * Shows one sprite and lets its name, image and slicing be edited, and passes its attributes to a
 * shared attributes editor. Set(SpriteData) is the usual entry point. It keeps the data in sd,
 * shows the sprite through Set(Sprite), unlocks the edit controls only for data that is not
 * internal, and loads the attribute editor. The split sub-panel writes offset, padding and either
 * cell size or cell count from its input fields into sd, then asks sd to slice and refreshes the
 * sprite manager. Awake must run before Set so that imageInitSize holds the image box's starting
 * size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_SpriteEditor : MonoBehaviour
{
    public Image image;
    public InputField nameIF;

    public InputField sliceXIF;
    public InputField sliceYIF;

    public InputField sliceOffsetXIF;
    public InputField sliceOffsetYIF;
    public InputField slicePaddingXIF;
    public InputField slicePaddingYIF;

    public Button SetSpriteButton;
    public Button openSplitSpriteButton;
    public Button closeSplitSpriteButton;

    public Button numberSplitButton;
    public Button sizeSplitButton;

    public GameObject splitSpriteObj;

    public Text sizeText;

    /// <summary>
    /// Size of the image box as laid out in the prefab, read once in Awake; Set scales larger
    /// sprites down to fit inside it.
    /// </summary>
    Vector2 imageInitSize;

    public UI_ObjectAttributesEditor oae;

    private void Awake()
    {
        imageInitSize = image.GetComponent<RectTransform>().sizeDelta;

        nameIF.onEndEdit.AddListener(OnInputNameEnd);
        numberSplitButton.onClick.AddListener(OnClickNumberSplit);
        sizeSplitButton.onClick.AddListener(OnClickSizeSplit);

        openSplitSpriteButton.onClick.AddListener(OpenSpriteSplit);
        closeSplitSpriteButton.onClick.AddListener(CloseSpriteSplit);
    }
    public void Show() {
        gameObject.SetActive(true);
    }
    public void Hide() {
        gameObject.SetActive(false);
    }
    public void SetSprite() {
        UI_AddResourcePanel.Create(null, OnSetSpriteEnd);
    }
    /// <summary>
    /// Runs when the resource picker returns and hands the chosen sprite to the current sd.
    /// </summary>
    private void OnSetSpriteEnd(Sprite sp) {
        Debug.Log("SetEnd");
        sd.SaveSprtie(sp,0,0);
    }
    public void OnInputNameEnd(string name) {
        if (sd != null) {
            sd.name = name;
        }
    }
    /// <summary>
    /// Shows a bare sprite read-only: the edit controls are locked here, and only Set(SpriteData)
    /// unlocks them again.
    /// </summary>
    public void Set(Sprite sp) {
      
        gameObject.SetActive(true);
        sizeText.text = "图片尺寸："+sp.rect.size.x+"*"+sp.rect.size.y;
        nameIF.text = sp.name;

        SetSpriteButton.enabled = false;
        nameIF.interactable = false;
        openSplitSpriteButton.interactable = false;

        image.sprite = sp;
        // Native size is applied first so that sizeDelta holds the sprite's pixel size before it
        // is fitted.
        image.SetNativeSize();


        Vector2 vt = image.GetComponent<RectTransform>().sizeDelta;



        Vector2 vt2 = vt;//固定图片大小
        // Fits by the longer side and keeps the aspect ratio, so a 400*200 sprite in a 200*200 box
        // becomes 200*100. A sprite no larger than the box keeps its native size.
        if (vt.x > vt.y) {
            if (vt.x > imageInitSize.x) {
                vt2 = new Vector2(imageInitSize.x, imageInitSize.y * vt.y / vt.x);
            }
        } else if (vt.y > vt.x) {
            if (vt.y > imageInitSize.y) {
                vt2 = new Vector2(imageInitSize.x * vt.x / vt.y, imageInitSize.y);
            }
        }
        else {
            vt2 = new Vector2(Mathf.Clamp(vt.x, vt.x, imageInitSize.x), Mathf.Clamp(vt.y, vt.y, imageInitSize.y));
        }

        image.GetComponent<RectTransform>().sizeDelta = vt2;
    }
    private SpriteData sd;
    public void Set(SpriteData sd) {
        // Set(Sprite) runs first and locks the controls; the block below then unlocks them for
        // non-internal data, so this order must be kept.
        this.sd = sd;
        Set(sd.GetSprite());

        if (!sd.IsInternalData) {
            SetSpriteButton.enabled = true;
            openSplitSpriteButton.interactable = true;
            nameIF.text = sd.name;
            nameIF.interactable = true;
        }


        // The attribute editor gets the initial internal data as its baseline before the current
        // values, and valueSave is turned on only after both are loaded.
        ObjectAttributesDataArray oada = GameData.GetInstance().aada.GetObjectAttributeDataArray(sd, true);
        oae.SetInit(GameData.GetInstance().spda.GetInitInternalData(sd));
        oae.Set(sd, oada);
        oae.valueSave = true;
    }
    public void OpenSpriteSplit() {
        splitSpriteObj.gameObject.SetActive(true);
    }
    public void CloseSpriteSplit()
    {
        splitSpriteObj.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shared first step of both split buttons. Empty or negative offset and padding fields are
    /// reset to "0" and written back into the box so the user sees the value used, then copied into
    /// sd. Text that is not a whole number makes int.Parse throw.
    /// </summary>
    private void Slice() {

        if (sliceOffsetXIF.text == string.Empty || int.Parse(sliceOffsetXIF.text) < 0)
        {
            sliceOffsetXIF.text = "0";
        }

        if (sliceOffsetYIF.text == string.Empty || int.Parse(sliceOffsetYIF.text) < 0)
        {
            sliceOffsetYIF.text = "0";
        }

        if (slicePaddingXIF.text == string.Empty || int.Parse(slicePaddingXIF.text) < 0)
        {
            slicePaddingXIF.text = "0";
        }

        if (slicePaddingYIF.text == string.Empty || int.Parse(slicePaddingYIF.text) < 0)
        {
            slicePaddingYIF.text = "0";
        }


        sd.sliceOffsetX = int.Parse(sliceOffsetXIF.text);
        sd.sliceOffsetY = int.Parse(sliceOffsetYIF.text);

        sd.slicePaddingX = int.Parse(slicePaddingXIF.text);
        sd.slicePaddingY = int.Parse(slicePaddingYIF.text);

    }
    /// <summary>
    /// Size split reads the two slice fields as cell width and height, defaulting each to 16 when
    /// it is empty or not positive, so a blank form cuts 16*16 cells.
    /// </summary>
    public void OnClickSizeSplit() {
        Slice();

        if (sliceXIF.text == string.Empty || int.Parse(sliceXIF.text) <= 0)
        {
            sliceXIF.text = "16";
        }

        if (sliceYIF.text == string.Empty || int.Parse(sliceYIF.text) <= 0)
        {
            sliceYIF.text = "16";
        }

        sd.sliceWidthX = int.Parse(sliceXIF.text);
        sd.sliceWidthY = int.Parse(sliceYIF.text);

        sd.Slice();
        SpriteManager.UpdateSprite();
        CloseSpriteSplit();
    }
    /// <summary>
    /// Count split reuses the same two fields as the number of cells across and down, defaulting
    /// each to 1, so a blank form leaves one cell on each axis.
    /// </summary>
    public void OnClickNumberSplit()
    {
        Slice();
        if (sliceXIF.text == string.Empty || int.Parse(sliceXIF.text) <= 0)
        {
            sliceXIF.text = "1";
        }

        if (sliceYIF.text == string.Empty || int.Parse(sliceYIF.text) <= 0)
        {
            sliceYIF.text = "1";
        }

        sd.sliceNumberX = int.Parse(sliceXIF.text);
        sd.sliceNumberY = int.Parse(sliceYIF.text);

        sd.Slice();
        SpriteManager.UpdateSprite();
        CloseSpriteSplit();
    }
}
