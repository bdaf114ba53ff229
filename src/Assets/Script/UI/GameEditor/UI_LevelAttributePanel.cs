/*
 * Edits one level's attributes: name, odd grid size, the four edge offsets, background and music.
 * SetLevelData or SetLevel picks the Level through LevelManager and fills the fields, and
 * SetLevelData also snapshots the offsets and the background and music IDs so OnCancel can restore
 * them. Each edit writes to the level's LevelData and then calls LevelManager.SelectLevel to apply
 * it. OnConfirm asks LevelManager for units colliding with the walls and offers to delete them
 * before closing. While the panel is enabled, E_SelectLevel keeps the fields and the music label
 * in step with the selected level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelAttributePanel : MonoBehaviour
{
    public Text        nameLabel;
    public Text        xLabel;
    public Text        yLabel;
    public Text        selectLevelText;
    public InputField  nameInputField;
    public InputField  xInputField;
    public InputField  yInputField;
    public InputField  leftOffsetInputField;
    public InputField  rightOffsetInputField;
    public InputField  upOffsetInputField;
    public InputField  downOffsetInputField;
    public Button      confirmButton;
    public Button      cancelButton;
    public RectTransform editPanel;
    public RectTransform bgmEditPanel;

    /// <summary>
    /// Set by UI_LevelEditor in its Awake; DeleteLevel uses its select panel.
    /// </summary>
    [HideInInspector]public UI_LevelEditor le;

    /// <summary>
    /// Set to the first level loaded and not changed afterwards.
    /// </summary>
    private Level lastLevel;
    private Level currentLevel;
    private UI_SelectFrame currentSF;
    private UI_EditFrame bgmEF;

    private string gbdID;
    private string adID;

    /// <summary>
    /// Units found by the last wall collision check; they are deleted only if the user agrees in
    /// OnConfirm's dialog.
    /// </summary>
    private PlaceUnit[] puArray;

    /// <summary>
    /// Offsets captured when SetLevelData ran, left and right here and up and down in the next
    /// field; OnCancel writes them back.
    /// </summary>
    private Vector2 initLevelOffsetX;
    private Vector2 initLevelOffsetY;

    private LevelData currentLD;

    void Start()
    {
        nameLabel.text           = Language.GetEditorValue(nameLabel.text);
        xLabel.text              = Language.GetEditorValue(xLabel.text);
        yLabel.text              = Language.GetEditorValue(yLabel.text);
        selectLevelText.text     = Language.GetEditorValue(selectLevelText.text);

        leftOffsetInputField.onEndEdit.AddListener( OnLeftOffsetInputEnd );
        rightOffsetInputField.onEndEdit.AddListener( OnRightOffsetInputEnd );
        upOffsetInputField.onEndEdit.AddListener( OnUpOffsetInputEnd );
        downOffsetInputField.onEndEdit.AddListener( OnDownOffsetInputEnd );

        // On phones the offset fields take standard text entry, and the end-edit handlers' parsing
        // still rejects anything that isn't an integer.
        if(Data.GamePlatform == GamePlatform.Phone)
        {
            leftOffsetInputField.contentType     = InputField.ContentType.Standard;
            rightOffsetInputField.contentType    = InputField.ContentType.Standard;
            upOffsetInputField.contentType       = InputField.ContentType.Standard;
            downOffsetInputField.contentType     = InputField.ContentType.Standard;
        }
    
        confirmButton.onClick.AddListener( OnConfirm );
        cancelButton.onClick.AddListener( OnCancel );

        // Each button frame is created under the previous one, so the chain hangs off editPanel in
        // this order.
        editPanel.anchoredPosition -= new Vector2(35, 0);
        UI_EditFrame ef1 = UI_EditFrame.CreateButton(editPanel, "设置背景", OnSetBG);
        UI_EditFrame ef2 = UI_EditFrame.CreateButton(ef1.transform, "使用默认背景", OnSetDefBG);
         
        UI_EditFrame ef3 = UI_EditFrame.CreateButton(ef2.transform, "其他设置", OnClickOtherSet);

        // bgmEF is a text frame showing the current music ID, refreshed in OnSelectLevel.
        bgmEF = UI_EditFrame.Create(bgmEditPanel);
        bgmEF.text.color = Color.blue;
        UI_EditFrame ef4 = UI_EditFrame.CreateButton(bgmEF.transform, "设置音乐", OnSetBGM);
        ef4.text.color = Color.blue;
        UI_EditFrame ef5 = UI_EditFrame.CreateButton(ef4.transform, "使用默认音乐", OnSetDefBGM);
        ef5.text.color = Color.blue;
    }

    void OnSetBG()
    {
        UI_ObjectSelectPanel_New osp = UI_ObjectSelectPanel_New.Create(transform, "背景", true);
        osp.De_Callback_ObjectData += OnSetBGEnd;
    }

    void OnSetDefBG()
    {
        // A null background ID stands for the default background.
        currentLD.gbdID = null;
        UpdateLevel();
    }

    void OnClickOtherSet()
    {
        UI_ObjectAttributesEditor.Create(null).Add(Level.GetCurrentLevel().ld, null);
    }

    void OnSetBGEnd(object obj)
    {
        if (obj is GameBackgroundData)
        {
            currentLD.gbdID = ((GameBackgroundData)obj).id;
            UpdateLevel();
        }
    }

    void OnSetBGM()
    {
        UI_ObjectSelectPanel_New osp = UI_ObjectSelectPanel_New.Create(transform, "声音", true);
        osp.De_Callback_ObjectData += OnSetBGMEnd;
    }

    void OnSetDefBGM()
    {
        currentLD.adID = null;
        UpdateLevel();
    }

    void OnSetBGMEnd(object obj)
    {
        Debug.Log(obj);

        if (obj is AudioData)
        {
            currentLD.adID = ((AudioData)obj).id;
            UpdateLevel();
        }

    }

    private void OnEnable()
    {
        EventManager.E_SelectLevel += OnSelectLevel;
    }

    private void OnDisable()
    {
        EventManager.E_SelectLevel -= OnSelectLevel;
    }

    void OnSelectLevel(Level level)
    {
        // Fields are reloaded only when a different level's data is selected, so reselecting the
        // same level keeps the current field text and the cancel snapshot.
        if (level.ld != currentLD)
            SetLevelData(level.ld);
        
            
        if(bgmEF != null)
        {
            // A null music ID shows the game's default BGM name taken from GameData.
            if (currentLD.adID == null)
                bgmEF.SetTextContent(GameData.GetInstance().Gatd.defBGM);
            else
                bgmEF.SetTextContent(currentLD.adID);

            bgmEF.SetTextWidth(100f);
            bgmEF.text.alignment = TextAnchor.MiddleCenter;
            bgmEF.text.verticalOverflow = VerticalWrapMode.Overflow;
        }

    }

    void OnLeftOffsetInputEnd(string value)
    {
        // Empty text leaves the offset unchanged. Text that int.Parse rejects, such as "1.5", is
        // caught and ignored too, so the level is not reapplied.
        if (value == string.Empty)
            return;
        try
        {
            currentLevel.ld.leftOffset = int.Parse(value);
            UpdateLevel();
        }
        catch (System.Exception)
        {  
            
        }
    }

    void OnRightOffsetInputEnd(string value)
    {
        if (value == string.Empty)
            return;
        try
        {
            currentLevel.ld.rightOffset = int.Parse(value);
            UpdateLevel();
        }
        catch (System.Exception)
        {       
        }
    }

    void OnUpOffsetInputEnd(string value)
    {
        if (value == string.Empty)
            return;
        try
        {
            currentLevel.ld.upOffset = int.Parse(value);
            UpdateLevel();
        }
        catch (System.Exception)
        {
            
        }
    }

    void OnDownOffsetInputEnd(string value)
    {
        if (value == string.Empty)
            return;
        try
        {
            currentLevel.ld.downOffset = int.Parse(value);
            UpdateLevel();
        }
        catch (System.Exception)
        {
            
        }
    }

    public void InputEnd(InputField inputField)
    {

        // SetLevel or SetLevelData must run first; until then, edits are ignored.
        if (currentLevel == null)
            return;

        if (inputField == nameInputField)
        {

            if (!currentLevel.name.Equals(inputField.text))
            {
                // After the rename, the field is reset from the level's stored name and the select
                // frame from ld.name, so both show what was actually kept.
                LevelManager.GetInstance().SetLevelName(currentLevel, inputField.text );
                inputField.text = currentLevel.name;
                if(currentSF)
                {
                    currentSF.SetText( currentLevel.ld.name );
                }
            }
        }
        else if (inputField == xInputField || inputField == yInputField)
        {
            int value;
            if (!int.TryParse(inputField.text, out value))
                value = inputField == xInputField ? currentLevel.ld.x : currentLevel.ld.y;

            // Sizes are kept odd within 1 to 99: 0 becomes 1, 4 becomes 5 and 100 clamps to 99. An
            // even value is raised by one, which never passes 99 because 98 becomes 99.
            value = Mathf.Clamp(value, 1, 99);

            if(value %2 == 0)
            {
                value += 1;
            }

            inputField.text = value.ToString();

            if (inputField == xInputField)
            {
                currentLevel.ld.x = value;
            }
            else
            {
                currentLevel.ld.y = value;
            }
        }


        LevelManager.SelectLevel(currentLevel);
    }

    void UpdateLevel()
    {
        LevelManager.SelectLevel(currentLevel);
    }

    void OnDeleteWallCollisionUnit()
    {
        if (puArray != null && puArray.Length > 0)
        {
            for (int i = 0; i < puArray.Length; i++)
            {
                PlaceUnitManager.DeletePlaceUnit(puArray[i]);
            }
        }

        Close();
    }

    void OnCancelDeleteWallCollisionUnit()
    {
        Close();
    }

    public void DeleteLevel()
    {
        if (LevelManager.Delete(currentLevel))
        {
            // The index is read before removal so the selection moves to the same position
            // afterwards; a frame that isn't found (-1) selects the first entry.
            int index = le.sp.GetSelectFrameIndex(currentSF);

            if (index < 0)
                index = 0;

            le.sp.Remove(currentSF);
            le.sp.Select(index);
        }
    }

    public void SelectLevel()
    {
        LevelManager.SelectLevel(currentLevel);
    }

    public void SetLevelData(LevelData ld)
    {
        Level level = LevelManager.GetLevel(ld);

        currentLevel      = level;

        if (lastLevel == null)
            lastLevel         = currentLevel;

        nameInputField.text = currentLevel.ld.name;
        xInputField.text    = currentLevel.ld.x.ToString();
        yInputField.text    = currentLevel.ld.y.ToString();

        leftOffsetInputField.text = currentLevel.ld.leftOffset.ToString();
        rightOffsetInputField.text = currentLevel.ld.rightOffset.ToString();
        upOffsetInputField.text = currentLevel.ld.upOffset.ToString();
        downOffsetInputField.text = currentLevel.ld.downOffset.ToString();

        initLevelOffsetX = new Vector2(currentLevel.ld.leftOffset, currentLevel.ld.rightOffset);
        initLevelOffsetY = new Vector2(currentLevel.ld.upOffset, currentLevel.ld.downOffset);

        //初始化背景ID
        currentLD = ld;
        // Kept for OnCancel, which restores them along with the offsets.
        gbdID     = currentLD.gbdID;
        adID      = currentLD.adID;

        SelectLevel();
    }

    void OnConfirm()
    {
        // If any units collide with the walls, a confirm dialog deletes them on yes; either answer
        // closes the panel.
        puArray = LevelManager.GetInstance().WallCollisionDetection();
        Debug.Log(puArray.Length);
        if(puArray.Length > 0)
        {
            UI_Confirmed.Create("删除碰撞单位？", "是否删除边界碰撞的单位？", OnDeleteWallCollisionUnit).E_OnClickNoButton += OnCancelDeleteWallCollisionUnit;
        }
        else
        {
            Close();
        }
    }

    void OnCancel()
    {
        // Restores the snapshot taken in SetLevelData; name and size edits are not reverted.
        currentLevel.ld.leftOffset = (int)initLevelOffsetX.x;
        currentLevel.ld.rightOffset = (int)initLevelOffsetX.y;
        currentLevel.ld.upOffset = (int)initLevelOffsetY.x;
        currentLevel.ld.downOffset = (int)initLevelOffsetY.y;
        currentLevel.ld.gbdID = gbdID;
        currentLevel.ld.adID  = adID;
        UpdateLevel();
        Close();
    }

    void Close()
    {
        this.gameObject.SetActive(false);
    }

    public void SetLevel(UI_SelectFrame sf)
    {
        // Looks the level up by using the frame's value as a level name. Unlike SetLevelData, it
        // refreshes only the name and size fields and takes no cancel snapshot.
        Level level = LevelManager.GetLevel_Name(sf.value);

        Debug.Log(level.name);
        currentSF         = sf;
        currentLevel      = level;

        if (lastLevel == null)
            lastLevel = currentLevel;

        nameInputField.text = currentLevel.ld.name;
        xInputField.text    = currentLevel.ld.x.ToString();
        yInputField.text    = currentLevel.ld.y.ToString();

        SelectLevel();
    }
}
