/*
 * Shows a text label on the UI canvas in one of three modes: at a world position, following a
 * bound transform or unit, or at a fixed fraction of the canvas size. Labels are made only through
 * Create, which parents them under the manager, adds them to its list and tags them with the
 * current level. LateUpdate then fades, positions and level-syncs each label every frame. A new
 * label fades in, and after Delete_I it fades out and is removed through the manager.
 */
using UnityEngine;

[FunctionClassInfo(Name = "漂浮文字")]
public class UI_FloatingText : MonoBehaviour
{
    private UI_FloatingTextManager ftm;

    public UnityEngine.UI.Image image;
    public UnityEngine.UI.Text text;

    private Transform target;
    private Vector2 worldPos;
    private Vector2 screenPos = Data.NullVector2;
    private Vector2 pos;
    private Vector2 offset = Vector2.zero;
    private Vector2 move = Vector2.zero;

    /// <summary>
    /// Fade length in seconds. alphaGradualTime_ is the fade progress, from 0 (invisible) to 1
    /// (opaque), and starts at 0, so every new label fades in.
    /// </summary>
    private float alphaGradualTime = 0.25f;
    private float alphaGradualTime_;

    public bool isDelete = false;
    private bool useTarget;
    private static UI_FloatingText lastCreatedFloatingText;

    [FunctionInfo(Name = "设置大小", Text = "设置·的字体大小为·")]
    private int fontSize = 14;
    [FunctionInfo(Name = "是否显示", Text = "设置·的显示状态为·")]
    private bool isActive = true;

    private Unit unit;
    private Level level;

    private void LateUpdate()
    {
        // Nothing runs, not even the fade, until the manager exists and has cached its canvas
        // RectTransform and camera.
        if (!ftm || !ftm.canvasCamera || !ftm.canvasRT)
        {
            return;
        }

        // A label bound with SetTarget deletes itself once its target is destroyed, because
        // Unity's null check treats a destroyed Transform as null.
        if (useTarget && target == null)
        {
            Delete();
            return;
        }

        // Each frame moves the progress by deltaTime / alphaGradualTime: up while fading in, down
        // after Delete_I. With the 0.25 s default at 60 fps each step is about 0.067, so the
        // fade-in takes about 15 frames. Mathf.Lerp clamps the alpha to 0–1.
        if ((alphaGradualTime_ < 1) || isDelete)
        {
            if (isDelete)
            {
                alphaGradualTime_ -= Time.deltaTime / alphaGradualTime;
            }
            else
            {
                alphaGradualTime_ += Time.deltaTime / alphaGradualTime;
            }

            Color c = text.color;
            c.a = Mathf.Lerp(0, 1, alphaGradualTime_);
            SetColor(c);

            if (isDelete && (alphaGradualTime_ <= 0))
            {
                UI_FloatingTextManager.DeleteFloatingText(this);
                return;
            }
        }

        // Screen mode overrides the others and returns early, so target following, drift and level
        // syncing are all skipped while it is set. On a 1920×1080 canvas, (-0.5, 0.5) gives local
        // position (-960, 540).
        if (screenPos != Data.NullVector2)
        {
            transform.localPosition = new Vector2(ftm.canvasRT.sizeDelta.x * screenPos.x, ftm.canvasRT.sizeDelta.y * screenPos.y);
            return;
        }

        if (target)
        {
            // A bound target overrides SetPos and SetMove. The text is hidden while the target's
            // GameObject is inactive.
            worldPos = target.position;
            text.enabled = target.gameObject.activeSelf;
        }
        else
        {
            if (move != Vector2.zero)
            {
                // Drift is per second, so a move of (0, 2) raises the world position by 2 units
                // each second.
                worldPos = worldPos + move * Time.deltaTime;
            }
        }

        if (unit != null)
        {
            // When the bound unit changes level, the label follows it, and SetLevel re-runs the
            // show-state check.
            if (level != unit.GetLevel())
            {
                SetLevel(unit.GetLevel());
            }
        }

        // The world position plus offset is projected by Camera.main to screen pixels, then turned
        // into a point local to the canvas rectangle using the canvas camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(ftm.canvasRT, Camera.main.WorldToScreenPoint(worldPos + offset), ftm.canvasCamera, out pos);
        transform.localPosition = pos;
    }

