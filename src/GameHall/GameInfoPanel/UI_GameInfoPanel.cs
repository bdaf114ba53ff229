/*
 * Panel that creates a card per game and relays card selections through its own E_OnSelect. Escape
 * destroys it. The first card added receives focus. When the count reaches exactly three, the
 * cards are placed at x = -325, 0 and 325 (650 × ±0.5) and linked left and right with wraparound,
 * so moving right from the third card goes to the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GameInfoPanel : MonoBehaviour
{
    public UI_NodeManager nm;

    List<UI_GameInfoBox> list = new List<UI_GameInfoBox>();

    public event UI_GameInfoBox.D_OnSelect E_OnSelect;


    public static UI_GameInfoPanel Create()
    {
        UI_GameInfoPanel gip = OBJ.CreateUI("UI/UI_GameInfoPanel").GetComponent<UI_GameInfoPanel>();

        return gip;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Add(GameInfo gi)
    {
        UI_GameInfoBox gib = UI_GameInfoBox.Create(transform);
        gib.E_OnSelect += OnSelect;
        gib.Set(gi);

        list.Add(gib);

        // Layout and links are set only at counts 1 and 3; other counts keep the prefab's default
        // positions.
        if(list.Count == 1)
        {
            nm.SetCurrentNode(gib.node, false);
        }
        else if(list.Count == 3)
        {
            float distance = 650;

            for (int i = 0; i < list.Count; i++)
            {
                if(i == 0)
                {
                    list[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(-distance * 0.5f, 0);

                    list[i].node.left = list[i + 2].node;
                    list[i].node.right = list[i + 1].node;
                }
                else if(i == 1)
                {
                    list[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(distance * 0f, 0);

                    list[i].node.left = list[0].node;
                    list[i].node.right = list[2].node;
                }
                else if (i == 2)
                {
                    list[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(distance * 0.5f, 0);

                    list[i].node.left = list[1].node;
                    list[i].node.right = list[0].node;
                }
            }
        }
    }

    void OnSelect(UI_GameInfoBox gib)
    {
        if(E_OnSelect != null)
        {
            E_OnSelect(gib);
        }
    }

    void Close()
    {
        Destroy(gameObject);
    }
}
