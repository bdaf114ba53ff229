/// <summary>
/// Opens a UI_InfoBox with label and content on interaction. ib holds the open box, so repeat
/// interactions do nothing until its E_OnClose handler clears it. The collider is made a trigger.
/// </summary>
[SkillInfo(Name = "信息框")]
public class SK_InfoBox : InteractiveSkill
{
    [Info(Name = "标题")]
    public string label;

    [Info(Name = "内容")]
    public string content;

    UI_InfoBox ib;

    protected override void OnInit()
    {
        base.OnInit();
        if (c2d)
        {
            c2d.isTrigger = true;
        }
    }

    public override string GetPromptText()
    {
        return "@<InteractionInfoBox>";
    }

    public override void OnInteraction(Unit target)
    {
        base.OnInteraction(target);

        if (ib)
        {
            return;
        }

        ib = UI_InfoBox.Create(label, content);
        ib.E_OnClose += OnClose;
    }

    void OnClose()
    {
        ib = null;
    }
}
