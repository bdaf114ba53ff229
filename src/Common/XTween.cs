/*
 * Runs a straight-line move and any number of named curves on one object, either each Update
 * (optionally unscaled) or each FixedUpdate. A curve maps normalized time to a value, which
 * SetValue applies; only "Scale" has an effect. When the move and all non-looping curves reach
 * their end, the curves are cleared and E_OnRunEnd fires once. The handlers are detached first, so
 * each subscription is one-shot.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 简单补间动画：移动到目标点、按动画曲线缩放（界面打开/关闭的缩放动画）
/// 一个物体上只有一个 XTween，重复 Create 得到同一个
/// </summary>
public class XTween : MonoBehaviour
{
    public delegate void D_OnRunEnd(XTween xt);
    /// <summary>动画全部运行结束</summary>
    public event D_OnRunEnd E_OnRunEnd;

    /// <summary>
    /// 曲线上的一点：时间（0-1）与值
    /// </summary>
    public class TV
    {
        public float time;
        public float value;

        public TV(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// 一条动画曲线：作用的属性名、时长、曲线
    /// </summary>
    class Curve
    {
        public string name;
        public float time;
        public float time_;
        public AnimationCurve ac;
    }

    /// <summary>在 FixedUpdate 中运行</summary>
    public bool isFixed = false;
    /// <summary>循环播放曲线</summary>
    public bool isLoop = false;
    /// <summary>不受时间缩放影响</summary>
    public bool isUnscaled = false;

    private List<Curve> curveList = new List<Curve>();

    private bool isMove = false;
    private Vector3 moveStartPos;
    private Vector3 moveEndPos;
    private float moveTime;
    private float moveTime_;

    /// <summary>
    /// 获取（没有则添加）物体上的补间动画
    /// </summary>
    public static XTween Create(GameObject go)
    {
        XTween xt = go.GetComponent<XTween>();
        if (xt == null)
        {
            xt = go.AddComponent<XTween>();
        }
        return xt;
    }

    /// <summary>
    /// 界面打开的缩放动画（0 到 1）
    /// </summary>
    public static XTween CreateUIScale(GameObject go, float time)
    {
        XTween xt = Create(go);
        xt.isUnscaled = true;
        xt.ClearAnimationCurve();
        // Keys overshoot to 1.1 at 70% of the time before settling at 1.
        xt.AddAnimationCurve("Scale", time, new TV(0, 0), new TV(0.7f, 1.1f), new TV(1, 1));
        return xt;
    }

    /// <summary>
    /// 界面关闭的缩放动画（当前大小到 0），结束时发出 E_OnRunEnd
    /// </summary>
    public static XTween CreateUIScale_End(GameObject go, float time)
    {
        XTween xt = Create(go);
        xt.isUnscaled = true;
        xt.ClearAnimationCurve();
        // Starts from the current x scale, grows 10% by 30% of the time, then shrinks to 0.
        xt.AddAnimationCurve("Scale", time, new TV(0, go.transform.localScale.x), new TV(0.3f, go.transform.localScale.x * 1.1f), new TV(1, 0));
        return xt;
    }

    /// <summary>
    /// 在 time 秒内移动到 pos
    /// </summary>
    public void MoveTo(Vector2 pos, float time)
    {
        isMove = true;
        moveStartPos = transform.position;
        // The move keeps the current z and interpolates linearly.
        moveEndPos = new Vector3(pos.x, pos.y, transform.position.z);
        moveTime = time;
        moveTime_ = 0;
    }

    /// <summary>
    /// 添加动画曲线 name: "Scale"
    /// </summary>
    public void AddAnimationCurve(string name, float time, params TV[] tvs)
    {
        Curve c = new Curve();
        c.name = name;
        c.time = time;
        c.time_ = 0;
        c.ac = new AnimationCurve();
        for (int i = 0; i < tvs.Length; i++)
        {
            // AddKey gives default tangents, so values between keys follow a smooth curve through
            // the given points.
            c.ac.AddKey(tvs[i].time, tvs[i].value);
        }
        curveList.Add(c);
    }

    /// <summary>
    /// 清除动画曲线
    /// </summary>
    public void ClearAnimationCurve()
    {
        curveList.Clear();
    }

    void Update()
    {
        // isUnscaled only matters here. The fixed path always uses fixedDeltaTime.
        if (!isFixed)
            Run(isUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
    }

    void FixedUpdate()
    {
        if (isFixed)
            Run(Time.fixedDeltaTime);
    }

    void Run(float dt)
    {
        if (!isMove && curveList.Count <= 0)
            return;

        bool isEnd = true;

        if (isMove)
        {
            moveTime_ += dt;
            // A zero or negative duration jumps straight to the end position.
            float t = moveTime > 0 ? Mathf.Clamp(moveTime_ / moveTime, 0, 1) : 1;
            transform.position = moveStartPos + (moveEndPos - moveStartPos) * t;
            if (t >= 1)
                isMove = false;
            else
                isEnd = false;
        }

        for (int i = 0; i < curveList.Count; i++)
        {
            Curve c = curveList[i];
            c.time_ += dt;
            float t = c.time > 0 ? c.time_ / c.time : 1;
            if (t >= 1)
            {
                if (isLoop)
                {
                    // Keeps the overshoot within one cycle: time 0.5 and time_ 1.2 give t 2.4, so
                    // time_ becomes 0.2 and t becomes 0.4.
                    c.time_ = c.time_ - c.time * (int)t;
                    t = c.time > 0 ? c.time_ / c.time : 1;
                }
                else
                {
                    t = 1;
                }
            }
            // Looping curves keep the tween running, so E_OnRunEnd never fires while isLoop is
            // set.
            if (t < 1 || isLoop)
                isEnd = false;
            SetValue(c.name, c.ac.Evaluate(t));
        }

        if (isEnd)
        {
            curveList.Clear();
            if (E_OnRunEnd != null)
            {
                // Clearing before the call lets a handler subscribe again for the next run without
                // being called twice now.
                D_OnRunEnd e = E_OnRunEnd;
                E_OnRunEnd = null;
                e(this);
            }
        }
    }

    void SetValue(string name, float value)
    {
        // Other curve names are evaluated but have no effect.
        if (name == "Scale")
        {
            transform.localScale = new Vector3(value, value, value);
        }
    }
}
