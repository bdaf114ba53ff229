/*
 * Builds one button per game file found by IO.GetAllGameFile, labelled and named after the file;
 * pressing any button closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LoadGame : MonoBehaviour
{
    public RectTransform grid;

    private void Awake()
    {
        System.IO.FileInfo[] ioArray = IO.GetAllGameFile(null);
        for (int i = 0; i < ioArray.Length; i++)
        {
           GameObject  obj = OBJ.Create("UI/LoadGameButton", grid);
           Text        txt = obj.GetComponentInChildren<Text>();
           Button   button = obj.GetComponent<Button>();
            txt.text       = ioArray[i].Name;
            button.name    = txt.text;

            button.onClick.AddListener(() => { SelectGmaeFile(button); } );
        }

        // Sizes the grid to its rows: with 40-unit cells and 5 files, offsetMin.y is -200 + 250 =
        // 50.
        grid.offsetMin = new Vector2(grid.offsetMin.x, grid.GetComponent<GridLayoutGroup>().cellSize.y * -ioArray.Length + 250);
    }

    void SelectGmaeFile(Button button)
    {
        Close();
    }

    void Close()
    {
        Destroy(gameObject);
    }   
}
