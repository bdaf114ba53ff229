/*
 * Plays a unit's sprite animation. Callers request animations by name, and the requested one with
 * the highest priority plays. When none is requested, the Idle animation plays, or failing that
 * the data's first animation. Each frame Update advances a timer, picks the sprite from the
 * elapsed share of playTime, and ends a finished non-looping request so the next one takes over.
 * Sprites go through UnitSprite when one is attached, so its size logic runs; otherwise they go
 * straight to the SpriteRenderer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 单位动画：按名字播放单位动画数据中的动作，同时请求多个动作时播放优先级最高的，
/// 没有动作时播放待机动作
/// </summary>
public class UnitAnimation : MonoBehaviour
{
    public const string IDLE = "Idle";

    /// <summary>
    /// Set only by UpdateCurrentAnimation, Play and the reset methods. It may be the Idle fallback,
    /// which is not in playList.
    /// </summary>
    public AnimationInfoData currentAnimation;
    public SpriteRenderer sr;
    public UnitSprite us;

    AnimationData ad;
    /// <summary>
    /// Requested animations, without duplicates. Their order matters only when priorities tie.
    /// </summary>
    List<AnimationInfoData> playList = new List<AnimationInfoData>();
    float time;
    bool isPause;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// AddComponent on an active object runs Awake right away, so sr is already set when
    /// SetAnimationData shows the first frame.
    /// </summary>
    public static UnitAnimation Create(UnitSprite us, AnimationData ad)
    {
        UnitAnimation ua = us.gameObject.AddComponent<UnitAnimation>();
        ua.us = us;
        ua.SetAnimationData(ad);
        return ua;
    }

    public void SetAnimationData(AnimationData ad)
    {
        this.ad = ad;
        playList.Clear();
        currentAnimation = null;
        UpdateCurrentAnimation();
    }

    public AnimationData GetAnimationData()
    {
        return ad;
    }

    public void Clear()
    {
        ad = null;
        playList.Clear();
        currentAnimation = null;
    }

    public string GetCurrentAnimationName()
    {
        return currentAnimation != null ? currentAnimation.name : null;
    }

    /// <summary>
    /// 添加要播放的动作
    /// </summary>
    public void AddPlay(string name)
    {
        AnimationInfoData aid = GetAnimationInfoData(name);
        if (aid != null && !playList.Contains(aid))
        {
            playList.Add(aid);
            UpdateCurrentAnimation();
        }
    }

    /// <summary>
    /// 只播放这个动作
    /// </summary>
    public void Play(string name, bool restart)
    {
        Play(GetAnimationInfoData(name), restart);
    }

    public void Play(AnimationInfoData aid, bool restart)
    {
        if (aid == null)
        {
            return;
        }
        // Nulling the current animation makes UpdateCurrentAnimation see a change and reset the
        // timer. Replaying the same animation without restart keeps its timer running.
        if (restart || currentAnimation != aid)
        {
            currentAnimation = null;
        }
        playList.Clear();
        playList.Add(aid);
        UpdateCurrentAnimation();
    }

    public void EndPlay(string name)
    {
        playList.RemoveAll(aid => aid.name == name);
        UpdateCurrentAnimation();
    }

    /// <summary>
    /// 结束当前动作
    /// </summary>
    public void EndPlay()
    {
        // When the current animation is the Idle fallback it is not in playList, so nothing is
        // removed and it keeps playing.
        playList.Remove(currentAnimation);
        UpdateCurrentAnimation();
    }

    public void EndPlayAll()
    {
        playList.Clear();
        UpdateCurrentAnimation();
    }

    public void EndPlayTag(string tag)
    {
        playList.RemoveAll(aid => aid.tag == tag);
        UpdateCurrentAnimation();
    }

    /// <summary>
    /// Pausing freezes the timer and frame updates in Update. Switching animation while paused
    /// still shows the new animation's first frame.
    /// </summary>
    public void Pause()
    {
        isPause = true;
    }

    public void UnPause()
    {
        isPause = false;
    }

    AnimationInfoData GetAnimationInfoData(string name)
    {
        if (ad == null || name == null)
        {
            return null;
        }
        return ad.GetAnimationInfoData(name);
    }

    void UpdateCurrentAnimation()
    {
        AnimationInfoData aid = null;
        for (int i = 0; i < playList.Count; i++)
        {
            // Using >= lets a later request win a priority tie. Example: A with priority 1, then B
            // with priority 1, plays B.
            if (aid == null || playList[i].priority >= aid.priority)
            {
                aid = playList[i];
            }
        }
        if (aid == null)
        {
            aid = GetAnimationInfoData(IDLE);
            if (aid == null && ad != null && ad.aidArray != null && ad.aidArray.Length > 0)
            {
                aid = ad.aidArray[0];
            }
        }
        // The timer resets only when the chosen animation actually changes.
        if (aid != currentAnimation)
        {
            currentAnimation = aid;
            time = 0;
            UpdateSprite();
        }
    }

    void Update()
    {
        if (isPause || currentAnimation == null)
        {
            return;
        }
        time += Time.deltaTime;
        // Only a requested, non-looping animation with a positive playTime ends itself. A
        // non-looping fallback stays on its last frame.
        if (!currentAnimation.loop && currentAnimation.playTime > 0 && time >= currentAnimation.playTime && playList.Contains(currentAnimation))
        {
            EndPlay();
            return;
        }
        UpdateSprite();
    }

    void UpdateSprite()
    {
        if (currentAnimation == null)
        {
            return;
        }
        Sprite[] sps = currentAnimation.GetSpriteArray();
        if (sps == null || sps.Length <= 0)
        {
            return;
        }
        int index = 0;
        if (currentAnimation.playTime > 0)
        {
            // The frame is the elapsed share of playTime times the frame count. Example: playTime
            // 1 and 4 frames at time 0.6 give frame 2. At time 1.3, looping gives 5 % 4 = 1, and
            // non-looping clamps to 3. With playTime 0, frame 0 always shows.
            index = (int)(time / currentAnimation.playTime * sps.Length);
            index = currentAnimation.loop ? index % sps.Length : Mathf.Min(index, sps.Length - 1);
        }
        Sprite sp = sps[index];
        if (sr == null || sr.sprite == sp)
        {
            return;
        }
        if (us)
        {
            us.SetSprite(sp);
        }
        else
        {
            sr.sprite = sp;
        }
    }
}
