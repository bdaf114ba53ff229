/*
 * Keeps one shared parent for all floating labels, created from a prefab on first use. It tracks
 * every label it spawns so it can destroy them and refresh their visibility when the level
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_FloatingTextManager : MonoBehaviour
{
    public RectTransform canvasRT;
    public Camera canvasCamera;

    public static UI_FloatingTextManager instance;
    public Camera mainCamera;
    public List<UI_FloatingText> list = new List<UI_FloatingText>();
    public float initCameraSize = 4;

    public static UI_FloatingTextManager GetInstance()
    {
        if (!instance)
        {
            instance = OBJ.CreateUI("UI/UI_FloatingTextManager", null).GetComponent<UI_FloatingTextManager>();
        }
        return instance;
    }

    private void Start()
    {
        // The canvas RectTransform and camera come from the root Canvas. Labels skip all work
        // until both are set.
        Canvas c = transform.root.GetComponent<Canvas>();
        if (c)
        {
            canvasRT = c.GetComponent<RectTransform>();
            canvasCamera = c.worldCamera;
        }

        mainCamera = Camera.main;
        initCameraSize = GameCamera.InitCameraSize;
    }

    private void OnEnable()
    {
        EventManager.E_SelectLevel += OnSelectLevel;
    }

    private void OnDisable()
    {
        EventManager.E_SelectLevel -= OnSelectLevel;
    }

    private void OnSelectLevel(Level level)
    {
        // Destroyed labels compare equal to null and are dropped, and the index steps back so the
        // entry shifted into this slot is not skipped. Each remaining label re-applies its show
        // state against the newly selected level.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                list.RemoveAt(i);
                i--;
                continue;
            }
            list[i].SetShowState(list[i].GetShowState());
        }
    }

    public static void DeleteFloatingText(UI_FloatingText ft)
    {
        // Only labels in the list are destroyed, so a second call for the same label does nothing.
        if (GetInstance().list.Contains(ft))
        {
            GetInstance().list.Remove(ft);
            Destroy(ft.gameObject);
        }
    }

    public static UI_FloatingText CreateFloatingText(string text)
    {
        UI_FloatingText o = UI_FloatingText.Create(GetInstance());
        o.SetText(text);
        return o;
    }

    public static UI_FloatingText CreateFloatingText(string text, Vector2 pos)
    {
        UI_FloatingText o = CreateFloatingText(text);
        o.SetPos(pos);
        return o;
    }

    public static UI_FloatingText CreateFloatingText(string text, Transform target)
    {
        UI_FloatingText o = CreateFloatingText(text);
        o.SetTarget(target);
        return o;
    }

    public static UI_FloatingText CreateFloatingText(string text, Unit target)
    {
        UI_FloatingText o = CreateFloatingText(text);
        // Unlike SetTarget_Unit, this binds only the transform, so the label does not follow the
        // unit's level changes.
        o.SetTarget(target.transform);
        o.SetOffset(target.GetSize_Scale(new Vector2(0, 0.5f), true));
        return o;
    }
}
