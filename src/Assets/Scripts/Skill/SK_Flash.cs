/*
 * Toggles a unit between shown and hidden. In timed mode, Update alternates displayTime seconds
 * shown and hideTime seconds hidden, fading alpha between 1 and 0 over fadeTime. In jump mode,
 * each Game.E_PlayerJump flips the state instead, and fades run between 1 and
 * jumpInductionMinAlpha. KeyInputStart applies the final collision state, plus alpha in timed
 * mode.
 */
using UnityEngine;

[SkillInfo(Name = "闪烁")]
public class SK_Flash : Skill
{
    [Info(Name = "延迟时间")]
    public float delay;

    [Info(Name = "初始隐藏")]
    public bool initHide;

    [Info(Name = "隐藏时间")]
    public float hideTime = 1.5f;

    [Info(Name = "显示时间")]
    public float displayTime = 1.5f;

    [Info(Name = "透明度渐变时间")]
    public float fadeTime = 0.25f;

    [Info(Name = "使用跳跃感应模式")]
    public bool useJumpInduction;

    [Info(Name = "跳跃感应模式最小透明度")]
    public float jumpInductionMinAlpha = 0.25f;

    bool isFade;

    bool isHide;

    float hideTime_;

    float displayTime_;

    float fadeTime_;

    protected override void OnInit()
    {
        base.OnInit();
        Set(initHide);
    }

    /// <summary>
    /// Restarts the fade; with fadeTime 0 no fade runs and the state applies at once. In jump mode
    /// collisions switch here, at the jump, while timed mode waits for Update to finish the fade.
    /// </summary>
    void Set(bool isHide = false)
    {
        this.isHide = isHide;

        fadeTime_ = 0;

        if (fadeTime > 0)
        {
            isFade = true;
            if (useJumpInduction)
            {
                KeyInputStart();
            }
        }
        else
        {
            KeyInputStart();
        }
    }

    void SetFade()
    {

    }

    public override void KeyInputStart()
    {
        base.KeyInputStart();

        if (unit.uc)
        {
            unit.SetCollisionEnabled(!isHide);
        }

        // Jump mode keeps the faded alpha instead of snapping to 0 or 1.
        if (!useJumpInduction)
        {
            unit.SetAlpha(isHide ? 0 : 1);
        }
    }

    public void Update()
    {
        if (delay > 0)
        {
            delay -= UnityEngine.Time.deltaTime;
            return;
        }

        if (isFade)
        {
            // Set turns on isFade only for a positive fadeTime, so this never divides by zero;
            // fadeTime 0.25 at 60 frames per second reaches 1 in 15 frames.
            fadeTime_ += UnityEngine.Time.deltaTime / fadeTime;
            if (isHide)
            {
                if (useJumpInduction)
                {
                    unit.SetAlpha(UnityEngine.Mathf.Lerp(1, jumpInductionMinAlpha, fadeTime_));
                }
                else
                {
                    unit.SetAlpha(UnityEngine.Mathf.Lerp(1, 0, fadeTime_));
                }
            }
            else
            {
                if (useJumpInduction)
                {
                    unit.SetAlpha(UnityEngine.Mathf.Lerp(jumpInductionMinAlpha, 1, fadeTime_));
                }
                else
                {
                    unit.SetAlpha(UnityEngine.Mathf.Lerp(0, 1, fadeTime_));
                }
            }

            if (fadeTime_ >= 1)
            {
                isFade = false;
                KeyInputStart();
            }
        }
        else
        {
            // Jump mode has no timers; only OnPlayerJump changes its state.
            if (!useJumpInduction)
            {
                if (isHide)
                {
                    hideTime_ += UnityEngine.Time.deltaTime;
                    if (hideTime_ >= hideTime)
                    {
                        // Set with no argument shows the unit again.
                        Set();
                        hideTime_ = 0;
                    }
                }
                else
                {
                    displayTime_ += UnityEngine.Time.deltaTime;
                    if (displayTime_ >= displayTime)
                    {
                        Set(true);
                        displayTime_ = 0;
                    }
                }
            }
        }
    }

    protected override void AddEvent()
    {
        // Paired with the removal in RemoveEvent.
        Game.E_PlayerJump += OnPlayerJump;
    }

    protected override void RemoveEvent()
    {
        Game.E_PlayerJump -= OnPlayerJump;
    }

    void OnPlayerJump()
    {
        if (useJumpInduction)
        {
            Set(!isHide);
        }
    }
}