    [FunctionInfo(Name = "最后创建的漂浮文字", Type = "R")]
    public static UI_FloatingText LastCreatedFloatingText()
    {
        return lastCreatedFloatingText;
    }

    [FunctionInfo(Name = "创建漂浮文字", Text = "创建一个内容为·，大小为·的漂浮文字，在·")]
    public static UI_FloatingText TCreate(string text, int size = 14, Vector2 pos = new Vector2())
    {
        var o = Create(UI_FloatingTextManager.GetInstance());
        o.SetText(text);
        o.SetFontSize(size);
        o.SetPos(pos);
        return o;
    }

    [FunctionInfo(Name = "创建漂浮文字(绑定单位)", Text = "创建一个内容为·，大小为·的漂浮文字，绑定·")]
    public static UI_FloatingText TCreate_Unit(string text, int size = 14, Unit unit = null)
    {
        var o = Create(UI_FloatingTextManager.GetInstance());
        o.SetText(text);
        o.SetFontSize(size);
        o.SetTarget_Unit(unit);
        return o;
    }

    [FunctionInfo(Name = "创建漂浮文字(屏幕)", Text = "创建一个内容为·，大小为·的漂浮文字，显示在屏幕·位置")]
    public static UI_FloatingText TCreate_Screen(string text, int size = 14, Vector2 pos = new Vector2())
    {
        var o = Create(UI_FloatingTextManager.GetInstance());
        o.SetText(text);
        o.SetFontSize(size);
        o.SetScreenPos(pos);
        return o;
    }

    [FunctionInfo(Name = "删除", Text = "删除·")]
    public void Delete()
    {
        UI_FloatingTextManager.DeleteFloatingText(this);
    }

    [FunctionInfo(Name = "删除(指定时间)", Text = "删除·在·秒后")]
    public void Delete_I(float time)
    {
        isDelete = true;
        alphaGradualTime = time;
        alphaGradualTime_ = 1;
    }

    [FunctionInfo(Name = "设置移动", Text = "使·向·方向移动·距离/秒", Explain = "绑定单位无效")]
    public void SetMove(float angle, float dic = 2)
    {
        move = Tool.AngleToVector(angle) * dic;
    }

    public void SetAlphaGradualTime(float time)
    {
        alphaGradualTime = time;
    }

    public void SetFontSize(int size)
    {
        fontSize = size;
        text.fontSize = fontSize;
    }

    [FunctionInfo(Name = "大小", Text = "设置·的字体大小为·", Type = "R")]
    public int GetFontSize()
    {
        return fontSize;
    }

    [FunctionInfo(Name = "设置中心点", Text = "设置·的中心点为·")]
    public void SetPivot(Vector2 pivot)
    {
        // Resetting the anchored position keeps the pivot on the label's origin, so the pivot
        // (0.5, 0) set in Create puts the bottom-centre of the text on the tracked point.
        text.rectTransform.pivot = pivot;
        text.rectTransform.anchoredPosition = Vector2.zero;
    }

    [FunctionInfo(Name = "中心点", Text = "·的中心点", Type = "R")]
    public Vector2 GetPivot()
    {
        return text.rectTransform.pivot;
    }

    [FunctionInfo(Name = "设置对其方式", Text = "设置·的对其方式为·")]
    public void SetAlignment(TextAnchor alignment)
    {
        text.alignment = alignment;
    }

    [FunctionInfo(Name = "对其方式", Text = "·的对其方式")]
    public TextAnchor GetAlignment()
    {
        return text.alignment;
    }

    [FunctionInfo(Name = "设置颜色", Text = "设置·的颜色为·")]
    public void SetColor(Color c)
    {
        text.color = c;
    }

    [FunctionInfo(Name = "颜色", Text = "·的颜色")]
    public Color GetColor(Color c)
    {
        return text.color;
    }

    [FunctionInfo(Name = "设置偏移", Text = "设置·的偏移·")]
    public void SetOffset(Vector2 offset)
    {
        this.offset = offset;
    }

