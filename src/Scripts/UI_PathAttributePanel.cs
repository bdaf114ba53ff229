using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 路径节点属性：坐标
/// </summary>
public class UI_PathAttributePanel : MonoBehaviour
{
    public InputField posXIF;
    public InputField posYIF;

    PathNode pn;

    void Awake()
    {
        posXIF.onEndEdit.AddListener(OnInputEnd);
        posYIF.onEndEdit.AddListener(OnInputEnd);
    }

    public void Set(PathNode pn)
    {
        this.pn = pn;
        posXIF.text = pn.transform.position.x.ToString();
        posYIF.text = pn.transform.position.y.ToString();
    }

    void OnInputEnd(string str)
    {
        float x, y;
        if (pn && float.TryParse(posXIF.text, out x) && float.TryParse(posYIF.text, out y))
        {
            pn.transform.position = new Vector3(x, y, pn.transform.position.z);
        }
    }
}
