/*
 * Lists every level in the select panel and forwards each selection to the attribute panel. Awake
 * links the panel back to this editor so it can remove entries, and Start waits one frame before
 * reading LevelManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelEditor : MonoBehaviour
{
    public UI_SelectPanel       sp;
    public UI_LevelAttributePanel lap;

    void Awake()
    {
        lap.le = this;
    }

    IEnumerator Start()
    {
        yield return null;

        if(sp != null)
        {
            Level[] lvs = LevelManager.GetAllLevel();

            for (int i = 0; i < lvs.Length; i++)
            {
                sp.Add(lvs[i].ld.name);
            }

            sp.E_OnSelect += OnSelect;
        }
    }

    public void CreateLevel()
    {
        // Names follow the level count; with 3 levels, the new one is "Level - 4".
        string name = "Level - " + (LevelManager.GetAllLevel().Length +1);

        Level level = LevelManager.CreateLevel(name, null);
        sp.Add(level.name);
    }

    public void SetLevelData(LevelData ld)
    {
        gameObject.SetActive(true);
        lap.SetLevelData( ld );
    }

    void OnSelect(UI_SelectFrame sf)
    {
        lap.SetLevel(sf);
    }
}
