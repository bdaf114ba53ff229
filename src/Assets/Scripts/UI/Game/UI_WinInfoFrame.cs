/*
 * Text frame created from a prefab; its content is looked up through TextData.GetText and its
 * colour can be changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_WinInfoFrame : MonoBehaviour {
    public Text contentText;

    public static UI_WinInfoFrame Create(Transform parent) {
        GameObject ui = OBJ.CreateUI("UI/Game/WinInfoFrame", parent);
        UI_WinInfoFrame winInfoFrame = ui.GetComponent<UI_WinInfoFrame>();
        return winInfoFrame;
    }

    /// <summary>
    /// Hides the frame now and lets a Timer call Show after the given delay.
    /// </summary>
    public void SetDisplayDelay(float time) {
        gameObject.SetActive(false);
        Timer.Create(Show, time);
    }

    void Show() {
        gameObject.SetActive(true);
    }

    public void SetContent(string content) {
        contentText.text = TextData.GetText(content);
    }

    public void SetColor(Color c) {
        contentText.color = c;
    }
}
