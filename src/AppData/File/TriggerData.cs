/*
 * Defines a trigger that ties event, condition and action data together and runs its actions when
 * the conditions hold. RegisterEvent passes the trigger to its event data, and AddEventHandler
 * binds reflected static events to Run. RemoveEventHandler or Init detaches those events again.
 * Run checks the in-game closed flag, records the static current trigger, tests conditions and
 * then runs actions. Triggers created at runtime by the static RegisterTrigger methods come from
 * GameData's trigger list, and the one-shot variant closes itself after a run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using System.Xml.Serialization;
using Newtonsoft.Json;

//触发器

[FunctionClassInfo(Name = "触发器")]
public class TriggerData : ObjectData
{
    [JsonProperty(PropertyName = "e")]
    public FunctionDataArray eventData;        //事件
    [JsonProperty(PropertyName = "c")]
    public FunctionDataArray conditionData;    //条件
    [JsonProperty(PropertyName = "a")]
    public FunctionDataArray actionData;       //动作
    /// <summary>
    /// Saved editor flag; TriggerDataArray.RegisterEvent skips any trigger that has it set.
    /// </summary>
    public bool isClose = false;                 //是否编辑器中关闭

    /// <summary>
    /// Runtime closed flag, separate from isClose; Run returns early while it is set, but attached
    /// handlers stay in place.
    /// </summary>
    private bool isClose_Game = false;         //是否游戏内关闭
    /// <summary>
    /// Set by RegisterEvent and cleared by TriggerDataArray.RegisterEvent; Open checks it so the
    /// event data is run only once per registration.
    /// </summary>
    [JsonIgnore]
    public bool isRegister = false;            //是否注册过
    /// <summary>
    /// Set by RegisterTrigger_Disposable so that a run whose actions execute closes the trigger
    /// afterwards.
    /// </summary>
    private bool runEndDelete = false;
    /// <summary>
    /// A new trigger starts with empty event, condition and action arrays, each prepared by Set(),
    /// rather than with nulls.
    /// </summary>
    public TriggerData()
    {
        name = "新的触发器";
        eventData = new EventDataArray();
        eventData.Set();
        conditionData = new ConditionDataArray();
        conditionData.Set();
        actionData = new ActionDataArray();
        actionData.Set();
    }
    /// <summary>
    /// The short keys are what gets written; these setter-only properties let JSON with the long
    /// keys fill the same fields as the concrete array types.
    /// </summary>
    [JsonProperty(PropertyName = "eventData")]
    public EventDataArray EventData { set { eventData = value; } }
    [JsonProperty(PropertyName = "conditionData")]
    public ConditionDataArray ConditionData { set { conditionData = value; } }
    [JsonProperty(PropertyName = "actionData")]
    public ActionDataArray ActionData { set { actionData = value; } }

    [JsonIgnore]
    public Dictionary<string, object> VarDataDic
    {
        get
        {
            // Created on first access; Init clears the existing dictionary rather than dropping
            // it.
            if (varDataDic == null) varDataDic = new Dictionary<string, object>();
            return varDataDic;
        }
    }
    private Dictionary<string, object> varDataDic;

    /// <summary>
    /// 游戏开始执行
    /// </summary>
    public void RegisterEvent()
    {
        Debug.Log("注册事件："+this.name);
        // Resetting the runtime flag first means that registering again also reopens a closed
        // trigger.
        isClose_Game = false;
        isRegister = true;
        if (eventData != null)
        {
            eventData.Run(this);
        }
    }
    public void AddEventHandler(EventInfo ei)
    {
        if (ei == null) return;
        if (eventInfoList == null) eventInfoList = new List<EventInfo>();
        // Binds the static event (null target) to this instance's Run by name, so the event's
        // delegate type must match Run: no parameters and a void return, or CreateDelegate throws.
        ei.AddEventHandler(null, Delegate.CreateDelegate(ei.EventHandlerType, this, "Run"));
        eventInfoList.Add(ei);
    }
    public void RemoveEventHandler()
    {
        if (eventInfoList != null)
        {
            for (int i = 0; i < eventInfoList.Count; i++)
            {
                // A fresh delegate with the same target and method compares equal, so it removes
                // the one added in AddEventHandler.
                eventInfoList[i].RemoveEventHandler(null, Delegate.CreateDelegate(eventInfoList[i].EventHandlerType, this, "Run"));
            }
            eventInfoList.Clear();
        }
    }

    private List<EventInfo> eventInfoList;
    public void Init()
    {
        // Detaches all events and clears the trigger variables so the trigger can be registered
        // again from a clean state.
        RemoveEventHandler();
        if (varDataDic != null) varDataDic.Clear();
    }


    /// <summary>
    /// 注册触发器
    /// </summary>
    [FunctionInfo(Name = "注册触发器", Text = "注册一个新的触发器")]
    public static void RegisterTrigger(EventDataArray e, ConditionDataArray c, ActionDataArray a)
    {
        // The new trigger is kept in GameData's runtime trigger list, so TriggerDataArray.Init
        // later resets and drops it.
        TriggerData td = GameData.GetInstance().tda.RegisterTrigger();
        td.eventData = e;
        td.conditionData = c;
        td.actionData = a;

        td.RegisterEvent();
    }
    /// <summary>
    /// 注册触发器,只执行一次
    /// </summary>
    [FunctionInfo(Name = "注册触发器(一次性)", Text = "注册一个新的触发器，运行后自动销毁")]
    public static void RegisterTrigger_Disposable(EventDataArray e, ConditionDataArray c, ActionDataArray a)
    {
        TriggerData td = GameData.GetInstance().tda.RegisterTrigger();
        td.eventData = e;
        td.conditionData = c;
        td.actionData = a;

        td.RegisterEvent();

        // Set after registration; a later Run whose conditions pass, or Run_IgnoreCondition, then
        // calls Close.
        td.runEndDelete = true;
    }

    /// <summary>
    /// 运行触发器
    /// </summary>
    [FunctionInfo(Name = "运行触发器", Text = "运行·")]
    public void Run()
    {
        //关闭状态
        if (isClose_Game) return;
        //设置当前触发器
        currentTrigger = this;
        // currentTrigger is set before the condition check and stays set after Run returns, until
        // another trigger's Run replaces it.
        if (ConditionDetection())
        {
            if(actionData!=null) 
            actionData.Run(null);
            if (runEndDelete) Close();
        }
    }
    /// <summary>
    /// 运行触发器，无视条件
    /// </summary>
    [FunctionInfo(Name = "运行触发器(无视条件)", Text = "无视条件运行·")]
    public void Run_IgnoreCondition()
    {
        // Unlike Run, this ignores the in-game closed flag and leaves currentTrigger unchanged.
        if(actionData!=null)
        actionData.Run(null);
        if (runEndDelete) Close();
    }


    private static TriggerData currentTrigger;
    /// <summary>
    /// 获取当前执行的触发器
    /// </summary>
    [FunctionInfo(Name = "当前触发器", Type = "R")]
    public static TriggerData GetCurrentTrigger()
    {
        return currentTrigger;
    }

    /// <summary>
    /// 条件判定
    /// </summary>
    [FunctionInfo(Name = "条件成立", Text = "·的条件成立", Type = "R")]
    public bool ConditionDetection()
    {
        // Missing condition data counts as satisfied; otherwise the result of CheckingCondition
        // decides.
        if (conditionData == null || conditionData != null && conditionData.CheckingCondition())
            return true;
        return false;
    }
    /// <summary>
    /// 打开触发器
    /// </summary>
    [FunctionInfo(Name = "开启触发器", Text = "开启·")]
    public void Open()
    {
        isClose_Game = false;
        if (!isRegister) RegisterEvent();
    }
    /// <summary>
    /// 关闭触发器
    /// </summary>
    [FunctionInfo(Name = "关闭触发器", Text = "关闭·")]
    public void Close()
    {
        // This only blocks Run; handlers remain attached until Init or RemoveEventHandler is
        // called.
        isClose_Game = true;
    }
}
