/*
 * Fills the external info panel from a GameInfo: the name with the author in red, the description
 * and the icon. Null clears the texts and shows defSprite, and Start applies that if the icon is
 * still the null sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GameInfo_External : MonoBehaviour
{
    public Sprite defSprite;

    public Image iconImage;

    public Text nameText;
    public Text describeText;



    void Start()
    {
        if(iconImage.sprite == SpriteManager.GetNullSprite())
        {
            Set(null);
        }
    }
	
    public void Set(GameInfo gi)
    {
        if(gi == null)
        {
            nameText.text = string.Empty;
            describeText.text = string.Empty;
            iconImage.sprite = defSprite;

            return;
        }

        GameInfoData gid = gi.gid;
        ExtendedGameInfoData egid = gi.egid;

        // Assumes gid and egid are both present once gi is not null.
        nameText.text = gid.name + " - [<color=#FF0033>" + gid.author + "</color>]";
        describeText.text = egid.describe;
        iconImage.sprite = gi.icon;
    }
}
