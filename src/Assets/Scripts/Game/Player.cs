/*
 * Player components hold per-player state (score, name, color, spawn level and spawn point) and
 * link a PlayerInput to a UnitControl. PlayerControl and its PC and phone subclasses turn raw
 * input into move and jump events. Player.Create builds the GameObject, attaches a new UnitControl
 * and a PlayerInput chosen by the info's key index, and wires the input's events to the
 * UnitControl. Each frame, Player.Update drives PlayerInput.Update. The static lookups read
 * PlayerManager's list, whose order defines player indices, and a destroyed Player removes itself
 * from that list.
 */
using UnityEngine;
using System;

[FunctionClassInfo(Name ="玩家")]
public class Player : MonoBehaviour
{

    public  bool isLoadEnd;
    PlayerInfo info;
    public UnitControl uc;
    PlayerInput input;
    [FunctionInfoAttribute(Name = "触发玩家", Type = "R")]
    public static Player triggerPlayer;
    float score = 0;

    string playerName;

    Color color = Color.red;
    Level spawnLevel;
    Vector2 spawnPoint;
    SK_SaveSpawnPoint saveSpawnPointSkill;

    [Info(Name = "添加分数", Text = "为·添加·分数")]
    public void AddScore(float score)
    {
        // AddScore also pushes the new total to GameResourceManager under the player's name,
        // whereas SetScore only changes the local field.
        this.score += score;
        GameResourceManager.TSetResource(this.GetPlayerName(), this.score);
    }

    [Info(Name = "设置分数", Text = "设置·的分数为·")]
    public void SetScore(float score)
    {
        this.score = score;
    }
    [Info(Name = "分数", Text = "·的分数")]
    public float GetScore()
    {
        return score;
    }


    [FunctionInfoAttribute(Name = "是主玩家", Text = "·是主玩家", Type = "R")]
    public bool IsMainPlayer()
    {
        // The main player is whoever sits at index 0 of PlayerManager's list, so it changes if
        // earlier players are removed.
        if (GetMainPlayer() == this)

        {

            return true;

        }

        return false;
    }
    [FunctionInfoAttribute(Name = "主玩家", Type = "R", Explain = "代表第一位玩家。单人游戏的话用这个就行了！")]
    public static Player GetMainPlayer()
    {
        return GetPlayer(0);
    }

    public static Player GetLocalPlayer()
    {
        // Returns the first player whose info reports IsLocalPlayer, or null if none does. When
        // isNet is false the info always reports local, so such a player counts as local.
        for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
        {
            if (true == PlayerManager.GetInstance().list[i].GetPlayerInfo().IsLocalPlayer)
            {
                return PlayerManager.GetInstance().list[i];
            }
        }
        return null;
    }
    [FunctionInfoAttribute(Name ="通过下标获取", Text = "玩家·",Type = "R")]
    public static Player GetPlayer(int index)
    {
        // Returns null when the list is empty or the index is past the end.
        if (PlayerManager.GetInstance().list.Count <= 0|| PlayerManager.GetInstance().list.Count <= index)
        {
            return null;
        }
        return PlayerManager.GetInstance().list[index];
    }

    public static Player GetPlayer_ID(int id)
    {
        return PlayerManager.GetPlayer_ID(id);
    }

    [FunctionInfoAttribute(Name = "玩家名字", Text = "·的名字", Type = "R")]
    public string GetPlayerName()
    {
        return this.playerName;
    }

    [FunctionInfoAttribute(Name = "设置玩家名字", Text = "设置玩家·的名字为·")]
    public void SetPlayerName(string name)
    {
        this.playerName = name;
    }

    [FunctionInfoAttribute(Name = "设置玩家颜色", Text = "设置·的颜色为·")]
    public Color SetPlayerColor()
    {
        return this.color;
    }


    [FunctionInfoAttribute(Name = "玩家颜色", Type = "R")]
    public  Color GetPlayerColor()
    {
        return this.color;
    }

    [FunctionInfoAttribute(Name = "设置重生关卡", Text = "设置·的重生关卡为·")]
    public void SetSpawnLevel(Level level)
    {
        spawnLevel = level;

        // Setting the spawn level also writes it into GameData's Gad as both the spawn-point level
        // and the initial level. SetSpawnPoint does the same for the point.
        GameData gd = GameData.GetInstance();
        gd.Gad.SpawnPointLevel = level;
        gd.Gad.InitLevel = level;
    }
    [FunctionInfoAttribute(Name = "重生关卡", Text = "·的重生关卡")]
    public Level GetSpawnLevel()
    {
        // Without an explicit spawn level, the current level from LevelManager is used.
        if (spawnLevel == null)
        {
            return LevelManager.CurrentLevel;
        }
        return spawnLevel;
    }

