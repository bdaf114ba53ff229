/*
 * Shows a popup that lists unlocked items as grid boxes. Opening it pauses the game and scales the
 * panel in. The OK button starts a scale-out tween, and when that tween ends the game resumes and
 * the panel is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_UnlockPanel : UI_NodeManager {
    public Button OKButton;
    public GridLayoutGroup grid;
    private XTween closeXT;

    public static UI_UnlockPanel Create() {
        var obj = OBJ.CreateUI("UI/UI_UnlockPanel").GetComponent<UI_UnlockPanel>();
       
        return obj;
    }

    void Start() {
        Open();

        OKButton.onClick.AddListener(Close);
    }

    public void Add(Sprite sp, string text = null, int count = 0) {
        var gb = UI_GridBox.Create(grid);
        gb.SetSprite(sp);
        gb.SetText(text);
        gb.SetCount(count);
    }

    public void Open() {
        Game.Pause();
        XTween.CreateUIScale(gameObject, 0.5f);
    }

    public override void Close() {
        // While the close tween is running, further Close calls are ignored, so only one tween and
        // one handler are ever attached.
        if (closeXT) {
            return;
        }
        closeXT = XTween.CreateUIScale_End(gameObject, 0.5f);
        closeXT.E_OnRunEnd += Close_;
    }

    /// <summary>
    /// Runs when the scale-out tween ends, so the game stays paused until the panel has fully
    /// disappeared.
    /// </summary>
    void Close_(XTween xt) {
        Game.Recovery();
        Destroy(gameObject);
    }
}
