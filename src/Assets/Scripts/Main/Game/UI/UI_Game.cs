/*
 * Holds references to the in-game HUD, exposes the most recently awakened instance through
 * GetInstance, and turns on the virtual key panel only on the phone platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Game : MonoBehaviour
{
    public Game game;
    public Text gameTimeText;
    public Text deathNumberText;
    public GameResourceData timeGRD;
    public UI_VirtualKeyManager vkm;
    public UI_HP hpPanel;

    private static UI_Game instance;

    public static UI_Game GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (Data.GamePlatform == GamePlatform.Phone)
        {
            vkm.gameObject.SetActive(true);
        }
    }
}
