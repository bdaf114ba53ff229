/*
 * A grid of help entries that starts hidden. Start stretches the scroll viewport to fill and hides
 * the panel, and each Add creates a UI_HelpInfoFrame and shows the panel again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HelpInfoPanel : MonoBehaviour
{
    public GridLayoutGroup grid;

    private void Start()
    {
        GetComponentInChildren<ScrollRect>().viewport.anchorMin = Vector2.zero;
        GetComponentInChildren<ScrollRect>().viewport.anchorMax = Vector2.one;

        this.gameObject.SetActive(false);
    }

    public void Add(string label, string content)
    {
        Debug.Log(2222222222222222222);
        UI_HelpInfoFrame.Create(grid.transform, label, content);
        gameObject.SetActive(true);
    }
}