    [FunctionInfo(Name = "偏移", Text = "·的偏移", Type = "R")]
    public Vector2 GetOffset()
    {
        return this.offset;
    }

    [FunctionInfo(Name = "设置文本", Text = "设置·的文本为·")]
    public void SetText(string text)
    {
        // Turns the two characters backslash and n into a real line break before the text goes
        // through TextData.GetText.
        text = text.Replace("\\n", "\n");
        this.text.text = TextData.GetText(text);
    }

    [FunctionInfo(Name = "文本", Text = "·的文本", Type = "R")]
    public string GetText()
    {
        return text.text;
    }

    [FunctionInfo(Name = "设置显示类型", Text = "设置·的显示类型为·")]
    public void SetFontStyle(FontStyle fs)
    {
        text.fontStyle = fs;
    }

    [FunctionInfo(Name = "显示类型", Text = "·的显示类型", Type = "R")]
    public FontStyle GetFontStyle()
    {
        return text.fontStyle;
    }

    [FunctionInfo(Name = "绑定单位", Text = "设置·绑定到·")]
    public void SetTarget_Unit(Unit unit)
    {
        // The unit is stored even when null, which turns off LateUpdate's level syncing. Only a
        // non-null unit binds its transform.
        this.unit = unit;
        if (unit != null)
        {
            SetTarget(unit.transform);
        }
    }

    [FunctionInfo(Name = "绑定单位", Text = "·绑定的单位", Type = "R")]
    public Unit GetTarget_Unit()
    {
        return unit;
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
        useTarget = true;
    }

    [FunctionInfo(Name = "设置坐标", Text = "设置坐标为·")]
    public void SetPos(Vector2 worldPos)
    {
        this.worldPos = worldPos;
    }

    [FunctionInfo(Name = "坐标", Text = "·的坐标", Type = "R")]
    public Vector2 GetPos()
    {
        return this.worldPos;
    }

    [FunctionInfo(Name = "设置屏幕坐标", Text = "设置·的屏幕坐标为·", Explain = "屏幕中心点为[0,0],左上角坐标为[-0.5,0.5]")]
    public void SetScreenPos(Vector2 screenPos)
    {
        this.screenPos = screenPos;
    }

    [FunctionInfo(Name = "取消屏幕坐标", Text = "取消屏幕坐标")]
    public void CancelScreenPos()
    {
        this.screenPos = Data.NullVector2;
    }

    [FunctionInfo(Name = "屏幕坐标", Text = "·的屏幕坐标", Type = "R")]
    public Vector2 GetScreenPos()
    {
        return this.screenPos;
    }

    public void SetShowState(bool be)
    {
        // The label is visible only while requested and either has no level or is on the current
        // level. An inactive GameObject also stops LateUpdate, so hidden labels neither move nor
        // fade.
        isActive = be;

        if (isActive)
        {
            if (level == LevelManager.CurrentLevel || level == null)
            {
                gameObject.SetActive(true);
                return;
            }
        }

        gameObject.SetActive(false);
    }

    [FunctionInfo(Name = "是显示的", Text = "·是显示的", Type = "R")]
    public bool GetShowState()
    {
        return isActive;
    }

    [FunctionInfo(Name = "设置关卡", Text = "设置·的所在关卡为·")]
    public void SetLevel(Level level)
    {
        this.level = level;
        SetShowState(GetShowState());
    }

    [FunctionInfo(Name = "关卡", Text = "·的所在关卡", Type = "R")]
    public Level GetLevel()
    {
        return level;
    }

    public void SetShowTime(float time)
    {
    }

    public static UI_FloatingText Create(UI_FloatingTextManager ftm)
    {
        // Order matters: ftm must be set before the first LateUpdate, and the list entry is what
        // lets DeleteFloatingText find and destroy the label.
        var o = OBJ.CreateUI("UI/UI_FloatingText", ftm.transform).GetComponent<UI_FloatingText>();
        o.SetPivot(new Vector2(0.5f, 0));
        o.ftm = ftm;
        o.SetLevel(LevelManager.CurrentLevel);
        ftm.list.Add(o);
        lastCreatedFloatingText = o;
        return o;
    }
}
