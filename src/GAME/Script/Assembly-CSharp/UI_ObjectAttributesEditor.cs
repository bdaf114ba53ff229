/*
 * Edits any object through reflection. Add builds one UI_VarFrame per public instance field, and
 * keeps vfList and fiList aligned by index so a frame's position gives its field. Edits go
 * straight back into the object. When valueSave is set and an array was given, edits are also
 * recorded in the ObjectAttributesDataArray. Reset copies values from a separate object given by
 * SetInit. Save raises E_OnSave and Close raises E_OnClose; then panels made by Create are
 * destroyed and placed ones are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 物体属性编辑面板：物体的每个公共字段一个变量框
/// </summary>
public class UI_ObjectAttributesEditor : MonoBehaviour
{
    public Transform grid;
    public Button saveButton;
    public Button resetButton;
    public Button closeButton;

    /// <summary>
    /// 修改的值是否记录到属性数据数组中
    /// </summary>
    public bool valueSave;
    /// <summary>
    /// 是否加入UIManager（Esc关闭）
    /// </summary>
    public bool useUIManager = true;

    public event Data.D_Void E_OnSave;
    public event Data.D_Void E_OnClose;

    //编辑的物体、初始值物体、属性数据数组
    object obj;
    object initObj;
    ObjectAttributesDataArray oada;
    List<UI_VarFrame> vfList = new List<UI_VarFrame>();
    List<FieldInfo> fiList = new List<FieldInfo>();
    bool isCreate;

    void Awake()
    {
        saveButton.onClick.AddListener(Save);
        resetButton.onClick.AddListener(Reset);
        closeButton.onClick.AddListener(Close);
    }
    void OnEnable()
    {
        if (useUIManager)
            UIManager.AddUI(gameObject);
    }
    void OnDisable()
    {
        if (useUIManager)
            UIManager.RemoveUI(gameObject);
    }
    void Update()
    {
        // Esc closes the panel only when it is UIManager's current UI.
        if (useUIManager && UIManager.CurrentUI == gameObject && XInput.IsPressEscKey())
        {
            Close();
        }
    }

    public static UI_ObjectAttributesEditor Create(Transform parent = null)
    {
        UI_ObjectAttributesEditor oae = OBJ.CreateUI("UI/GameEditor/UI_ObjectAttributesEditor", parent).GetComponent<UI_ObjectAttributesEditor>();
        oae.isCreate = true;
        return oae;
    }

    /// <summary>
    /// 添加物体：每个公共字段一个变量框
    /// </summary>
    public void Add(object obj, ObjectAttributesDataArray oada = null)
    {
        gameObject.SetActive(true);
        this.obj = obj;
        this.oada = oada;
        // Add appends to any existing frames; Set clears them first.
        foreach (FieldInfo fi in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // The label is the field's Info attribute name, falling back to the field name.
            InfoAttribute ia = Tool.GetInfoAttribute(obj.GetType(), fi.Name);
            VarData vd = new VarData();
            vd.Set(fi.Name, fi.FieldType, fi.GetValue(obj));
            UI_VarFrame vf = UI_VarFrame.Create(ia != null ? ia.Name : fi.Name, vd, grid);
            vf.E_OnSetValue += OnSetValue;
            vfList.Add(vf);
            fiList.Add(fi);
        }
    }

    /// <summary>
    /// 清空后设置物体
    /// </summary>
    public void Set(object obj, ObjectAttributesDataArray oada)
    {
        Clear();
        Add(obj, oada);
    }

    /// <summary>
    /// 设置初始值（重置时使用）
    /// </summary>
    public void SetInit(object initObj)
    {
        this.initObj = initObj;
    }

    public void Clear()
    {
        for (int i = 0; i < vfList.Count; i++)
        {
            Destroy(vfList[i].gameObject);
        }
        vfList.Clear();
        fiList.Clear();
    }

    //变量框的值改变：写回物体
    void OnSetValue(UI_VarFrame vf)
    {
        FieldInfo fi = fiList[vfList.IndexOf(vf)];
        object value = vf.vd.Get(false);
        fi.SetValue(obj, value);
        if (valueSave && oada != null)
        {
            oada.Add(obj.GetType(), fi.Name, value);
        }
    }

    /// <summary>
    /// 重置为初始值
    /// </summary>
    public void Reset()
    {
        if (initObj == null)
        {
            return;
        }
        for (int i = 0; i < fiList.Count; i++)
        {
            // initObj must be an instance of the type that declares each field, or GetValue
            // throws.
            object value = fiList[i].GetValue(initObj);
            vfList[i].vd.Set(fiList[i].Name, fiList[i].FieldType, value);
            // The value passes through VarData before being written, so the object gets the same
            // form an edit produces.
            fiList[i].SetValue(obj, vfList[i].vd.Get(false));
            vfList[i].Set(vfList[i].vd);
        }
    }

    public void Save()
    {
        if (E_OnSave != null)
        {
            E_OnSave();
        }
        Close();
    }

    public void Close()
    {
        if (E_OnClose != null)
        {
            E_OnClose();
        }
        // Only Create sets isCreate, so a panel placed in the scene is hidden and reused instead
        // of destroyed.
        if (isCreate)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
