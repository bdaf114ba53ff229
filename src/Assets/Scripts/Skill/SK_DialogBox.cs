/*
 * Shows a message when a target enters, as floating text over the object, a barrage entry, or
 * both. The choice comes from ExtendedSetInfoData's pmMode, falling back to floating text only
 * when pmInfo is null. Enter ignores further units while one is held in interactionUnit. Exit
 * whitens the barrage, marks the text for deletion and clears PlayerMessage.cPM if it points here.
 * Interaction opens a UI_DialogBox with content or advances an open one.
 */
using UnityEngine;

[SkillInfo(Name = "对话框", AffectTargetType = "Player")]
public class SK_DialogBox : Skill
{
    [Info(Name = "内容")]
    public string content = "上面什么也没写！";
    [Info(Name = "文字大小")]
    public int fontSize = 14;
    [Info(Name = "颜色")]
    public ColorData color = new ColorData(255, 255, 255, 255);
    [Info(Name = "坐标偏移")]
    public Vector2 posOffset = new Vector2(0, 0.5f);
    bool useFTMode = true; //使用浮动文字模式

    public float showSpeed;
    public float showTime;

    public PlayerMessage.PMInfo pmInfo;

    Unit interactionUnit;

    protected override void OnInit()
    {
        if (c2d)
        {
            c2d.isTrigger = true;
        }

        transform.position += new Vector3(0, 0, 0.01f);
    }

    UI_FloatingText ft;
    static Unit lastUnit;
    static UI_FloatingText lastFT;

    UI_Barrage b;
    bool useBarrageMode;

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (ExtendedSetInfoData.GetInstance().pmMode == ExtendedSetInfoData.PMMode.All)
        {
            useBarrageMode = true;
            useFTMode = true;
        }
        else if (ExtendedSetInfoData.GetInstance().pmMode == ExtendedSetInfoData.PMMode.Barrage)
        {
            useBarrageMode = true;
            useFTMode = false;
        }
        else
        {
            useBarrageMode = false;
            useFTMode = true;
        }

        // Barrage mode reads pmInfo.content, so without pmInfo only floating text is possible.
        if (pmInfo == null)
        {
            useBarrageMode = false;
            useFTMode = true;
        }

        if (TargetDetection(targetUnit) && interactionUnit == null)
        {
            interactionUnit = targetUnit;

            if (useBarrageMode)
            {
                b = UI_BarragePanel.GetBarrage(this);
                // A barrage already tied to this box is reused unless its schedule has reached
                // 0.75; in that case it is detached by clearing obj and a new one is added.
                if (b != null && b.GetSchedule() >= 0.75f)
                {
                    b.obj = null;
                    b = null;
                }

                if (b == null)
                {
                    b = UI_BarragePanel.AddBarrage(pmInfo.content);
                    b.obj = this;
                }
                b.SetColor(Color.yellow);
            }

            if (useFTMode)
            {
                // If the same unit last saw another box's text, that text is marked for deletion
                // so only this box's text shows for it.
                if (lastUnit == targetUnit && lastFT != ft && lastFT != null)
                {
                    lastFT.isDelete = true;
                }
                // An existing text is kept alive by cancelling its pending deletion instead of
                // creating another.
                if (ft != null)
                {
                    ft.isDelete = false;
                }
                else
                {
                    ft = UI_FloatingTextManager.CreateFloatingText(content, transform);
                    ft.SetFontSize(fontSize);
                    ft.SetOffset(posOffset);
                    ft.SetColor(color.ToColor());
                }

                lastUnit = targetUnit;
                lastFT = ft;
            }

            if (pmInfo != null)
            {
                PlayerMessage.cPM = this;
            }
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        if (targetUnit == interactionUnit)
        {
            interactionUnit = null;

            if (b)
            {
                b.SetColor(Color.white);
            }

            // The static pair is cleared only while it still points at this box's text, so a newer
            // box's record survives.
            if (lastUnit == targetUnit && lastFT == ft)
            {
                lastUnit = null;
                lastFT = null;
            }


            if (ft != null)
            {
                ft.isDelete = true;
            }

            if (PlayerMessage.cPM == this)
            {
                PlayerMessage.cPM = null;
            }
        }
    }

    public override void OnUnitInteraction(Unit target)
    {
        base.OnUnitInteraction(target);

        // The first interaction opens a dialog for this unit; later ones while it is open call
        // Next to advance it.
        if (!UI_DialogBox.IsOpen())
        {
            interactionUnit = target;

            UI_DialogBox db = UI_DialogBox.Create_Unit(unit, content);
            db.SetShowTime(showTime);
            db.SetShowSpeed(showSpeed);
        }
        else
        {
            UI_DialogBox.Next();
        }
    }
}
