/*
 * On-screen display bound to a Timer. Create spawns it under the UI_TimerManager object when that
 * object exists, and SetTimer copies the timer's label and subscribes to its Callback. Update then
 * shows the timer's time_ every frame. When a non-looping timer's callback fires, the window
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

[FunctionClassInfo(Name = "计时器窗口")]
public class UI_TimerWindow : MonoBehaviour {
    public Text label;
    public Text time;

    Timer timer;

    [FunctionInfoAttribute(Name = "最后创建的计时器窗口")]
    public static UI_TimerWindow lastCreatedTimerWindow;


    void Update() {
        if (timer) {
            SetTime(timer.time_);
        }
    }

    [FunctionInfoAttribute(Name = "创建计时器窗口", Text = "为·创建一个计时器窗口")]
    public static UI_TimerWindow Create(Timer timer) {
        GameObject go = OBJ.CreateUI("UI/UI_TimerWindow", null);
        UI_TimerWindow gtw = go.GetComponent<UI_TimerWindow>();
        GameObject mgo = GameObject.Find("UI_TimerManager");
        if (mgo) {
            gtw.transform.SetParent(mgo.transform);
        }

        gtw.SetTimer(timer);

        lastCreatedTimerWindow = gtw;

        return gtw;
    }

    [FunctionInfoAttribute(Name = "设置计时器窗口标题", Text = "设置·的标题为·")]
    public void SetLabel(string label) {
        this.label.text = label;
    }

    [FunctionInfoAttribute(Name = "计时器窗口标题", Text = "·的标题", Type = "R")]
    public string GetLabel() {
        return label.text;
    }

    [FunctionInfoAttribute(Name = "绑定计时器", Text = "将·绑定到·")]
    public void SetTimer(Timer timer) {
        // Unsubscribes from the previous timer first so that rebinding leaves no stale handler.
        if (this.timer) {
            this.timer.Callback -= OnTimerRun;
        }

        this.timer = timer;

        SetLabel(timer.GetLabel());
        timer.Callback += OnTimerRun;
    }

    [FunctionInfoAttribute(Name = "删除计时器窗口", Text = "删除·")]
    public void Delete() {
        Destroy(gameObject);
    }

    public void SetTime(float time) {
        int cb = (int)time;

        // Whole seconds below 60 show as a plain count. Larger values show minutes:seconds without
        // padding, e.g. 125.7 becomes 2:5.
        if (cb < 60) {
            this.time.text = cb.ToString();
        }
        else {
            this.time.text = (cb/60).ToString() + ":" + (cb % 60).ToString();
        }
    }

    void OnTimerRun() {
        if (!timer.isLoop) {
            Delete();
        }
    }
}
