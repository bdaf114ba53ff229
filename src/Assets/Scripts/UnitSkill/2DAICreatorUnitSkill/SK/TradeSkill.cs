/*
 * Turns an interaction into a purchase: each interaction looks up the configured resource, checks
 * it against the required count, deducts it on success, then runs OnSuccessTrade and posts a green
 * or red message. Subclasses override Check, OnSuccessTrade and the text methods to change the
 * rule, the reward and the wording.
 */
using UnityEngine;

/// <summary>
/// 交易技能：玩家交互时支付资源换取东西
/// </summary>
public class TradeSkill : InteractiveSkill
{
    [Info(Name = "需求资源名字")]
    public string needResource = "Gold";

    [Info(Name = "需求资源数量")]
    public int needResourceCount = 1;

    /// <summary>
    /// 检查能否交易
    /// </summary>
    public virtual bool Check(GameResourceData grd)
    {
        // A count of zero or less makes the trade free, so it succeeds even when the resource does
        // not exist.
        if (needResourceCount <= 0)
        {
            return true;
        }
        return grd != null && grd.value >= needResourceCount;
    }

    public override void OnInteraction(Unit target)
    {
        base.OnInteraction(target);
        GameResourceData grd = GameResourceManager.GetResourceData(needResource);
        if (Check(grd))
        {
            // Deduction happens before OnSuccessTrade; e.g. needing 3 while holding 5 leaves 2,
            // while holding 2 takes the failure branch and deducts nothing.
            if (needResourceCount > 0)
            {
                GameResourceManager.AddResource(needResource, -needResourceCount);
            }
            OnSuccessTrade(grd);
            UI_InfoPanel.AddInfo("<color=green>" + GetSuccessTradeText() + "</color>", -1);
        }
        else
        {
            UI_InfoPanel.AddInfo("<color=red>" + GetFailureTradeText() + "</color>", -1);
        }
    }

    /// <summary>
    /// 交易成功时
    /// </summary>
    public virtual void OnSuccessTrade(GameResourceData grd)
    {
    }

    public override string GetPromptText()
    {
        GameResourceData grd = GameResourceManager.GetResourceData(needResource);
        // Falls back to the raw resource name when no resource data is found.
        return "需要 " + needResourceCount + " " + (grd != null ? grd.Name : needResource);
    }

    public virtual string GetSuccessTradeText()
    {
        return "交易成功";
    }

    public virtual string GetFailureTradeText()
    {
        return "资源不足！";
    }
}
