/*
 * Builds the built-in set of UnitData templates and registers them with the DataArray base class.
 * LoadInternalData runs the base loader first, then LoadInternalData_New, which calls the category
 * loaders in a fixed order. Each loader clears the scratch list, fills it with entries, stamps
 * category-wide fields in a closing loop and appends the entries to list_. A final pass over list_
 * does one of two things for each entry: it registers attribute-carrying sads with the global
 * attribute store, or it expands plain skill names into sads. Every entry is then handed to
 * AddInternalData, and GetUnitData reads the results back with a fallback to the entry whose type
 * is "Null".
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every template is a plain UnitData object configured field by field. The three fields below are
/// scratch state shared by all the loaders, which run one after another from LoadInternalData_New.
/// </summary>
public class UnitDataArray:DataArray{
    /// <summary>
    /// Scratch reference reused by every loader for the entry being built. Each `new UnitData()`
    /// replaces it, so earlier entries stay reachable only through list and list_. GetUnitData
    /// declares its own local of the same name and does not touch this field.
    /// </summary>
    UnitData ud;
    /// <summary>
    /// Per-category buffer. Each loader clears it first, so that loader's closing loop stamps only
    /// the entries it created itself.
    /// </summary>
    List<UnitData> list = new List<UnitData>();
    /// <summary>
    /// Accumulates the entries of every loader in call order. It is the only collection
    /// LoadInternalData_New walks when registering data, and nothing in this class clears it.
    /// </summary>
    List<UnitData> list_ = new List<UnitData>();
    /// <summary>
    /// Declares UnitData as the element type for the base class's generic lookups and starts the
    /// backing array da empty before any data is loaded.
    /// </summary>
    public UnitDataArray(){
        SetType<UnitData>();
        da = new UnitData[0];
    }
    /// <summary>
    /// Typed view of everything registered through AddInternalData, returned by the base class as a
    /// UnitData array.
    /// </summary>
    public UnitData[] GetAllUnitDataArray(){
        return GetAllDataArray<UnitData>();
    }
    void LoadTerrain(){
        list.Clear();
        ud = new UnitData();
        ud.name = "地形_草地";
        ud.iconPath = "Grass";
        ud.type = "Terrain_Grass";
        list.Add(ud);
        for (int i = 0; i < list.Count; i++) {
            list[i].classify = "地形";
            list_.Add(list[i]);
        }
    }
    /// <summary>
    /// Builds the obstacle entries: eight numbered walls, then brick variants, platforms and a
    /// conveyor belt. Variants that tune a base entry name it through associatedUnitData and carry
    /// sads with attribute overrides instead of a plain skill list.
    /// </summary>
    void LoadObstacle() {
        list.Clear();
        // The inclusive bound gives eight walls, for i from 1 to 8. For i = 3 the type is "Wall3"
        // and the icon is "Brick1_3".
        for (int i = 1; i <= 8; i++) {
            ud = new UnitData();
            ud.name = "墙" + i;
            ud.describe = "一个普通的障碍物";
            ud.iconPath = "Brick1_"+i;
            ud.type = "Wall"+i;
            ud.targetType = "Obstacle";
            ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Tile;
            list.Add(ud);
        }
        ud = new UnitData();
        ud.name = "隐藏砖块";
        ud.describe = "一个隐藏的砖块，只有在触碰的时候才会出现";
        ud.iconPath = "Brick_Hide";
        ud.type = "Brick_Hide";
        ud.skill = new string[] { "SK_CollisionShow" };
        list.Add(ud);
        ud = new UnitData();
        // associatedUnitData holds the type string of the entry defined just above, which links
        // this variant to Brick_Hide.
        ud.associatedUnitData = "Brick_Hide";
        ud.name = "完全隐藏砖块";
        ud.describe = "一个隐藏的砖块";
        ud.iconPath = "Brick_Hide";
        ud.type = "Brick_Hide_NoDis";
        // An alpha of 128 is about half of the 255 used for opaque components elsewhere in this
        // file, so this variant is drawn partly transparent.
        ud.colorData.a = 128;
        ud.skill = new string[] { "SK_Hide" };
        list.Add(ud);
        ud = new UnitData();
        ud.name = "危险砖块";
        ud.describe = "一个危险的砖块，碰撞后一定时间内会消失";
        ud.iconPath = "Brick_Danger_Idle1";
        ud.type = "Brick_Danger";
        ud.skill = new string[] { "SK_CollisionHide" };
        list.Add(ud);
        ud = new UnitData();
        ud.name = "极度危险砖块";
        ud.associatedUnitData = "Brick_Danger";
        ud.describe = "一个危险的砖块，碰撞后一定时间内会消失";
        ud.iconPath = "Brick_Danger_Idle1";
        ud.type = "Brick_Danger2";
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_CollisionHide") };
        // The oada field is assigned a new array here before any attribute is added.
        // LoadInternalData_New tests that field for null when it decides whether to register the
        // overrides.
        ud.sads[0].oada = new ObjectAttributesDataArray();
        // The fadeTime and resetTime values are passed as strings ("0.25", "1"), while other
        // entries in this file pass typed numbers for their attributes.
        ud.sads[0].oada.Add(typeof(SK_CollisionHide), "fadeTime", "0.25");
        ud.sads[0].oada.Add(typeof(SK_CollisionHide), "resetTime", "1");
        // Only green and blue are changed, which gives this variant a different tint from the
        // Brick_Danger entry it is associated with.
        ud.colorData.g = 155;
        ud.colorData.b = 155;
        list.Add(ud);
        ud = new UnitData();
        ud.name = "闪烁砖块";
        ud.describe = "每隔一段时间会消失一会";
        ud.iconPath = "Brick_Flash";
        ud.type = "Brick_Flash";
        ud.skill = new string[] { "SK_Flash" };
        list.Add(ud);
        ud = new UnitData();
        ud.associatedUnitData = "Brick_Flash";
        ud.name = "闪烁砖块(快速的)";
        ud.describe = "每隔一段时间会消失一会";
        ud.iconPath = "Brick_Flash";
        ud.type = "Brick_Flash_Fast";
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_Flash") };
        ud.sads[0].oada = new ObjectAttributesDataArray();
        // Sets both SK_Flash timings, hideTime and displayTime, to 0.75 for the fast variant. The
        // base Brick_Flash entry keeps whatever the skill uses by default.
        ud.sads[0].oada.Add(typeof(SK_Flash), "hideTime", 0.75f);
        ud.sads[0].oada.Add(typeof(SK_Flash), "displayTime", 0.75f);
        ud.colorData = new ColorData(255, 100, 100, 255);
        list.Add(ud);
        ud = new UnitData();
        ud.name = "带锁砖块";
        ud.iconPath = "hinder";
        ud.type = "Door";
        ud.targetType = "Obstacle";
        ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Tile;
        list.Add(ud);
        ud = new UnitData();
        ud.name = "淤泥砖块";
        ud.describe = "一个可以攀爬的砖块";
        ud.iconPath = "Brick_Silt_Idle1";
        ud.animationPath = "Silt";
        ud.type = "Brick_CanClimb";
        ud.targetType = "Obstacle";
        ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Tile;
        ud.skill = new string[] { "SK_CanClimb" };
        list.Add(ud);
        ud = new UnitData();
        ud.name = "跳跃感应砖块";
        ud.describe = "跟随玩家跳跃隐藏和显示";
        ud.iconPath = "Brick_JumpInduction";
        ud.type = "Brick_JumpInduction";
        // This entry sets both skill and sads. LoadInternalData_New takes the sads branch whenever
        // sads is non-empty, so this skill list is not expanded there.
        ud.skill = new string[] { "SK_Flash" };
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_Flash") };
        // Attributes here go through the Oada property rather than through a freshly assigned oada
        // field as in the entries above.
        ud.sads[0].Oada.Add(typeof(SK_Flash), "useJumpInduction", true);
        list.Add(ud);
        ud = new UnitData();
        ud.name = "反弹砖块";
        ud.describe = "碰撞后会进行反弹";
        ud.iconPath = "Brick_Rebound";
        ud.type = "Brick_Rebound";
        ud.skill = new string[] { "SK_CollisionBounce" };
        list.Add(ud);
        ud = new UnitData();
        ud.name = "冰砖块";
        ud.iconPath = "Brick_Ice";
        ud.type = "Brick_Ice";
        ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Tile;
        ud.skill = new string[] { "SK_Ice" };
        list.Add(ud);
        ud = new UnitData();
        ud.name = "平台";
        ud.iconPath = "Brick_Platform";
        ud.type = "Brick_Platform";
        ud.skill = new string[] { "SK_Platform" };
        ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Tile;
        list.Add(ud);
        ud = new UnitData();
        ud.name = "移动平台";
        ud.unitType = "PU";
        ud.iconPath = "Brick_MovePlatform";
        ud.type = "MovePlatform";
        // The draw size of 60 by 60 and the collider size of 0.55 are set independently of each
        // other, in separate fields.
        ud.width = 60;
        ud.height = 60;
        ud.colliderData.sizeX = 0.55f;
        ud.colliderData.sizeY = 0.55f;
        // Two skill names on one entry. LoadInternalData_New expands them into two sads in this
        // same order.
        ud.skill = new string[] { "SK_CollisionMove", "SK_Platform" };
        list.Add(ud);
        ud = new UnitData();
        ud.iconPath = "ConveyerBelt";
        ud.type = "ConveyerBelt";
        ud.name = "传送带";
        ud.skill = new string[] { "SK_ConveyerBelt" };
        // Default facing of -90 degrees, the same value the player entries in LoadUnit use.
        ud.defDirectionAngle = -90;
        // placeMode combines the allowed modes as flags, while initPlaceMode picks the one
        // selected at start. Here Tile is both allowed and initial.
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Common |UI_PlaceObjectPanel.PlaceMode.Tile;
        ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Tile;
        list.Add(ud);
        // Closing pass for obstacles. Every entry gets the category string and targetType
        // "Obstacle", which overwrites the per-entry targetType values set above with the same
        // string. placeMode is left as each entry set it.
        for (int i = 0; i < list.Count; i++) {
            list[i].classify = "障碍";
            list[i].targetType = "Obstacle";
            list_.Add(list[i]);
        }
    }
    /// <summary>
    /// Builds hazard entries. Several "Drop" variants add trigger colliders, zero gravity and an
    /// inductive-drop skill on top of a static base entry.
    /// </summary>
    void LoadPitfall() {
        list.Clear();
        ud = new UnitData();
        ud.iconPath = "Spikes";
        ud.type = "Spikes";
        ud.name = "尖刺";
        ud.width = 60;
        ud.colliderData.colliderType = "Polygon";
        // A triangle with its apex at (0, 0.3) and base corners at (-0.3, -0.3) and (0.3, -0.3): a
        // spike pointing up, 0.6 wide and 0.6 tall.
        ud.colliderData.p = new VectorData[] { new VectorData(0, 0.3f), new VectorData(-0.3f, -0.3f), new VectorData(0.3f, -0.3f) };
        ud.classify = "陷阱";
        ud.skill = new string[] { "SK_CollisionDamage" };
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "Spikes";
        ud.iconPath = "Spikes";
        ud.type = "Spikes_Drop";
        ud.name = "尖刺(危险的)";
        ud.unitType = "PU";
        // A PU unit with gravity set to 0, unlike the static Spikes entry above, which sets no
        // rigidbody values.
        ud.rigidbodyData.gravity = 0;
        ud.width = 60;
        ud.colorData.g = 128;
        ud.colorData.b = 128;
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.colliderData.colliderType = "Polygon";
        // The same triangle as the base Spikes entry, repeated here because nothing is copied from
        // the associated entry.
        ud.colliderData.p = new VectorData[] { new VectorData(0, 0.3f), new VectorData(-0.3f, -0.3f), new VectorData(0.3f, -0.3f) };
        ud.skill = new string[] { "SK_CollisionDamage", "SK_InductiveDrop" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "IW_Cherry";
        ud.animationPath = "IW_Cherry";
        ud.type = "IW_Cherry";
        ud.name = "樱桃";
        ud.colliderData.colliderType = "Circle";
        ud.colliderData.sizeX = 0.16f;
        ud.classify = "陷阱";
        ud.skill = new string[] { "SK_CollisionDamage" };
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "IW_Cherry";
        ud.iconPath = "IW_Cherry";
        ud.animationPath = "IW_Cherry";
        ud.type = "IW_Cherry_Drop";
        ud.name = "樱桃(危险的)";
        ud.colliderData.colliderType = "Circle";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.colliderData.sizeX = 0.16f;
        ud.classify = "陷阱";
        // The drop skill is created and configured first, then placed at index 0 of sads, ahead of
        // SK_CollisionDamage.
        SkillAssociationData sad = SkillAssociationData.Create("SK_InductiveDrop");
        sad.Oada.Add(typeof(SK_InductiveDrop), "closeRe", true);
        sad.Oada.Add(typeof(SK_InductiveDrop), "collisionTarget", "Wall");
        sad.Oada.Add(typeof(SK_InductiveDrop), "playerReviveRe", true);
        sad.Oada.Add(typeof(SK_InductiveDrop), "angle", 180);
        sad.Oada.Add(typeof(SK_InductiveDrop), "range", 0);
        ud.sads = new SkillAssociationData[] { sad, SkillAssociationData.Create("SK_CollisionDamage") };
        ud.unitType = "PU";
        ud.rigidbodyData.gravity = 0;
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Spikeweed";
        ud.type = "Spikeweed";
        ud.name = "尖刺陷阱";
        ud.skill = new string[] { "SK_Spikeweed" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "HotTrap_Idle1";
        ud.type = "HotTrap";
        ud.name = "炙热陷阱";
        ud.skill = new string[] { "SK_HotTrap" };
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Common | UI_PlaceObjectPanel.PlaceMode.Tile;
        ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Tile;
        list.Add(ud);

        ud = new UnitData();
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Common | UI_PlaceObjectPanel.PlaceMode.Tile;
        ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Tile;
        ud.iconPath = "NoJumping";
        ud.type = "NoJumping";
        ud.name = "禁止跳跃";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.classify = "陷阱";
        ud.skill = new string[] { "SK_NoJumping" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Brick_Spikes";
        ud.type = "Brick_Spikes";
        ud.name = "刺球";
        ud.skill = new string[] { "SK_CollisionDamage" };
        ud.colliderData.colliderType = "Circle";
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Gear";
        ud.type = "Gear";
        ud.name = "齿轮";
        ud.colliderData.colliderType = "Circle";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.skill = new string[] { "SK_CollisionDamage", "SK_AutoRotate" };
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "Gear";
        ud.iconPath = "Gear";
        ud.type = "Gear_PathMove";
        ud.name = "齿轮(路径移动)";
        ud.colliderData.colliderType = "Circle";
        // Three sads and no skill list, in this order: path move, damage, auto-rotate.
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_PathMove"), SkillAssociationData.Create("SK_CollisionDamage"), SkillAssociationData.Create("SK_AutoRotate") };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "laserRedHorizontal";
        // The type ends in an underscore, so id lookups for this entry must use "Laser_" exactly.
        ud.type = "Laser_";
        ud.name = "激光";
        ud.colliderData.sizeY = 0.2f;
        // This entry starts in Pull place mode rather than Tile.
        ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Pull;
        ud.skill = new string[] { "SK_CollisionDamage" };
        list.Add(ud);
        ud = new UnitData();
        ud.iconPath = "laserLeft";
        ud.type = "BulletLauncher";
        ud.name = "子弹发射器";
        ud.skill = new string[] { "SK_LaunchUnit" };
        ud.colliderData.sizeY = 0.5f;
        list.Add(ud);
        ud = new UnitData();
        ud.iconPath = "bullet";
        ud.type = "Bullet";
        ud.name = "子弹";
        // The bullet names its launcher through associatedUnitData, so it is linked to the
        // BulletLauncher entry just above.
        ud.associatedUnitData = "BulletLauncher";
        ud.colliderData.sizeY = 0.4f;
        ud.colliderData.sizeX = 0.15f;
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.unitType = "PU";
        ud.rigidbodyData.gravity = 0;
        ud.skill = new string[] { "SK_CollisionDamage", "SK_ReDeath", "SK_CollisionDeath" };
        list.Add(ud);

        // Closing pass for hazards. Entries whose placeMode still equals All are narrowed to
        // Common|Pull, and entries with any other value keep it. classify is overwritten for every
        // entry, including those that set it above.
        for (int i = 0; i < list.Count; i++) {
            if (list[i].placeMode == UI_PlaceObjectPanel.PlaceMode.All) {
                list[i].placeMode = UI_PlaceObjectPanel.PlaceMode.Common | UI_PlaceObjectPanel.PlaceMode.Pull;
            }
            list[i].classify = "陷阱";
            list_.Add(list[i]);
        }
    }
    /// <summary>
    /// Builds utility entries: nodes, portals, save points, signs, buttons, level-flow triggers,
    /// path platforms, springs and jump platforms.
    /// </summary>
    void LoadTool() {
        list.Clear();
        ud = new UnitData();
        ud.iconPath = "Node";
        ud.type = "Node";
        ud.name = "节点";
        ud.describe = "一个空的单位";
        ud.skill = new string[] { "SK_Hide" };
        // The plain node has its collision mode set to None, and place collision is switched off
        // on the next line.
        ud.colliderData.collisionMode = ColliderData.CollisionMode.None;
        ud.usePlaceCollision = false;
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "Node";
        ud.iconPath = "Node";
        ud.type = "Node_Show";
        ud.name = "节点(显示的)";
        ud.describe = "一个空的单位";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.None;
        ud.usePlaceCollision = false;
        ud.colorData.a = 128;
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "Node";
        ud.iconPath = "Node";
        ud.type = "Node_PathMove";
        ud.name = "节点(路径移动)";
        ud.describe = "一个空的单位";
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_PathMove"), SkillAssociationData.Create("SK_Hide") };
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.usePlaceCollision = false;
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "Node";
        ud.iconPath = "Node";
        ud.type = "Node_Rotate";
        ud.name = "节点(旋转)";
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_AutoRotate") };
        // Overrides two SK_AutoRotate attributes for this node: nodeRotation is set to false and
        // rotateSpeed to 60.
        ud.sads[0].Oada.Add(typeof(SK_AutoRotate), "nodeRotation", false);
        ud.sads[0].Oada.Add(typeof(SK_AutoRotate), "rotateSpeed", 60);
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "LevelPortal";
        ud.type = "LevelPortal";
        ud.name = "关卡传送门";
        ud.describe = "可以跨越关卡传送单位到达指定位置";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.skill = new string[] { "SK_LevelPortal", "SK_AutoRotate" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Portal";
        ud.type = "Portal";
        ud.name = "传送门";
        ud.describe = "可以传送单位到达指定位置";
        ud.skill = new string[] { "SK_Portal" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Savepoint_Close";
        ud.type = "SaveSpawnPoint";
        ud.name = "存档点";
        ud.describe = "激活后将从此处重生！";
        ud.skill = new string[] { "SK_SaveSpawnPoint" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "IW_Save";
        ud.type = "IW_Save";
        ud.name = "存档点(IW)";
        ud.describe = "激活后将从此处重生！";
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_SaveSpawnPoint") };
        ud.sads[0].oada = new ObjectAttributesDataArray();
        // CSTT is set to "PB", the same string that LoadUnit gives as targetType to PlayerBullet.
        ud.sads[0].oada.Add(typeof(SK_SaveSpawnPoint), "CSTT", "PB");
        ud.sads[0].oada.Add(typeof(SK_SaveSpawnPoint), "saveEndIcon", "IW_Save2");
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "IW_Save";
        ud.associatedUnitData = "IW_Save";
        ud.type = "IW_Save_PP";
        ud.name = "存档点(玩家位置)";
        ud.describe = "激活后将从玩家位置重生！";
        // This entry repeats IW_Save's two attributes and adds usePlayerPos. Nothing is inherited
        // from the associated entry here, so editing IW_Save's attributes does not change this
        // one.
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_SaveSpawnPoint") };
        ud.sads[0].oada = new ObjectAttributesDataArray();
        ud.sads[0].oada.Add(typeof(SK_SaveSpawnPoint), "CSTT", "PB");
        ud.sads[0].oada.Add(typeof(SK_SaveSpawnPoint), "saveEndIcon", "IW_Save2");
        ud.sads[0].oada.Add(typeof(SK_SaveSpawnPoint), "usePlayerPos", true);
        list.Add(ud);
        
        ud = new UnitData();
        ud.iconPath = "Sign";
        ud.type = "Sign";
        ud.name = "指示牌";
        ud.skill = new string[] { "SK_DialogBox" };
        list.Add(ud);
        ud = new UnitData();
        ud.associatedUnitData = "Sign";
        ud.iconPath = "Sign";
        ud.type = "InfoBox";
        ud.name = "信息牌";
        ud.skill = new string[] { "SK_InfoBox" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Button";
        ud.type = "Button_Destroy";
        ud.name = "按钮";
        // For the unpressed button, sizeY is 0.5 and offsetY is -0.1. If offsetY marks the centre
        // and sizeY the full height, the box spans from -0.35 to 0.15.
        ud.colliderData.sizeY = 0.5f;
        ud.colliderData.offsetY = -0.1f;
        ud.skill = new string[] { "SK_Button" };
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "Button_Destroy";
        ud.iconPath = "Button_Press";
        ud.type = "Button_Destroy_P";
        ud.name = "按钮(激活的)";
        // For the pressed button, sizeY is 0.25 and offsetY is -0.225. Under the same reading, the
        // box spans from -0.35 to -0.1, so it shares its bottom edge with the unpressed button and
        // is half its height.
        ud.colliderData.sizeY = 0.25f;
        ud.colliderData.offsetY = -0.225f;
        // An empty skill array and no sads. In LoadInternalData_New neither branch applies to it,
        // so no sads are built for this entry.
        ud.skill = new string[] { };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "hinder";
        ud.type = "PassInspection";
        ud.name = "通行检测";
        ud.skill = new string[] { "SK_PassInspection" };
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Common | UI_PlaceObjectPanel.PlaceMode.Tile;
        ud.initPlaceMode = UI_PlaceObjectPanel.PlaceMode.Tile;
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "FO4";
        ud.type = "CustomPassing";
        ud.name = "自定义闯关";
        // The hide flag is set on this entry and on GameLoader below.
        ud.hide = true;
        ud.skill = new string[] { "SK_CustomPassing" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "window";
        ud.type = "GameLoader";
        ud.name = "游戏加载器";
        ud.hide = true;
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.skill = new string[] { "SK_LoadGame" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "SignExit";
        ud.type = "SignExit";
        ud.name = "出口";
        ud.skill = new string[] { "SK_Win" };
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "GrasslandPlatform";
        ud.type = "PathPlatform";
        ud.name = "路径平台";
        SkillAssociationData pmSk = SkillAssociationData.Create("SK_PathMove");
        ud.sads = new SkillAssociationData[] { pmSk, SkillAssociationData.Create("SK_Platform") };
        // isCollisionRun and loopEndStop are added to the path-move skill's attributes after pmSk
        // has already been put into sads.
        pmSk.Oada.Add(typeof(SK_PathMove), "isCollisionRun", true);
        pmSk.Oada.Add(typeof(SK_PathMove), "loopEndStop", true);
        ud.colliderData.colliderType = "Box";
        ud.unitType = "PU";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Entity;
        // A Unity Kinematic body, which physics forces do not move, combined with an Entity-mode
        // box collider.
        ud.rigidbodyData.type = RigidbodyType2D.Kinematic;
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Arrow";
        ud.type = "Spring";
        ud.name = "弹簧";
        ud.skill = new string[] { "SK_Spring" };
        list.Add(ud);
        ud = new UnitData();
        ud.associatedUnitData = "Spring";
        ud.iconPath = "Arrow";
        ud.type = "Spring_Better";
        ud.name = "弹簧(更强的)";
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_Spring") };
        // A force of 12 is what distinguishes this stronger spring from the base Spring entry,
        // along with its tint.
        ud.sads[0].Oada.Add(typeof(SK_Spring), "force", 12);
        ud.colorData.g = 128;
        ud.colorData.b = 128;
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "JumpingPlatform";
        ud.type = "JumpingPlatform";
        ud.name = "跳跃平台";
        ud.skill = new string[] { "SK_ResetJumpTimes" };
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "JumpingPlatform";
        ud.iconPath = "JumpingPlatform";
        ud.type = "JumpingPlatform_Hide";
        ud.name = "跳跃平台(单次)";
        // The three jump-platform variants each get a distinct tint by lowering different colour
        // components to 200.
        ud.colorData = new ColorData(255, 200, 200, 255);
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_ResetJumpTimes") };
        // number 1 together with jumpEndHide gives this single-use variant.
        ud.sads[0].Oada.Add(typeof(SK_ResetJumpTimes), "number", 1);
        ud.sads[0].Oada.Add(typeof(SK_ResetJumpTimes), "jumpEndHide", true);
        list.Add(ud);
        ud = new UnitData();
        ud.associatedUnitData = "JumpingPlatform";
        ud.iconPath = "JumpingPlatform";
        ud.type = "JumpingPlatform_C";
        ud.name = "跳跃平台(消耗)";
        ud.colorData = new ColorData(200, 255, 200, 255);
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_ResetJumpTimes") };
        // The consuming variant sets collisionRun and useAddNumber in addition to number and
        // jumpEndHide.
        ud.sads[0].Oada.Add(typeof(SK_ResetJumpTimes), "collisionRun", true);
        ud.sads[0].Oada.Add(typeof(SK_ResetJumpTimes), "useAddNumber", true);
        ud.sads[0].Oada.Add(typeof(SK_ResetJumpTimes), "number", 1);
        ud.sads[0].Oada.Add(typeof(SK_ResetJumpTimes), "jumpEndHide", true);
        list.Add(ud);
        ud = new UnitData();
        ud.associatedUnitData = "JumpingPlatform";
        ud.iconPath = "JumpingPlatform";
        ud.type = "JumpingPlatform_Small";
        ud.name = "跳跃平台(小的)";
        ud.colorData = new ColorData(200, 200, 255, 255);
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_ResetJumpTimes") };
        ud.sads[0].Oada.Add(typeof(SK_ResetJumpTimes), "number", 1);
        list.Add(ud);


        // Closing pass for tools. classify is stamped on every entry, and placeMode is narrowed to
        // Common|Pull only where it still equals All.
        for (int i = 0; i < list.Count; i++) {
            list[i].classify = "工具";
            if (list[i].placeMode == UI_PlaceObjectPanel.PlaceMode.All) {
                list[i].placeMode = UI_PlaceObjectPanel.PlaceMode.Common | UI_PlaceObjectPanel.PlaceMode.Pull;
            }
            list_.Add(list[i]);
        }
    }
    void LoadDecoration() {
        list.Clear();
    }
    /// <summary>
    /// Builds collectible entries. All of them use trigger colliders, and most pass a resource name
    /// to SK_AddResource.
    /// </summary>
    void LoadReward() {
        list.Clear();
        ud = new UnitData();
        ud.iconPath = "Gold&Idle&1";
        ud.animationPath = "Gold";
        ud.type = "Gold";
        ud.name = "金币";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.skill = new string[] { "SK_AddResource" };
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "Gold";
        ud.iconPath = "Gold&Idle&1";
        ud.animationPath = "Gold";
        ud.type = "Gold_E";
        ud.name = "金币(额外的)";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_AddResource") };
        // addToBase is set to false, which is the only attribute that differs from the base Gold
        // entry.
        ud.sads[0].Oada.Add(typeof(SK_AddResource), "addToBase", false);
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Diamond&Idle&1";
        ud.animationPath = "Diamond";
        ud.type = "Diamond";
        ud.name = "钻石";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_AddResource") };
        ud.sads[0].oada = new ObjectAttributesDataArray();
        // resourceName selects which resource SK_AddResource adds. Star below does the same with
        // "Star".
        ud.sads[0].oada.Add(typeof(SK_AddResource), "resourceName", "Diamond");
        list.Add(ud);
        ud = new UnitData();
        ud.iconPath = "Star";
        ud.type = "Star";
        ud.animationPath = "Star";
        ud.name = "星星";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_AddResource") };
        ud.sads[0].oada = new ObjectAttributesDataArray();
        ud.sads[0].oada.Add(typeof(SK_AddResource), "resourceName", "Star");
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "TreasureBox";
        ud.type = "TreasureBox";
        // Adds a mapping in the base class's idCompatibleDic from "treasureBox" to this entry's
        // type "TreasureBox". This happens on each call to LoadReward.
        idCompatibleDic.Add("treasureBox", "TreasureBox");
        ud.name = "宝箱";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_TreasureBox") };
        list.Add(ud);

        // Closing pass for rewards. placeMode is set to Common|Pull on every entry
        // unconditionally, not only on entries still at All.
        for (int i = 0; i < list.Count; i++) {
            list[i].placeMode = UI_PlaceObjectPanel.PlaceMode.Common | UI_PlaceObjectPanel.PlaceMode.Pull;
            list[i].classify = "奖励";
            list_.Add(list[i]);
        }
    }
    /// <summary>
    /// Builds editor-specific entries: start points, rectangular areas, water, jump regions, path
    /// nodes, items, and the "Null" fallback entry.
    /// </summary>
    void LoadSpecial() {
        list.Clear();
        ud = new UnitData();
        ud.iconPath = "Flag";
        ud.type = "Origin";
        ud.name = "游戏起点";
        ud.describe = "游戏将从这里开始！";
        ud.canSetSize = false;
        ud.usePlaceCollision = false;
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Common;
        ud.skill = new string[] { "SK_InitialHiding" };
        // The method group is bound to the UnitData object ud refers to when this line runs.
        // Reassigning ud afterwards does not move the delegate to another entry.
        ud.De_PlaceDetection = ud.PlaceOrigin;
        list.Add(ud);
        ud = new UnitData();
        ud.iconPath = "Flag";
        ud.type = "Origin_Test";
        ud.name = "测试起点";
        ud.describe = "测试时从这里开始！";
        ud.canSetSize = false;
        ud.usePlaceCollision = false;
        ud.colorData = new ColorData(0, 0, 0, 255);
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Common;
        ud.skill = new string[] { "SK_InitialHiding" };
        // Binds the test start point to its own placement check, PlaceOrigin_Test, on this entry's
        // object.
        ud.De_PlaceDetection = ud.PlaceOrigin_Test;
        list.Add(ud);
        ud = new UnitData();
        ud.iconPath = "Rect";
        ud.type = "Rect";
        ud.name = "矩形区域";
        ud.colorData.a = 200;
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Pull;
        ud.usePlaceCollision = false;
        ud.layer = "Rect";
        ud.sortingOrder = 1;
        ud.skill = new string[] { "SK_Hide", "SK_RunAction" };
        // The negative size offsets are applied to every Rect-layer area below, except BlockArea.
        ud.colliderData.sizeOffsetX = -0.05f;
        ud.colliderData.sizeOffsetY = -0.05f;
        list.Add(ud);
        ud = new UnitData();
        ud.iconPath = "Rect";
        ud.type = "DisplayArea";
        ud.name = "显示区域";
        ud.colorData.r = 50;
        ud.colorData.b = 50;
        ud.colorData.g = 50;
        ud.colorData.a = 200;
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Pull;
        ud.usePlaceCollision = false;
        ud.layer = "Rect";
        ud.sortingOrder = 1;
        ud.skill = new string[] { "SK_Hide", "SK_DisplayArea", "SK_CreateUnitArea" };
        ud.colliderData.sizeOffsetX = -0.05f;
        ud.colliderData.sizeOffsetY = -0.05f;
        list.Add(ud);
        ud = new UnitData();
        ud.iconPath = "Rect";
        ud.type = "UnitActiveRegion";
        ud.name = "单位活跃区域";
        ud.colorData.a = 200;
        ud.colorData.r = 0;
        ud.colorData.g = 0;
        ud.unitType = "PU";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Pull;
        ud.usePlaceCollision = false;
        ud.layer = "Rect";
        ud.sortingOrder = 1;
        ud.skill = new string[] { "SK_Hide", "SK_UnitActiveRegion" };
        ud.colliderData.sizeOffsetX = -0.05f;
        ud.colliderData.sizeOffsetY = -0.05f;
        list.Add(ud);
        ud = new UnitData();
        ud.iconPath = "Rect";
        ud.type = "ResetArea";
        ud.name = "重置区域-测试";
        ud.colorData.a = 200;
        ud.colorData.r = 255;
        ud.colorData.g = 0;
        ud.colorData.b = 0;
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Pull;
        ud.usePlaceCollision = false;
        ud.layer = "Rect";
        ud.sortingOrder = 1;
        ud.skill = new string[] { "SK_Hide", "SK_ResetArea" };
        ud.colliderData.sizeOffsetX = -0.05f;
        ud.colliderData.sizeOffsetY = -0.05f;
        list.Add(ud);
        ud = new UnitData();
        // BlockArea starts with targetType "Obstacle", and the closing loop later adds "Special"
        // to it through AddTargetType.
        ud.targetType = "Obstacle";
        ud.iconPath = "Rect";
        ud.type = "BlockArea";
        ud.name = "阻断区域";
        ud.skill = new string[] { "SK_Hide" };
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Pull;
        ud.usePlaceCollision = false;
        ud.layer = "Rect";
        ud.sortingOrder = 1;
        ud.colorData.r = 0;
        ud.colorData.g = 0;
        ud.colorData.b = 0;
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Rect";
        ud.type = "Water";
        ud.name = "水";
        ud.colorData.r = 137;
        ud.colorData.g = 207;
        ud.colorData.b = 240;
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Pull;
        ud.usePlaceCollision = false;
        ud.layer = "Rect";
        ud.sortingOrder = 3;
        ud.skill = new string[] { "SK_JumpRegion" };
        // Water sets both skill and sads. Because sads is non-empty, LoadInternalData_New keeps
        // these two sads (JumpRegion and Oxygen) and ignores the one-element skill list.
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_JumpRegion"), SkillAssociationData.Create("SK_Oxygen") };
        // pcs and ervs are given as Vector2 values and gravityScale as a float, all on the
        // JumpRegion sad at index 0.
        ud.sads[0].Oada.Add(typeof(SK_JumpRegion), "pcs", new Vector2(0.75f,0.75f));
        ud.sads[0].Oada.Add(typeof(SK_JumpRegion), "gravityScale", 0.5f);
        ud.sads[0].Oada.Add(typeof(SK_JumpRegion), "ervs", new Vector2(0.5f, 0.5f));
        ud.colliderData.sizeOffsetX = -0.05f;
        ud.colliderData.sizeOffsetY = -0.05f;
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "JumpRegion1";
        ud.type = "JumpRegion";
        ud.name = "跳跃区域";
        ud.animationPath = "JumpRegion";
        // Tile-only placeMode, so the closing loop's All check leaves it unchanged.
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Tile;
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.usePlaceCollision = false;
        ud.layer = "Rect";
        ud.sortingOrder = -1;
        ud.skill = new string[] { "SK_JumpRegion" };
        list.Add(ud);


        ud = new UnitData();
        ud.iconPath = "Path";
        ud.type = "PathNode";
        ud.name = "路径节点";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.usePlaceCollision = false;
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Common;
        // A sorting order of -1 together with the "Path" layer, unlike the Rect-layer areas above.
        ud.sortingOrder = -1;
        ud.layer = "Path";
        ud.canSetSize = false;
        ud.skill = new string[] { "SK_PathNode", "SK_Hide" };
        ud.describe = "当你选中一个路径节点后，按住[Alt]键点击另一个路径节点，可以直接设置指向";
        list.Add(ud);

        ud = new UnitData();
        ud.iconPath = "Item";
        ud.type = "Item";
        ud.name = "物品";
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.placeMode = UI_PlaceObjectPanel.PlaceMode.Common;
        ud.skill = new string[] { "SK_Item" };

        list.Add(ud);


        ud = new UnitData();
        // GetUnitData falls back to this entry for unknown ids, so its type must stay "Null" for
        // that lookup to find it.
        ud.type = "Null";
        ud.iconPath = "NullData";
        ud.name = "空数据";
        list.Add(ud);


        // Closing pass for special entries. placeMode is narrowed to Common|Pull where it still
        // equals All, classify is stamped, and "Special" is added to each targetType.
        for (int i = 0; i < list.Count; i++) {
            if (list[i].placeMode == UI_PlaceObjectPanel.PlaceMode.All) {
                list[i].placeMode = UI_PlaceObjectPanel.PlaceMode.Common | UI_PlaceObjectPanel.PlaceMode.Pull;
            }
            list[i].classify = "特殊";
            list[i].AddTargetType("Special");
            list_.Add(list[i]);
        }
    }
    /// <summary>
    /// Builds the player characters and the player bullet. The three player entries repeat the same
    /// collider, size, layer and facing values.
    /// </summary>
    void LoadUnit() {
        list.Clear();
        ud = new UnitData();
        ud.type = "Player";
        ud.name = "散人";
        ud.animationPath = "Player";
        ud.skill = new string[] { "SK_PlayerControl", "SK_ItemControl", "SK_PlayerRevive", "SK_Interaction" };
        // A fresh ColliderData replaces the default one before its fields are set.
        ud.colliderData = new ColliderData();
        ud.colliderData.colliderType = "Box";
        ud.colliderData.sizeX = 0.05f;
        ud.colliderData.sizeY = 0.18f;
        ud.colliderData.offsetY = -0.05f;
        ud.colliderData.radius = 0.03f;
        ud.width = 56;
        ud.height = 56;
        ud.sortingOrder = 1;
        ud.defDirectionAngle = -90;
        ud.ul = UnitData.UnitLayer.Player;
        ud.unitType = "CU";
        ud.autoDelete = false;
        list.Add(ud);

        ud = new UnitData();
        ud.type = "Player_Kid";
        ud.name = "Kid";
        ud.animationPath = "Player_Kid";
        // The sads order is ItemControl, PlayerControl, PlayerRevive, Interaction. The index used
        // with each Oada.Add call below must match this order.
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_ItemControl"), SkillAssociationData.Create("SK_PlayerControl"), SkillAssociationData.Create("SK_PlayerRevive"), SkillAssociationData.Create("SK_Interaction") };
        // Starts this character with "Pistol" as its only initial item, set on the ItemControl sad
        // at index 0.
        ud.sads[0].Oada.Add(typeof(SK_ItemControl), "initItems", new string[] { "Pistol" });
        ud.colliderData = new ColliderData();
        ud.colliderData.colliderType = "Box";
        ud.colliderData.sizeX = 0.05f;
        ud.colliderData.sizeY = 0.18f;
        ud.colliderData.offsetY = -0.05f;
        ud.colliderData.radius = 0.03f;
        ud.width = 56;
        ud.height = 56;
        ud.sortingOrder = 1;
        ud.defDirectionAngle = -90;
        ud.ul = UnitData.UnitLayer.Player;
        ud.unitType = "CU";
        ud.autoDelete = false;
        list.Add(ud);

        ud = new UnitData();
        ud.type = "Player_Kid_New";
        ud.name = "Kid(IW)";
        ud.animationPath = "Player_Kid";
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_ItemControl"), SkillAssociationData.Create("SK_PlayerControl"), SkillAssociationData.Create("SK_PlayerRevive"), SkillAssociationData.Create("SK_Interaction") };
        ud.sads[0].Oada.Add(typeof(SK_ItemControl), "initItems", new string[] { "Pistol" });
        // sads[1] is SK_PlayerControl here. Apart from type and name, maxJumpCount_Sky set to 1 is
        // the only difference from Player_Kid.
        ud.sads[1].Oada.Add(typeof(SK_PlayerControl), "maxJumpCount_Sky", 1);
        ud.colliderData = new ColliderData();
        ud.colliderData.colliderType = "Box";
        ud.colliderData.sizeX = 0.05f;
        ud.colliderData.sizeY = 0.18f;
        ud.colliderData.offsetY = -0.05f;
        ud.colliderData.radius = 0.03f;
        ud.width = 56;
        ud.height = 56;
        ud.sortingOrder = 1;
        ud.defDirectionAngle = -90;
        ud.ul = UnitData.UnitLayer.Player;
        ud.unitType = "CU";
        ud.autoDelete = false;
        list.Add(ud);

        ud = new UnitData();
        ud.associatedUnitData = "Player_Kid";
        ud.iconPath = "FO5";
        ud.type = "PlayerBullet";
        ud.name = "子弹(玩家)";
        ud.ul = UnitData.UnitLayer.Player;
        ud.targetType = "PB";
        ud.width = 32;
        ud.height = 32;
        ud.colliderData.sizeY = 0.1f;
        ud.colliderData.sizeX = 0.1f;
        ud.colliderData.collisionMode = ColliderData.CollisionMode.Trigger;
        ud.colliderData.colliderType = "Circle";
        ud.unitType = "PU";
        ud.rigidbodyData.gravity = 0;
        ud.sads = new SkillAssociationData[] { SkillAssociationData.Create("SK_CollisionDamage"), SkillAssociationData.Create("SK_CollisionDeath") };
        // ATT "Monster" is set on the damage sad at index 0.
        ud.sads[0].Oada.Add(typeof(SK_CollisionDamage), "ATT", "Monster");
        // The death sad at index 1 takes its targets as a single comma-separated string,
        // "Obstacle,Monster".
        ud.sads[1].Oada.Add(typeof(SK_CollisionDeath), "targetType", "Obstacle,Monster");
        list.Add(ud);

        // Closing pass for units. placeMode is set to Common|Pull on every entry unconditionally,
        // and then classify is stamped.
        for (int i = 0; i < list.Count; i++) {
            list[i].placeMode = UI_PlaceObjectPanel.PlaceMode.Common | UI_PlaceObjectPanel.PlaceMode.Pull;
            list[i].classify = "单位";
            list_.Add(list[i]);
        }
    }
    /// <summary>
    /// Runs every category loader in order, so list_ holds obstacles, hazards, tools, special
    /// entries, rewards and units in that sequence. It then registers each entry.
    /// </summary>
    void LoadInternalData_New() {
        LoadObstacle();
        LoadPitfall();
        LoadTool();
        LoadDecoration();
        LoadSpecial();
        LoadReward();
        LoadUnit();
        for (int i = 0; i < list_.Count; i++) {
            UnitData item = list_[i];
            // An entry with a non-empty sads array takes this branch, whether or not it also has a
            // skill list.
            if (item.sads != null && item.sads.Length > 0) {
                bool hasAttributes = false;
                for (int j = 0; j < item.sads.Length; j++) {
                    // The loop stops at the first sad with a non-null oada. One such sad is enough
                    // to register the whole array.
                    if (item.sads[j].oada != null) {
                        hasAttributes = true;
                        break;
                    }
                }
                if (hasAttributes) {
                    // Registers an attribute array for this entry with the global attribute store,
                    // then stores the entire sads array on it under UnitData's "sads" attribute.
                    ObjectAttributesDataArray attributes = GameData.GetInstance().aada.AddInternalObjectAttributeDataArray(item);
                    attributes.Add(typeof(UnitData), "sads", item.sads);
                }
            } else if (item.skill != null && item.skill.Length > 0) {
                item.sads = new SkillAssociationData[item.skill.Length];
                for (int j = 0; j < item.sads.Length; j++) {
                    item.sads[j] = SkillAssociationData.Create(item.skill[j]);
                }
            }
            // Every entry is passed here, whichever branch ran above, including entries that have
            // neither sads nor skills.
            AddInternalData(item, true, false);
        }
    }
    /// <summary>
    /// Base loading runs first, and the built-in units are added on top of it.
    /// </summary>
    public override void LoadInternalData() {
        base.LoadInternalData();
        LoadInternalData_New();
    }
    /// <summary>
    /// Looks the id up through the base class. If nothing is found, it returns the "Null" entry
    /// from LoadSpecial, which exists only after LoadInternalData has run; before that, the second
    /// lookup may also return null.
    /// </summary>
    public UnitData GetUnitData(string id) {
        UnitData ud = GetData<UnitData>(id);
        if (ud == null) {
            ud = GetData<UnitData>("Null");
        }
        return ud;
    }
}
