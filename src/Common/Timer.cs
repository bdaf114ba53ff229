/*
 * Each timer is its own GameObject: the static factories create it, Update or LateUpdate drives
 * Run, and OnTime fires the callback and trigger actions, then either deletes the object or resets
 * the countdown. Time mode counts down unscaled seconds in time_, and frame mode counts calls in
 * delayFrame_; pausing only stops the countdown. runNumber takes precedence over isLoop when
 * deciding what follows a firing.
 */
using UnityEngine;

/// <summary>
/// 计时器：到时间（或延迟若干帧）后运行回调，可暂停、循环、限定运行次数
/// 使用不受时间缩放影响的时间，游戏暂停时界面上的计时器照常运行
/// </summary>
[FunctionClassInfo(Name = "计时器")]
public class Timer : MonoBehaviour
{
    /// <summary>到时运行</summary>
    public event Data.D_Void Callback;

    [FunctionInfoAttribute(Name = "最后创建的计时器")]
    public static Timer lastCreatedTimer;

    /// <summary>间隔时间</summary>
    public float time;
    /// <summary>剩余时间</summary>
    public float time_;
    /// <summary>延迟帧数（按帧计时的计时器）</summary>
    public int delayFrame;
    /// <summary>剩余帧数</summary>
    public int delayFrame_;
    /// <summary>是否按帧计时</summary>
    public bool isDelayFrame = false;
    /// <summary>是否循环</summary>
    public bool isLoop = false;
    /// <summary>运行次数，大于0时运行完这些次数后删除</summary>
    public int runNumber = 0;
    /// <summary>是否在 LateUpdate 中计时</summary>
    public bool isLateUpdate = false;
    /// <summary>到时运行的动作（触发器）</summary>
    public FunctionDataArray runFunctionDataArray;

    private bool isPause = false;
    private string label = "计时器";

    /// <summary>
    /// 创建计时器，time 秒后运行 callback
    /// </summary>
    public static Timer Create(Data.D_Void callback, float time)
    {
        Timer t = new GameObject("Timer").AddComponent<Timer>();
        t.Callback += callback;
        t.time = time;
        t.time_ = time;
        // Both factories overwrite this, so it names the most recent timer created through them.
        lastCreatedTimer = t;
        return t;
    }

    /// <summary>
    /// 创建按帧延迟的计时器，frame 为 0 时在下一帧运行
    /// </summary>
    public static Timer Create_DelayFrame(Data.D_Void callback, int frame = 0)
    {
        Timer t = new GameObject("Timer").AddComponent<Timer>();
        t.Callback += callback;
        t.isDelayFrame = true;
        t.delayFrame = frame;
        t.delayFrame_ = frame;
        lastCreatedTimer = t;
        return t;
    }

    void Update()
    {
        if (!isLateUpdate)
            Run();
    }

    void LateUpdate()
    {
        if (isLateUpdate)
            Run();
    }

    void Run()
    {
        if (isPause)
            return;

        // Frame example: delay 2 returns on the first two Run calls and fires on the third, while
        // delay 0 fires on the first Run.
        if (isDelayFrame)
        {
            //创建的那一帧不计
            if (delayFrame_-- > 0)
                return;
        }
        else
        {
            // Example: time 1.5 with 0.5 s frames leaves 1.0, then 0.5, then 0 and fires on the
            // third frame; any overshoot below zero is dropped when ReRemainingTime resets to the
            // full interval.
            time_ -= Time.unscaledDeltaTime;
            if (time_ > 0)
                return;
        }

        OnTime();
    }

    /// <summary>
    /// 到时
    /// </summary>
    void OnTime()
    {
        if (Callback != null)
        {
            Callback();
        }
        if (runFunctionDataArray != null)
        {
            runFunctionDataArray.Run();
        }

        // Example: runNumber 3 fires three times and then deletes, even if isLoop is set;
        // runNumber 0 with isLoop repeats until Delete, and with neither the timer deletes after
        // one firing.
        if (runNumber > 0)
        {
            runNumber--;
            if (runNumber <= 0)
            {
                Delete();
                return;
            }
            ReRemainingTime();
        }
        else if (isLoop)
        {
            ReRemainingTime();
        }
        else
        {
            Delete();
        }
    }

    [FunctionInfoAttribute(Name = "暂停计时器", Text = "暂停·")]
    public void Pause()
    {
        isPause = true;
    }

    [FunctionInfoAttribute(Name = "恢复计时器", Text = "恢复·")]
    public void UnPause()
    {
        isPause = false;
    }

    /// <summary>
    /// 重置剩余时间
    /// </summary>
    [FunctionInfoAttribute(Name = "重置计时器", Text = "重置·的剩余时间")]
    public void ReRemainingTime()
    {
        time_ = time;
        delayFrame_ = delayFrame;
    }

    [FunctionInfoAttribute(Name = "设置计时器剩余时间", Text = "设置·的剩余时间为·秒")]
    public void SetRemainingTime(float time)
    {
        time_ = time;
    }

    [FunctionInfoAttribute(Name = "设置计时器标题", Text = "设置·的标题为·")]
    public void SetLabel(string label)
    {
        this.label = label;
    }

    [FunctionInfoAttribute(Name = "计时器标题", Text = "·的标题", Type = "R")]
    public string GetLabel()
    {
        return label;
    }

    [FunctionInfoAttribute(Name = "删除计时器", Text = "删除·")]
    public void Delete()
    {
        // Destroys the whole GameObject the factory created, which also ends further Update calls.
        Destroy(gameObject);
    }
}
