/*
 * Shakes a unit around the position and rotation captured at init. Separate X and Y timers flip an
 * offset and a rotation between plus and minus each interval, and an interval is 1 / frequency
 * seconds.
 */
using UnityEngine;

[SkillInfo(Name = "抖动")]
public class SK_Jitter : Skill
{
    [Info(Name = "X轴抖动频率", Explain = "每秒钟抖动次数")]
    public float xJitterFrequency = 10;
    [Info(Name = "X轴抖动旋转")]
    public float xJitterRotate = 0;
    [Info(Name = "Y轴抖动旋转")]
    public float yJitterRotate = 0;
    [Info(Name = "Y轴抖动频率", Explain = "每秒钟抖动次数")]
    public float yJitterFrequency = 10;
    [Info(Name = "X轴抖动幅度")]
    public float xJitterAmplitude = 0.1f;
    [Info(Name = "Y轴抖动幅度")]
    public float yJitterAmplitude = 0.1f;
    [Info(Name = "X轴抖动")]
    public bool xJitter = true;
    [Info(Name = "Y轴抖动")]
    public bool yJitter = false;

    private float xJitterTime = 0;
    private float xJitterTime_ = 0;

    private float yJitterTime = 0;
    private float yJitterTime_ = 0;

    Vector2 initPos;
    Vector2 jitterPos;
    float initRotate;

    private float xDir = 1;
    private float yDir = 1;

    protected override void OnInit()
    {
        base.OnInit();

        // 60 / f / 60 equals 1 / f, so a frequency of 10 gives a 0.1 s interval. A frequency of 0
        // leaves the interval at 0, so the unit flips every frame.
        if (xJitterFrequency != 0) xJitterTime = 60 / xJitterFrequency / 60;
        if (yJitterFrequency != 0) yJitterTime = 60 / yJitterFrequency / 60;

        this.initPos = this.unit.GetPos(0);
        this.initRotate = this.unit.GetRotate();
    }

    public void Update()
    {
        // The position is rebuilt from initPos each frame and only written when a timer fired.
        // Between flips, the unit stays at its last offset, alternating between +amplitude and
        // -amplitude.
        this.jitterPos = this.initPos;

        if (this.xJitter)
        {
            this.xJitterTime_ += Time.deltaTime;
            if (this.xJitterTime_ > this.xJitterTime)
            {
                this.xJitterTime_ = 0;
                this.jitterPos += new Vector2(this.xDir * this.xJitterAmplitude, 0);
                this.unit.SetRotate(this.initRotate + this.xJitterRotate * this.xDir);
                this.xDir *= -1;
            }
        }

        if (this.yJitter)
        {
            this.yJitterTime_ += Time.deltaTime;
            if (this.yJitterTime_ > this.yJitterTime)
            {
                this.yJitterTime_ = 0;
                this.jitterPos += new Vector2(0, this.yDir * this.yJitterAmplitude);
                // If both axes fire in the same frame, the Y rotation overwrites the X rotation.
                this.unit.SetRotate(this.initRotate + this.yJitterRotate * this.yDir);
                this.yDir *= -1;
            }
        }

        if (this.jitterPos != this.initPos)
        {
            // Writes an absolute position from the captured initPos, so movement applied to the
            // unit elsewhere is overwritten on each flip.
            this.unit.SetPos(this.jitterPos, 0);
        }
    }
}
