/*
 * A single scrolling comment label that holds its text and an optional background and places
 * itself through its RectTransform's anchoredPosition. UI_BarragePanel makes it with Creator under
 * the panel's RectTransform, sets its content, then moves it each frame by speed. dicPos records
 * its grid slot in the panel, and obj is a tag that callers can look up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Barrage : MonoBehaviour
{
    public Image bg;
    public Text text;
    public float speed;
    public object obj;
    public Vector2 dicPos = Data.NullVector2;
    private RectTransform rt;
    private UI_BarragePanel bp;
    public Vector2 Size
    {
        // Height is the font size plus 6, so size 14 gives 20; width comes from the text's
        // laid-out preferred width.
        get { return new Vector2(text.preferredWidth, GetFontSize() + 6); }
    }
    //获取弹幕的进度 从右向左 （百分比）
    public float GetSchedule()
    {
        // With a panel 800 wide, x = 0 gives 1 - 800/800 = 0, and x = -800 gives 1 - 0/800 = 1.
        return 1 - (bp.PanelSize.x + GetPos().x) / bp.PanelSize.x;
    }
    public static UI_Barrage Creator(UI_BarragePanel bp)
    {
        UI_Barrage b = OBJ.CreateUI("UI/Game/UI_Barrage", bp.panel).GetComponent<UI_Barrage>();
        b.bp = bp;
        return b;
    }
    public void SetFontSize(int size)
    {
        text.fontSize = size;
    }
    public int GetFontSize()
    {
        return text.fontSize;
    }
    public void SetContent(string content)
    {
        text.text = content;
        //刷新
        text.GraphicUpdateComplete();
        // The graphic is refreshed before Size reads preferredWidth, so the new size matches the
        // new text.
        text.rectTransform.sizeDelta = Size;
    }
    //设置背景
    public void SetBG()
    {
        bg.gameObject.SetActive(true);
        bg.rectTransform.anchoredPosition = new Vector2(-5, 0);
        // Call this after SetContent, because it reads the current Size. The shift of 5 and the
        // extra 10 leave 5 units of padding on each side.
        bg.rectTransform.sizeDelta = Size + new Vector2(10,2);
    }
    public string GetContent()
    {
        return text.text;
    }
    public void SetAlpha(float a)
    {
        Color c = text.color;
        c.a = a;
        text.color = c;
    }
    private void Awake()
    {
        // GetPos and SetPos rely on this cached transform. The background stays hidden until SetBG
        // is called.
        rt = GetComponent<RectTransform>();
        bg.gameObject.SetActive(false);
    }
    public Vector2 GetPos()
    {
        return rt.anchoredPosition;
    }
    public void SetPos(Vector2 pos)
    {
        rt.anchoredPosition = pos;
    }
    public void SetColor(Color c)
    {
        text.color = c;
    }
    public void Delete()
    {
        Destroy(gameObject);
    }
}
