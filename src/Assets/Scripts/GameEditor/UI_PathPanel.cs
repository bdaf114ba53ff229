using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 路径编辑面板：在镜头中心添加路径节点，节点依次相连
/// </summary>
public class UI_PathPanel : MonoBehaviour
{
    public Button addButton;
    public Button deleteButton;
    public Text countText;

    List<PathNode> pathNodeList = new List<PathNode>();

    void Awake()
    {
        addButton.onClick.AddListener(AddNode);
        deleteButton.onClick.AddListener(DeleteNode);
    }

    public void AddNode()
    {
        Vector2 pos = Camera.main.transform.position;
        PathNode pn = PathNode.Create(pos);
        pn.transform.position = pos;
        if (pathNodeList.Count > 0)
        {
            PathNode last = pathNodeList[pathNodeList.Count - 1];
            last.Next = pn;
            pn.Last = last;
        }
        pathNodeList.Add(pn);
        UpdateCount();
    }

    public void DeleteNode()
    {
        if (pathNodeList.Count <= 0)
        {
            return;
        }
        PathNode pn = pathNodeList[pathNodeList.Count - 1];
        if (pn.Last)
        {
            pn.Last.Next = null;
        }
        pathNodeList.Remove(pn);
        Destroy(pn.gameObject);
        UpdateCount();
    }

    void UpdateCount()
    {
        countText.text = "路径节点：" + pathNodeList.Count;
    }
}