    [FunctionInfoAttribute(Name = "设置重生点", Text = "设置·的重生点为·")]
    public void SetSpawnPoint(Vector2 v)
    {
        spawnPoint = v;

        GameData gd = GameData.GetInstance();
        gd.Gad.SpawnPoint = v;
        gd.Gad.InitPoint = v;
    }
    [FunctionInfoAttribute(Name = "重生点", Text = "·的重生点")]
    public Vector2 GetSpawnPoint()
    {
        return spawnPoint;
    }

    public void SetSpawnPointSkill(SK_SaveSpawnPoint sk)
    {
        saveSpawnPointSkill = sk;
    }

    public SK_SaveSpawnPoint GetSpawnPointSkill()
    {
        return saveSpawnPointSkill;
    }

    public static Player Create(PlayerInfo info)
    {
        GameObject obj = new GameObject("Player");

        Player p = obj.AddComponent<Player>();
        // The UnitControl is created before SetPlayerInput, because that method subscribes the
        // UnitControl's handlers to the input.
        p.uc = new UnitControl();
        p.SetPlayerInfo(info);
        PlayerInput pi = PlayerInput.Create(info.keyIndex);
        // Inputs of non-local players are still created, but they are marked closed through
        // isClose.
        if (info.IsLocalPlayer == false)
        {
            pi.isClose = true;
        }
        pi.SetPlayer(p);
        p.SetPlayerInput(pi);
        p.SetPlayerName(info.name);


        return p;
    }
    [FunctionInfoAttribute(Name = "玩家下标", Text = "·的下标",Type = "R")]
    public int GetPlayerIndex()
    {
        // Linear search by reference; returns -1 once the player is no longer in the list.
        for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
        {
            if (PlayerManager.GetInstance().list[i] == this)
            {
                return i;
            }
        }
        return -1;
    }

    public bool IsLocalPlayer
    {
        get
        {
            return GetPlayerInfo().IsLocalPlayer;
        }
    }

    public int GetPlayerID()
    {
        return GetPlayerInfo().playerID;
    }

    public PlayerInfo GetPlayerInfo()
    {
        return info;
    }
    public void SetPlayerInfo(PlayerInfo pi)
    {
        info = pi;
    }
    public void SetPlayerInput(PlayerInput pi)
    {
        if (pi == null) return;
        // Before the inputs are swapped, uc.OnInput is detached from the old input so that input
        // stops sending to this unit's OnInput. A null argument leaves the current input in place.
        if (input != null)
        {
            input.E_Input -= uc.OnInput;
        }
        input = pi;
        input.E_Input += uc.OnInput;
        input.E_InputAxis += uc.OnInputAxis;
    }
    public PlayerInput GetPlayerInput()
    {
        return input;
    }


    void Update()
    {
        // Requires an input to have been set; Create always sets one.
        input.Update();
    }
    void OnDestroy()
    {
        // Keeps PlayerManager's list from holding destroyed players, which shifts the indices of
        // any later players.
        PlayerManager.GetInstance().list.Remove(this);
    }
}

/// <summary>
/// Base for input sources: subclasses call Move and Jump, which raise E_Move and E_Jump only when
/// something is subscribed.
/// </summary>
public abstract class PlayerControl : MonoBehaviour
{
    public delegate void D_Jump(int type);
    public event D_Jump E_Jump;

    public delegate void D_Move(Vector2 v);
    public event D_Move E_Move;
    protected void Move(Vector2 v)
    {
        if (E_Move != null)
        {
            E_Move(v);
        }
    }
    protected void Jump(int type)
    {
        if (E_Jump != null)
        {
            E_Jump(type);
        }
    }
}

