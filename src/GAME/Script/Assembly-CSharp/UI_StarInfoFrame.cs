/*
 * Star icon bound to a StarData that shows completion: SetCompletionStatus draws the image in full
 * colour when done and as half-transparent black otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_StarInfoFrame : MonoBehaviour
{
    public Image image;
    public StarData sd;
    public bool completionStatus;
    public static UI_StarInfoFrame Create(StarData sd,Transform parent) {
        UI_StarInfoFrame sf=  OBJ.CreateUI("UI/GameEditor/StarInfoFrame",parent).GetComponent<UI_StarInfoFrame>();
        sf.sd = sd;
        return sf;
    }
    public void SetCompletionStatus(bool be) {
        completionStatus = be;
        if (be)
        {
            image.color = new Color(1, 1, 1, 1);
        }
        else {
            image.color = new Color(0,0,0, 0.5f);
        }
    }
    public void OnClick() {
    }
}
