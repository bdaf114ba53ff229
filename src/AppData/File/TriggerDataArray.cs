/*
 * Holds the saved triggers and the triggers created at runtime, and drives their registration and
 * reset. RegisterEvent registers every trigger that is not closed in the editor, and Init detaches
 * all of them and discards the runtime ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerDataArray : DataArray
{
    public TriggerDataArray()
    {
        this.SetType<TriggerData>();
        da = new TriggerData[0];
    }
    [Newtonsoft.Json.JsonIgnore]
    public TriggerData[] tdArray { get { return GetAllDataArray<TriggerData>(); } }

    public void SetTriggerDataName(TriggerData td, string name)
    {
        Debug.Log("SetName");
        for (int i = 0; i < tdArray.Length; i++)
        {
            Debug.Log(tdArray[i].name + "__" + name);
            // Each clash appends an underscore and restarts the scan, so with names A and A_
            // present, A becomes A__. The trigger being renamed is compared too.
            if (name == tdArray[i].name)
            {
                name += "_";
                i = -1;
            }
        }
        td.name = name;
    }
    public void RegisterEvent()
    {
        if (tdArray == null) return;
        for (int i = 0; i < tdArray.Length; i++)
        {
            // Cleared first, so a trigger closed in the editor is also marked unregistered and
            // Open can register it later.
            tdArray[i].isRegister = false;
            if (!tdArray[i].isClose)
                tdArray[i].RegisterEvent();
        }
    }
    public void Init()
    {
        if (tdArray != null)
            for (int i = 0; i < tdArray.Length; i++)
            {
                tdArray[i].Init();
            }
        if (registerTriggerList.Count > 0)
            for (int i = 0; i < registerTriggerList.Count; i++)
            {
                registerTriggerList[i].Init();
            }
        registerTriggerList.Clear();
    }
    /// <summary>
    /// Triggers made by TriggerData.RegisterTrigger; they are kept apart from the saved array.
    /// </summary>
    private List<TriggerData> registerTriggerList = new List<TriggerData>();
    public TriggerData RegisterTrigger()
    {
        TriggerData td = new TriggerData();
        registerTriggerList.Add(td);
        return td;
    }

}
