/*
 * Loads the saved-game list, or an empty one if loading returns null, and shows each key as an
 * option in a select-box panel. When the player picks one, it passes the chosen index to the
 * callback given to Create and destroys its own GameObject.
 */
using System.IO;
using UnityEngine;

public class UI_GameArchive : MonoBehaviour
{
    public UI_GameArchive.D_OnSelectGameArchive De_OnSelectGameArchive;
    //游戏存档数据
    public GameArchiveArrayData gaad;
    public static UI_GameArchive Create(GameData gd, D_OnSelectGameArchive callback)
    {
        // AddComponent runs Awake at once, so the panel is built before the callback is assigned;
        // the callback is only read later, inside OnSelect.
        UI_GameArchive uga = new GameObject("UI_GameArchive").AddComponent<UI_GameArchive>();
        uga.De_OnSelectGameArchive = callback;
        return uga;
    }
    private void Awake()
    {
        //得到游戏存档数据
        gaad = GameArchiveArray.Load(GameData.GetInstance());
        //如果没有数据 就创建一个空的
        if(gaad == null)
        {
            gaad = GameArchiveArrayData.Create();
        }

        UI_SelectBoxPanel panel = UI_SelectBoxPanel.Create("请选择存档");
        //监听存档选择
        panel.E_OnSelect += OnSelect;
        //添加存档
        for(int i = 0; i < gaad.keys.Length; i++)
        {
            panel.Add(gaad.keys[i]);
        }
    }
    //当玩家选择了某个存档后执行
    private void OnSelect(UI_SelectBox sb)
    {
        if(De_OnSelectGameArchive != null)
        {
            De_OnSelectGameArchive(sb.index);
        }
        // The callback runs first, while this component still exists, and then the whole archive
        // UI object is removed.
        Destroy(gameObject);
    }
    public delegate void D_OnSelectGameArchive(int index);
}
