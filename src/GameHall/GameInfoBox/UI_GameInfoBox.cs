/*
 * Card that shows one game's name, author, description and icon. Set(GameInfo) passes each data
 * part to an overload, and each overload ignores null. Clicking the button raises E_OnSelect with
 * the card itself, which UI_GameInfoPanel forwards to its listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GameInfoBox : MonoBehaviour
{
    public Text nameText;
    public Text authorText;
    public Text describeText;
    public Image iconImage;

    public UI_Node node;
    public Button button;

    public GameInfo gi;

    public delegate void D_OnSelect(UI_GameInfoBox gib);
    public event D_OnSelect E_OnSelect;

    void Awake()
    {
        // The panel reads node to link keyboard navigation between cards.
        node = GetComponent<UI_Node>();
        button.onClick.AddListener(OnClick);
    }
    
    public static UI_GameInfoBox Create(Transform parent)
    {
        UI_GameInfoBox gib = OBJ.CreateUI("UI/UI_GameInfoBox", parent).GetComponent<UI_GameInfoBox>();

        return gib;
    }

    public void SetName(string name)
    {
        nameText.text = name;
    }

    public void SetAuthor(string author)
    {
        authorText.text = "作者 - " + author;
    }

    public void SetDescribe(string describe)
    {
        describeText.text = describe;
    }

    public void SetIcon(Sprite sp)
    {
        iconImage.sprite = sp;
    }

    public void Set(GameInfo gi)
    {
        // A null game leaves the card unchanged. A null gid or egid leaves only its own fields
        // unchanged.
        if (gi == null) return;

        this.gi = gi;

        Set(gi.gid);
        Set(gi.egid);

        SetIcon(gi.icon);
    }

    public void Set(GameInfoData gid)
    {
        if (gid == null) return;

        SetName(gid.name);
        SetAuthor(gid.author);
    }

    public void Set(ExtendedGameInfoData egid)
    {
        if (egid == null) return;

        SetDescribe(egid.describe);
    }


    void OnClick()
    {
        if(E_OnSelect != null)
        {
            E_OnSelect(this);
        }
    }

}
