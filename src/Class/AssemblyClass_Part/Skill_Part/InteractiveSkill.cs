/*
 * Base for skills that another unit interacts with. The collider is made a trigger. When a unit of
 * the target type (Player by default) enters, the first such unit is tracked in cy and shown a
 * floating prompt and, if a subclass supplies one, a system dialog. When that unit leaves, both
 * are cleared, and turning CanInteractive off removes the floating prompt unless the state is
 * locked. The static methods expose the prompt text and the interactive state to the FunctionInfo
 * layer; they find the skill on a unit by its SkillData and do nothing, or return empty or false,
 * when it is not an InteractiveSkill.
 */
using static Data;
using UnityEngine;

/// <summary>
/// 交互技能
/// </summary>
[FunctionClassInfo(Name = "技能_交互")]
public class InteractiveSkill : Skill
{
    /// <summary>
    /// The unit currently being prompted; while it is set, other entering units are ignored until
    /// it leaves.
    /// </summary>
    protected Unit cy;
    [Info(Name = "提示文本")]
    public string promptText;
    [Info(Name = "提示文本偏移")]
    public Vector2 promptTextOffset = Vector2.zero;
    // 锁定可交互状态
    public bool lockCanInteractiveState;
    private bool canInteractive = true;
    protected UI_FloatingText ft;
    /// <summary>
    /// Compared by TargetDetection in OnEnter_InteractiveUnit; subclasses may change it, and
    /// InteractiveUnitTargetType exposes it read-only.
    /// </summary>
    protected string interactiveUnitTargetType = "Player";
    [FunctionInfo(Name = "设置交互技能提示文本", Text = "设置·的·技能的提示文本为·")]
    public static void SetISPromptText(Unit unit, SkillData sk, string pt)
    {
        Skill skill = Skill.GetSkill(unit, sk);
        if (skill != null && skill is InteractiveSkill) {
            InteractiveSkill isb = (InteractiveSkill)skill;
            isb.promptText = pt;
        }
    }

    [FunctionInfo(Name = "交互技能提示文本", Text = "·的·技能的提示文本", Type = "R")]
    public static string GetISPromptText(Unit unit, SkillData sk)
    {
        Skill skill = Skill.GetSkill(unit, sk);
        if (skill != null && skill is InteractiveSkill) {
            InteractiveSkill isb = (InteractiveSkill)skill;
            return isb.promptText;
        }
        return string.Empty;
    }
    [FunctionInfo(Name = "设置交互技能是否可交互", Text = "设置·的·技能可交互状态为·")]
    public static void SetISCanInteractive(Unit unit, SkillData sk, bool be)
    {
        // Unlike the other accessors, this one returns early on null input and finds the skill
        // through TGetSkill.
        if (unit == null || sk == null) {
            return;
        }
        Skill skill = unit.TGetSkill(sk);
        if (skill != null && skill is InteractiveSkill) {
            InteractiveSkill isb = (InteractiveSkill)skill;
            isb.CanInteractive = be;
        }
    }
    [FunctionInfo(Name = "交互技能可交互", Text = "·的·技能为可交互的", Type = "R")]
    public static bool GetISCanInteractive(Unit unit, SkillData sk)
    {
        Skill skill = Skill.GetSkill(unit, sk);
        if (skill != null && skill is InteractiveSkill) {
            InteractiveSkill isb = (InteractiveSkill)skill;
            return isb.CanInteractive;
        }
        return false;
    }
    public bool CanInteractive
    {
        set
        {
            // While locked, both true and false writes are ignored, so the prompt is not removed
            // either.
            if (lockCanInteractiveState) {
                return;
            }
            canInteractive = value;
            // Turning interaction off removes the floating prompt but keeps cy and any dialog
            // until the unit exits.
            if (!value) {
                DeletePromptText();
            }
        }
        get
        {
            return canInteractive;
        }
    }
    public string InteractiveUnitTargetType {
        get {
            return interactiveUnitTargetType;
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        //交互技能应该为触发器形式
        if (c2d) {
            c2d.isTrigger = true;
        }
    }
    /// <summary>
    /// 交互时
    /// </summary>
    public virtual void OnInteraction(Unit target)
    {

    }
    public virtual void OnFirstEnter_InteractiveUnit(Unit interactiveUnit)
    {

    }
    /// <summary>
    /// 进入可交互单位
    /// </summary>
    /// <param name="interactiveUnit">可交互单位</param>
    public virtual void OnEnter_InteractiveUnit(Unit interactiveUnit)
    {
        if (!TargetDetection(interactiveUnit, interactiveUnitTargetType)) {
            return;
        }
        if (cy != null) {
            return;
        }
        // A unit is only tracked when there is some prompt to show; with neither text, it is never
        // stored in cy.
        if (GetPromptTextStart() != null || GetAikesiPromptText() != null) {
            cy = interactiveUnit;
            // Set before the texts below are resolved through TextData.GetText.
            TextData.player = cy.GetPlayer();
            if (GetPromptTextStart() != null) {
                ft = UI_FloatingTextManager.CreateFloatingText(GetPromptTextStart(), transform);
                // The prompt sits at (0, 0.5) plus promptTextOffset, scaled by the unit's size;
                // with the default zero offset, that is (0, 0.5) before scaling.
                ft.SetOffset(unit.GetSize_Scale(new Vector2(0, 0.5f) + promptTextOffset, false));
            }
            if (GetAikesiPromptText() != null) {
                UI_DialogBox.Create_System(TextData.GetText(GetAikesiPromptText()));
            }
        }
    }
    /// <summary>
    /// 离开可交互单位
    /// </summary>
    /// <param name="interactiveUnit">可交互单位</param>
    public virtual void OnExit_InteractiveUnit(Unit interactiveUnit)
    {
        // Only the tracked unit's exit clears the prompts; other units leaving are ignored.
        if (cy == interactiveUnit) {
            cy = null;
            DeletePromptText();
            DeleteAikesiPromptText();
        }
    }
    /// <summary>
    /// 获取提示文字(开始)
    /// </summary>
    /// <returns>提示文字</returns>
    public string GetPromptTextStart()
    {
        // A non-empty promptText takes priority; otherwise the overridable GetPromptText decides,
        // so subclasses can supply text when none is set.
        if (promptText != null && promptText.Length > 0) {
            return TextData.GetText(promptText);
        }
        return GetPromptText();
    }
    /// <summary>
    /// 获取提示文字
    /// </summary>
    /// <returns>提示文字</returns>
    public virtual string GetPromptText()
    {
        return TextData.GetText(promptText);
    }
    public virtual string GetAikesiPromptText()
    {
        return null;
    }
    public void DeleteAikesiPromptText()
    {
        UI_DialogBox.Close();
    }
    public virtual void DeletePromptText()
    {
        if (ft) {
            ft.Delete_I(0.1f);
            ft = null;
        }
    }
}
