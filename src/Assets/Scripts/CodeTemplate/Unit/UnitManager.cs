/*
 * Singleton that tracks every unit added to it and, separately, the units that receive physics
 * ticks. Unit event registrations are stored so that existing units get a new registration at once
 * and units added later get all stored ones; player-only registrations reach only units with
 * IsPlayerUnit. FixedUpdate first runs UMFixedUpdate on every active unit, then UMLateFixedUpdate
 * on all of them, then the static E_UMLateFixedUpdate event. Every list is emptied when Scene
 * raises ES_OnLoadSceneEnd.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitManager : MonoBehaviour
{
    private static UnitManager instance;

    private List<Unit.RegisteredUnitEventInfo> registeredUnitEventInfoList =
        new List<Unit.RegisteredUnitEventInfo>();

    private List<Unit.RegisteredUnitEventInfo> registeredPlayerUnitEventInfoList =
        new List<Unit.RegisteredUnitEventInfo>();

    public List<Unit> UnitList { get { return unitList; } }
    public List<Unit> ActiveUnitList { get { return activeUnitList; } }

    private List<Unit> unitList = new List<Unit>();
    private List<Unit> activeUnitList = new List<Unit>();

    /// <summary>
    /// IDs that GetUnit has already asked the levels to create. Each ID is tried at most once until
    /// Init or RemoveIDInExternalLevelUnitIDList clears it.
    /// </summary>
    private List<string> externalLevelUnitIDList = new List<string>();

    /// <summary>
    /// Init is subscribed only while this component is enabled.
    /// </summary>
    private void OnEnable() {
        Scene.ES_OnLoadSceneEnd += Init;
    }

    private void OnDisable() {
        Scene.ES_OnLoadSceneEnd -= Init;
    }

    private void Init() {
        registeredPlayerUnitEventInfoList.Clear();//在场景加载结束时，清除已注册的单位事件
        registeredUnitEventInfoList.Clear();
        unitList.Clear();
        activeUnitList.Clear();
        externalLevelUnitIDList.Clear();
    }

    public void AddRegisteredUnitEventInfo(Unit.RegisteredUnitEventInfo ruei) {
        // A registration equal to one already stored is ignored, so no unit gets it twice through
        // this path.
        if (!registeredUnitEventInfoList.Contains(ruei)) {
            for (int i = 0; i < unitList.Count; i++)
                unitList[i].RegisteredUnitEvent(ruei.td, ruei.ue);
            registeredUnitEventInfoList.Add(ruei);
        }
    }

    public void AddRegisteredPlayerUnitEventInfo(Unit.RegisteredUnitEventInfo ruei) {
        if (!registeredPlayerUnitEventInfoList.Contains(ruei)) {
            for (int i = 0; i < unitList.Count; i++) {
                if (unitList[i].IsPlayerUnit)
                    unitList[i].RegisteredUnitEvent(ruei.td, ruei.ue);
            }
            registeredPlayerUnitEventInfoList.Add(ruei);
        }
    }

    /// <summary>
    /// This does not check for an existing entry; adding the same unit twice lists it twice and
    /// replays the registrations twice.
    /// </summary>
    public void AddUnit(Unit unit) {
        unitList.Add(unit);
        for (int i = 0; i < registeredUnitEventInfoList.Count; i++)
            unit.RegisteredUnitEvent(registeredUnitEventInfoList[i].td, registeredUnitEventInfoList[i].ue);
    }

    /// <summary>
    /// Only player registrations are replayed here; unitList is not touched.
    /// </summary>
    public void AddPlayerUnit(Unit unit) {
        for (int i = 0; i < registeredPlayerUnitEventInfoList.Count; i++)
            unit.RegisteredUnitEvent(registeredPlayerUnitEventInfoList[i].td, registeredPlayerUnitEventInfoList[i].ue);
    }

    public void RemoveUnit(Unit unit) {
        unitList.Remove(unit);
    }

    public void AddActiveUnit(Unit unit) {
        activeUnitList.Add(unit);
    }

    public void RemoveActiveUnit(Unit unit) {
        activeUnitList.Remove(unit);
    }

    /// <summary>
    /// Returns the first listed unit whose ID matches. On a miss, the ID is recorded before any
    /// level is asked to create it, so a failed lookup is not retried on later calls. Levels that
    /// have finished creating and are not findable are skipped. The first non-null unit a level
    /// returns is used.
    /// </summary>
    public Unit GetUnit(string ID) {
        if (ID == null) return null;
        for (int i = 0; i < unitList.Count; i++) {
            if (unitList[i].ID == null) continue;
            if (unitList[i].ID.Equals(ID)) return unitList[i];
        }

        if (!externalLevelUnitIDList.Contains(ID)) {
            externalLevelUnitIDList.Add(ID);
            Level[] levels = LevelManager.GetAllLevel();
            for (int i = 0; i < levels.Length; i++) {
                if (levels[i].IsCreateEnd && !levels[i].CanFind) continue;
                Unit tempUnit = levels[i].CreateUnit(ID);
                if (tempUnit != null) return tempUnit;
            }
        }

        return null;
    }

    public void RemoveIDInExternalLevelUnitIDList(string id) {
        if(externalLevelUnitIDList.Contains(id)) externalLevelUnitIDList.Remove(id);
    }

    public static event Data.D_Void E_UMLateFixedUpdate;

    private void FixedUpdate() {
        // Null entries are pruned and every live unit is ticked before any late tick runs. The
        // second loop can then index without a null check.
        for (int i = 0; i < ActiveUnitList.Count; i++) {
            if (ActiveUnitList[i] == null) {
                ActiveUnitList.RemoveAt(i); i--;
                continue;
            }
            ActiveUnitList[i].UMFixedUpdate();
        }
        for (int i = 0; i < ActiveUnitList.Count; i++) {
            ActiveUnitList[i].UMLateFixedUpdate();
        }
        if (E_UMLateFixedUpdate != null) E_UMLateFixedUpdate();
    }

    public static UnitManager GetInstance() {
        // The Unity bool test also treats a destroyed instance as missing. The new object survives
        // scene loads.
        if (!instance) {
            instance = new GameObject("UnitManager").AddComponent<UnitManager>();
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }
}
