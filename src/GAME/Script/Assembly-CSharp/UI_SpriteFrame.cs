/*
 * Grid cell for one SpriteData. Create builds it from the SpriteFrame prefab under a parent, shows
 * the sprite sized by Tool.GetSpriteSize within the prefab's box along with the data's name, and
 * OnClick raises E_OnClick with the frame so the list owner can read its sd.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SpriteFrame : MonoBehaviour
{
    public Image image;
    public Button button;
    public Text nameText;

    public SpriteData sd;

    public delegate void D_OnClick(UI_SpriteFrame sf);
    public event D_OnClick E_OnClick;

    public static UI_SpriteFrame Create(SpriteData sd,Transform parent) {
        UI_SpriteFrame sf = OBJ.CreateUI("UI/GameEditor/SpriteFrame", parent).GetComponent<UI_SpriteFrame>();
        sf.image.sprite = sd.GetSprite();
        sf.image.rectTransform.sizeDelta = Tool.GetSpriteSize(sd.GetSprite(), sf.image.rectTransform.sizeDelta);
        sf.nameText.text = sd.name;
        sf.sd = sd;
        return sf;
    }
    public void OnClick() {
        if (E_OnClick!=null)
        {
            E_OnClick(this);
        }
    }
}
