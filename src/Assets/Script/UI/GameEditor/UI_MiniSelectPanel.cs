/*
 * A single pop-up selection list, reused each time and opened at the mouse. Create builds it once
 * and later reactivates it, raises it above its siblings, drops the previous De_OnSelect callback,
 * clears the items and moves it to the cursor. Selections from the base panel's E_OnSelect are
 * forwarded to De_OnSelect, and any left mouse button release hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_MiniSelectPanel : UI_SelectPanel
{
    private Canvas canvas;

    Canvas Canvas
    {
        get
        {
            if (canvas == null)
            {
                // Found lazily from the root transform and cached; SetPos needs its camera.
                canvas = rt.root.GetComponent<Canvas>();
            }

            return canvas;
        }
    }

    private RectTransform rt;

    private static UI_MiniSelectPanel instance;
    public UI_SelectPanel.D_OnSelect De_OnSelect;

    private UI_AutoSetOrientation aso;

    void Awake()
    {
        rt  = GetComponent<RectTransform>();
        aso = grid.GetComponent<UI_AutoSetOrientation>();
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(86, 20);
        grid.cellSize = new Vector2(80, 20);

        E_OnSelect += OnSelect;
    }

    void OnSelect(UI_SelectFrame sf)
    {
        if (De_OnSelect != null)
        {
            De_OnSelect( sf );
        }
    }

    public override void OnAddEnd(UI_SelectFrame sf)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // Started only after activation, because coroutines cannot run on an inactive object.
        StartCoroutine(OnAddEnd_IE(sf));
    }

    IEnumerator OnAddEnd_IE(UI_SelectFrame sf)
    {
        // The new frame's image stays invisible for 0.2 s and then turns opaque, while the
        // button's normal tint stays transparent. The null check covers a frame destroyed during
        // the wait.
        sf.text.fontSize = 14;
        UnityEngine.UI.ColorBlock cb = sf.button.colors;
        sf.image.color = new Color(1,1,1,0);
        cb.normalColor = new Color(1, 1, 1, 0);
        sf.button.colors = cb;
        yield return new WaitForSeconds(0.2f);
        if (sf != null)
        {
            sf.image.color = new Color(1, 1, 1, 1);
        }
        else
        {
            Debug.LogError("emmm...");
        }

    }

    public static UI_MiniSelectPanel Create(Transform parent = null)
    {
        if (instance == null)
        {
            instance = OBJ.CreateUI("UI/GameEditor/UI_MiniSelectPanel", parent).GetComponent<UI_MiniSelectPanel>();
        }
        else
        {
            instance.gameObject.SetActive(true);
        }

        // An index equal to the child count places it last, so it draws above its siblings.
        instance.transform.SetSiblingIndex(instance.transform.parent.childCount);
        instance.De_OnSelect = null;
        instance.Clear();
        instance.SetPos(Input.mousePosition);
        return instance;
    }

    public void SetPos(Vector2 pos)
    {
        // Converts the screen point into the parent's local space; if the conversion fails, the
        // panel stays where it was.
        if(RectTransformUtility.ScreenPointToLocalPointInRectangle(rt.parent.GetComponent<RectTransform>(), pos, Canvas.worldCamera, out pos))
        {
            rt.localPosition = pos;
            if (aso != null)
            {
                aso.Set(true);
            }
        }
    }

    public void Close()
    {
        gameObject.SetActive( false );
    }

    private void Update()
    {
        if (Input.GetMouseButtonUp( 0 ))
        {
            Close();
        }
    }
}
