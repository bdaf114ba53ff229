/*
 * Replays a recorded list of UnitRECAction as a half-transparent sprite. Each Run call moves the
 * sprite along a straight line toward the last target over waitFrame calls. It then takes the
 * current action: it applies the level and animation at once, and applies pos, rotate, scale and
 * hide only after the action's wait time has counted down, then moves to the next action. When the
 * actions run out, the object destroys itself and hands any attached unit to the current level. A
 * real unit can be attached through SetAssUnit, which hides it, parents it here and moves the
 * camera to the playback's level.
 */
using UnityEngine;

public class UnitPlayback : MonoBehaviour
{
    private UnitRECAction[] uraArray;
    private string levelID;
    private string ani;
    private Vector2 targetPos;
    private Vector2 pos;
    private UI_FloatingText ft;
    private UnitAnimation ua;
    private bool isHide;
    private SpriteRenderer sr;
    private int playbackIndex;
    private UnitRECAction ura;
    /// <summary>
    /// Recorded scale is multiplied by this when applied.
    /// </summary>
    private float defScale = 1.75f;
    private int waitFrame;
    /// <summary>
    /// Countdown of the remaining interpolation calls; it is reloaded from waitFrame each time a
    /// step completes.
    /// </summary>
    private int waitFrame_;
    private bool isPause;
    private Unit assUnit;
    private bool isEnd;

    public static UnitPlayback Create(UnitRECInfo uri) {
        UnitPlayback up = Create(uri.uras);
        // A player name adds a floating label 0.25 above the sprite.
        up.waitFrame = uri.waitFrame;
        if (uri.playerName != null) {
            up.ft = UI_FloatingTextManager.CreateFloatingText(uri.playerName, up.transform);
            up.ft.SetOffset(new Vector2(0, 0.25f));
        }
        return up;
    }

    private static UnitPlayback Create(UnitRECAction[] uraArray) {
        UnitPlayback up = OBJ.Create("Tool/UnitPlayback").GetComponent<UnitPlayback>();
        up.sr = up.GetComponent<SpriteRenderer>();
        up.ua = up.GetComponent<UnitAnimation>();
        up.ua.SetAnimationData(GameData.GetInstance().ada.GetAnimationData("Player"));
        if (uraArray != null && uraArray.Length > 0) {
            for (int i = 0; i < uraArray.Length; i++) {
                // waitTime_ is not serialized, so it is reset here from waitTime to give each
                // action its full countdown.
                uraArray[i].waitTime_ = uraArray[i].waitTime;
            }
        }
        up.uraArray = uraArray;
        return up;
    }

    private UnitRECAction GetURA() {
        if (uraArray == null || uraArray.Length <= 0) return null;
        if (playbackIndex >= uraArray.Length) return null;
        else return uraArray[playbackIndex];
    }

    /// <summary>
    /// Fast-forwards with frame-1 silent calls that skip position and colour updates, then one
    /// normal call. For example, frame 3 runs two silent calls and one visible one; the index and
    /// timers still advance in every call.
    /// </summary>
    public void SetFrame(int frame) {
        if (frame > 0) {
            for (int i = 0; i < frame - 1; i++) {
                Run(true);
            }
            Run(false);
        }
    }

    public void SetPos(Vector2 v) {
        transform.position = new Vector3(v.x, v.y, -0.01f);
    }

    public void Pause() {
        isPause = true;
    }

    public void UnPause() {
        isPause = false;
    }

    public void SetAssUnit(Unit unit) {
        assUnit = unit;

        // Detaching restores the white label. Attaching hides the unit, turns off its gravity and
        // pins it at this object's origin. It also selects the playback's level if that level is
        // not already current, and sets the camera one frame later.
        if (unit == null) {
            if (ft != null) ft.SetColor(Color.white);
            return;
        }
        unit.SetAlpha(0);
        unit.uc.Box.edgeRadius = 0.1f;
        unit.cu.r2d.gravityScale = 0;
        unit.transform.SetParent(transform);
        unit.transform.localPosition = Vector2.zero;
        Level lv = LevelManager.GetLevel(levelID);
        if (lv != null && LevelManager.CurrentLevel != lv) {
            LevelManager.SelectLevel(lv);
            Timer.Create_DelayFrame(SetGameCamera, 1);
        }
        if (ft != null) ft.SetColor(Color.yellow);
    }

    public void Run(bool isSetFrame = false) {
        if (isEnd) return;
        if (isPause) {
            // A paused playback is moved to Data.NullVector2 on every call until UnPause.
            SetPos(Data.NullVector2);
            return;
        }
        // With waitFrame 4, the countdown runs 3, 2, 1, 0, giving lerp factors 0.25, 0.5, 0.75 and
        // 1. The next call snaps to the target, reloads 4 and handles an action. With waitFrame 0
        // there is no interpolation and every call handles an action.
        if (waitFrame_ > 0) {
            waitFrame_--;
            if (!isSetFrame) SetPos(Vector2.Lerp(pos, targetPos, 1 - (float)waitFrame_ / waitFrame));
            return;
        } else {
            if (!isSetFrame) SetPos(targetPos);
            pos = targetPos;
            waitFrame_ = waitFrame;
        }

        if (!isSetFrame) {
            if (assUnit != null) assUnit.transform.localPosition = Vector2.zero;

            if (isHide) {
                sr.color = new Color(1, 0, 0, 0.5f);
                ua.Pause();
            } else {
                sr.color = new Color(1, 1, 1, 0.5f);
                ua.UnPause();
            }
        }

        ura = GetURA();
        // End of the recording: an attached unit is moved to the current level before this object
        // is destroyed.
        if (ura == null) {
            if (assUnit != null) assUnit.SetLevel(LevelManager.CurrentLevel);
            Destroy(gameObject);
            return;
        }
        if (ura.levelID != null) {
            levelID = ura.levelID;
            Level lv = LevelManager.GetLevel(levelID);
            if (lv != null) {
                transform.SetParent(lv.transform);
                if (ft != null) ft.SetLevel(lv);
                if (assUnit != null) {
                    LevelManager.SelectLevel(lv);
                    Timer.Create_DelayFrame(SetGameCamera, 1);
                }
            }
        }
        // Playing only on a change keeps a repeated name from restarting the animation.
        if (ura.ani != null && ura.ani != ani) {
            ani = ura.ani; ua.Play(ura.ani, false);
        }
        // An action with remaining wait time is re-entered on every handled call, losing
        // fixedDeltaTime each time, until it reaches zero. Only then are its transform and hide
        // fields applied and the index advanced.
        if (ura.waitTime_ <= 0) {
            if (ura.pos != null) {
                // The next move starts from where the sprite is now.
                pos = transform.position;
                targetPos = ura.pos.ToVector2();
            }
            if (ura.rotate != null) {
                transform.eulerAngles = ura.rotate.ToVector3();
            }
            if (ura.scale != null) {
                transform.localScale = ura.scale.ToVector3() * defScale;
            }
            isHide = ura.isHide;
            playbackIndex++;
        } else {
            ura.waitTime_ -= Time.fixedDeltaTime;
        }
    }

    private void SetGameCamera() {
        GameCamera.GetInstance().clt.Set();
    }
}
