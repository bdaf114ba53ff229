/*
 * Holds a unit's item inventory. Items are stored as copies in a list, and each item's related
 * skills are created once and kept in a dictionary keyed by item and association id. It tracks the
 * selected item and, for the main player, mirrors that item's icon and use count into a shared
 * "CItem" game resource. The list is loaded from the world or cache archive on start and written
 * back on changes and on destroy. Key and axis input open and browse the item panel and trigger
 * OnUseItem, which runs the use condition, related skills, use action, events, cooldown and count
 * decrement in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[SkillInfo(Name = "物品控制")]
[FunctionClassInfo(Name = "技能_物品控制")]
public class SK_ItemControl : Skill
{
    [Info(Name = "目标类型")]
    public string targetType = "HostPlayer";

    /// <summary>
    /// Holds the copies created by Add, not the definitions passed in; lookups compare by id
    /// string.
    /// </summary>
    public List<ItemData> list = new List<ItemData>();
    /// <summary>
    /// Maps GetItemDataSkillKey keys to skills built from items' related skill data, so each item
    /// and association pair creates its skill only once.
    /// </summary>
    Dictionary<string, Skill> skDic=new Dictionary<string, Skill>();

    [Info(Name = "初始物品", SetType = typeof(ItemData[]))]
    public string[] initItems;

    /// <summary>
    /// The shared "CItem" resource; it stays null when the unit is not the main player or nothing
    /// is selected.
    /// </summary>
    GameResourceData grd;

    #region - 开关按键 -
    [Info(Name = "开关按键")]
    public ControlKey switchCK = ControlKey.Item;
    [Info(Name = "使用按键")]
    public ControlKey useCK = ControlKey.Interaction;
    [Info(Name = "直接使用按键")]
    public ControlKey directUseCK = ControlKey.UseItem;

    protected override void SetControlKey()
    {
        base.SetControlKey();

        this.AddControlKey(switchCK);
        this.AddControlKey(useCK);
        this.AddControlKey(directUseCK);
    }
    #endregion

    ItemData currentItemData;
    /// <summary>
    /// Reading this has side effects. A null selection falls back to the first list entry and
    /// refreshes the resource. A selection no longer in the list is cleared and the getter recurses
    /// once to pick the first entry.
    /// </summary>
    ItemData CurrentItemData
    {
        get
        {
            if (this.currentItemData==null)
            {
                if (this.list.Count > 0) this.currentItemData = this.list[0];

                this.SetItemGrd();
            }
            else
            {
                if (!this.list.Contains(this.currentItemData))
                {
                    this.currentItemData = null;
                    this.SetItemGrd();

                    return this.CurrentItemData;//递归改变状态
                }
            }

            return this.currentItemData;
        }
        set
        {
            // Assigning the same value does nothing, so the SelectItem event does not fire twice.
            if (this.currentItemData == value) return;

            this.currentItemData = value;

            this.SetItemGrd();

            if (this.currentItemData == null) return;

            // The static trigger item is set only while the event runs, so event handlers can read
            // which item was selected.
            ItemData.triggerItemData = currentItemData;
            this.unit.RunUnitEvnet(UnitEvent.SelectItem);
            ItemData.triggerItemData = null;
        }
    }

    public string GetItemDataSkillKey(ItemData id, SkillAssociationData sad)
    {
        // Example: item id "potion" and association id "heal" give "potion_heal".
        return id.id + "_" + sad.id;
    }

    protected override void OnInit()
    {
        base.OnInit();

        this.canSetEnabled = false;
    }
    protected override void OnStart()
    {
        base.OnStart();

        // The archive is loaded before the initial items, and an initial item is added only if it
        // is not already held. Otherwise a reload would stack its count onto the saved one.
        this.LoadItemDataArchive();

        if (this.initItems != null)
        {
            for (int i = 0; i < this.initItems.Length; i++)
            {
                ItemData id = GameData.GetInstance().ida.GetItemData(this.initItems[i]);
                if (id != null && this.GetItem(id) == null)
                {
                    this.Add(id);
                }
            }
        }
    }

    bool isLoadItemDataArchive;
    bool useWorldItemData;
    void SaveItemDataArchive()
    {
        // The isLoadItemDataArchive flag suppresses saving while LoadItemDataArchive is calling
        // Add, so a partially rebuilt list is not written to the cache. Saving writes only the
        // cache archive.
        if (this.TargetDetection(this.unit, this.targetType) && !this.isLoadItemDataArchive) {
            if (!Game.gli.unSaveItem)
                Game.CacheGameArchiveData.ids = this.list.ToArray();
        }
    }
    void LoadItemDataArchive()
    {
        if (!this.TargetDetection(this.unit, this.targetType)) return;

        this.isLoadItemDataArchive = true;

        // The world archive takes priority over the cache. useWorldItemData records which source
        // was used so OnSkillDestroy writes back to the same one.
        if (Game.WorldGameArchiveData != null && Game.WorldGameArchiveData.ids != null)
        {
            for (int i = 0; i < Game.WorldGameArchiveData.ids.Length; i++)
            {
                this.Add(Game.WorldGameArchiveData.ids[i]);
            }

            this.useWorldItemData = true;
        }
        else
        {
            if (Game.CacheGameArchiveData.ids != null)
            {
                for (int i = 0; i < Game.CacheGameArchiveData.ids.Length; i++)
                {
                    this.Add(Game.CacheGameArchiveData.ids[i]);
                }
            }
        }

        this.isLoadItemDataArchive = false;
    }
    protected override void OnSkillDestroy()
    {
        if (!this.TargetDetection(this.unit, this.targetType)) return;

        if (Game.WorldGameArchiveData != null && this.useWorldItemData)
            Game.WorldGameArchiveData.ids = this.list.ToArray();
        else
            Game.CacheGameArchiveData.ids = this.list.ToArray();
    }

    [FunctionInfo(Name = "添加物品", Text = "为·添加·")]
    public ItemData Add(ItemData id)
    {
        // The game-data unGetItem flag blocks all pickups, and Add then returns null.
        if (GameData.GetInstance().Gatd.unGetItem) return null;

        if (id == null) return null;

        for (int i = 0; i < this.list.Count; i++)
        {
            //已有
            if (this.list[i].id == id.id)
            {
                // A duplicate id only adds use counts to the held copy, for example 3 held plus 2
                // gives 5. The accumulate events see the incoming item, and the held instance is
                // returned.
                this.list[i].canUseCount = this.list[i].canUseCount + id.canUseCount;

                // 道具添加或者累加

                ItemData.triggerItemData = id;
                this.unit.RunUnitEvnet(UnitEvent.AddOrAccItem);
                this.unit.RunUnitEvnet(UnitEvent.AccItem);
                ItemData.triggerItemData = null;

                this.SetItemGrd();

                this.SaveItemDataArchive();

                return this.list[i];
            }
        }

        // The list keeps the object returned by Tool.CopyOjbect, and that object, not the
        // argument, is what gets returned and used.
        id = (ItemData)Tool.CopyOjbect(id);

        this.list.Add(id);

        if (id.relatedSkills != null)
        {
            //创建技能
            for (int i = 0; i < id.relatedSkills.Length; i++)
            {
                if (!this.skDic.ContainsKey(this.GetItemDataSkillKey(id, id.relatedSkills[i])))
                {
                    Skill sk = SkillManager.CreateSkill(this.unit.gameObject, id.relatedSkills[i]);
                    if (sk != null)
                    {
                        sk.SetUnit_Base(this.unit);
                        this.skDic.Add(this.GetItemDataSkillKey(id, id.relatedSkills[i]), sk);
                    }
                }
            }
        }

        // Checks the field rather than the property so the getter's fallback does not run here;
        // the first item added becomes the selection.
        if (this.currentItemData == null)
        {
            this.CurrentItemData = id;
        }

        // 道具添加
        ItemData.triggerItemData = id;
        this.unit.RunUnitEvnet(UnitEvent.AddOrAccItem);
        this.unit.RunUnitEvnet(UnitEvent.AddItem);
        ItemData.triggerItemData = null;

        //自动使用
        if (id.autoUse) this.OnUseItem(id);

        this.SaveItemDataArchive();

        return id;
    }

    void SetItemGrd()
    {
        // Only the main player's inventory drives the shared "CItem" resource.
        if (!this.player.IsMainPlayer())
        {
            return;
        }

        if (this.currentItemData == null)
        {
            if (this.grd != null)
            {
                GameResourceManager.DeleteResourceData(this.grd);
                this.grd = null;
            }
        }
        else
        {
            if (this.grd == null)
            {
                // An existing "CItem" resource is reused before a new one is created and
                // registered. saveData is turned off so the resource itself is not persisted; the
                // item list is saved through the archive instead.
                this.grd = GameResourceManager.GetResourceData("CItem");

                if (this.grd == null)
                {
                    this.grd = new GameResourceData();
                    this.grd.name = "CItem";

                    GameResourceManager.AddResourceData(this.grd);
                }
            }

            this.grd.saveData = false;

            GameResourceManager.SetResourceIcon(this.grd, this.currentItemData.GetSprite());
            GameResourceManager.SetResource(this.grd, this.currentItemData.GetCanUseCount());
            // A negative value clears the number text, so unlimited items show only the icon.
            if(this.grd.value < 0)
                this.grd.valueText = string.Empty;
        }
    }

    [FunctionInfo(Name = "添加物品并使用", Text = "为·添加·并且使用")]
    public void AddAndUse(ItemData id)
    {
        if (id == null) return;

        // Uses the held instance returned by Add; if Add returned null, OnUseItem returns
        // immediately.
        var item = this.Add(id);

        this.OnUseItem(item);
    }
    #region - 持有物品 -
    [FunctionInfo(Name = "持有物品", Text = "·持有·", Type = "R")]
    public bool HoldItem(ItemData id)
    {
        if (this.GetItem(id) != null) return true;

        return false;
    }
    #endregion

    #region - 获取当前选择的物品 -
    [FunctionInfo(Name = "获取当前选择的物品", Text = "从·中获取当前选择的物品", Type = "R")]
    public ItemData GetCurrentItem()
    {
        return this.CurrentItemData;
    }
    #endregion

    [FunctionInfo(Name = "获取物品", Text = "从·中获取·", Type = "R")]
    public ItemData GetItem(ItemData id)
    {
        if (id == null) return null;

        return this.GetItem_ID(id.id);
    }

    public ItemData GetItem_ID(string id)
    {
        for (int i = 0; i < this.list.Count; i++)
        {
            if (this.list[i].id == id)
            {
                return this.list[i];
            }
        }

        return null;
    }

    [FunctionInfo(Name = "选择物品", Text = "使·选择·")]
    public void Select(ItemData id)
    {
        // The argument is resolved to the held copy. An item that is not held sets the selection
        // to null, and the getter then falls back to the first entry when passing it to the panel.
        id = this.GetItem(id);
        this.CurrentItemData = id;
        if (this.ip) this.ip.Select(this.CurrentItemData);
    }

    [FunctionInfo(Name = "删除物品", Text = "从·中删除·")]
    public void Remove(ItemData id)
    {
        id = this.GetItem(id);

        if (id == null) return;

        // The selection is moved before removal so the getter does not have to recover from a
        // missing item. With only one item left, the selection becomes null and an open panel
        // closes.
        if (this.CurrentItemData == id)
        {
            this.SelectItem_Next();
        }

        this.list.Remove(id);

        if (id.relatedSkills != null)
        {
            for (int i = 0; i < id.relatedSkills.Length; i++)
            {
                if (this.skDic.ContainsKey(this.GetItemDataSkillKey(id, id.relatedSkills[i])))
                {
                    // Only the dictionary entries are dropped, so a later Add of the same item
                    // creates fresh skills.
                    this.skDic.Remove(this.GetItemDataSkillKey(id, id.relatedSkills[i]));
                }
            }
        }
    }

    UI_ItemPanel ip;
    UI_InfoPanel.UI_TextInfo ti;

    [FunctionInfo(Name = "物品面板是打开的", Text = "·的物品面板是打开的", Type = "R")]
    public bool IsOpenItemPanel()
    {
        if (this.ip == null)
            return false;
        return true;
    }
    [FunctionInfo(Name = "打开物品面板", Text = "使·开启物品面板")]
    public void OpenItemPanel()
    {
        if (!this.IsOpenItemPanel()) this.OpenCloseItem();
    }
    [FunctionInfo(Name = "关闭物品面板", Text = "使·关闭物品面板")]
    public void CloseItemPanel()
    {
        if (this.IsOpenItemPanel()) this.OpenCloseItem();
    }

    protected override void AddEvent()
    {
        base.AddEvent();
    }
    protected override void RemoveEvent()
    {
        base.RemoveEvent();
    }

    public override void OnDeath()
    {
        base.OnDeath();

        // Closes the panel on death, which also unpauses the unit and releases the key lock.
        if (this.ip != null) this.OpenCloseItem();
    }

    public override void KeyInput_IgnoreCondition()
    {
        base.KeyInput_IgnoreCondition();

        if (Unit.lastInputControlKey == ControlKey.UseItem)
        {
            // Direct use is forwarded to the start handler only when the current item has canCU
            // set.
            if (this.GetCurrentItem() != null && this.GetCurrentItem().canCU)
            {
                this.KeyInputStart_IgnoreCondition();
            }
        }
    }

    public override void KeyInputStart_IgnoreCondition()
    {
        base.KeyInputStart_IgnoreCondition();

        // Ignores all keys when the inventory is empty or the unit is dead.
        if (this.list.Count <= 0) return;

        if (this.unit.IsDeath())
        {
            return;
        }

        var key = Unit.lastInputControlKey;

        if (key == this.switchCK)
        {
            this.OpenCloseItem();
        }
        else if (key == this.useCK)
        {
            // The use key acts only while the panel is open; it uses the selected item and then
            // closes the panel.
            if (this.ip != null)
            {
                if (this.currentItemData == null) return;
                if (!this.currentItemData.canUse) return;

                this.UseCurrentItem();
                this.OpenCloseItem();
            }
        }
        else if (key == ControlKey.UseItem)
        {
            this.UseCurrentItem();

            //关闭面板
            if (this.ip != null) this.OpenCloseItem();
        }
    }

    private void OnDisable()
    {
        // Closing the panel here makes sure a disabled skill does not leave the unit paused and
        // key-locked.
        this.CloseItemPanel();
    }

    float useItemTime;

    public override void OnUpdate()
    {
        base.OnUpdate();

        // This countdown uses the current item when it reaches zero. It is cleared by
        // UseCurrentItem and by releasing the use key.
        if (this.useItemTime > 0)
        {
            this.useItemTime -= Time.deltaTime;

            if (this.useItemTime <= 0)
            {
                this.UseCurrentItem();
            }
        }

        for (int i = 0; i < this.list.Count; i++)
        {
            // Cooldowns only tick while positive, so they may end slightly below zero, which still
            // counts as ready.
            if (this.list[i].GetCDTime() > 0)
            {
                this.list[i].SetCDTime(this.list[i].GetCDTime() - Time.deltaTime);
            }
        }
    }

    public override void KeyInputEnd_IgnoreCondition()
    {
        base.KeyInputEnd_IgnoreCondition();

        var key = Unit.lastInputControlKey;

        if (key == this.useCK)
        {
            this.useItemTime = 0;
        }
    }

    void OpenCloseItem()
    {
        // An empty inventory cannot open the panel, but an already open panel can still be closed.
        if (this.list.Count <= 0 && this.ip == null)
        {
            return;
        }

        if (this.ip == null)
        {
            // Opening is refused while dead, paused or inactive. Once open, the unit is paused and
            // locked to this skill until the panel closes.
            if (!this.unit.IsDeath() && !Game.IsPause() && this.unit.GetActive())
            {
                this.ip = UI_ItemPanel.Create(this);
                this.ip.E_OnSelectItemFrame += this.OnSelectItemFrame;
                this.ip.Select(this.CurrentItemData);

                //上锁技能更新速度
                this.unit.lockKeySkill = this;

                this.unit.Pause();
            }

        }
        else
        {
            // The handler is unsubscribed before closing so a later panel does not receive
            // duplicate callbacks.
            this.ip.E_OnSelectItemFrame -= this.OnSelectItemFrame;
            this.ip.Close();
            this.ip = null;

            //取消上锁
            this.unit.lockKeySkill = null;

            this.unit.UnPause();

            if (this.ti != null)
            {
                this.ti.Remove(true);
                this.ti = null;
            }
        }
    }
    void OnSelectItemFrame(UI_ItemFrame itf)
    {
        this.CurrentItemData = itf.id;

        UI_InfoPanel.ClearInfo();
        // The info panel is cleared and replaced with the highlighted item's name and description.
        this.ti = UI_InfoPanel.AddInfo("\n\n<color=yellow>[" + this.CurrentItemData.name + "]</color>\n" + this.CurrentItemData.text, 0);
    }

    Vector2 lastAxis;
    bool isPressDown_;
    bool isPressDown
    {
        get { return this.isPressDown_; }
        set { this.isPressDown_ = value; }
    }
    public override void AxisMotion_IgnoreCondition(Vector2 axis)
    {
        // A zero axis resets the repeat filter and the down flag, so the next push counts as a new
        // step.
        if (axis == Vector2.zero)
        {
            this.lastAxis = axis;
            this.isPressDown = false;
            return;
        }

        if (axis.y < 0) this.isPressDown = true;

        // Components with magnitude below 1 are dropped; if neither component reaches 1, the input
        // is ignored. Example: (0.5, -1) becomes (0, -1).
        if (Mathf.Abs(axis.x)<1 && Mathf.Abs(axis.y)<1) return;
        if (Mathf.Abs(axis.x) < 1) axis.x = 0;
        if (Mathf.Abs(axis.y) < 1) axis.y = 0;

        // Repeats of the same direction are ignored, so holding a direction moves the selection
        // only once.
        if (axis == this.lastAxis) return;
        this.lastAxis = axis;

        base.AxisMotion_IgnoreCondition(axis);

        if (this.ip)
        {
            this.SelectItem_Axis(axis);
        }
    }

    void SelectItem_Next()
    {
        for (int i = 0; i < this.list.Count; i++)
        {
            if (this.list[i]== this.CurrentItemData)
            {
                if (this.list.Count <= 1)
                {
                    this.CurrentItemData = null;
                    break;
                }

                // The selection wraps: with A, B, C held and C selected, the next item is A.
                if (i >= this.list.Count - 1)
                {
                    this.CurrentItemData = this.list[0];
                }
                else
                {
                    this.CurrentItemData = this.list[i + 1];
                }

                break;
            }
        }
        if (this.ip)
        {
            if (this.currentItemData == null)
            {
                this.CloseItemPanel();
            }
            else
            {
                this.ip.Select(this.currentItemData);
            }
        }
    }

    public void SelectItem_Axis(Vector2 axis)
    {
        if (this.ip)
        {
            this.ip.Select_Offset(axis);
        }
    }

    [FunctionInfo(Name = "使用当前物品", Text = "使·使用当前选择的物品")]
    public void UseCurrentItem()
    {
        if (this.CurrentItemData != null)
        {
            this.useItemTime = 0;
            this.OnUseItem(this.CurrentItemData);
        }
    }

    [FunctionInfo(Name = "使用物品", Text = "使·使用·")]
    public void UseItem(ItemData id)
    {
        // Resolves the argument to the held copy so cooldown and count changes apply to the
        // inventory entry.
        id = this.GetItem(id);

        this.OnUseItem(id);
    }

    public static Unit useItemUnit;
    UI_FloatingText ft;
    public void OnUseItem(ItemData item)
    {
        if (item == null
            || !item.canUse
            || item.GetCDTime() > 0)
            return;

        // A level that forbids item use shows a floating message instead; autoUse items are
        // exempt. The floating text object is created once and reused.
        if (GameData.GetInstance().Gatd.unUseItem && !item.autoUse)
        {
            if (this.ft == null)
            {
                this.ft = UI_FloatingTextManager.CreateFloatingText(string.Empty, this.unit.transform);
                this.ft.SetOffset(this.unit.GetSize_Scale(new Vector2(0, 0.5f)));
                this.ft.SetMove(0, 0.25f);
                this.ft.Delete_I(1);
            }
            this.ft.SetText("<color=red>当前关卡不允许使用道具！</color>");

            return;
        }

        // A count of zero means the item cannot be used, a positive count is consumed, and a
        // negative count allows unlimited use without decrementing.
        if (item.canUseCount != 0)
        {
            Unit.triggerUnit = this.unit;
            Unit.thisUnit = this.unit;

            if (Game.gli.loadMode == GameLoadInfo.GameLoadMode.World)
            {
                Game.isUseItem = true;
            }
            bool b = true;
            // The failure message appears only for items without related skills; items with
            // related skills still skip those skills when the condition fails.
            if (item.useCondition != null)
            {
                b = item.useCondition.CheckingCondition();
                if (!b && item.relatedSkills == null)
                {
                    if (this.ft == null)
                    {
                        this.ft = UI_FloatingTextManager.CreateFloatingText(string.Empty, this.unit.transform);
                        this.ft.SetOffset(this.unit.GetSize_Scale(new Vector2(0, 0.5f)));
                        this.ft.SetMove(0, 0.25f);
                        this.ft.Delete_I(1);
                    }
                    this.ft.SetText("<color=red>使用道具失败！</color>");
                }
            }

            if (b && item.relatedSkills != null)
            {
                for (int i = 0; i < item.relatedSkills.Length; i++)
                {
                    if (this.skDic.ContainsKey(this.GetItemDataSkillKey(item, item.relatedSkills[i])))
                    {
                        // The static relatedItemData and useItemUnit are set only around each Run,
                        // so the running skill can see which item and unit triggered it.
                        Skill.relatedItemData = item;

                        var sk = this.skDic[this.GetItemDataSkillKey(item, item.relatedSkills[i])];
                        useItemUnit = this.unit;
                        sk.Run();
                        useItemUnit = null;

                        Skill.relatedItemData = null;

                        // Once any related skill reports failure, b stays false, but the remaining
                        // skills still run.
                        if (b) b = Skill.isRunSuccess;
                    }
                }
            }

            // Any failure returns before the use action, event, cooldown and count decrement, so a
            // failed use costs nothing.
            if (!b)
            {
                return;
            }


            if (item.useAction != null)
            {
                Unit.triggerUnit = this.unit;
                ItemData.triggerItemData = item;
                item.useAction.Run(null);
                Unit.triggerUnit = null;
                ItemData.triggerItemData = null;
            }

            // 道具使用
            ItemData.triggerItemData = item;
            this.unit.RunUnitEvnet(UnitEvent.UseItem);
            ItemData.triggerItemData = null;

            item.ReCDTime();

            if (item.canUseCount > 0)
            {
                item.canUseCount--;

                // Example: with canUseCount 1 and useEndDelete set, one use brings the count to 0
                // and removes the item. Without useEndDelete, the item stays with a count of zero.
                if (item.canUseCount <= 0 && item.useEndDelete)
                {
                    this.Remove(item);
                }
            }

            this.SetItemGrd();

            this.SaveItemDataArchive();
        }
    }
}