public class PlayerControlButton : MonoBehaviour,UnityEngine.EventSystems.IPointerDownHandler,
                                 UnityEngine.EventSystems.IPointerUpHandler
{
    public UnityEngine.Events.UnityEvent script;
    public UnityEngine.Events.UnityEvent scriptDown;
    public UnityEngine.Events.UnityEvent scriptUp;
    bool isTrigger;

    /// <summary>
    /// Pointer down invokes scriptDown once and starts the per-frame script calls in Update.
    /// Pointer up invokes scriptUp and stops them.
    /// </summary>
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        scriptDown.Invoke();
        isTrigger = true;
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        scriptUp.Invoke();
        isTrigger = false;
    }

    private void Update()
    {
        if (isTrigger)
        {
            script.Invoke();
        }
    }

}

public class PlayerControl_PC : PlayerControl
{
    Vector2 moveValue;
    static PlayerControl_PC instance;
    Vector2 lastMoveValue = Vector2.one;
    /// <summary>
    /// Lazily creates a GameObject carrying the single PC control component.
    /// </summary>
    public static PlayerControl_PC GetInstance()
    {
        if (instance == null)
        {
            instance = (new GameObject("PlayerControl_PC")).AddComponent<PlayerControl_PC>();


        }
        return instance;
    }
    private void Update()
    {
        // Right wins when both horizontal keys are held (x = 1), and Down wins over Up (y = -1).
        // The key codes come from Data.
        if (Input.GetKey(Data.MoveLeft) || Input.GetKey(Data.MoveRight))
        {
            if (Input.GetKey(Data.MoveRight))
            {
                moveValue.x = 1;
            }
            else
            {
                moveValue.x = -1;
            }
        }
        else
        {
            moveValue.x = 0;
        }

        if (Input.GetKey(Data.MoveUp) || Input.GetKey(Data.MoveDown))
        {
            if (Input.GetKey(Data.MoveDown))
            {
                moveValue.y = -1;
            }
            else
            {
                moveValue.y = 1;
            }
        }
        else
        {
            moveValue.y = 0;
        }

        // Jump reports -1 when the jump key shows no activity this frame. Otherwise it reports 0
        // on the press frame, 1 while held and 2 on release. On the press frame both 0 and 1 are
        // sent, because GetKeyDown and GetKey are both true then.
        if (!Input.GetKeyDown(Data.Jump) && !Input.GetKey(Data.Jump) && !Input.GetKeyUp(Data.Jump))
        {
            Jump(-1);
        }
        else
        {
            if (Input.GetKeyDown(Data.Jump))
            {
                Jump(0);
            }
            if (Input.GetKey(Data.Jump))
            {
                Jump(1);
            }
            if (Input.GetKeyUp(Data.Jump))
            {
                Jump(2);
            }
        }

        // Move fires only when the value changes. lastMoveValue starts at Vector2.one, so the
        // first frame sends a Move, even for (0, 0), unless Right and Up are both held.
        if (lastMoveValue != moveValue)
        {
            Move(moveValue);
        }
        lastMoveValue = moveValue;
    }

}

public class PlayerControl_Phone : PlayerControl
{
    Vector2 moveValue;
    static PlayerControl_Phone instance;
    Vector2 lastMoveValue = Vector2.one;

    public UI_Button leftButton;
    public UI_Button rightButton;
    public UI_Button jumpButton;

    public static PlayerControl_Phone GetInstance()
    {
        if (instance == null)
        {
            // Instantiated from the "UI/PlayerControl_Phone" resource. The left, right and jump
            // buttons must already be set on it, because their events are subscribed right away.
            instance = OBJ.Create("UI/PlayerControl_Phone", null).GetComponent<PlayerControl_Phone>();
            instance.leftButton.E_OnButtonStay += instance.LeftMove;
            instance.rightButton.E_OnButtonStay += instance.RightMove;
            instance.jumpButton.E_OnButtonDown += instance.Jump_;

        }
        return instance;
    }
    public void Jump_(UI_Button button)
    {
        // One tap sends both the press (0) and hold (1) jump states.
        Jump(0);
        Jump(1);
    }
    public void LeftMove(UI_Button button)
    {
        moveValue = new Vector2(-1, 0);
    }
    public void RightMove(UI_Button button)
    {
        moveValue = new Vector2(1, 0);
    }
    private void Update()
    {


        // moveValue is reset after each Update, so a direction lasts only while a button's stay
        // event keeps setting it. Releasing the button yields one Move with (0, 0).
        if (lastMoveValue != moveValue)
        {
            Move(moveValue);
        }
        lastMoveValue = moveValue;
        moveValue = Vector2.zero;
    }

}
