/*
 * Implements player movement and jumping for a 2D unit, plus a unit attribute skill, a
 * contact-tracking base skill and two archive data holders. AxisMotion stores input, and
 * RunMoveBehavior applies it each physics step, either by shifting position or by steering
 * Rigidbody2D velocity. OnLateFixedUpdate then handles wall clinging, animations, drag and
 * friction, and riding a moving ground. Collision callbacks record the ground, climbable wall and
 * ice contacts, with processing throttled by a countdown timer that OnUpdate decrements. A jump
 * runs through KeyInputStart and then JumpStart, and counts the jumps used, while KeyInputEnd cuts
 * upward speed when the key is released. The static T-prefixed helpers look up this skill on a
 * unit and return 0, false or zero when the unit lacks it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// 玩家控制技能
/// </summary>
[SkillInfo(Name="玩家控制")]
[FunctionClassInfo(Name = "技能_玩家控制")]
public class SK_PlayerControl : BehaviorSkill
{
	//移动速度
	[Info(Name="移动速度")]
	public float moveSpeed = 3f;			
	//重力比例
	[Info(Name="重力比例")]
	public float gravityScale = 1f; 		
	//可移动否
	public bool moveActive = true;			

	//X轴阻力
	[Info(Name="X轴阻力")] 
	public float xDrag = 6f;				
	//X轴摩擦力
	[Info(Name="X轴摩擦力")]
	public float xFriction = 4f;			

	/// <summary>
	/// Ice counterparts of xDrag and xFriction, used while isSlid is true. On ice, maxSlidSpeed
	/// caps horizontal speed and slidSpeed is added per step, scaled by input.
	/// </summary>
	public float xDrag_Slid = 2f;
	public float xFriction_Slid = 3f;
	public float maxSlidSpeed = 10f;
	public float slidSpeed = 0.2f;

	//跳跃按键
	[Info(Name="跳跃按键")]	
	public ControlKey jumpCK = ControlKey.Jump;
	//跳跃按键(小跳)
	[Info(Name="跳跃按键(小跳)")]	
	public ControlKey mJumpCK = ControlKey.MJump;
	//初始跳跃速度
	[Info(Name="初始跳跃速度")]	
	public float jumpSpeed = 7.2f;			
	//多段跳跃速度
	[Info(Name="多段跳跃速度")]	
	public float jumpSpeed2 = 6f;			
	//最大跳跃次数
	[Info(Name="最大跳跃次数")]
	public int maxJumpCount = 2;			
	//空中最大跳跃次数
	[Info(Name="空中最大跳跃次数")]
	public int maxJumpCount_Sky = -1;

	/// <summary>
	/// When false, JumpStart refuses unless touching a climbable wall, and OnFallToTheGround skips
	/// resetting the jump count.
	/// </summary>
	private bool jumpActive = true; 			//可跳跃否

	/// <summary>
	/// moveValue holds the raw axis from AxisMotion. moveValue_ is the per-step copy, clamped to
	/// -1..1.
	/// </summary>
	private Vector2 moveValue=Vector2.zero;
	private Vector2 moveValue_=Vector2.zero;
	/// <summary>
	/// Set only through SetClimbingState. While true, input moves the unit freely on both axes and
	/// OnLateFixedUpdate zeroes velocity.
	/// </summary>
	private bool isClimb2=false;
	/// <summary>
	/// Set when a downward contact's unit has SK_Ice, and cleared by a downward contact without it.
	/// </summary>
	public bool isSlid=false; 				//是处于冰

	//获取移动值
	[FunctionInfo(Name="移动值", Text="·的移动值", Type="R")]	
	public static Vector2 TGetMoveValue(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.GetMoveValue();
		}
		return Vector2.zero;
	}
	public Vector2 GetMoveValue() { return moveValue; }
	//控件移动
	public override void AxisMotion (Vector2 axis)
	{
		// Input is also forwarded to cu when present.
		moveValue = axis;
		if (cu) 
		{
			cu.SetMoveValue (moveValue);
		}
	}
	
	//执行行为移动
	protected override void RunMoveBehavior ()
	{
		base.RunMoveBehavior ();
		//没有值或者不可移动直接返回
		if (moveValue == Vector2.zero || !moveActive) 
		{
			return;
		}
		//修正值域
		moveValue_ = moveValue;
		// Clamping keeps movement from exceeding moveSpeed. For example, an axis value of 2.5
		// becomes 1.
		moveValue_.x = Mathf.Clamp (moveValue_.x, -1f, 1f);
		moveValue_.y = Mathf.Clamp (moveValue_.y, -1f, 1f);
		if (isClimb2) 
		{
			// Climbing moves position directly and skips the wall checks. With moveSpeed 3, a step
			// of 0.02 and input (0,1), the unit rises 0.06 per step.
			unit.SetPos(unit.GetPos(0)+moveValue_ * moveSpeed * Time.fixedDeltaTime);
			return;
		}
		// Outside climbing, vertical input is ignored.
		moveValue_.y = 0;
		if (isSlid) 
		{
			// Ice handling only applies while vertical velocity is exactly zero. Otherwise the
			// normal path below runs.
			if (r2d.velocity.y == 0) 
			{
				if (Mathf.Abs(r2d.velocity.x) <= moveSpeed) 
				{
					// Below moveSpeed, velocity eases 10% toward the target, and slidSpeed is then
					// added. For example, from 0 with moveSpeed 3 and input 1, it reaches 0.3 and
					// then 0.5.
					r2d.velocity = new Vector2 (Mathf.Lerp (r2d.velocity.x, moveSpeed * moveValue_.x, 0.1f), r2d.velocity.y);
				}
				r2d.velocity += moveValue_*slidSpeed;
				if (r2d.velocity.x > maxSlidSpeed)
				{
					r2d.velocity = new Vector2(maxSlidSpeed, r2d.velocity.y);
				}
				else if (r2d.velocity.x < -maxSlidSpeed)
				{
					r2d.velocity = new Vector2(-maxSlidSpeed, r2d.velocity.y);
				}
				return;
			}
		}
		// Never pushes into a wall on the side being pressed.
		if ((moveValue_.x > 0 && uc.IsCollisionRight) || (moveValue_.x < 0 && uc.IsCollisionLeft)) 
		{
			return;
		}
		// At rest, the unit moves by position rather than velocity, so no momentum remains once
		// input stops.
		if (r2d.velocity.x == 0) 
		{
			unit.SetPos(unit.GetPos(0)+moveValue_ * moveSpeed * Time.fixedDeltaTime);
		} 
		else 
		{
			// Velocity opposing the input shrinks by 10% of moveSpeed times the input size per
			// step. With moveSpeed 3 and input 1, that is 0.3 per step.
			if ((r2d.velocity.x < 0 && moveValue_.x > 0) || (r2d.velocity.x > 0 && moveValue_.x < 0)) 
			{
				r2d.velocity = new Vector2 (Mathf.MoveTowards (r2d.velocity.x, 0, Mathf.Abs (moveValue_.x * moveSpeed * 0.1f)), r2d.velocity.y);
			}
			if (Mathf.Abs (r2d.velocity.x) <= moveSpeed) 
			{
				// Adds only the gap between current speed and moveSpeed. With velocity 1,
				// moveSpeed 3, input 1 and a step of 0.02, the unit moves (3-1)*0.02 = 0.04. At or
				// above moveSpeed it adds nothing.
				unit.SetPos (unit.GetPos(0) + new Vector2 ((moveSpeed - Mathf.Abs (r2d.velocity.x)) * Time.fixedDeltaTime * moveValue_.x, 0));
			}
		}
	}

	//设置移动速度
	[FunctionInfo(Name="设置移动速度", Text="设置·的移动速度为·")]
	public static void TSetMoveSpeed(Unit unit, float speed)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			sk.moveSpeed = speed;
		}
	}

	//获取移动速度
	[FunctionInfo(Name="移动速度", Text="·的移动速度", Type="R")]
	public static float TGetMoveSpeed(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.moveSpeed;
		}
		return 0;
	}

	//设置可否移动
	[FunctionInfo(Name="设置可否移动", Text="设置·的移动激活状态为·")]
	public static void TSetMoveActive(Unit unit, bool be)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			sk.moveActive = be;
		}
	}

	//是否可移动
	[FunctionInfo(Name="可移动", Text="·为可移动的", Type="R")]
	public static bool TGetMoveActive(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.moveActive;
		}
		return false;
	}
	
	/// <summary>
	/// Gravity is 0 while climbing and otherwise returns to the gravityScale field, not
	/// defGravityScale. The jump count resets to 0 in both cases.
	/// </summary>
	public void SetClimbingState(bool be)
	{
		if (r2d) 
		{
			if (be) 
			{
				r2d.gravityScale = 0;
			} 
			else 
			{
				r2d.gravityScale = gravityScale;
			}
		}
		SetCurrentJumpCount (0);
		isClimb2 = be;
	}
	
	public bool GetClimbingState()
	{
		return isClimb2;
	}
	
	//重生
	public override void OnRevive ()
	{
		// Reviving clears used jumps and has cu re-apply the player's axis.
		base.OnRevive ();
		SetCurrentJumpCount (0);
		if (cu) 
		{
			cu.ReMoveValueToPlayerAxis();
		}
	}
	
	//跳跃是否激活
	[FunctionInfo(Name="设置可否跳跃", Text="设置·的跳跃激活状态为·")]
	public static void TSetJumpActive(Unit unit, bool be)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			sk.jumpActive = be;
		}
	}
	
	//跳跃是否激活
	[FunctionInfo(Name="可跳跃", Text="·为可跳跃的", Type="R")]
	public static bool TGetJumpActive(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.jumpActive;
		}
		return false;
	}
	
	//设置初始跳跃速度
	[FunctionInfo(Name="设置跳跃速度", Text="设置·的跳跃速度为·")]
	public static void TSetJumpSpeed(Unit unit, float speed)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			sk.jumpSpeed = speed;
		}
	}
	
	//获取初始跳跃速度
	[FunctionInfo(Name="跳跃速度", Text="·的跳跃速度", Type="R")]
	public static float TGetJumpSpeed(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.jumpSpeed;
		}
		return 0;
	}
	
	//设置多段跳跃速度
	[FunctionInfo(Name="设置跳跃速度(多段)", Text="设置·的多段跳跃速度为·")]
	public static void TSetJumpSpeed2(Unit unit, float speed)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			sk.jumpSpeed2 = speed;
		}
	}
	
	//获取多段跳跃速度
	[FunctionInfo(Name="跳跃速度(多段)", Text="·的多段跳跃速度", Type="R")]
	public static float TGetJumpSpeed2(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.jumpSpeed2;
		}
		return 0;
	}
	
	//设置最大跳跃次数
	[FunctionInfo(Name="设置最大跳跃次数", Text="设置·的最大跳跃次数为·")]
	public static void TSetMaxJumpCount(Unit unit, int value)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			sk.maxJumpCount = value;
		}
	}
	
	//获取最大跳跃次数
	[FunctionInfo(Name="最大跳跃次数", Text="·的最大跳跃次数", Type="R")]
	public static int TGetMaxJumpCount(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.maxJumpCount;
		}
		return 0;
	}
	
	//设置空中最大跳跃次数
	[FunctionInfo(Name="空中最大跳跃次数",Text="设置·的空中最大跳跃次数为·")]
	public void SetMaxJumpCount_Sky(int value)
	{
		maxJumpCount_Sky = value;
	}
	
	//获取空中大跳跃次数
	[FunctionInfo(Name="空中最大跳跃次数", Text="·的空中最大跳跃次数", Type="R")]
	public int GetMaxJumpCount_Sky()
	{
		return maxJumpCount_Sky;
	}
	
	//设置当前跳跃次数
	[FunctionInfo(Name="设置当前跳跃次数", Text="设置·的当前跳跃次数为·")]
	public static void TSetCurrentJumpCount(Unit unit, int value)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			sk.SetCurrentJumpCount (value);
		}
	}
	
	//获取当前跳跃次数
	[FunctionInfo(Name="当前跳跃次数", Text="·的最大跳跃次数", Type="R")]
	public static int TGetCurrentJumpCount(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.GetCurrentJumpCount ();
		}
		return 0;
	}

	//控制按键
	protected override void SetControlKey ()
	{
		// The jump key is always registered. The small-jump key is added only when the level data
		// does not forbid it, and an info message is shown either way.
		base.SetControlKey ();
		AddControlKey (jumpCK);
		if (GameData.GetInstance ().Gatd.unMJump) 
		{
			UI_InfoPanel.AddInfo ("=====注意=====\n该关卡禁止使用极限小跳", -1);
		} 
		else 
		{
			if (GameData.GetInstance ().Gatd.canUseMJump) 
			{
				UI_InfoPanel.AddInfo ("=====允许使用极限小跳=====\n该关卡可以自由使用极限小跳(不算作弊)", -1);
			}
			AddControlKey (mJumpCK);
		}
	}
	
	//设置是否可跳跃
	public void SetJumpActive(bool be)
	{
		jumpActive = be;
	}

	/// <summary>
	/// Holds the number of jumps used so far, despite its name, and is compared against
	/// maxJumpCount.
	/// </summary>
	private int maxJumpCount_;     			//当前跳跃次数
	private bool isJump;					//是否按下了跳跃 

	/// <summary>
	/// isClimb is recomputed each late step and is true only while pushing into a climbable wall.
	/// isClimb_ stays true while any climbable wall contact is held.
	/// </summary>
	private bool isClimb; 					//在墙上移动
	private bool isClimb_;

	/// <summary>
	/// Countdown that throttles OnStay_CollisionInfo to one processed contact per 0.1 seconds.
	/// </summary>
	private float updateCollisionInfoMinTime_; 	//最低更新时间
	private float updateCollisionInfoMinTime = 0.1f;

	/// <summary>
	/// climbJumpMinTime_ counts down in OnLateFixedUpdate. While it is positive, KeyInputStart
	/// refuses a jump whose horizontal input equals climbJumpMinDir.x.
	/// </summary>
	private float climbJumpMinTime;
	private float climbJumpMinTime_;
	private Vector2 climbJumpMinDir;

	private UnitCollider.CollisionInfo lci;
	private UnitCollider.CollisionInfo rci;
	private UnitCollider.CollisionInfo dci;

	/// <summary>
	/// The last SK_CanClimb and SK_Ice found on touched units.
	/// </summary>
	private SK_CanClimb cc;
	private SK_Ice ice;

	//设置当前跳跃次数
	public void SetCurrentJumpCount(int number)
	{
		maxJumpCount_ = number;
		if (maxJumpCount_ > 0) 
		{
			updateCollisionInfoMinTime_ = updateCollisionInfoMinTime;
		}
	}
	
	//获取当前跳跃次数
	public int GetCurrentJumpCount()
	{
		return maxJumpCount_;
	}

	/// <summary>
	/// openMJumpRC is the number of presses left to unlock the small jump. openMJumpTime is a
	/// 3-second window, and OnUpdate resets the count to 10 when it expires.
	/// </summary>
	private int openMJumpRC = 10;
	private float openMJumpTime;
	/// <summary>
	/// Lets KeyInputEnd cut upward speed. OnClearForce clears it, and each JumpStart sets it again.
	/// </summary>
	private bool canDownSpeed = true;

	/// <summary>
	/// ground is the current downward contact. groundLastPos is the baseline FollowMove uses to
	/// carry the unit with that ground.
	/// </summary>
	private UnitCollider.CollisionInfo ground;
	private UnitCollider.CollisionInfo climbInfo;
	private UnitCollider.CollisionInfo slidInfo;
	private Vector2 groundLastPos = Vector2.zero;
	private Vector2 groundOffset = Vector2.zero;

	/// <summary>
	/// The def fields are captured in OnStart and restored by ReAllSpeed.
	/// </summary>
	private float defMoveSpeed;
	
	private float defJumpSpeed;

	private float defJumpSpeed2;
	
	private float defGravityScale;
	
	public bool IsCollisionGround()
	{
		return ground != null;
	}
	
	public override void OnLateFixedUpdate ()
	{
		// Clinging requires pushing toward the wall's side. Fall speed is then capped at -0.5.
		isClimb = false;
		if (climbInfo != null) 
		{
			if ((moveValue.x > 0 && climbInfo.cd == UnitCollider.CollisionInfo.CollisionDirection.Right) || (moveValue.x < 0 && climbInfo.cd == UnitCollider.CollisionInfo.CollisionDirection.Left)) 
			{
				if (r2d.velocity.y < -0.5f) 
				{
					r2d.velocity = new Vector2(r2d.velocity.x, -0.5f);
				}
				isClimb = true;
			}
		}

		if (isClimb) 
		{
			unit.ua.AddPlay("Climb");
		} 
		else 
		{
			// When not clinging, the climb animation ends, and in the air the animation follows
			// the sign of vertical velocity. At exactly 0, no air animation is added.
			if(unit.ua.currentAnimation!=null && unit.ua.currentAnimation.name=="Climb")
			{
				unit.ua.EndPlay();
			}
			if (ground == null) 
			{
				if (r2d.velocity.y > 0) 
				{
					unit.ua.AddPlay ("JumpUp");
				} 
				else if (r2d.velocity.y < 0) 
				{
					unit.ua.AddPlay ("JumpFall");
				}
			}
		}

		// Drag always applies, but friction only when vertical velocity is exactly 0. With xDrag
		// 6, xFriction 4 and a step of 0.02, the ground slowdown is 0.12 + 0.08 = 0.2 per step.
		if (isSlid) 
		{
			if(xDrag_Slid>0)
			{
				r2d.velocity=new Vector2(Mathf.MoveTowards(r2d.velocity.x, 0, xDrag_Slid*Time.fixedDeltaTime), r2d.velocity.y);
			}
			if(xFriction_Slid>0)
			{
				if(r2d.velocity.y == 0)
				{
					r2d.velocity=new Vector2(Mathf.MoveTowards(r2d.velocity.x, 0, xFriction_Slid*Time.fixedDeltaTime), r2d.velocity.y);
				}
			}
		} 
		else 
		{
			if (xDrag > 0) 
			{
				r2d.velocity = new Vector2 (Mathf.MoveTowards (r2d.velocity.x, 0, xDrag * Time.fixedDeltaTime), r2d.velocity.y);
			}
			if (xFriction > 0) 
			{
				if (r2d.velocity.y == 0) 
				{
					r2d.velocity = new Vector2 (Mathf.MoveTowards (r2d.velocity.x, 0, xFriction * Time.fixedDeltaTime), r2d.velocity.y);
				}
			}
		}
		// While climbing, only the position shifts from RunMoveBehavior move the unit.
		if (isClimb2) 
		{
			r2d.velocity=Vector2.zero;
		}
		if (climbJumpMinTime_ > 0) 
		{
			climbJumpMinTime_-=Time.fixedDeltaTime;
		}
		//跟随移动
		FollowMove ();
		// Accumulates while the jump key is held, and resets in JumpStart and KeyInputEnd.
		if (isJump) 
		{
			jumpKeyInputTime+=Time.fixedDeltaTime;
		}
	}
	
	public override void OnDeath ()
	{
		base.OnDeath ();
		// Death fills the jump count, so KeyInputStart refuses jumps except on a climbable wall.
		SetCurrentJumpCount (maxJumpCount);
	}
	
	
	public override void OnUpdate ()
	{
		base.OnUpdate ();
		// The timers here use Time.deltaTime, unlike the physics-step timers. While grounded,
		// OnFallToTheGround runs every frame.
		if (updateCollisionInfoMinTime_ > 0) 
		{
			updateCollisionInfoMinTime_ -= Time.deltaTime;
		}
		if (openMJumpTime > 0) 
		{
			openMJumpTime-=Time.deltaTime;
			if(openMJumpTime<=0)
			{
				openMJumpRC = 10;
			}
		}
		if (IsCollisionGround ()) 
		{
			OnFallToTheGround ();
		}
	}
	public override void OnEnter_CollisionInfo (UnitCollider.CollisionInfo ci)
	{
		base.OnEnter_CollisionInfo (ci);
		// Clearing the throttle lets a new contact be processed immediately through OnStay.
		updateCollisionInfoMinTime_ = 0;
		OnStay_CollisionInfo (ci);
	}
	
	public override void OnStay_CollisionInfo (UnitCollider.CollisionInfo ci)
	{
		base.OnStay_CollisionInfo (ci);

		// Contacts arriving during the 0.1 s window are skipped entirely, including wall and ice
		// checks.
		if (updateCollisionInfoMinTime_ > 0) 
		{
			return;
		}
		updateCollisionInfoMinTime_ = updateCollisionInfoMinTime;

		if (ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Down) 
		{
			ground = ci;
			groundLastPos = ground.unit.GetPos (0);
			OnFallToTheGround();
		}
		if(ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Left || ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Right)
		{
			// Touching a climbable wall clears used jumps and the wall-jump lockout.
			cc=ci.unit.GetSkill(typeof(SK_CanClimb)) as SK_CanClimb;
			if(cc)
			{
				isClimb_=true;
				climbInfo=ci;
				SetCurrentJumpCount(0);
				climbJumpMinTime_=0;
			}
		}
		if (ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Down) 
		{
			// Only downward contacts change the ice state. Ground without SK_Ice ends sliding.
			ice=ci.unit.GetSkill(typeof(SK_Ice)) as SK_Ice;
			if(ice!=null)
			{
				slidInfo=ci;
				isSlid=true;
			}
			else
			{
				if(isSlid)
				{
					slidInfo=null;
					isSlid=false;
				}
			}
		}
	}
	
	public override void OnExit_CollisionInfo (UnitCollider.CollisionInfo ci)
	{
		base.OnExit_CollisionInfo (ci);
		// Contacts are matched by reference, so only the stored contact objects are cleared.
		if (climbInfo==ci) 
		{
			climbInfo = null;
			isClimb_=false;
		}
		if (ground == ci) 
		{
			ground = null;
		}
	}
	
	private void OnFallToTheGround()
	{
		// Resets jumps and ends animations tagged "Jump", but only when jumping is active and the
		// unit is not rising.
		if (jumpActive) 
		{
			if (r2d.velocity.y <= 0) 
			{
				if(GetCurrentJumpCount()>0)
				{
					SetCurrentJumpCount(0);
				}
				unit.ua.EndPlayTag("Jump");
			}
		}
	}

	protected override void OnInit()
	{
		// The skill removes itself if the body, collider or animator is missing. Built-in drag is
		// zeroed because OnLateFixedUpdate applies drag itself.
		if (r2d == null || uc == null || unit.ua == null)
		{
			unit.RemoveSkill(this);
			return;
		}
		r2d.drag = 0;
		r2d.sharedMaterial = PhysicsMaterial2DManager.GetInstance().roleUnit;
		canSetEnabled = false;
	}

	protected override void OnStart()
	{
		base.OnStart();
		// The skill is removed for non-local players. The defaults are still recorded afterward.
		if (player==null || (!player.IsLocalPlayer))
		{
			unit.RemoveSkill(this);
		}
		defMoveSpeed = moveSpeed;
		defJumpSpeed = jumpSpeed;
		defJumpSpeed2 = jumpSpeed2;
		defGravityScale = gravityScale;
		if (r2d) 
		{
			r2d.gravityScale = gravityScale;
		}
	}
	
	public void ReAllSpeed()
	{
		moveSpeed = defMoveSpeed;
		jumpSpeed = defJumpSpeed;
		jumpSpeed2 = defJumpSpeed2;
		if (r2d) 
		{
			r2d.gravityScale = defGravityScale;
		}
	}
	
	private float jumpKeyInputTime = 0;
	public override void KeyInputStart ()
	{
		if (uc) 
		{
			// Every touched unit's SK_ResetJumpTimes and SK_JumpRegion are notified before the
			// limit checks, so they can change the count first.
			Unit[] tlist = uc.GetAllCollisionUnit();
			foreach(Unit tu in tlist)
			{
				SK_ResetJumpTimes tsrjt = (tu.GetSkill(typeof(SK_ResetJumpTimes)) as SK_ResetJumpTimes);
				if (tsrjt!=null) 
				{
					tsrjt.OnJump(this);
				}
				SK_JumpRegion tsjr = (tu.GetSkill(typeof(SK_JumpRegion)) as SK_JumpRegion);
				if (tsjr!=null) 
				{
					tsjr.OnJump(this);
				}
			}
		}
		// For example, with maxJumpCount 2, a third press is refused unless isClimb_ is true.
		if (maxJumpCount_ >= maxJumpCount&&!isClimb_) 
		{
			return;
		}
		// Blocks jumping again toward the same direction as the last wall jump while the lockout
		// runs.
		if (climbJumpMinTime_ > 0 && maxJumpCount_ >= 1 && moveValue.x == climbJumpMinDir.x) 
		{
			return;
		}

		//极限小跳
		if (Unit.lastInputControlKey == ControlKey.MJump) 
		{
			// When allowed, the small jump calls KeyInputEnd at once, keeping 45% of the rise, so
			// 7.2 becomes 3.24. Otherwise each press within 3 seconds counts down from 10, and
			// reaching 0 sets isUseCoder on Game and the cached archive.
			if (Game.isUseCoder || GameData.GetInstance().Gatd.canUseMJump) 
			{
				JumpStart ();
				KeyInputEnd ();
				return;
			} 
			else 
			{
				openMJumpTime=3;
				openMJumpRC--;
				if (openMJumpRC <= 0) 
				{
					Game.isUseCoder = true;
					Game.CacheGameArchiveData.isUseCoder = true;
					UI_InfoPanel.AddInfo ("<color=yellow>已开启极限小跳功能(视为作弊)</color>", -1);
				}
				else
				{
					UI_InfoPanel.AddInfo ("连续按下该按键<color=yellow> " + openMJumpRC + " </color>次开启极限小跳功能\n<color=red> - 注意：开启后将视为作弊者</color>", -1);
				}
				return;
			}
		}
		JumpStart ();
	}
	
	private void JumpStart()
	{
		// A ceiling above blocks jumping, as does an inactive jump when not on a climbable wall.
		if (uc.IsCollisionUp || !(jumpActive || isClimb_)) 
		{
			return;
		}
		isJump = true;
		jumpKeyInputTime = 0;
		// The count is incremented first, so a value above 1 means an air jump using jumpSpeed2. A
		// first jump from 0 to 1 takes the else branch.
		SetCurrentJumpCount (GetCurrentJumpCount () + 1);
		if (maxJumpCount_ > 1 && !isClimb_) 
		{
			r2d.velocity = new Vector2 (r2d.velocity.x, jumpSpeed2);
		} 
		else 
		{
			GameObject tgo = null;
			if (IsCollisionGround ()) 
			{
				// The effect spawns only when grounded, and tgo then marks being grounded. A
				// grounded unit touching a wall therefore wall-jumps only while pushing into it.
				tgo = PrefabManager.CreatePrefab ("SE_Jump", (Vector3)unit.GetPos_Pivot (new Vector2 (0, -1), true, 0), 3);
			}
			if (isClimb || (isClimb_&&tgo==null)) 
			{
				SetCurrentJumpCount(1);
				// A wall jump applies an impulse at a 30-degree angle, signed by the negated
				// facing x and scaled by jumpSpeed. It fixes the count at 1 and records the
				// lockout direction.
				r2d.AddForce(Tool.AngleToVector(30*-unit.GetDirection().x)*jumpSpeed,ForceMode2D.Impulse);
				climbJumpMinTime_=climbJumpMinTime;
				climbJumpMinDir=unit.GetDirection();
				
			} 
			else 
			{
				r2d.velocity = new Vector2 (r2d.velocity.x, jumpSpeed);
			}
		}
		
		MusicManager.CreateSound (MusicManager.Get ("Jump"),false);
		canDownSpeed = true;
		// The trigger globals are set before Game.OnPlayerJump runs.
		Player.triggerPlayer = player;
		Unit.triggerUnit = unit;
		Game.OnPlayerJump ();
		if (isClimb2) 
		{
			SetClimbingState(false);
		}
		// A value of -1 disables the air cap. For example, with the cap at 1 and maxJumpCount 2,
		// an airborne jump bringing the count to 1 sets it to 2, blocking more jumps.
		if (!IsCollisionGround () && maxJumpCount_Sky>=0) 
		{
			if (GetCurrentJumpCount () >= maxJumpCount_Sky) 
			{
				SetCurrentJumpCount (maxJumpCount);
			}
		}
	}
	
	public void OnClearForce()
	{
		canDownSpeed = false;
	}

	//按键结束
	public override void KeyInputEnd ()
	{
		// Releasing while rising keeps 45% of upward speed, so 6 becomes 2.7.
		if (r2d.velocity.y > 0 && canDownSpeed) 
		{
			r2d.velocity = new Vector2(r2d.velocity.x, r2d.velocity.y * 0.45f);
		}
		isJump = false;
		jumpKeyInputTime = 0;
	}
	
	//跟随移动
	public void FollowMove()
	{
		// Shifts the unit by the ground unit's movement since the last step, so it rides moving
		// platforms.
		if (ground != null && ground.unit != null) 
		{
			groundOffset = ground.unit.GetPos(0) - groundLastPos;
			if (groundOffset != Vector2.zero) 
			{
				unit.SetPosOffset(groundOffset);
			}
			groundLastPos = ground.unit.GetPos(0);
		}
	}

	[FunctionInfo(Name="处于攀爬状态", Text="·处于攀爬状态", Type="R")]	
	public static bool TIsClimb(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.isClimb;
		}
		return false;
	}

	[FunctionInfo(Name="处于跳跃状态", Text="·处于跳跃状态", Type="R")]	
	public static bool TIsJump(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			return sk.isJump;
		}
		return false;
	}

	[FunctionInfo(Name="设置重力缩放", Text="设置·的重力缩放为·")]	
	public static void TSetGravityScale(Unit unit, float scale)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			// Writes the body directly without touching the gravityScale field, so
			// SetClimbingState(false) later restores the field's value.
			if(sk.r2d!=null)
			{
				sk.r2d.gravityScale = scale;
			}
		}
	}

	[FunctionInfo(Name="重力缩放", Text="·的重力缩放", Type="R")]	
	public static float TGetGravityScale(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			if(sk.r2d!=null)
			{
				return sk.r2d.gravityScale;
			}
		}
		return 0;
	}

	[FunctionInfo(Name="跳跃", Text="使·跳跃一次")]	
	public static void TJump(Unit unit)
	{
		SK_PlayerControl sk = unit.GetSkill (typeof(SK_PlayerControl)) as SK_PlayerControl;
		if (sk != null) 
		{
			// Calls JumpStart directly, bypassing the count limit, the lockout and the contact
			// notifications in KeyInputStart.
			sk.JumpStart();
		}
	}
	
}

[SkillInfo(Name="单位属性")]
[FunctionClassInfo(Name = "技能_单位属性")]
public class SK_UnitAttribute : Skill
{
	//名字
	[Info(Name="名字")]
	public string unitName;
	//血量
	public float hp;
	//使用系统血条UI
	[Info(Name="使用系统血条UI")]
	public bool useHPUI = false;
	//是否无敌
	[Info(Name="是否无敌")]
	public bool isInvincible = false;
	//最大血量
	[Info(Name="最大血量")]
	public float maxHP = 10;

	//初始化
	protected override void OnInit ()
	{
		base.OnInit ();
		// hp starts at maxHP. SetHP later does not clamp against maxHP.
		hp = maxHP;
	}
	
	[FunctionInfo(Name="设置血量", Text="设置·的血量为·")]	
	public void SetHP(float value)
	{
		hp = value;
	}
	
	[FunctionInfo(Name="血量", Text="·的血量", Type="R")]	
	public float GetHP()
	{
		return hp;
	}
	
	[FunctionInfo(Name="设置最大血量", Text="设置·的最大血量为·")]	
	public void SetMaxHP(float value)
	{
		maxHP = value;
	}
	
	[FunctionInfo(Name="最大血量", Text="·的最大血量", Type="R")]	
	public float GetMaxHP()
	{
		return maxHP;
	}
	
	[FunctionInfo(Name="设置无敌状态", Text="设置·的无敌状态为·")]	
	public void SetInvincible(bool be)
	{
		isInvincible = be;
	}
	
	[FunctionInfo(Name="是无敌的", Text="·是无敌的",Type="R")]	
	public bool IsInvincible()
	{
		return isInvincible;
	}
}

public class ContactSkill : Skill
{
	/// <summary>
	/// Holds the collisions accepted by OnEnter, each at most once.
	/// </summary>
	protected List<UnitCollider.CollisionInfo> list = new List<UnitCollider.CollisionInfo>();
	//触发目标类型
	public virtual string ContactTargetType()
	{
		return null;
	}
	
	//触发条件
	public virtual bool ContactCondition(UnitCollider.CollisionInfo ci)
	{
		return true;
	}
	
	//添加时
	public virtual void OnAdd(UnitCollider.CollisionInfo ci)
	{
		
	}
	
	//移除时
	public virtual void OnRemove(UnitCollider.CollisionInfo ci)
	{
		
	}
	
	/// <summary>
	/// A contact is added only if ContactCondition passes and, when ContactTargetType is not null,
	/// TargetDetection accepts the unit. Duplicates are ignored, so OnAdd runs once per contact.
	/// </summary>
	public override void OnEnter_CollisionInfo (UnitCollider.CollisionInfo ci)
	{
		base.OnEnter_CollisionInfo (ci);
		if (!ContactCondition (ci)) 
		{
			return;
		}
		string ts = ContactTargetType ();
		if (ts != null) 
		{
			if (!TargetDetection (ci.unit, ts)) 
			{
				return;
			}
		}
		if (list.Contains (ci)) 
		{
			return;
		}
		list.Add (ci);
		OnAdd (ci);
	}
	
	public override void OnExit_CollisionInfo (UnitCollider.CollisionInfo ci)
	{
		base.OnExit_CollisionInfo (ci);
		// Only tracked contacts reach OnRemove, so it pairs with OnAdd.
		if (list.Contains (ci)) 
		{
			list.Remove (ci);
			OnRemove (ci);
		}
	}
}

/// <summary>
/// Dictionary of CustomPassingData by key. A null key returns null or is ignored, and Add
/// overwrites an existing key.
/// </summary>
public class CustomPassingArchiveData
{
	public string type;
	public string name;
	public Dictionary<string,CustomPassingData> dic = new Dictionary<string, CustomPassingData> ();
	public CustomPassingData GetCustomPassingData(string key)
	{
		if (key == null || !dic.ContainsKey (key)) 
		{
			return null;
		} 
		else 
		{
			return dic [key];
		}
	}
	
	public void RemoveCustomPassingData(string key)
	{
		if (key != null && dic.ContainsKey(key)) 
		{
			dic.Remove(key);
		}
	}
	
	public void Add(string key ,CustomPassingData value)
	{
		if (key == null) 
		{
			return;
		}
		if (dic.ContainsKey (key)) 
		{
			dic [key] = value;
		} 
		else 
		{
			dic.Add(key, value);
		}
	}
}

/// <summary>
/// Plain data record keyed in CustomPassingArchiveData. The type and name fields start as empty
/// strings.
/// </summary>
public class CustomPassingData
{
	public string type=string.Empty;
	public string name=string.Empty;
	public Dictionary<string, GameArchiveData.ClearanceData> clearanceDataDic = new Dictionary<string, GameArchiveData.ClearanceData>();
	public int reLevelCount;
	public int arrayCount;
	public int maxDeath;
	public int maxTime;
	public string text;
	public GameInfoData[] gids;
	public bool isWin;
	public GameResourceData[] grds;
}
