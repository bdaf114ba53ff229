/*
 * Edits the game's descriptive info held in GameData: name, author, description, player limit,
 * type, difficulty, icon and star data. Start fills both dropdowns from enum names, hooks their
 * handlers and calls Load. Load copies GameData into the widgets, and it runs again whenever
 * GameEditor raises E_OnLoadGameEnd while this object is enabled. Edits flow back through
 * OnInputEnd, the dropdown handlers and the icon callbacks, which write straight into GameData's
 * gid and egid. Star frames are rebuilt from egid.sdArray on each Load and are copied back only
 * when SaveStarData is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_GameInfoEditor : MonoBehaviour
{
    public Image              iconImage;
    public RawImage           miniMapImage;
    public InputField         gameNameIF;
    public InputField         authorNameIF;
    public InputField         gameDescribeIF;
    public InputField         maxPlayerNumberIF;
    public Dropdown           gameTypeDropdown;
    public Dropdown           gameDifficultyDropdown;
    public Transform          starGrid;
    public Button             useDefIconButton;

    /// <summary>
    /// Star frames currently shown under starGrid, in the same order as egid.sdArray; LoadStarData
    /// creates and destroys them.
    /// </summary>
    public List<UI_StarFrame> sdList = new List<UI_StarFrame>();

    void Awake()
    {
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so a hidden editor does not refresh when a game finishes
        // loading.
        GameEditor.E_OnLoadGameEnd += Load;
    }

    private void OnDisable()
    {
        GameEditor.E_OnLoadGameEnd -= Load;
    }

    void Start()
    {
        // Option index i matches enum name index i, and Load and the dropdown handlers rely on
        // this to map between dropdown values and stored names.
        string[] gType = System.Enum.GetNames(typeof(GameFileFindInfo.GameType));

        for (int i = 0; i < gType.Length; i++)
        {
            // Uses the InfoAttribute's Name as the label when the enum member has one, otherwise
            // the raw member name.
            InfoAttribute    ia = Tool.GetInfoAttribute(typeof(GameFileFindInfo.GameType), gType[i]);
            Dropdown.OptionData od;

            if (ia != null)
                od = new Dropdown.OptionData(ia.Name);
            else
                od = new Dropdown.OptionData(gType[i]);

            gameTypeDropdown.options.Add(od);

            if (i == 0)
            {
                // Adding options does not refresh the caption on its own, so the first option's
                // text is shown until a value is chosen.
                gameTypeDropdown.captionText.text = gameTypeDropdown.options[i].text;
            }
        }



        gType = System.Enum.GetNames(typeof(GameFileFindInfo.GameDifficulty));

        for (int i = 0; i < gType.Length; i++)
        {
            InfoAttribute    ia = Tool.GetInfoAttribute(typeof(GameFileFindInfo.GameDifficulty), gType[i]);
            Dropdown.OptionData od;

            if (ia != null)
                od = new Dropdown.OptionData(ia.Name);
            else
                od = new Dropdown.OptionData(gType[i]);

            gameDifficultyDropdown.options.Add(od);

            if (i == 0)
            {
                gameDifficultyDropdown.captionText.text = gameDifficultyDropdown.options[i].text;
            }
        }

        gameTypeDropdown.onValueChanged.AddListener(OnSetDropdown_GT);
        gameDifficultyDropdown.onValueChanged.AddListener(OnSetDropdown_GD);
        useDefIconButton.onClick.AddListener(OnClickUseDefIconButton);

        // Runs after the listeners are attached, so dropdown values set by Load also pass through
        // the change handlers.
        Load();
    }

    void UpdateIconImage()
    {
        // The minimap preview is shown only while the icon is the null sprite, meaning no custom
        // icon is set.
        if (iconImage.sprite == SpriteManager.GetNullSprite())
        {
            miniMapImage.gameObject.SetActive(true);
        }
        else
        {
            miniMapImage.gameObject.SetActive(false);
        }

    }

    void Load()
    {
        gameNameIF.text       = GameData.GetInstance().gid.name;
        authorNameIF.text     = GameData.GetInstance().gid.author;
        gameDescribeIF.text   = GameData.GetInstance().egid.describe;
        maxPlayerNumberIF.text = GameData.GetInstance().egid.maxPlayerNumber.ToString();
        iconImage.sprite      = SpriteManager.GetSprite(GameData.GetInstance().egid.iconPath, false);
        UpdateIconImage();

        // A null type leaves the dropdown at its current index, and so does a stored name that
        // matches no enum member.
        if (GameData.GetInstance().gid.gt != null)
        {
            string[] gType = System.Enum.GetNames(typeof(GameFileFindInfo.GameType));

            for (int i = 0; i < gType.Length; i++)
            {
                if (gType[i] == GameData.GetInstance().gid.gt)
                {
                    gameTypeDropdown.value = i;
                    break;
                }
            }
        }

        if (GameData.GetInstance().gid.gd != null)
        {
            string[] gType = System.Enum.GetNames(typeof(GameFileFindInfo.GameDifficulty));

            for (int i = 0; i < gType.Length; i++)
            {
                if (gType[i] == GameData.GetInstance().gid.gd)
                {
                    gameDifficultyDropdown.value = i;
                    break;
                }
            }
        }


        LoadStarData();
    }

    /// <summary>
    /// Destroys the previous frames before rebuilding, so repeated loads don't stack duplicates; an
    /// empty sdArray leaves the grid empty.
    /// </summary>
    void LoadStarData()
    {
        for (int i = 0; i < sdList.Count; i++)
        {
            Destroy(sdList[i].gameObject);
        }
        sdList.Clear();

        for (int i = 0; i < GameData.GetInstance().egid.sdArray.Length; i++)
        {
            sdList.Add(UI_StarFrame.Create(GameData.GetInstance().egid.sdArray[i], starGrid));
        }
    }

    public void SaveStarData()
    {
        // With no frames, the stored array is kept as it is rather than replaced by an empty one.
        if (sdList.Count <= 0)
            return;

        StarData[] sda = new StarData[sdList.Count];

        for (int i = 0; i < sdList.Count; i++)
        {
            sda[i] = sdList[i].sd;
        }

        GameData.GetInstance().egid.sdArray = sda;
    }

    /// <summary>
    /// Matches the field by reference against the four known fields; any other InputField is
    /// ignored.
    /// </summary>
    public void OnInputEnd(InputField IF)
    {
        if (IF == gameNameIF)
        {
            GameData.GetInstance().gid.name = IF.text;
        }
        else if (IF == authorNameIF)
        {
            GameData.GetInstance().gid.author = IF.text;
        }
        else if (IF == gameDescribeIF)
        {
            GameData.GetInstance().egid.describe = IF.text;
        }
        else if (IF == maxPlayerNumberIF)
        {
            int maxPlayerNumber;
            // Text that isn't a whole number, such as "abc" or "3.5", keeps the previous player
            // limit.
            if (int.TryParse(IF.text, out maxPlayerNumber))
                GameData.GetInstance().egid.maxPlayerNumber = maxPlayerNumber;
        }
    }

    void OnSetDropdown_GD(int value)
    {
        string[] gType = System.Enum.GetNames(typeof(GameFileFindInfo.GameDifficulty));

        // Skips dropdown indexes past the end of the enum, which would happen if the dropdown held
        // extra options.
        if (gameDifficultyDropdown.value < gType.Length)
        {
            GameData.GetInstance().gid.gd = gType[gameDifficultyDropdown.value];
        }
        // The "None" member is stored as null, so Load leaves the dropdown unchanged for it.
        if(GameData.GetInstance().gid.gd =="None")
            GameData.GetInstance().gid.gd = null;
    }

    void OnSetDropdown_GT(int value)
    {
    string[] gType = System.Enum.GetNames(typeof(GameFileFindInfo.GameType));

        if (gameTypeDropdown.value < gType.Length)
        {
            GameData.GetInstance().gid.gt = gType[gameTypeDropdown.value];
        }
        if(GameData.GetInstance().gid.gt =="None")
            GameData.GetInstance().gid.gt = null;
    }

    public void OnClickIconImage()
    {
        UI_SpritePanel.Create(OnSelectSprite);
    }

    void OnClickUseDefIconButton()
    {
        // Reverting to the default clears both the path and any stored copy of the icon and
        // switches to the minimap, which UpdateIconImage then shows.
        iconImage.sprite = SpriteManager.GetNullSprite();
        GameData.GetInstance().egid.iconPath = null;
        GameData.GetInstance().egid.useMiniMap = true;
        GameData.GetInstance().egid.icon = null;
        UpdateIconImage();
    }


    void OnSelectSprite(SpriteData sd)
    {
        GameData.GetInstance().egid.useMiniMap = false;
        iconImage.sprite = sd.GetSprite();
        GameData.GetInstance().egid.iconPath = sd.id;

        Debug.Log(GameData.GetInstance().egid.iconPath);
        Debug.Log(sd.IsInternalData);

        // Only sprites that aren't internal data have their image copied into egid.icon, which is
        // created on first need; internal sprites are referenced by iconPath alone.
        if (!sd.IsInternalData)
        {
            if (GameData.GetInstance().egid.icon == null)
                GameData.GetInstance().egid.icon = new SpriteData();
            GameData.GetInstance().egid.icon.SaveSprtie(sd.GetSprite(), 0, 0, null);
        }

        UpdateIconImage();
    }
}
