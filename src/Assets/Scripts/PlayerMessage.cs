/*
 * Shows messages that players leave in levels as translucent sign units. LoadPlayerMessage either
 * rebuilds signs from the messages the current level already holds, or sends a "[PM]" request to
 * the server. Its callback parses each returned JSON entry into a PMInfo and queues it, and Update
 * turns one queued entry per frame into a sign through CreatePlayerMessage. CreatePlayerMessage
 * skips a message that sits too close to one already in the level, colours the sign by owner and
 * vote value, and records it in the level. cPM is the sign the UI acts on; DZPM, JBPM and DPM copy
 * it into dPM so their callbacks can recolour or delete that same sign.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class PlayerMessage : MonoBehaviour
{
    //全局时间
    public static float playerPMTime = 0;   //玩家留言时间
    /// <summary>
    /// LoadPlayerMessage resets this to 0, CreatePlayerMessage adds 1 for each sign whose userID
    /// matches the logged-in user, and DPM subtracts 1 when that user deletes their own message.
    /// </summary>
    public static float playerPMCount = 0; //当前玩家留言数量
    private static PlayerMessage instance;

    /// <summary>
    /// Holds every sign created, across all levels; SetState filters by level before toggling.
    /// </summary>
    private List<Unit> unitList = new List<Unit>();
    /// <summary>
    /// Queue of parsed messages waiting to become signs; the load callback fills it and Update
    /// drains it one entry per frame from the front.
    /// </summary>
    private List<PMInfo> pmiList = new List<PMInfo>();

    /// <summary>
    /// Lazily creates a GameObject that carries this component, so Unity calls Update and the queue
    /// is drained.
    /// </summary>
    public static PlayerMessage GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("PlayerMessage");
            instance = go.AddComponent<PlayerMessage>();
        }
        return instance;
    }

    //是否开启显示玩家留言
    public static bool openPM
    {
        // Every assignment is written through to the settings object and saved at once.
        set
        {
            ExtendedSetInfoData.GetInstance().openPM = value;
            ExtendedSetInfoData.Save();
        }
        get
        {
            return ExtendedSetInfoData.GetInstance().openPM;
        }
    }

    //玩家留言信息
    public class PMInfo
    {
        public float x;         //位置X
        public float y;         //位置Y
        public string content;  //内容
        public string userName; //用户名称
        public string userID;   //用户ID
        public int ver;         //使用的版本（不要用）
        public float gVer;      //使用版本的偏移
        public string id;       //ID
        /// <summary>
        /// The sign's colour is interpolated toward black for negative values and toward green for
        /// positive ones, with the magnitude as the Lerp factor (clamped to 0..1 by Color.Lerp);
        /// for example 0.5 gives (0.5, 1, 0.5) and -0.4 gives (0.6, 0.6, 0.6).
        /// </summary>
        public float value;     //赞>0，中立=0，踩<0
        /// <summary>
        /// Left out of JSON; the load callback sets it so a queued message is created in the level
        /// it was fetched for.
        /// </summary>
        [JsonIgnore]
        public Level level;
        /// <summary>
        /// Snaps the stored x, y onto the grid; the same snapped point is used both to place the
        /// sign and to test overlap.
        /// </summary>
        public Vector2 GetGridPos()
        {
            return Tool.WorldPosToGridWorldPos(new Vector2(x, y));
        }
    }

    //创建玩家留言单位，无法创建时返回null
    public static Unit CreatePlayerMessage(PMInfo pmi, Level level)
    {
        // Two messages whose snapped positions are within 0.08 of each other count as the same
        // spot.
        const float MINDIS = 0.08f;

        // The overlap test runs only when a level is given. LoadPlayerMessage passes null when it
        // rebuilds signs from the level's own list, because each of those entries would otherwise
        // match itself at distance 0 and be rejected.
        if (level != null && level.ld != null && level.ld.pmiList != null)
        {
            //判断（格子）位置是否重合，重合则不创建
            Vector2 pos = pmi.GetGridPos();
            for (int i = 0; i < level.ld.pmiList.Count; ++i)
            {
                Vector2 pos_T = level.ld.pmiList[i].GetGridPos();
                if (Vector2.Distance(pos, pos_T) <= MINDIS)
                {
                    return null;
                }
            }
        }
        // The sign is placed at the snapped position and drawn at half alpha; it joins unitList
        // even if it has no dialog box.
        Unit unit = Unit.Create(GameData.GetInstance().uda.GetUnitData("Sign"));
        unit.SetPos(pmi.GetGridPos(), 0);
        unit.SetAlpha(0.5f, false);
        GetInstance().unitList.Add(unit);
        // Text, tint and ownership are set only when the sign unit data carries an SK_DialogBox
        // skill.
        SK_DialogBox dialogBox = (SK_DialogBox)unit.GetSkill(typeof(SK_DialogBox));
        if (dialogBox != null)
        {
            dialogBox.content = "[玩家留言]\n" + pmi.content;
            dialogBox.color.Set(new Color(0.3f, 1f, 0.3f));

            dialogBox.pmInfo = pmi;

            //该留言为玩家自己创建
            if (User.GetUserInfo() != null && pmi.userID == User.GetUserInfo().id)
                playerPMCount += 1;

            //设置留言颜色
            float vf = unit.GetAlpha();
            //如果该留言为自己的留言
            if (User.GetUserInfo() != null && User.GetUserInfo().id == pmi.userID)
                unit.SetColor(new Color(0.75f, 0.75f, 1f, vf), false);
            else
            {
                // A user's own message is always tinted light blue; other messages get the
                // vote-based colour, using the sign's current alpha so the half transparency is
                // kept.
                float v = pmi.value;
                if (v < 0)
                    unit.SetColor(Color.Lerp(new Color(1, 1, 1, vf), new Color(0, 0, 0, vf), Mathf.Abs(v)), false);
                else if (v > 0)
                    unit.SetColor(Color.Lerp(new Color(1, 1, 1, vf), new Color(0, 1, 0, vf), v), false);
                else
                    unit.SetColor(new Color(1, 1, 1, vf), false);
            }
        }

        // With a level, the sign is attached to it and the message is appended to the level's list
        // (created if missing), so later overlap checks see it; with null, neither happens.
        if (level != null)
        {
            unit.SetLevel(level);
            if (level.ld.pmiList == null)
                level.ld.pmiList = new List<PMInfo>();
            level.ld.pmiList.Add(pmi);
        }
        return unit;
    }

    private void Update()
    {
        if (playerPMTime > 0) playerPMTime -= Time.unscaledDeltaTime;

        // Creating at most one sign per frame spreads a large batch over several frames.
        if (pmiList.Count > 0)
        {
            CreatePlayerMessage(pmiList[0], pmiList[0].level);
            pmiList.RemoveAt(0);
        }
    }

    //加载玩家留言
    private static Level loadPlayerMessageLevel = null;
    /// <summary>
    /// Returns without doing anything when NetManager reports a connection, when gameID is null or
    /// when there is no current level. If the level already holds a message list, signs are rebuilt
    /// from it with no server call; otherwise the request labels the level id and sends
    /// "gameID/levelID" as content.
    /// </summary>
    public static void LoadPlayerMessage(string gameID, int maxCount = 50)
    {
        if (NetManager.GetInstance().IsConnect() || gameID == null || LevelManager.CurrentLevel == null)
            return;

        {
            playerPMCount = 0;

            // Remembered so the callback can drop a reply that arrives after the player has
            // changed level.
            loadPlayerMessageLevel = LevelManager.CurrentLevel;
            if (loadPlayerMessageLevel.ld.pmiList != null)
            {
                for (int i = 0; i < loadPlayerMessageLevel.ld.pmiList.Count; ++i)
                {
                    if (loadPlayerMessageLevel.ld.pmiList[i] != null)
                        CreatePlayerMessage(loadPlayerMessageLevel.ld.pmiList[i], null);
                }
            }
            else
            {
                JsonTI jti = new JsonTI();
                jti.label = loadPlayerMessageLevel.ld.id;
                jti.type = "[PM]";
                jti.content = gameID + "/" + loadPlayerMessageLevel.ld.id;
                ClientControl.Send(jti, LoadPlayerMessageCallback_New);
            }
        }
    }
    /// <summary>
    /// Ignores replies for a level that is no longer current. If the reply's label names a
    /// different level, the messages are bound to that level instead.
    /// </summary>
    private static void LoadPlayerMessageCallback_New(JsonTI jti)
    {
        if (loadPlayerMessageLevel != LevelManager.CurrentLevel || loadPlayerMessageLevel == null)
            return;

        string[] contents = jti.contents;
        if (contents == null || contents.Length <= 0)
            return;
        if (jti.label != null && jti.label != LevelManager.CurrentLevel.ld.id)
        {
            loadPlayerMessageLevel = LevelManager.GetLevel(jti.label);
        }
        // Emptied because each queued message is appended again as its sign is created; keeping
        // the old entries would make every reloaded message collide with itself in the overlap
        // test.
        if (loadPlayerMessageLevel.ld.pmiList != null) loadPlayerMessageLevel.ld.pmiList.Clear();

        // A maxPM of zero or less means no limit; for example, with maxPM 20 and 50 entries, only
        // the first 20 are parsed.
        int maxCount = ExtendedSetInfoData.Load().maxPM;
        if (maxCount <= 0)
            maxCount = contents.Length;
        for (int i = 0; i < contents.Length; ++i)
        {
            if (i >= maxCount)
            {
                return;
            }
            // Entries that parse to null are skipped but still count toward maxCount, because i
            // counts every entry.
            PMInfo pmi = XJson.ToObject<PMInfo>(contents[i]);
            if (pmi != null)
            {
                pmi.level = loadPlayerMessageLevel;
                GetInstance().pmiList.Add(pmi);
            }
        }
    }

    //设置所有玩家留言状态
    public static void SetState(bool be)
    {
        // Saves the flag, then shows or hides only the signs that belong to the current level.
        openPM = be;
        for (int i = 0; i < GetInstance().unitList.Count; ++i)
        {
            if (GetInstance().unitList[i] != null
                && GetInstance().unitList[i].Level == LevelManager.CurrentLevel)
            {
                GetInstance().unitList[i].SetActive(be);
            }
        }

        // LevelManager.SetPlayerMessage is called only when messages are switched on.
        if (be) LevelManager.SetPlayerMessage();
    }


    //赞玩家留言
    public static SK_DialogBox cPM;
    /// <summary>
    /// Snapshot of cPM taken when a request is sent, so the reply acts on the sign that was
    /// targeted even if cPM has changed since.
    /// </summary>
    private static SK_DialogBox dPM;
    /// <summary>
    /// Needs a selected sign with message info and a logged-in user; sends game id, level id,
    /// message id and user id.
    /// </summary>
    public static void DZPM()
    {
        if (cPM == null || cPM.pmInfo == null) return;
        if (User.GetUserInfo() == null)
        {
            UI_InfoPanel.ClearAndAddInfo("点赞玩家留言需要登录账号！");
            return;
        }
        JsonTI jti = new JsonTI();
        jti.type = "[DZPM]";
        jti.contents = new string[] { GameData.GetInstance().gid.id,
            cPM.level.ld.id,
            cPM.pmInfo.id,
            User.GetUserInfo().id
        };
        dPM = cPM;
        ClientControl.Send(jti, DZOrJBEnd);
    }
    //举报玩家留言
    public static void JBPM()
    {
        if (cPM == null) return;
        if (User.GetUserInfo() == null)
        {
            UI_InfoPanel.ClearAndAddInfo("举报玩家留言需要登录账号！");
            return;
        }
        JsonTI jti = new JsonTI();
        jti.type = "[JBPM]";
        jti.contents = new string[] { GameData.GetInstance().gid.id,
            cPM.level.ld.id,
            cPM.pmInfo.id,
            User.GetUserInfo().id
        };
        dPM = cPM;
        ClientControl.Send(jti, DZOrJBEnd);
    }
    //删除玩家留言
    public static void DPM()
    {
        if (cPM == null) return;
        if (User.GetUserInfo() == null)
        {
            UI_InfoPanel.ClearAndAddInfo("删除玩家留言需要登录账号！");
            return;
        }
        // Deletion is allowed for the message's author, in the editor, for administrators, or for
        // the user recorded as the game's owner (gid.user); anyone else gets an error message.
        if (User.GetUserInfo().id != cPM.pmInfo.userID && !Application.isEditor && !User.GetUserInfo().isAdministrator) if (User.GetUserInfo().id != GameData.GetInstance().gid.user) { UI_InfoPanel.ClearAndAddInfo("只能删除自己的留言！"); return; }

        //该留言为玩家自己创建
        if (User.GetUserInfo().id == cPM.pmInfo.userID)
            playerPMCount -= 1;

        JsonTI jti = new JsonTI();
        jti.type = "[DPM]";
        jti.contents = new string[] { GameData.GetInstance().gid.id,
            cPM.level.ld.id,
            cPM.pmInfo.id
        };
        dPM = cPM;
        ClientControl.Send(jti, DeletePM);
    }
    /// <summary>
    /// Shows success and removes the remembered sign, if its component still exists by Unity's
    /// object check.
    /// </summary>
    private static void DeletePM(JsonTI jti)
    {
        UI_InfoPanel.ClearAndAddInfo("<color=green>删除留言成功！</color>");
        if (dPM) dPM.unit.Delete();
    }
    /// <summary>
    /// jti.value carries the message's new score. At -1 or below the sign is removed; otherwise it
    /// is recoloured with the same rule as CreatePlayerMessage, for example 0.3 gives (0.7, 1,
    /// 0.7).
    /// </summary>
    private static void DZOrJBEnd(JsonTI jti)
    {
        if (jti.IsError()) UI_InfoPanel.ClearAndAddInfo("[点赞] 或 [举报] 玩家留言失败！");
        else
        {
            UI_InfoPanel.ClearAndAddInfo("<color=blue>已完成 [点赞] 或 [举报] 玩家留言</color>");
            if (dPM)
            {
                if (jti.value <= -1) dPM.unit.Delete();
                else
                {
                    float vf = dPM.unit.GetAlpha();
                    Debug.Log(jti.value);
                    if (jti.value < 0)
                        dPM.unit.SetColor(Color.Lerp(new Color(1, 1, 1, vf), new Color(0, 0, 0, vf), Mathf.Abs(jti.value)), false);
                    else if (jti.value > 0)
                        dPM.unit.SetColor(Color.Lerp(new Color(1, 1, 1, vf), new Color(0, 1, 0, vf), jti.value), false);
                    else
                        dPM.unit.SetColor(new Color(1, 1, 1, vf), false);
                }
            }
        }
    }
}
