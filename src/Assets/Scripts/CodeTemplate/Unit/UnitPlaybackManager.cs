/*
 * Lazily created singleton that owns the active playbacks. Create spawns one per non-null
 * recording and fast-forwards each to the same frame. FixedUpdate advances every playback one step
 * and drops destroyed ones. LockUnitPlayback attaches the player's unit to the current playback,
 * and Update lets left or right input move it to the previous or next playback, wrapping at both
 * ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitPlaybackManager : MonoBehaviour
{
    private static UnitPlaybackManager instance = null;
    private Unit playerUnit;
    /// <summary>
    /// The playback the player's unit currently rides; it defaults to the first in the list.
    /// </summary>
    private UnitPlayback cup;

    private List<UnitPlayback> upList = new List<UnitPlayback>();

    public static UnitPlaybackManager GetInstance() {
        if (instance == null) {
            instance = new GameObject("UnitPlaybackManager").AddComponent<UnitPlaybackManager>();
        }
        return instance;
    }

    public static UnitPlaybackManager Create(UnitRECInfo[] uris, int frame) {
        Debug.Log(uris.Length);
        for (int i = 0; i < uris.Length; i++) {
            if (uris[i] == null) continue;
            UnitPlayback up = UnitPlayback.Create(uris[i]);
            GetInstance().upList.Add(up);
            up.SetFrame(frame);
        }
        return GetInstance();
    }

    public void LockUnitPlayback(Unit playerUnit) {
        // Calls Game.Recovery, activates the unit and makes it invincible through SK_UnitAttribute
        // before attaching it.
        if (playerUnit == null) return;
        this.playerUnit = playerUnit;
        Game.Recovery();
        playerUnit.SetActive(true);
        SK_UnitAttribute attr = (SK_UnitAttribute)playerUnit.AddSkill(typeof(SK_UnitAttribute));
        attr.SetInvincible(true);
        if (GetCurrentUnitPlayback() != null) GetCurrentUnitPlayback().SetAssUnit(playerUnit);
    }

    public UnitPlayback GetCurrentUnitPlayback() {
        // A destroyed playback compares equal to null under Unity's rules, so the first remaining
        // one takes its place.
        if (cup == null && upList.Count > 0) cup = upList[0];
        return cup;
    }

    private void FixedUpdate() {
        for(int i = 0; i < upList.Count; i++) {
            // Playbacks destroy themselves when their actions run out; the i-- keeps the next
            // entry from being skipped.
            if(upList[i] == null) {
                upList.RemoveAt(i); i--;
                continue;
            }
            upList[i].Run();
        }
    }

    private void Update() {
        if (playerUnit != null) {
            int moveXDir = 0;
            // Left takes priority when both directions are held.
            if (XInput.IsPressKey(KeyCode.LeftArrow) || XInput.IsPressKey(KeyCode.A)) {
                moveXDir = -1;
            } else if (XInput.IsPressKey(KeyCode.RightArrow) || XInput.IsPressKey(KeyCode.D)) {
                moveXDir = 1;
            }
            if (moveXDir != 0) {
                for (int i = 0; i < upList.Count; i++) {
                    if (upList[i] == null) {
                        upList.RemoveAt(i); i--;
                    }
                }


                // The unit is detached first so the old playback's label turns white before the
                // switch.
                if (cup != null) cup.SetAssUnit(null);
                for (int i = 0; i < upList.Count; i++) {
                    if (upList[i] == cup) {
                        // With 3 playbacks, right from index 2 wraps to 0 and left from index 0
                        // wraps to 2.
                        if (moveXDir == 1) {
                            if (i < upList.Count - 1) {
                                cup = upList[i + 1];
                                break;
                            } else {
                                cup = upList[0];
                                break;
                            }
                        } else if (moveXDir == -1) {
                            if (i > 0) {
                                cup = upList[i - 1];
                                break;
                            } else {
                                cup = upList[upList.Count - 1];
                                break;
                            }
                        }
                    }
                }
                // If cup was not in the list, for example because it was destroyed, the first
                // playback is used.
                if(cup == null) cup = GetCurrentUnitPlayback();
                if (cup != null) cup.SetAssUnit(playerUnit);
            }
            
        }
    }

    public void UnPause() {
        for (int i = 0; i < upList.Count; i++) {
            if (upList[i] != null) upList[i].UnPause();
        }
    }

    public void Pause() {
        for (int i = 0; i < upList.Count; i++) {
            if (upList[i] != null) upList[i].Pause();
        }
    }
}
