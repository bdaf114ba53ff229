/*
 * Lets trigger data react to unit events. Each unit keeps its own table mapping a UnitEvent to a
 * list of callbacks, while player-unit and any-unit registrations are handed to UnitManager as
 * RegisteredUnitEventInfo records. When a unit raises an event through RunUnitEvnet, the static
 * triggerUnit names that unit while the callbacks run. For character units,
 * CharacterUnit.triggetCU does the same. Both are reset to null afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

[FunctionClassInfo(Name="单位",Index=2)]
public partial class Unit : MonoBehaviour
{
    public class RegisteredUnitEventInfo
    {
        public TriggerData td;
        public UnitEvent ue;
    }

    public delegate void D_Callback();

    /// <summary>
    /// Looks on the object itself first, then on its direct parent only, so a Unit on a grandparent
    /// is not found. A null object gives null.
    /// </summary>
    public static Unit Get(GameObject g)
    {
        if (g == null)
        {
            return null;
        }
        Unit unit = g.GetComponent<Unit>();
        if (unit == null && g.transform.parent != null)
        {
            unit = g.transform.parent.GetComponent<Unit>();
        }
        return unit;
    }

    private CharacterUnit cu_;

    public CharacterUnit cu
    {
        set
        {
            cu_ = value;
            UD.AddTargetType("CU");
        }
        get { return cu_; }
    }

    private PhysicsUnit pu_;

    

    public PhysicsUnit pu
    {
        set
        {
            pu_ = value;
            UD.AddTargetType("PU");
        }
        get { return pu_; }
    }


    public PlaceUnitData pud;

    [FunctionInfoAttribute(Name = "单位事件", Text = "当··", Type = "E", Explain = "请勿使用带X的事件")]
    public void RegisteredUnitEvent(TriggerData td, UnitEvent ue)
    {
        AddUnitEventCallback(ue, td.Run);
    }

    [FunctionInfoAttribute(Name = "玩家单位事件", Text = "当玩家单位·", Type = "E", Explain = "请勿使用带X的事件")]
    public static void RegisteredPlayerUnitEvent(TriggerData td, UnitEvent ue)
    {
        RegisteredUnitEventInfo info = new RegisteredUnitEventInfo();
        info.td = td;
        info.ue = ue;
        UnitManager.GetInstance().AddRegisteredPlayerUnitEventInfo(info);
    }


    //从事件触发来说的，有些函数如果不是事件触发时可能为null或者无意义的
    public static Unit triggerUnit;
    public static Unit targetUnit;
    public static Unit thisUnit;
    public static Unit lastCreatedUnit;

    [FunctionInfoAttribute(Name = "任意单位事件", Text = "当任意单位·", Type = "E", Explain = "请勿使用带X的事件")]
    public static void RegisteredAnyUnitEvent(TriggerData td, UnitEvent ue)
    {
        RegisteredUnitEventInfo info = new RegisteredUnitEventInfo();
        info.td = td;
        info.ue = ue;
        UnitManager.GetInstance().AddRegisteredUnitEventInfo(info);
    }

    Dictionary<UnitEvent, List<D_Callback>> unitEventDic = new Dictionary<UnitEvent, List<D_Callback>>();

    /// <summary>
    /// Creates the list for an event on first use. The same callback may be added more than once
    /// and then runs once per entry.
    /// </summary>
    public void AddUnitEventCallback(UnitEvent ue, D_Callback callback)
    {
        List<D_Callback> list = null;
        if (unitEventDic.ContainsKey(ue))
        {
            list = unitEventDic[ue];
        }
        else
        {
            list = new List<D_Callback>();
            unitEventDic.Add(ue, list);
        }
        list.Add(callback);
    }


    /// <summary>
    /// Removes only the first matching entry. An event or callback that was never registered is
    /// ignored.
    /// </summary>
    public void RemoveUnitEventCallback(UnitEvent ue, D_Callback callback)
    {
        List<D_Callback> list = null;
        if (unitEventDic.ContainsKey(ue))
        {
            list = unitEventDic[ue];
        }
        if (list != null && list.Contains(callback))
        {
            list.Remove(callback);
        }
    }

    /// <summary>
    /// Does nothing for an event with no registered list, and triggerUnit is then left untouched.
    /// </summary>
    public void RunUnitEvnet(UnitEvent ue)
    {
        if (unitEventDic.ContainsKey(ue))
        {

            triggerUnit = this;
            if (this is CharacterUnit)
            {
                CharacterUnit.triggetCU = (CharacterUnit)this;
            }

            List<D_Callback> list = unitEventDic[ue];
            for (int i = 0; i < list.Count; i++)
            {
                // Set again before every callback because a callback may raise another unit's
                // event, and that run ends by setting both statics to null.
                triggerUnit = this;
                if (this is CharacterUnit)
                {
                    CharacterUnit.triggetCU = (CharacterUnit)this;
                }
                list[i]();
            }

            triggerUnit = null;
            CharacterUnit.triggetCU = null;
        }
    }

}
