/*
 * Instantiates prefabs by name from an inspector list. GetInstance builds the persistent singleton
 * once and copies prefabList into allPrefabList. Every CreatePrefab overload searches that copy;
 * the position and parent overloads also place the clone and can schedule its destruction.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabManager : MonoBehaviour
{
    private static PrefabManager instance;

    // 预设列表
    public List<GameObject> prefabList = new List<GameObject>();

    // 所有物件预设列表
    private List<GameObject> allPrefabList = new List<GameObject>();

    // 获取实例
    public static PrefabManager GetInstance()
    {
        if (!instance)
        {
            instance = OBJ.Create("Tool/PrefabManager").GetComponent<PrefabManager>();
            // The copy is taken only here, so later edits to prefabList are not seen by
            // CreatePrefab.
            instance.UpdatePrefab();
            DontDestroyOnLoad(instance.gameObject);
        }

        return instance;
    }

    // 刷新类型预设
    private void UpdatePrefab()
    {
        allPrefabList.Clear();

        for (int i = 0; i < prefabList.Count; ++i)
        {
            allPrefabList.Add(prefabList[i]);
        }
    }

    // 生成物件
    public static GameObject CreatePrefab(string name)
    {
        for (int i = 0; i < GetInstance().allPrefabList.Count; ++i)
        {
            // When names repeat, the first matching entry wins.
            if (name == GetInstance().allPrefabList[i].name)
            {
                return GameObject.Instantiate(GetInstance().allPrefabList[i]);
            }
        }

        // An unknown name yields an empty object named "Null" rather than null, so callers can set
        // its transform.
        return new GameObject("Null");
    }

    // 生成预设(位置,名称,死亡时间)
    public static GameObject CreatePrefab(string name, Vector3 pos, float deathTime = -1)
    {
        // Moves one unit toward smaller z; for example, (2, 3, 0) becomes (2, 3, -1).
        pos.z--;
        GameObject go = CreatePrefab(name);
        go.transform.position = pos;

        // Only a positive deathTime schedules Destroy; the default -1 keeps the object.
        if (deathTime > 0)
        {
            Destroy(go, deathTime);
        }

        return go;
    }

    // 生成预设(名称,父亲,死亡时间)
    public static GameObject CreatePrefab(string name, Transform parent, float deathTime = -1)
    {
        GameObject graphic = CreatePrefab(name);
        graphic.transform.SetParent(parent);
        // Zeroing the local position after parenting puts the clone at the parent's origin.
        graphic.transform.localPosition = Vector3.zero;

        if (deathTime > 0)
        {
            Destroy(graphic, deathTime);
        }

        return graphic;
    }
}
