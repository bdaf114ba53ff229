/*
 * Shows the audio clips in GameData's auda collection as named nodes and adds right-click entries
 * to import music, refresh the list and explain importing. Importing opens the save's audio folder
 * and arms a focus counter. Once focus has returned, auda is reloaded, and when its load-end event
 * fires the whole list is rebuilt through LoadAllData. Renaming by double-click is turned off in
 * Create.
 */
using UnityEngine;


public class UI_ObjectSelectPanel_AudioData : UI_ObjectSelectPanel_Root
{
    public const string ADD = "导入音乐";
    public const string UPDATE = "刷新音乐";
    public const string ADDHELP = "关于导入";

    /// <summary>
    /// Focus counter: OnAdd sets it to 0 and OnUpdate resets it to -1.
    /// </summary>
    private float autoUpdate = -1;

    public UI_ObjectSelectPanel_AudioData() : base()
    { }
    public override void UpdateData()
    {
        base.UpdateData();
        var adArray = GameData.GetInstance().auda.GetAllDataArray<AudioData>();
        for (int i = 0; i < adArray.Length; i++)
        {
            AddAudioData(adArray[i]);
        }
    }

    protected override void AddData(System.Object data)
    {
        base.AddData(data);
        AddAudioData((AudioData)data);
    }
    public void AddAudioData(AudioData ad)
    {
        var bn = rootNode.Add(ad.name, ad);
        UpdateAudioData(bn, ad);
    }

    protected override void UpdateData(UI_ButtonNode bn, System.Object data)
    {
        base.UpdateData(bn, data);
        UpdateAudioData(bn, (AudioData)data);
    }
    private void UpdateAudioData(UI_ButtonNode bn, AudioData ad)
    {
        bn.SetText(ad.name);
        UpdateObjectData(bn, ad);
        // If the refreshed node was the last one clicked, clicking the root and then the node
        // again re-fires selection, so listeners see the updated data.
        if (rootNode.LastClickNode == bn)
        {
            rootNode.OnClick();
            bn.OnClick();
        }
    }


    public static UI_ObjectSelectPanel_AudioData Create(UI_ButtonNode rootNode)
    {
        var osp = rootNode.gameObject.AddComponent<UI_ObjectSelectPanel_AudioData>();
        osp.rootNode = rootNode;
        osp.AddDataType(typeof(AudioData));
        osp.canDoubleClickModifyDataName = false;
        return osp;
    }
    protected override void Init()
    {
        base.Init();
        SetDataArray(GameData.GetInstance().auda);
        ClearRightClickBox();
        AddRightClickBox(ADD, OnAdd);
        AddRightClickBox(UPDATE, OnUpdate);
        AddRightClickBox(ADDHELP, AddHelp);
    }
    private void OnAdd()
    {
        // A null audio path means the game has not been saved yet, so there is no folder to open
        // and a hint asking to save first is shown instead.
        if (GameData.GetInstance().gid.GetAudioFilePath(true) == null)
        {
            UI_Aikesi.Instance.AddHelpTextContent("保存游戏后才能导入音乐", 5);
            return;
        }
        Tool.OpenFolder(GameData.GetInstance().gid.GetAudioFilePath(true));
        autoUpdate = 0;
    }
    private void OnUpdate()
    {
        autoUpdate = -1;
        // The handler is attached before LoadData so the end event is not missed; OnUpdateEnd
        // detaches it after rebuilding the list.
        GameData.GetInstance().auda.E_OnLoadDataEnd += new DataArray.D_OnLoadDataEnd(OnUpdateEnd);
        GameData.GetInstance().auda.LoadData();
    }
    private void OnUpdateEnd(DataArray da)
    {
        LoadAllData();
        GameData.GetInstance().auda.E_OnLoadDataEnd -= new DataArray.D_OnLoadDataEnd(OnUpdateEnd);
    }
    private void OnApplicationFocus()
    {
        // Example: after OnAdd sets 0, two focus calls raise it to 1 and then 2, which runs
        // OnUpdate and puts it back to -1.
        autoUpdate += 1;
        if (autoUpdate >= 2)
        {

            OnUpdate();
        }
    }
    private void AddHelp()
    {
        UI_InfoBox.Create("关于导入音乐",
            "<b>你可以将外部的音乐资源导入到游戏中\n" +
            "具体操作如下：</b>\n\n" +
            " - 将你需要的音乐放入到游戏文件中的 [Audio] 文件夹\n" +
            " - 你可以使用 [导入音乐] 打开这个文件夹\n" +
            " - 如果导入完成后音乐还没显示的话请使用 [刷新音乐]\n\n" +
            " - <b>支持格式</b>\n" +
            " - ogg\n" +
            " - wav\n" +
            "<color=red> - 不支持mp3</color>"

            );
    }
}
