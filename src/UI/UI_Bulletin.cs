/*
 * Shows a titled message: Create loads the UI_Bulletin prefab through OBJ.CreateUI and fills its
 * two Text fields, and Close destroys the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Bulletin : MonoBehaviour {

    public Text label;
    public Text text;

    public static UI_Bulletin Create(string label , string text)
    {
        UI_Bulletin b = OBJ.CreateUI("UI/UI_Bulletin").GetComponent<UI_Bulletin>();
        b.label.text = label;
        b.text.text = text;
        return b;
    }

    public void Close()
    {
        GameObject.Destroy(this.gameObject);
    }
}
