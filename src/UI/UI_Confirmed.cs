/*
 * Builds a confirm dialog with a title and a message, then wraps it in a common-mode panel. The OK
 * path runs E_OnClickOKButton. The close path runs E_OnClickNoButton and is also triggered by the
 * node manager's E_OnClose. Both paths destroy the dialog afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Confirmed : MonoBehaviour {

    public Text label;
    public Text text;
    public UI_NodeManager nm;     //管理面板内节点

    public delegate void D_OnClickOKButton();
    //确定按钮回调
    public event D_OnClickOKButton E_OnClickOKButton;
    //取消按钮回调
    public event D_OnClickOKButton E_OnClickNoButton;

    void OnEnable()
    {
        XTween.CreateUIScale(gameObject, 0.5f);
    }

    public static UI_Confirmed Create(string label , string text , D_OnClickOKButton callback=null)
    {
        var confirmed = OBJ.CreateUI("UI/UI_Confirmed").GetComponent<UI_Confirmed>();
        // Assignment replaces any existing handlers. The no-button event is left for callers to
        // subscribe to after Create returns.
        confirmed.E_OnClickOKButton = callback;
        confirmed.SetLabel(label);
        confirmed.SetText(text);
        confirmed.nm.E_OnClose += confirmed.Close;

        UI_Panel.Create(confirmed.transform, UI_Panel.PanelMode.Common);
        return confirmed;
    }

    public void SetLabel(string label)
    {
        this.label.text = label;
    }

    public void SetText(string text)
    {
        this.text.text = text;
    }


    public void OnClickOKButton()
    {
        if (E_OnClickOKButton != null)
        {
            E_OnClickOKButton();
        }
        Destroy(this.gameObject);
    }

    public void Close()
    {
        if (E_OnClickNoButton != null)
        {
            E_OnClickNoButton();
        }
        Destroy(this.gameObject);
    }

}
