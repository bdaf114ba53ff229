/*
 * Collects map search criteria from text fields and two dropdowns and passes them to a callback.
 * GameFileFindInfo carries the criteria, storing type, difficulty and process as enum member names
 * rather than values, and maps those names to their Info display names. The panel fills its
 * dropdowns in enum order, so on confirm a dropdown index is read back as the enum name at that
 * index. A confirm with every criterion empty or None passes null instead of the info object.
 * Panels made by Create are hidden on close; others are destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 存档信息
/// </summary>
public class GameFileFindInfo
{
    #region Enum
    public enum GameType
    {
        [Info(Name = "无")]
        None,
        [Info(Name = "常规")]
        OL,
        [Info(Name = "坑向")]
        KL,
    }

    public enum GameDifficulty
    {
        [Info(Name = "无")]
        None,
        [Info(Name = "简单")]
        Easy,
        [Info(Name = "中等")]
        Medium,
        [Info(Name = "困难")]
        Hard,
        [Info(Name = "受苦")]
        Suffer,
    }

    public enum GameProcess
    {
        [Info(Name = "不选择")]
        None,
        [Info(Name = "短流程")]
        ShortProcess,
        [Info(Name = "中等流程")]
        MediumProcess,
        [Info(Name = "长流程")]
        LongProcess,
    }
    #endregion

    /// <summary>
    /// 地图名称
    /// </summary>
    public string name;
    /// <summary>
    /// 作者名称
    /// </summary>
    public string author;
    /// <summary>
    /// 作者Steam昵称
    /// </summary>
    public string user;
    /// <summary>
    /// 地图ID/标签
    /// </summary>
    public string id;
    /// <summary>
    /// 地图多ID/多标签
    /// </summary>
    public string[] ids;
    /// <summary>
    /// 地图种类
    /// </summary>
    public string gt;
    /// <summary>
    /// 地图难度
    /// </summary>
    public string gd;
    /// <summary>
    /// 地图流程
    /// </summary>
    public string gp;

    private static Dictionary<string, string> gameTypeDic = null;

    /// <summary>
    /// Builds the lookup on the first call, keyed by enum type name followed by member name. So
    /// (GameDifficulty, "Hard") looks up "GameDifficultyHard" and returns that member's Info name.
    /// Only GameType and GameDifficulty are loaded, so GameProcess names and members without an
    /// Info attribute return null.
    /// </summary>
    public static string GetEnumName(System.Type type, string name)
    {
        if (gameTypeDic == null)
        {
            gameTypeDic = new Dictionary<string, string>();

            string[] names = System.Enum.GetNames(typeof(GameType));
            if (names != null)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    var at = Tool.GetInfoAttribute(typeof(GameType), names[i]);
                    if (at != null)
                    {
                        gameTypeDic.Add(typeof(GameType).Name + names[i], at.Name);
                    }
                }
            }

            names = System.Enum.GetNames(typeof(GameDifficulty));
            if (names != null)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    var at = Tool.GetInfoAttribute(typeof(GameDifficulty), names[i]);
                    if (at != null)
                    {
                        gameTypeDic.Add(typeof(GameDifficulty).Name + names[i], at.Name);
                    }
                }
            }
        }

        if (gameTypeDic.ContainsKey(type.Name + name))
        {
            return gameTypeDic[type.Name + name];
        }
        return null;
    }
}

public class UI_GameFileFindPanel : MonoBehaviour
{
    public InputField nameIF;
    public InputField authorIF;
    public InputField idIF;
    public Button nameIFCB;
    public Button authorIFCB;
    public Button idIFCB;
    public Button ConfirmButton;
    public Button ReButton;
    public Button CancelButton;
    public Dropdown gameTypeDropdown;
    public Dropdown gameDifficultyDropdown;
    public Button gameTypeDCB;
    public Button gameDifficultyDCB;
    /// <summary>
    /// 确认按钮事件
    /// </summary>
    public D_OnClickConfirmButton De_OnClickConfirmButton;
    /// <summary>
    /// 关闭事件
    /// </summary>
    public Data.D_Void De_OnClose;
    /// <summary>
    /// 地图信息
    /// </summary>
    public GameFileFindInfo gffi = new GameFileFindInfo();

    private bool closeDelete = true;

    private void Start()
    {
        // Each small clear button resets its own field or dropdown. The dropdown clears go back to
        // index 0, the None entry.
        nameIFCB.onClick.AddListener(CancelNameIF);
        authorIFCB.onClick.AddListener(CancelAuthorIF);
        idIFCB.onClick.AddListener(CancelIDIF);
        gameDifficultyDCB.onClick.AddListener(CancelDameDifficulty);
        gameTypeDCB.onClick.AddListener(CancelGameTypeDropdown);

        ConfirmButton.onClick.AddListener(OnClickConfirmButton);
        ReButton.onClick.AddListener(OnClickReButton);
        CancelButton.onClick.AddListener(OnClickCancelButton);

        // Options are appended in Enum.GetNames order, which for these enums matches declaration
        // order. OnClickConfirmButton reads the selected index back as the member at that
        // position. Each option uses the Info name, or the raw member name when there is none.
        string[] names = System.Enum.GetNames(typeof(GameFileFindInfo.GameType));
        for (int i = 0; i < names.Length; i++)
        {
            var at = Tool.GetInfoAttribute(typeof(GameFileFindInfo.GameType), names[i]);
            UnityEngine.UI.Dropdown.OptionData od = null;
            if (at != null)
            {
                od = new UnityEngine.UI.Dropdown.OptionData(at.Name);
            }
            else
            {
                od = new UnityEngine.UI.Dropdown.OptionData(names[i]);
            }
            gameTypeDropdown.options.Add(od);
            if (i == 0)
            {
                // The caption is set by hand to the first option's text, since adding to options
                // does not refresh the shown caption.
                gameTypeDropdown.captionText.text = gameTypeDropdown.options[i].text;
            }
        }

        names = System.Enum.GetNames(typeof(GameFileFindInfo.GameDifficulty));
        for (int i = 0; i < names.Length; i++)
        {
            var at = Tool.GetInfoAttribute(typeof(GameFileFindInfo.GameDifficulty), names[i]);
            UnityEngine.UI.Dropdown.OptionData od = null;
            if (at != null)
            {
                od = new UnityEngine.UI.Dropdown.OptionData(at.Name);
            }
            else
            {
                od = new UnityEngine.UI.Dropdown.OptionData(names[i]);
            }
            gameDifficultyDropdown.options.Add(od);
            if (i == 0)
            {
                gameDifficultyDropdown.captionText.text = gameDifficultyDropdown.options[i].text;
            }
        }
    }

    /// <summary>
    /// 重置搜索条件
    /// </summary>
    private void OnClickReButton()
    {
        // Neither callback is invoked, and the panel stays open.
        nameIF.text = string.Empty;
        authorIF.text = string.Empty;
        idIF.text = string.Empty;
        gameTypeDropdown.value = 0;
        gameDifficultyDropdown.value = 0;
    }

    /// <summary>
    /// 确认
    /// </summary>
    private void OnClickConfirmButton()
    {
        gffi.name = nameIF.text;// 游戏名称
        gffi.author = authorIF.text;// 作者名
        gffi.id = idIF.text;// ID/Tag
        // An index beyond the enum's member count leaves the earlier gt or gd value unchanged.
        string[] names = System.Enum.GetNames(typeof(GameFileFindInfo.GameType));
        if (gameTypeDropdown.value < names.Length)
        {
            gffi.gt = names[gameTypeDropdown.value];
        }
        names = System.Enum.GetNames(typeof(GameFileFindInfo.GameDifficulty));
        if (gameDifficultyDropdown.value < names.Length)
        {
            gffi.gd = names[gameDifficultyDropdown.value];
        }

        // With no callback, the criteria are still copied into gffi and the panel still closes.
        if (De_OnClickConfirmButton != null)
        {
            // noCondition is true only when name, author and id are empty and gt, gd and gp are
            // each empty or "None". This panel never writes gp, so it counts as empty unless set
            // from outside. Example: choosing only Easy leaves gd as "Easy", so the callback
            // receives gffi.
            bool noCondition = false;
            if (gffi.name == null || gffi.name == string.Empty)
            {
                if (gffi.author == null || gffi.author == string.Empty)
                {
                    if (gffi.id == null || gffi.id == string.Empty)
                    {
                        if (gffi.gt == null || gffi.gt == string.Empty || gffi.gt == "None")
                        {
                            if (gffi.gd == null || gffi.gd == string.Empty || gffi.gd == "None")
                            {
                                if (gffi.gp == null || gffi.gp == string.Empty || gffi.gp == "None")
                                {
                                    noCondition = true;
                                }
                            }
                        }
                    }
                }
            }

            if (noCondition)
            {
                De_OnClickConfirmButton(null);
            }
            else
            {
                // The callback receives the panel's own gffi instance, which the next confirm
                // overwrites.
                De_OnClickConfirmButton(gffi);
            }
        }
        Close();
    }

    /// <summary>
    /// 取消
    /// </summary>
    private void OnClickCancelButton()
    {
        Close();
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public void Close()
    {
        // The close callback runs before the panel is destroyed or hidden, for both confirm and
        // cancel.
        if (De_OnClose != null)
        {
            De_OnClose();
        }

        // closeDelete defaults to true, so panels placed without Create are destroyed. Create
        // clears it, so its panels are only hidden and can be reopened with Show.
        if (closeDelete)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示面板
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏背景
    /// </summary>
    public void HideBG()
    {
        // Disables only an Image on the panel's own GameObject; child images are untouched.
        Image image = GetComponent<Image>();
        if (image)
        {
            image.enabled = false;
        }
    }

    /// <summary>
    /// 确认按钮事件
    /// </summary>
    /// <param name="gffi"></param>
    public delegate void D_OnClickConfirmButton(GameFileFindInfo gffi);

    /// <summary>
    /// 创建搜索面板
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static UI_GameFileFindPanel Create(D_OnClickConfirmButton callback, Transform parent)
    {
        // Start, which wires the buttons and fills the dropdowns, runs later rather than during
        // this call. Because Start runs once per component, hiding and reshowing a panel does not
        // add the dropdown options again.
        UI_GameFileFindPanel panel = OBJ.CreateUI("UI/UI_GameFileFindPanel", parent).GetComponent<UI_GameFileFindPanel>();
        panel.De_OnClickConfirmButton = callback;
        panel.closeDelete = false;
        return panel;
    }

    /// <summary>
    /// 设置地图信息
    /// </summary>
    /// <param name="gffi"></param>
    public void Set(GameFileFindInfo gffi)
    {
        // Only the three text fields are restored. The dropdowns keep their current selection, and
        // gt, gd and gp in the passed object are ignored.
        if (gffi == null)
        {
            return;
        }
        nameIF.text = gffi.name;// 游戏名称
        authorIF.text = gffi.author;// 作者名
        idIF.text = gffi.id;// ID/Tag
    }

    private void CancelNameIF()
    {
        nameIF.text = string.Empty;
    }

    private void CancelAuthorIF()
    {
        authorIF.text = string.Empty;
    }

    private void CancelIDIF()
    {
        idIF.text = string.Empty;
    }

    private void CancelGameTypeDropdown()
    {
        gameTypeDropdown.value = 0;
    }

    private void CancelDameDifficulty()
    {
        gameDifficultyDropdown.value = 0;
    }
}
