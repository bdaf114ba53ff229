/*
 * Edits a list of FunctionData in a popup. Create instantiates the panel and keeps a copy of the
 * given array. Start wires the buttons and builds one UI_FunctionFrame per entry. Add, revise and
 * delete go through UI_FunctionEditor or the frame events, and keep fda.fdArray in step with the
 * frames. OK passes the edited copy to Callback; cancel only destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 函数数组编辑面板：一行一个函数，用函数编辑器添加和修改
/// </summary>
public class UI_FunctionArrayEditor : MonoBehaviour
{
    public Transform grid;
    public Button addButton;
    public Button okButton;
    public Button cancelButton;

    /// <summary>
    /// 是否是条件数组
    /// </summary>
    public bool isCondition;

    public delegate void D_Callback(FunctionDataArray fda);
    public D_Callback Callback;

    FunctionDataArray fda;

    public static UI_FunctionArrayEditor Create(D_Callback Callback, FunctionDataArray fda)
    {
        UI_FunctionArrayEditor fae = OBJ.CreateUI("UI/GameEditor/UI_FunctionArrayEditor", UI_GameEditor.CanHideTransfrom).GetComponent<UI_FunctionArrayEditor>();
        fae.Callback = Callback;
        //编辑副本，取消时不改变原数组
        if (fda != null)
        {
            fae.fda = (FunctionDataArray)Tool.CopyOjbect(fda);
        }
        return fae;
    }

    void Start()
    {
        addButton.onClick.AddListener(OnClickAdd);
        okButton.onClick.AddListener(OnClickYes);
        cancelButton.onClick.AddListener(Close);
        // Create sets fda before Start runs. With no array given, isCondition must already be set
        // here to pick a condition or action array.
        if (fda == null)
        {
            fda = isCondition ? new ConditionDataArray() : new ActionDataArray();
        }
        for (int i = 0; i < fda.fdArray.Length; i++)
        {
            AddFunctionFrame(fda.fdArray[i]);
        }
    }

    void AddFunctionFrame(FunctionData fd)
    {
        UI_FunctionFrame ff = UI_FunctionFrame.Create(fd, grid);
        ff.E_OnClick += OnClickFunctionFrame;
        ff.E_OnClickDelete += OnClickDelete;
    }

    //添加函数
    public void OnClickAdd()
    {
        UI_FunctionEditor.Create(OnAddEnd).isCondition = isCondition;
    }
    void OnAddEnd(FunctionData fd)
    {
        fda.fdArray = Tool.ArrayAddObject(fda.fdArray, fd);
        AddFunctionFrame(fd);
    }

    //修改函数
    UI_FunctionFrame currentFF;
    void OnClickFunctionFrame(UI_FunctionFrame ff)
    {
        currentFF = ff;
        UI_FunctionEditor.Create(OnReviseEnd, ff.fd).isCondition = isCondition;
    }
    void OnReviseEnd(FunctionData fd)
    {
        // Replaces by reference. The frame that opened the editor, kept in currentFF, still holds
        // the old FunctionData, and IndexOf finds its slot.
        fda.fdArray[System.Array.IndexOf(fda.fdArray, currentFF.fd)] = fd;
        currentFF.Set(fd);
    }

    void OnClickDelete(UI_FunctionFrame ff)
    {
        fda.fdArray = Tool.ArrayDeleteObject(fda.fdArray, ff.fd);
        Destroy(ff.gameObject);
    }

    public void OnClickYes()
    {
        if (Callback != null)
        {
            Callback(fda);
        }
        Close();
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
