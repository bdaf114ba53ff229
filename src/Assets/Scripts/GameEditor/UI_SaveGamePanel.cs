/*
 * Asks for a name and saves the current game under it. Open fills the field with the game's
 * current name. Save rejects a name that is blank after trimming and shows a hint. Otherwise it
 * writes the name and a file name built from Data.GameFilePrefix into the game data, saves, and
 * closes. Save and the cancel button both go through Close, which hides the panel and raises
 * E_OnClose.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏存档保存为：输入名字后保存游戏
/// </summary>
public class UI_SaveGamePanel : MonoBehaviour
{
    public InputField nameIF;
    public Button saveButton;
    public Button cancelButton;

    public event Data.D_Void E_OnClose;

    void Awake()
    {
        saveButton.onClick.AddListener(Save);
        cancelButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// 打开，填入游戏的名字
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
        nameIF.text = GameData.GetInstance().gid.name;
    }

    /// <summary>
    /// 以输入的名字保存游戏
    /// </summary>
    public void Save()
    {
        string name = nameIF.text.Trim();
        // Because the text is trimmed, input made only of spaces counts as empty and the panel
        // stays open.
        if (name == string.Empty)
        {
            UI_Aikesi.Instance.AddTextContent("请输入名字！", 2);
            return;
        }
        GameData.GetInstance().gid.name = name;
        // The file name follows the entered name: entering "Level1" gives Data.GameFilePrefix +
        // "Level1".
        GameData.GetInstance().gid.SetFileName(Data.GameFilePrefix + name);
        GameEditor.SaveGame(GameData.GetInstance().gid.GetFileName(), null);
        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (E_OnClose != null)
        {
            E_OnClose();
        }
    }
}
