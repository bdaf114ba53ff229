/*
 * A help entry button. Create instantiates the prefab under a parent, and Set resolves the label
 * and content keys through TextData but shows only the label. Clicking opens an info box with
 * both.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HelpInfoFrame : MonoBehaviour
{
    public Button button;
    public Text   text;
    private string label;
    string content;

    // Use this for initialization
    void Start()
    {
        button.onClick.AddListener(OnClick);
    }

    public static UI_HelpInfoFrame Create(Transform parent, string label, string content)
    {
        UI_HelpInfoFrame ui = OBJ.CreateUI("UI/GameEditor/HelpInfoFrame", parent).GetComponent<UI_HelpInfoFrame>();
        ui.Set(label, content);
        return ui;       
    }

    public void Set(string label, string content)
    {
        this.label   = TextData.GetText(label);
        this.content = TextData.GetText(content);
        text.text    = this.label;
    }

    void OnClick()
    {
        UI_InfoBox.Create(label, content);
    }
}
