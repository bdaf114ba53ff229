/*
 * Runs one shared panel of scrolling comments that fills a grid of slots keyed by (column, row).
 * AddBarrage builds a comment, sets its font size and content, then SetBarrage puts it in the
 * first free slot and positions it relative to its neighbours. Update moves every comment left so
 * it crosses the panel width in barrageShowTime seconds. Once a comment has fully passed x = 0,
 * Update frees its slot and moves later slots in that row one column left. It deletes the comment
 * once it is beyond -PanelSize.x. Start replaces the row count, font size and show time with
 * values from ExtendedSetInfoData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[FunctionClassInfo(Name = "弹幕系统")]
public class UI_BarragePanel : MonoBehaviour
{
    public RectTransform panel;
    public Vector2 PanelSize { get { return panel.rect.size; } }
    private static UI_BarragePanel instance;
    //显示中的弹幕
    private List<UI_Barrage> list = new List<UI_Barrage>();
    //屏幕位置对应的弹幕
    private Dictionary<Vector2, UI_Barrage> dic = new Dictionary<Vector2, UI_Barrage>();

    private int maxYCount = 3;//最大y数量
    private int maxXCount = 50;//最大x数量
    private float xGap = 40;//x之间的距离
    private float yGap = 10;//y之间的距离
    private int fontSize = 14;//字体大小
    private float barrageShowTime = 8;//弹幕存在时间



    private float alphaTransitionTime = 1;//透明度过渡时间
    private float alphaTransitionVlue = 0;
    private float setAlphaMinTime = 0.25f;//设置一次透明度最小间隔时间
    private float setAlphaMinTime_;

    /// <summary>
    /// Because this is static, the system notice is added once while static state lasts, not once
    /// per panel.
    /// </summary>
    private static bool isOneBarrage = true;

    /// <summary>
    /// It returns the cached instance, or else one found by object name, or else one made from the
    /// prefab; every static method here goes through it.
    /// </summary>
    public static  UI_BarragePanel GetInstance()
    {
        if(instance == null)
        {
            GameObject g = GameObject.Find("UI_BarragePanel");
            if(g != null)
            {
                instance = g.GetComponent<UI_BarragePanel>();
            }
            if (instance == null)
            {
                instance = OBJ.CreateUI("UI/Game/UI_BarragePanel", null).GetComponent<UI_BarragePanel>();
            }
        }
        return instance;
    }
    private void Start()
    {
        maxYCount = ExtendedSetInfoData.GetInstance().defBLineNumber;
        fontSize = ExtendedSetInfoData.GetInstance().defBSize;
        barrageShowTime = ExtendedSetInfoData.GetInstance().defBShowTime;
    }
    //添加弹幕 - b
    [FunctionInfo(Name = "添加弹幕",Text = "添加一个内容为·的弹幕")]
    public static UI_Barrage AddBarrage(string content)
    {
        if (isOneBarrage)
        {
            // The flag is cleared before the recursive call, so the nested AddBarrage skips this
            // branch. The notice takes its slot before the requested comment does.
            isOneBarrage = false;
            UI_Barrage b = AddBarrage("[系统] - 如果你不喜欢用弹幕显示留言，可以在 [设置] - > [其他设置] 中修改或关闭");
            b.SetBG();
            b.SetColor(Color.magenta);
        }
        UI_Barrage b2 = UI_Barrage.Creator(GetInstance());
        b2.SetFontSize(GetInstance().fontSize);
        if(Data.GamePlatform == GamePlatform.Phone)
        {
            // On phones the size is scaled by 1.25 and truncated, so 14 becomes 17.
            b2.SetFontSize((int)(b2.GetFontSize() * 1.25f));
        }
        b2.SetContent(content);
        // Placement must follow SetContent because it reads Size. If every one of the maxXCount ×
        // maxYCount slots is taken, SetBarrage sets neither the position nor the speed, and dicPos
        // stays Data.NullVector2.
        GetInstance().SetBarrage(b2);
        GetInstance().list.Add(b2);
        return b2;
    }
    //获取弹幕
    public static UI_Barrage GetBarrage(object obj)
    {
        // Returns the first comment whose obj is the same reference; a null argument matches any
        // comment whose obj was never set.
        for(int i =0; i < GetInstance().list.Count; i ++)
        {
            if(GetInstance().list[i].obj == obj)
            {
                return GetInstance().list[i];
            }
        }
        return null;
    }
    //获取弹幕
    public static UI_Barrage GetBarrage(string content)
    {
        for (int i = 0; i < GetInstance().list.Count; i++)
        {
            // String == compares the text itself, so the first comment with the same content is
            // returned.
            if (GetInstance().list[i].GetContent() == content)
            {
                return GetInstance().list[i];
            }
        }
        return null;
    }
    private void SetBarrage(UI_Barrage b)
    {
        //每列检查是否有弹幕
        for(int x = 0; x < maxXCount;x++)
        {
            //(每行检查是否有弹幕)
            for (int y = 0; y < maxYCount; y++)
            {
                Vector2 p = new Vector2(x, y);
                if (!dic.ContainsKey(p))
                {
                    //设置弹幕
                    dic.Add(p, b);
                    Vector2 setPos = Vector2.zero;
                    float fx = GetInstance().PanelSize.x;
                    // The speed is negative so comments move left; a panel 800 wide with an
                    // 8-second show time gives -100 units per second.
                    b.speed = -fx / barrageShowTime;
                    //设置弹幕位置
                    if(x == 0)
                    {
                        setPos.x = xGap;
                    }
                    else
                    {
                        // The new x is the left neighbour's x plus its width and xGap: a neighbour
                        // at 40 that is 200 wide gives 280. If that slot is empty, x stays 0.
                        if(dic.ContainsKey(p + Vector2.left))
                        {
                            UI_Barrage ob = dic[p + Vector2.left];
                            float w = ob.Size.x + xGap;
                            setPos.x = ob.GetPos().x +   w;
                        }
                    }
                    if (y == 0)
                    {
                        setPos.y = 0;
                    }
                    else
                    {
                        if (dic.ContainsKey(p + Vector2.down))
                        {
                            UI_Barrage ob = dic[p + Vector2.down];
                            // Vector2.down is the previous row in the same column, so rows stack
                            // downward: row 0 at 0 with height 20 puts row 1 at -30.
                            setPos.y = ob.GetPos().y - ob.Size.y - yGap;
                        }
                    }
                    b.dicPos = p;
                    b.SetPos(setPos);
                    return;
                }
            }
        }
    }
    //设置全部弹幕的透明度
    public static void SetAlpha(float a)
    {
        for(int i = 0; i < GetInstance().list.Count; i++)
        {
            GetInstance().list[i].SetAlpha(a);
        }
    }
    private void Update()
    {
        //让每个弹幕移动
        for (int i = 0; i < list.Count; i++)
        {
            // Scaling by deltaTime keeps the speed in units per second whatever the frame rate.
            list[i].SetPos(list[i].GetPos() + new Vector2(list[i].speed,0) * Time.deltaTime);
            //判断当前弹幕是否到尽头
            if (list[i].dicPos != Data.NullVector2)
            {
                // The slot is freed as soon as the right edge passes x = 0, so new comments can
                // use the row while this one keeps scrolling off.
                if (list[i].GetPos().x < -list[i].Size.x)
                {
                    //移除改弹幕的位置的缓存
                    if (dic.ContainsKey(list[i].dicPos))
                    {
                        dic.Remove(list[i].dicPos);
                    }

                    //让后面的弹幕的位置依次向前移动
                    for (int j = (int)list[i].dicPos.x +1; j < maxXCount; j++)
                    {
                        Vector2 p = new Vector2(j, list[i].dicPos.y);
                        //判断该位置是否有弹幕
                        if (dic.ContainsKey(p))
                        {
                            //获取该弹幕前面的位置
                            Vector2 p2 = p + Vector2.left;
                            if (dic.ContainsKey(p2))
                            {
                                dic[p2] = dic[p];
                            }
                            else
                            {
                                dic.Add(p2,dic[p]);
                            }
                            //刷新弹幕的位置
                            dic[p2].dicPos = p2;
                            if (!dic.ContainsKey(p + Vector2.right))
                            {
                                dic.Remove(p);
                            }
                        }
                    }
                    // Marking the slot as released stops this block running again for the same
                    // comment.
                    list[i].dicPos = Data.NullVector2;
                }
            }
            //如果到最后面了 -> 移除弹幕
            if (list[i].GetPos().x + list[i].Size.x < -PanelSize.x)
            {
                list[i].Delete();
                list.RemoveAt(i);
                // After RemoveAt the next comment moves into index i, so i is stepped back to
                // avoid skipping it.
                i--;
            }
        }
    }
}
