/*
 * Turns a world unit into a pickup or shop item. On start it loads the item definition by itemID,
 * shows the item's sprite, and restores any saved stock from the unit's archive data. Trading is
 * allowed while stock lasts. A successful trade lowers finite stock, saves it back, deletes the
 * unit once the stock runs out, and hands the item to the trading unit's SK_ItemControl. Entering
 * and leaving units that match the target type show and clear an info panel line for the item.
 */
using UnityEngine;
using UnityEngine.UI;

[SkillInfo(Name = "物品")]
public class SK_Item : TradeSkill
{
    [Info(Name = "物品数据", SetType = typeof(ItemData))]
    public string itemID;

    [Info(Name = "显示物品信息")]
    public bool showItemInfo = true;

    [Info(Name = "显示物品名字")]
    public bool showItemName = true;

    [Info(Name = "显示物品描述")]
    public bool showItemText = true;

    [Info(Name = "显示物品库存")]
    public bool showItemStock = true;

    [Info(Name = "使用物品特效")]
    public bool useItemEffect = true;

    [Info(Name = "需要购买")]
    public bool needBuy = false;

    /// <summary>
    /// Positive means that many copies remain, zero means sold out, and a negative value means
    /// unlimited; StockText, Check and OnSuccessTrade all follow this convention.
    /// </summary>
    [Info(Name = "库存")]
    public int stock = 1;

    [Info(Name = "可获得目标类型")]
    public string availableTargetType = "HostPlayer";

    public string StockText
    {
        get
        {
            // For example, 3 shows "3", 0 shows the sold-out label, and -1 shows the unlimited
            // label.
            if (stock > 0) return stock.ToString();
            else if (stock == 0) return "无";
            else return "无限";
        }
    }

    ItemData item;

    protected override void OnStart()
    {
        base.OnStart();

        this.interactiveUnitTargetType = this.availableTargetType;

        this.item = GameData.GetInstance().ida.GetItemData(this.itemID);
        if (this.item != null)
        {
            this.promptTextOffset = new Vector2(0, 0.5f);

            this.unit.SetSize(new Vector2(0.64f, 0.64f));
            this.unit.SetSprite(this.item.GetSprite());
            this.unit.SetScale(new Vector2(0.6f, 0.6f));

            // A free item sets the resource cost to zero, so the base trade takes nothing.
            if (!this.needBuy) this.needResourceCount = 0;

            if (this.c2d) this.c2d.isTrigger = true;

            if (this.useItemEffect) PrefabManager.CreatePrefab("SE_Item", this.transform);
        }

        // The archived stock is read after setup and overrides the inspector value, so a stock
        // reduced earlier survives a reload; the archive key is the class name, giving one slot
        // per unit.
        if (this.unit.ContainsArchiveData(this.GetType().Name))
        {
            this.stock = this.unit.GetArchiveData<int>(this.GetType().Name);
        }
    }

    public override bool Check(GameResourceData grd)
    {
        // A free item only needs stock left. Negative (unlimited) stock always passes.
        if (this.needBuy) return base.Check(grd);
        else
        {
            if (this.stock == 0) return false;
            else return true;
        }
    }
    public override void OnSuccessTrade(GameResourceData grd)
    {
        base.OnSuccessTrade(grd);

        // Unlimited stock is skipped, so it is never decremented or archived. Example: stock 1
        // becomes 0, the unit is deleted, and 0 is archived.
        if (this.stock > 0)
        {
            if (this.stock > 0) this.stock--;

            if (this.stock == 0)
            {
                unit.PermanentlyDelete();
            }

            this.unit.AddArchiveData(this.GetType().Name, this.stock);
        }

        // targetUnit is the unit recorded by OnEnter_Unit; the item goes into its inventory only
        // if that unit has an SK_ItemControl.
        var skic = (SK_ItemControl)this.targetUnit.GetSkill(typeof(SK_ItemControl));
        if (skic != null) skic.Add(this.item);

        this.UpdateItemTextInfo();
    }

    public override string GetPromptText()
    {
        if (needBuy) return "购买 <color=yellow>[" + item.name + "]</color>\n" + base.GetPromptText();
        else return "@<InteractionItem>";
    }
    public override string GetSuccessTradeText()
    {
        if (needBuy) return base.GetSuccessTradeText();
        else return "获取物品";
    }
    public override string GetFailureTradeText()
    {
        if (this.stock == 0) return "库存不足！";
        return base.GetFailureTradeText();
    }

    Unit targetUnit;
    UI_InfoPanel.UI_TextInfo itemTI;

    public override void OnEnter_Unit(Unit targetUnit)
    {
        if (this.item == null) return;

        base.OnEnter_Unit(targetUnit);

        // Only units matching the interaction target type replace the info panel contents and
        // become the recorded trade target.
        if (this.TargetDetection(targetUnit, this.InteractiveUnitTargetType))
        {
            UI_InfoPanel.ClearInfo();
            this.itemTI = UI_InfoPanel.AddInfo(string.Empty, 0);
            this.UpdateItemTextInfo();

            this.targetUnit = targetUnit;
        }
    }

    void UpdateItemTextInfo()
    {
        // itemTI is null when no matching unit is inside, so stock changes made after it leaves
        // update nothing.
        if (this.itemTI)
        {
            string info = null;

            // With showItemInfo off, info stays null and the existing panel text is left
            // untouched.
            if (this.showItemInfo)
            {
                info = string.Empty;

                if (this.showItemName && this.item.name != null && this.item.name != string.Empty)
                    info = info + "<color=yellow>[" + this.item.name + "]</color>";
                if (this.showItemText && this.item.text != null && this.item.text != string.Empty)
                {
                    // When the name is hidden or empty, the description gets its own heading line
                    // instead of following the name.
                    if (info == string.Empty)
                    {
                        info = info + "<color=yellow>[物品效果] </color>\n" + this.item.text;
                    }
                    else
                    {
                        info = info + "\n" + this.item.text;
                    }
                }
                if (this.showItemStock)
                {
                    info = info + "\n\n" + "库存 : " + this.StockText;
                }
            }

            if (info != null) this.itemTI.SetText(info);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        // Only the unit that opened the panel clears it, so other units leaving do not wipe it.
        if (this.targetUnit == targetUnit)
        {
            UI_InfoPanel.ClearInfo();
            this.itemTI = null;
        }
    }
}
