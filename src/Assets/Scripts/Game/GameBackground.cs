/*
 * Builds and drives one shared background in four layers: a base image, a bottom strip, bottom
 * ornaments and drifting floaters, drawn back to front by sorting orders -1000 to -997. Set copies
 * a GameBackgroundData into the instance through its setters. Sizes come from the Level given to
 * Set_Level, or from countBaseSize while there is none, and object counts scale with that size.
 * Update moves every floater each frame and sends any that leave the padded area back to the right
 * edge.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[FunctionClassInfoAttribute(Name = "游戏背景")]
public class GameBackground : MonoBehaviour
{
    public enum FOMode
    {
        [Info(Name = "随机")]
        Random,
        [Info(Name = "直线")]
        Translation
    }
    public enum BGMode
    {
        [Info(Name = "等比缩放")]
        Scale,
        [Info(Name = "平铺")]
        Tiled
    }
    public GameBackgroundData gbd;
    public Sprite bg;
    public Sprite bottom;
    public Sprite[] fo;
    public Sprite[] ornament;
    public SpriteRenderer bgSr;
    public SpriteRenderer bottomSr;
    /// <summary>
    /// Null until Set_Level assigns it; while null, GetBGSize and GetBGRect fall back to
    /// countBaseSize.
    /// </summary>
    Level level;
    private static GameBackground instance;
 
   //浮游物数量
    public int foCreateCount = 10;
    public float foMaxMoveSpeed = 0.5f;
    public float foMinMoveSpeed = 0.25f;
    /// <summary>
    /// New and recycled floaters are placed at least this far above the bottom of the area.
    /// </summary>
    public float foMinHeight = 7;
    FOMode foMode = FOMode.Random;
    BGMode bgMode = BGMode.Scale;

    //装饰数量
    public int ornamentCreateCount = 3;
    /// <summary>
    /// This is the default area size, and also the divisor when object counts are scaled to the
    /// real background size.
    /// </summary>
    public Vector2 countBaseSize = new Vector2(20, 12);

    /// <summary>
    /// Objects in both lists are created and destroyed only by the sprite setters, which rebuild
    /// them from scratch.
    /// </summary>
    public List<FloatingOrnament> foList = new List<FloatingOrnament>();
    public List<SpriteRenderer> ornamentList = new List<SpriteRenderer>();
    float foMinSize = 1;
    float foMaxSize = 1;

    bool foActive=true;
    bool ornamentActive = true;

    void Update()
    {
        //设置浮动物
        for (int i = 0; i < foList.Count; i++)
        {
            // Space.Self means that the random rotation given in Random mode also turns each
            // floater's travel direction.
            foList[i].transform.Translate(foList[i].moveDir * foList[i].moveSpeed * Time.deltaTime, Space.Self);
            Rect r = GetBGRect();
            Vector2 pos = r.position;
            // The area is grown by the floater's scaled sprite size and then centred on the
            // origin. A floater is therefore recycled only once it has moved about its own
            // half-size past an edge.
            r.size += new Vector2(foList[i].sr.size.x * foList[i].transform.localScale.x, foList[i].sr.size.y * foList[i].transform.localScale.y);
            r.position = pos;
            r.center = Vector2.zero;
            if (!r.Contains(foList[i].transform.localPosition))
            {
                // Passing false pins x to the right edge and picks a fresh random height, so
                // recycled floaters re-enter from the right.
                SetFoPos(foList[i].transform, r, false);
            }
        }
    }

    void Awake()
    {
    }

    [FunctionInfoAttribute(Name = "当前游戏背景")]
    public static GameBackground GetInstance()
    {
        // The instance is created on first use and cached in the static field. Every static
        // accessor goes through this.
        if (instance == null)
        {
            instance = OBJ.Create("Game/GameBackground",null).GetComponent<GameBackground>();
        }
        return instance;
    }
    /// <summary>设置数据</summary>
    [FunctionInfoAttribute(Name = "设置游戏背景数据", Text = "设置游戏背景数据为·")]
    public static void Set(GameBackgroundData gbd)
    {
        if (gbd == null)
        {
            return;
        }
        // Base size, counts, floater mode and minimum height are set before the sprite setters,
        // because those setters create objects at once and read these values.
        GetInstance().countBaseSize = gbd.countBaseSize.ToVector2();
        GetInstance().SetFOCreateCount(gbd.foCreateCount);
        GetInstance().SetOrnamentCreateCount(gbd.ornamentCreateCount);
        GetInstance().SetFOSizeRandom(gbd.foMinSize, gbd.foMaxSize);
        GetInstance().SetFOMode(gbd.foMode);
        GetInstance().SetFoMinHeight(gbd.foMinHeight);
        GetInstance().SetBGSprite(gbd.GetBGSprite());
        GetInstance().SetBGMode(gbd.bgMode);
        GetInstance().SetBottomSprite(gbd.GetBottomSprite());
        GetInstance().SetOrnamentSprtie(gbd.GetOSprite());
        GetInstance().SetFOSprite(gbd.GetFOSprite());

        // Colours are applied after the sprites, because the colour setters only recolour objects
        // that already exist. A missing colour falls back to white.
        if(gbd.bgColor!=null)
        {
            GetInstance().SetBGColor(gbd.bgColor.ToColor());
        }else
        {
            GetInstance().SetBGColor(Color.white);
        }
        if(gbd.foColor!=null)
        {
            GetInstance().SetFOColor(gbd.foColor.ToColor());
        }else
        {
            GetInstance().SetFOColor(Color.white);
        }
        if(gbd.bottomColor!=null)
        {
            GetInstance().SetBottomColor(gbd.bottomColor.ToColor());
        }else
        {
            GetInstance().SetBottomColor(Color.white);
        }
        if(gbd.oColor!=null)
        {
            GetInstance().SetOrnamentColor(gbd.oColor.ToColor());
        }else
        {
            GetInstance().SetOrnamentColor(Color.white);
        }
        // A solid-colour background hides the image, bottom and ornament layers. It keeps floaters
        // only when solidColorBGOpenFO is set.
        if (gbd.useSolidColorBG)
        {
            GetInstance().SetFoActive(gbd.solidColorBGOpenFO);
            GetInstance().SetOrnamentActive(false);
            GetInstance().SetBGActive(false);
            GetInstance().SetBottomActive(false);
        }
        else
        {
            GetInstance().SetFoActive(gbd.useFo);
            GetInstance().SetOrnamentActive(gbd.useOrnament);
            GetInstance().SetBGActive(gbd.useBG);
            GetInstance().SetBottomActive(gbd.useBottom);
        }
        Camera.main.backgroundColor = gbd.cameraBGColor.ToColor();
        // The data is recorded last, so GetGameBackgroundData returns what was just applied.
        GetInstance().gbd = gbd;
    }

    [FunctionInfoAttribute(Name = "游戏背景数据")]
    public static GameBackgroundData GetGameBackgroundData()
    {
        return GetInstance().gbd;
    }

    /// <summary>设置浮动精灵模式</summary>
    [FunctionInfoAttribute(Name = "设置浮动精灵模式",Text = "设置·的浮动精灵模式为·")]
    public void SetFOMode(FOMode foMode)
    {
        this.foMode = foMode;
    }
    [FunctionInfoAttribute(Name = "浮动精灵模式",Text = "·的浮动精灵模式")]
    public FOMode GetFOMode()
    {
        return foMode;
    }
    /// <summary>设置浮动精灵随机大小范围</summary>
    [FunctionInfoAttribute(Name = "设置浮动精灵大小比例",Text = "设置·的浮动精灵最小比例为·，最大比例为·")]
    public void SetFOSizeRandom(float min, float max)
    {
        foMinSize = min;
        foMaxSize = max;
    }
    /// <summary>获取浮动精灵随机大小范围</summary>
    [FunctionInfoAttribute(Name = "浮动精灵大小比例",Text = "·的浮动精灵比例(最小，最大)")]
    public Vector2 GetFOSizeRandom()
    {
        return new Vector2(foMinSize, foMaxSize);
    }
    /// <summary>设置浮动精灵创建数量</summary>
    [FunctionInfoAttribute(Name = "设置浮动精灵创建数量",Text = "设置·的浮动精灵创建数量为·")]
    public void SetFOCreateCount(int count)
    {
        this.foCreateCount = count;
    }
    /// <summary>游戏浮动精灵数量</summary>
    [FunctionInfoAttribute(Name = "浮动精灵创建数量",Text = "·的浮动精灵创建数量")]
    public int GetFOCreateCount()
    {
        return this.foCreateCount;
    }
    /// <summary>设置浮动精灵最小高度</summary>
    [FunctionInfoAttribute(Name = "设置浮动精灵最小高度",Text = "设置·的浮动精灵最小高度为·")]
    public void SetFoMinHeight(float height)
    {
        this.foMinHeight = height;
    }
    /// <summary>设置浮动精灵图</summary>
    [FunctionInfoAttribute(Name = "设置浮动精灵",Text = "设置·的浮动精灵为·")]
    public void SetFOSprite(Sprite[] sps)
    {
        // Example: with foCreateCount 10 and countBaseSize 20x12, an area of 20x12 gives
        // 10*1*1*0.5 = 5 floaters, and an area of 40x12 gives 10.
        int createCount = (int)(foCreateCount * (GetBGSize().x / countBaseSize.x) * (GetBGSize().y / countBaseSize.y) * 0.5f);//实际创建数量
        //清除之前的
        for (int i = 0; i < foList.Count; i--, i++)
        {
            Destroy(foList[i].gameObject);
            foList.RemoveAt(i);
        }
        fo = sps;
        // For null or empty sprites the old floaters are still removed and the array is still
        // recorded, which leaves the layer empty.
        if (sps == null || sps.Length <= 0)
        {
            return;
        }
        for (int i = 0; i < createCount; i++)
        {
            FloatingOrnament fo = new GameObject("FO").AddComponent<FloatingOrnament>();
            fo.sr = fo.gameObject.AddComponent<SpriteRenderer>();
            fo.moveSpeed = Random.Range(foMinMoveSpeed, foMaxMoveSpeed);
            if (foMode == FOMode.Random)
            {
                // Random mode gives each floater an integer angle from -45 down to -134;
                // translation mode gives every floater -90.
                fo.moveDir = Tool.AngleToVector(-Random.Range(45, 135));
            }
            else
            {
                fo.moveDir = Tool.AngleToVector(-90);
            }
            SpriteRenderer sr = fo.sr;
            sr.sortingOrder = -997;
            sr.transform.SetParent(transform, false);
            Rect r = GetBGRect();
            // Initial placement uses a random x across the area, unlike the recycling in Update.
            SetFoPos(fo.transform, r);
            if (foMode == FOMode.Random)
            {
                sr.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
            }
            sr.transform.localScale = Vector2.one * Random.Range(foMinSize, foMaxSize);
            sr.sprite = sps[Random.Range(0, sps.Length)];
            // New floaters follow the current visibility flag, so a later SetFoActive is not
            // needed to keep them hidden.
            sr.gameObject.SetActive(foActive);
            foList.Add(fo);
        }
    }
    /// <summary>设置浮动精灵颜色</summary>
    [FunctionInfoAttribute(Name = "设置浮动精灵颜色",Text = "设置·的浮动精灵颜色为·")]
    public void SetFOColor(Color c)
    {
        if (foList != null)
        {
            for (int i = 0; i < foList.Count; i++)
            {
                if (foList[i] != null)
                {
                    foList[i].sr.color = c;
                }
            }
        }
    }
    /// <summary>获取浮动精灵图</summary>
    [FunctionInfoAttribute(Name = "浮动精灵",Text = "·的浮动精灵")]
    public Sprite[] GetFOSprite()
    {
        return fo;
    }
    /// <summary>设置浮动精灵位置</summary>
    /// <param name="fo">浮动精灵</param>
    /// <param name="r">区域</param>
    public void SetFoPos(Transform fo, Rect r, bool randomX = true)
    {
        float intervalW = r.size.x / ornamentCreateCount;
        // The height is drawn between foMinHeight above the bottom and the top of the rect. With
        // randomX false, x is the rect's right edge.
        fo.localPosition = new Vector2(randomX?Random.Range(r.xMin, r.xMax):r.xMax, Random.Range(r.yMin+foMinHeight, r.yMax));
    }
    /// <summary>设置浮动精灵的显示状态</summary>
    [FunctionInfoAttribute(Name = "设置浮动精灵显示状态",Text = "设置·浮动精灵的显示状态为·")]
    public void SetFoActive(bool active)
    {
        foActive = active;
        for (int i = 0; i < foList.Count; i++)
        {
            foList[i].gameObject.SetActive(active);
        }
    }
    /// <summary>浮动精灵的显示状态</summary>
    [FunctionInfoAttribute(Name = "浮动精灵显示状态",Text = "·浮动精灵的显示状态")]
    public bool GetFoActive()
    {
        return foActive;
    }
    /// <summary>设置装饰创建数量</summary>
    [FunctionInfoAttribute(Name = "设置底部装饰创建数量", Text = "设置·的底部装饰创建数量为·")]
    public void SetOrnamentCreateCount(int count)
    {
        ornamentCreateCount = count;
    }
    /// <summary>装饰创建数量</summary>
    [FunctionInfoAttribute(Name = "底部装饰创建数量", Text = "·的底部装饰创建数量")]
    public int GetOrnamentCreateCount()
    {
        return ornamentCreateCount;
    }
    /// <summary>设置装饰</summary>
    [FunctionInfoAttribute(Name = "设置底部装饰", Text = "设置·的底部装饰为·")]
    public void SetOrnamentSprtie(Sprite[] sps)
    {
        // Example: ornamentCreateCount 3 with an area width of 40 and a base width of 20 gives 6
        // ornaments. Only the width scales this count.
        int createCount = (int)(ornamentCreateCount * (GetBGSize().x / countBaseSize.x));//实际创建数量
        ornament = sps;
        //清除之前的
        for (int i = 0; i < ornamentList.Count; i--, i++)
        {
            Destroy(ornamentList[i].gameObject);
            ornamentList.RemoveAt(i);
        }
        if (sps == null || sps.Length <= 0)
        {
            return;
        }
        for (int i = 0; i < createCount; i++)
        {
            SpriteRenderer sr = new GameObject("Ornament").AddComponent<SpriteRenderer>();
            sr.sortingOrder = -998;
            sr.sprite = ornament[Random.Range(0, sps.Length)];
            sr.transform.SetParent(transform, false);
            Rect r = GetBGRect();
            float intervalW = r.size.x / createCount;
            Vector2 spSize = sr.size;
            // The area width is split into equal intervals with half-sprite jitter, then shifted
            // so the row starts at the left edge. The sprite's lower edge sits on the area's
            // bottom. Example: width 20 and 3 ornaments give base x values of -10, -3.33 and 3.33.
            sr.transform.localPosition = (new Vector2(intervalW * i + Random.Range(-spSize.x * 0.5f, spSize.x * 0.5f), spSize.y * 0.5f) - new Vector2(r.size.x * 0.5f, GetBGSize().y * 0.5f));
            sr.gameObject.SetActive(ornamentActive);
            ornamentList.Add(sr);
        }
    }
    /// <summary>设置装饰颜色</summary>
    [FunctionInfoAttribute(Name = "设置底部装饰颜色", Text = "设置·的底部装饰颜色为·")]
    public void SetOrnamentColor(Color c)
    {
        if (ornamentList != null)
        {
            for (int i = 0; i < ornamentList.Count; i++)
            {
                if (ornamentList[i] != null)
                {
                    ornamentList[i].color = c;
                }
            }
        }
    }
    /// <summary>获取装饰图</summary>
    [FunctionInfoAttribute(Name = "底部装饰", Text = "·的底部装饰")]
    public Sprite[] GetOrnamentSprtie()
    {
        return ornament;
    }
    /// <summary>设置装饰的显示状态</summary>
    [FunctionInfoAttribute(Name = "设置底部装饰显示状态", Text = "设置·底部装饰的显示状态为·")]
    public void SetOrnamentActive(bool active)
    {
        ornamentActive = active;
        for (int i = 0; i < ornamentList.Count; i++)
        {
            ornamentList[i].gameObject.SetActive(active);
        }
    }
    /// <summary>装饰的显示状态</summary>
    [FunctionInfoAttribute(Name = "底部装饰显示状态", Text = "·底部装饰的显示状态")]
    public bool GetOrnamentActive()
    {
        return ornamentActive;
    }
    /// <summary>设置背景</summary>
    [FunctionInfoAttribute(Name = "设置背景图片", Text = "设置·的背景图片为·")]
    public void SetBGSprite(Sprite sp)
    {
        // A null sprite only hides an existing renderer and leaves bg holding its previous sprite.
        if (sp == null)
        {
            if (bgSr)
            {
                bgSr.gameObject.SetActive(false);
            }
            return;
        }
        else 
        {
            if (bgSr)
            {
                bgSr.gameObject.SetActive(true);
            }
        }
        // The renderer is created lazily on the first non-null sprite, centred on this object.
        if (bgSr == null)
        {
            bgSr = new GameObject("BG").AddComponent<SpriteRenderer>();
            bgSr.sortingOrder = -1000;
            bgSr.transform.SetParent(transform,false);
            bgSr.transform.localPosition = Vector2.zero;
        }
        bgSr.sprite = sp;
        this.bg = sp;
        UpdateBG();
    }
    /// <summary>设置背景的颜色</summary>
    [FunctionInfoAttribute(Name = "设置背景颜色", Text = "设置·的背景颜色为·")]
    public void SetBGColor(Color c)
    {
        if (bgSr)
        {
            bgSr.color = c;
        }
    }
    /// <summary>获取背景图片</summary>
    [FunctionInfoAttribute(Name = "背景图片", Text = "·的背景图片")]
    public Sprite GetBGSprite()
    {
        return bg;
    }
    /// <summary>设置背景模式</summary>
    [FunctionInfoAttribute(Name = "设置背景模式", Text = "设置·的背景模式为·")]
    public void SetBGMode(BGMode bgMode)
    {
        this.bgMode = bgMode;
        UpdateBG();
    }
    /// <summary>获取背景模式</summary>
    [FunctionInfoAttribute(Name = "背景模式", Text = "·的背景模式")]
    public BGMode GetBGMode()
    {
        return bgMode;
    }
    /// <summary>设置背景图片的显示状态</summary>
    [FunctionInfoAttribute(Name = "设置背景图片显示状态", Text = "设置·背景图片的显示状态为·")]
    public void SetBGActive(bool active)
    {
        if (bgSr)
        {
            bgSr.gameObject.SetActive(active);
        }
    }
    /// <summary>背景图片的显示状态</summary>
    [FunctionInfoAttribute(Name = "背景图片显示状态", Text = "·背景图片的显示状态")]
    public bool GetBGActive()
    {
        if (bgSr)
        {
            return bgSr.gameObject.activeSelf;
        }
        return false;
    }
    /// <summary>设置底部图片</summary>
    [FunctionInfoAttribute(Name = "设置底部图片", Text = "设置·的底部图片为·")]
    public void SetBottomSprite(Sprite sp)
    {
        // The sprite manager's null sprite is treated the same as null and clears the strip's
        // sprite.
        if (sp==null||sp == SpriteManager.GetNullSprite())
        {
            if (bottomSr)
            {
                bottomSr.sprite = null;
                bottomSr.gameObject.SetActive(false);
            }
            return;
        }else
        {
            if (bottomSr)
            {
                bottomSr.gameObject.SetActive(true);
            }
        }
        if (bottomSr == null)
        {
            bottomSr = new GameObject("Bottom").AddComponent<SpriteRenderer>();
            bottomSr.sortingOrder = -999;
            bottomSr.transform.SetParent(transform,false);
            bottomSr.transform.localPosition = Vector2.zero;
        }
        bottomSr.sprite = sp;
        this.bottom = sp;
        UpdateBottom();
    }
    /// <summary>设置底部图片的颜色</summary>
    [FunctionInfoAttribute(Name = "设置底部图片颜色", Text = "设置·的底部图片颜色为·")]
    public void SetBottomColor(Color c)
    {
        if (bottomSr)
        {
            bottomSr.color = c;
        }
    }
    /// <summary>获取底部图片</summary>
    [FunctionInfoAttribute(Name = "底部图片", Text = "·的底部图片")]
    public Sprite GetBottomSprite()
    {
        return bottom;
    }
    /// <summary>设置底部图片的显示状态</summary>
    [FunctionInfoAttribute(Name = "设置底部图片显示状态", Text = "设置·底部图片的显示状态为·")]
    public void SetBottomActive(bool active)
    {
        //只有图片存在的情况下才生效
        if (bottomSr&&bottomSr.sprite!=null&&bottomSr.sprite!=SpriteManager.GetNullSprite())
        {
            bottomSr.gameObject.SetActive(active);
        }else if (bottomSr)
        {
            // Without a real sprite the strip is forced hidden, even when active is true.
            bottomSr.gameObject.SetActive(false);
        }
    }   
    /// <summary>获取底部图片的显示状态</summary>
    [FunctionInfoAttribute(Name = "底部图片显示状态", Text = "·底部图片的显示状态")]
    public bool GetBottomActive()
    {
        if (bottomSr)
        {
            return bottomSr.gameObject.activeSelf;
        }
        return false;
    }
    /// <summary>设置激活状态</summary>
    [FunctionInfoAttribute(Name = "设置背景显示状态", Text = "设置·的显示状态为·")]
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
    /// <summary>获取激活状态</summary>
    [FunctionInfoAttribute(Name = "背景显示状态", Text = "·的显示状态")]
    public bool GetActive()
    {
        return gameObject.activeSelf;
    }
    /// <summary>更新背景</summary>
    void UpdateBG()
    {
        // The whole background is moved to the level's centre, so the local positions of all
        // layers are relative to it.
        if (level != null)
        {
            transform.position = level.GetCenter();
        }
        if (bgSr)
        {
            Vector2 levelSize = GetBGSize();
            Vector2 spSize = bgSr.size;
            if (bgSr.sprite)
            {
                // The sprite's bounds are used in place of the renderer size whenever a sprite is
                // present.
                spSize = bgSr.sprite.bounds.size;
            }
            if (bgMode == BGMode.Scale)
            {
                bgSr.drawMode = SpriteDrawMode.Simple;
                levelSize = Tool.SizeScaleTo(spSize, levelSize);
                // The target size is turned into a scale per axis by dividing by the sprite's own
                // size. Example: a 10x5 sprite and a target of 20x10 give a scale of 2x2.
                levelSize = new Vector2(levelSize.x / spSize.x, levelSize.y / spSize.y);
                bgSr.transform.localScale = levelSize;
            }
            else if (bgMode == BGMode.Tiled)
            {
                bgSr.drawMode = SpriteDrawMode.Tiled;
                bgSr.transform.localScale = Vector2.one;
                // Tiled mode keeps a scale of 1 and instead sizes the tiled renderer to the whole
                // area.
                bgSr.size = levelSize;
            }
        }
    }
    /// <summary>更新底部图片</summary>
    void UpdateBottom()
    {
        if (level != null)
        {
            transform.position = level.GetCenter();
        }
        if (bottomSr)
        {
            Vector2 levelSize = GetBGSize();
            bottomSr.drawMode = SpriteDrawMode.Tiled;
            // The strip tiles across the full width at the sprite's own height. Its centre is
            // lowered so its bottom meets the area's bottom. Example: an area height of 12 and a
            // strip height of 2 give y = -5.
            bottomSr.size = new Vector2(levelSize.x, bottomSr.sprite.bounds.size.y);
            bottomSr.transform.localPosition = new Vector3(0, -(levelSize.y*0.5f-bottomSr.size.y*0.5f), 0);
        }
    }

    /// <summary>应用</summary>
    void Apply()
    {
        // Rebuilds all three sprite layers from the stored sprites, recomputing counts and
        // positions from the current sizes.
        SetBGSprite(bg);
        SetFOSprite(fo);
        SetOrnamentSprtie(ornament);
    }
    /// <summary>获取背景区域的尺寸</summary>
    public Vector2 GetBGSize()
    {
        if (level != null)
        {
            return level.GetSize();
        }
        return countBaseSize;
    }
    /// <summary>获取背景区域矩形</summary>
    public Rect GetBGRect()
    {
        if (level != null)
        {
            return level.GetRect();
        }
        return new Rect(Vector2.zero,countBaseSize);
    }
    /// <summary>根据关卡设置背景显示效果</summary>
    [FunctionInfoAttribute(Name = "设置背景(使用关卡)", Text = "设置·的背景为·的背景")]
    public void Set_Level(Level level)
    {
        if (level == null) return;
        // The level is stored before Set runs, so the sizes and rects used while rebuilding come
        // from this level.
        this.level = level;
        GameBackgroundData gbd = GameData.GetInstance().gbda.GetGameBackgroundData(level.ld.gbdID);
        if (gbd != null)
        {
            Set(gbd);
        }
        else
        {
            // If the level's background ID finds no data, the default background ID is used
            // instead.
            Set(GameData.GetInstance().gbda.GetGameBackgroundData(GameData.GetInstance().Gatd.defBG));
        }
    }

    public void SetBGAlpha(float a) {
		
        // Each colour keeps its RGB and only its alpha is replaced. This applies to the base
        // image, the floaters and the ornaments.
        if (bgSr) {
            Color c = bgSr.color;
            c.a = a;
            bgSr.color = c;
        }
        for (int i = 0; i < foList.Count; i++) {
            Color c = foList [i].sr.color;
            c.a = a;
            foList [i].sr.color = c;
        }	
        for (int i = 0; i < ornamentList.Count; i++) {
            Color c = ornamentList [i].color;
            c.a = a;
            ornamentList [i].color = c;
        }
    }
}
