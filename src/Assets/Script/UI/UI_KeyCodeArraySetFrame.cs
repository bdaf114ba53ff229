/*
 * One row of the key-binding screen. Create builds it from a UI prefab and sets the control name,
 * and SetKeyCodeArray shows the bound keys. Clicking the button switches the row into a waiting
 * state. While waiting, Update polls the keyboard each frame. The first key pressed replaces the
 * binding with a single-key array and ends the wait.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按键设置的一行：控制键名字与它的按键，点击后按下新的按键
/// </summary>
public class UI_KeyCodeArraySetFrame : MonoBehaviour
{
    public Text nameText;
    public Text keyText;
    public Button buttn;
    public KeyCodeArray kca;

    //等待按下新的按键
    bool isWaitKey;

    void Awake()
    {
        buttn.onClick.AddListener(OnClick);
    }

    public static UI_KeyCodeArraySetFrame Create(string name, Transform parent)
    {
        UI_KeyCodeArraySetFrame kcasf = OBJ.CreateUI("UI/UI_KeyCodeArraySetFrame", parent).GetComponent<UI_KeyCodeArraySetFrame>();
        kcasf.nameText.text = name;
        return kcasf;
    }

    public void SetKeyCodeArray(KeyCodeArray kca)
    {
        this.kca = kca;
        keyText.text = kca.KeyCodeArrayToString();
    }

    void OnClick()
    {
        isWaitKey = true;
        keyText.text = "请按下按键...";
    }

    void Update()
    {
        if (!isWaitKey)
        {
            return;
        }
        // Every KeyCode value is checked each frame, but only while waiting. KeyCode.None is
        // skipped, and the first pressed value in enum order wins.
        foreach (KeyCode kc in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (kc != KeyCode.None && Input.GetKeyDown(kc))
            {
                isWaitKey = false;
                // kca now points to a new array; the object passed in earlier is left unchanged.
                SetKeyCodeArray(new KeyCodeArray(kc));
                return;
            }
        }
    }
}
