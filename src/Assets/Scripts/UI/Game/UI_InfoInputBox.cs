/// <summary>
/// Runs the chat input line, which the confirm key toggles. Opening shows command help and pauses
/// game control input; closing passes the typed text through the handlers. An administrator's text
/// first goes to Coder, which may replace it with a reply. The text is then matched against message
/// commands, posted as a player message through AddPM, or printed as a chat line, either locally or
/// over the network. AddPM checks a chain of conditions before sending to the server, and
/// AddPMCallBack places the message in the level on success.
/// </summary>
[FunctionClassInfo(Name="聊天输入")]
public class UI_InfoInputBox : UnityEngine.MonoBehaviour{
	public UnityEngine.UI.InputField inputField;//聊天输入框
	[FunctionInfoAttribute(Name="输入的聊天信息",Type="R")]
	public static string inputInfo = null;
	/// <summary>
	/// Help text added by Open and removed by Close.
	/// </summary>
	private UI_InfoPanel.UI_TextInfo pmti;
	/// <summary>
	/// Last admin command, replayed when "=" is entered.
	/// </summary>
	private string lastInputedCoder//上次输入的秘籍
	{
		get;
		set;
	}

	[FunctionInfoAttribute(Name="当聊天信息输入开始",Type="E")]
	public static event Data.D_Void E_OnInfoInputStart;
	[FunctionInfoAttribute(Name="当聊天信息输入中",Type="E")]
	public static event Data.D_Void E_OnInfoInput;
	[FunctionInfoAttribute(Name="当聊天信息输入结束",Type="E")]
	public static event Data.D_Void E_OnInfoInputEnd;
	/// <summary>
	/// Message being sent, kept so that AddPMCallBack can fill in the server id and place it.
	/// </summary>
	private PlayerMessage.PMInfo pmi{ get; set; }

	private void Awake(){
		inputField.onValueChanged.AddListener (this.OnInput);
		// On phones the box is narrowed and lowered to fixed offsets.
		if (Data.GamePlatform == GamePlatform.Phone) {
			GetComponent<UnityEngine.RectTransform> ().offsetMin = new UnityEngine.Vector2 (300, GetComponent<UnityEngine.RectTransform> ().offsetMin.y);
			GetComponent<UnityEngine.RectTransform> ().offsetMax = new UnityEngine.Vector2 (-240, GetComponent<UnityEngine.RectTransform> ().offsetMax.y);
			GetComponent<UnityEngine.RectTransform> ().anchoredPosition = new UnityEngine.Vector2 (GetComponent<UnityEngine.RectTransform> ().anchoredPosition.x, 55);
			GetComponent<UnityEngine.RectTransform> ().sizeDelta = new UnityEngine.Vector2 (GetComponent<UnityEngine.RectTransform> ().sizeDelta.x, 30);
		}
	}

	private void Update(){
		// Toggles only while UI_NodeManager.NMCount is 0 or less.
		if (XInput.IsPressConfirmKey(0) && UI_NodeManager.NMCount <= 0) {
			if (inputField.gameObject.activeSelf) {
				Close ();
			} else {
				Open ();
			}
		}
	}

	private void Open(){
		// Help appears only with at most one player. Its content depends on whether a player
		// message is current, and the delete hint also requires the author, the user in the game
		// data, or an administrator.
		if (PlayerManager.GetPlayerCount () <= 1) {
			string c;
			if (PlayerMessage.cPM != null) {
				c = "\n输入 [dz] 来点赞当前留言\n输入 [jb] 来举报当前留言";
				if (User.GetUserInfo () != null) {
					if (User.GetUserInfo ().id == PlayerMessage.cPM.pmInfo.userID || User.GetUserInfo ().id == GameData.GetInstance ().gid.user || User.GetUserInfo ().isAdministrator) {
						c += "\n输入 [dpm] 来删除当前留言\n\n";
					} else {
						c += "\n\n";
					}
				} else {
					c += "\n\n";
				}
			} else {
				c = "输入 [ly + 空格 + 内容] 对其他玩家留言\n输入 [gbly] 来关闭玩家留言\n输入 [kqly] 来开启玩家留言";
				if (PlayerMessage.openPM) {
					c += "\n当前状态<color=green> [开启] </color>";
				} else {
					c += "\n当前状态<color=red> [关闭] </color>";
				}
				c += "\n\n[请文明留言]\n如果你的留言被多次举报\n则会对你的账号造成影响\n\n";
			}
			pmti = UI_InfoPanel.ClearAndAddInfo (c, 0);
		}
		inputField.text = string.Empty;
		inputField.gameObject.SetActive (true);
		// Selecting the panel first lets the reselect below take effect when the field is already
		// selected, so focus returns to it.
		if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == inputField.gameObject) {
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (this.gameObject);
		}
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (inputField.gameObject);
		if (E_OnInfoInputStart != null) {
			// inputInfo is refreshed only when a listener exists, here as well as in OnInput and
			// Close.
			inputInfo = inputField.text;
			E_OnInfoInputStart ();
		}
		// Control input is reopened in Close.
		XInput.CloseControlInput ();
	}

	private void OnInput(string str){
		if (E_OnInfoInput != null) {
			inputInfo = str;
			E_OnInfoInput ();
		}
	}

	private void Coder(){
		// Only for administrators. The commands below compare against text, which is the input or,
		// for "=", the previous command.
		if (User.GetUserInfo () != null && User.GetUserInfo ().isAdministrator) {
			string text = inputField.text;
			if (inputField.text.Equals ("=") && lastInputedCoder != null) {
				text = lastInputedCoder;
			}
			// Saved on every call, so "=" followed by "=" repeats the same command.
			lastInputedCoder = text;
			// Form "gei <resource> <amount>". For example, "gei X 500" adds 500 to resource X,
			// while an amount over 1000000 sets that resource to 0. A bad number throws inside the
			// try and is ignored, leaving the input unchanged.
			if (text.Contains ("gei ")) {
				string[] str = text.Split (' ');
				if (str.Length >= 3) {
					try {
						string resource = str[1];
						UnityEngine.Debug.Log (str [1]);
						int value = int.Parse (str [2]);
						if (value <= 1000000) {
							GameResourceManager.AddResource (resource, value);
						} else {
							GameResourceManager.SetResource (GameResourceManager.GetResourceData (resource), 0);
						}
						// Replacing the input makes Close treat the reply as an ordinary chat
						// line.
						inputField.text = "启用秘籍！";
					} catch {
						
					}
				}
			} 
			else if(text.Equals("zeinan")){
				inputField.text = "启用秘籍！";
				Game.isUseCoder = true;
				Game.UserCoder ();
				Game.Win ();
				Game.isUseCoder = false;
			}
			else if(text.Equals("zeijiandan")){
				inputField.text = "启用秘籍！";
				Game.isUseCoder = true;
				Game.UserCoder ();
				Game.Over ();
				Game.isUseCoder = false;
			}
			else if(text.Equals("ylsf") || text.Equals("baoxuebaba")){
				if(!Game.isInvincible){
					inputField.text = "启用秘籍！";
				} else {
					inputField.text = "取消秘籍！";
				}
				Game.isUseCoder = true;
				Game.UserCoder ();
				Game.isInvincible = !Game.isInvincible;
			}
			else if(text.Equals("kncc")){
				inputField.text = "启用秘籍！";
				Game.isUseCoder = true;
				Game.UserCoder ();
				// For each player with a unit in slot 0, the respawn level becomes the current
				// level and the respawn point becomes that unit's position.
				PlayerGroup pg = PlayerGroup.GetAllPlayer ();
				for (int i = 0; i < pg.list.Count; i++) {
					Unit player = pg.list [i].uc.GetUnit (0);
					if (player) {
						pg.list [i].SetSpawnLevel (LevelManager.CurrentLevel);
						pg.list [i].SetSpawnPoint (player.GetPos());
					}
				
				}
			}
			// A separate if chain, checked even after a command above matched. It only writes a
			// reply.
			if (text.Contains ("greedisgood ")) {
				string[] str = inputField.text.Split (' ');
				if (str.Length >= 2) {
					try {
						inputField.text = "启用秘籍！(才怪嘞)";
					} catch {

					}
				}
			} 
			else if(text.Equals("nwcredpill") || text.Equals("whosyourdaddy")){
				inputField.text = "启用秘籍！(才怪嘞)";
			}
		}
	}

	private void Close(){
		bool isAddPM = false;
		if (inputField.text != string.Empty) {//当输入值不为空时
			// Coder runs first and may rewrite the text, so the checks below see its reply rather
			// than the command.
			Coder ();
			if (inputField.text == "gbly") {//当输入的内容为 "gbly" 时
				PlayerMessage.SetState (false);
				UI_InfoPanel.AddInfo ("已关闭留言功能", -1);
			} else if (inputField.text == "kqly") {//当输入的内容为 "kqly" 时
				PlayerMessage.SetState (true);
				UI_InfoPanel.AddInfo ("已开启留言功能", -1);
			} else if (inputField.text == "dz") {//当输入的内容为 "dz" 时
				PlayerMessage.DZPM ();
			} else if (inputField.text == "jb") {//当输入的内容为 "jb" 时
				PlayerMessage.JBPM ();
			} else if (inputField.text == "dpm") {//当输入的内容为 "dpm" 时
				PlayerMessage.DPM ();
			} else {
				// Only the first space-separated word after the prefix becomes the content. So "ly
				// hi there" posts "hi", and "ly  x" posts an empty string that AddPM rejects.
				if (inputField.text.StartsWith ("ly ") || inputField.text.StartsWith ("留言 ") || inputField.text.StartsWith(" ")) {//当输入的内容为 "留言" 时
					if (inputField.text.Split (' ').Length > 1	) {
						// Posting is capped at 3 messages and blocked while the playerPMTime
						// cooldown is above 0.
						if (PlayerMessage.playerPMCount >= 3) {
							UI_InfoPanel.AddInfo ("超过可留言次数", -1);
						} else if (PlayerMessage.playerPMTime > 0) {
							UI_InfoPanel.AddInfo ("需要等待 " + (int)PlayerMessage.playerPMTime + " 秒后才可以继续留言", -1);
						} else {
							UI_InfoPanel.ClearInfo ();
							AddPM (inputField.text.Split (' ')[1]);
							isAddPM = true;
						}
					}
				} else {
					string textInfo = "[" + Player.GetLocalPlayer ().GetPlayerName () + "]: " + inputField.text;
					if (NetManager.GetInstance ().IsConnect ()) {
						UI_InfoPanel.AddInfo_Net (textInfo, -1);
					} else {
						UI_InfoPanel.AddInfo (textInfo, -1);
					}
				}
			}
			if (E_OnInfoInputEnd != null) {
				inputInfo = inputField.text;
				E_OnInfoInputEnd ();
			}
		}
		// Runs for empty input too, so an empty confirm just closes the box and restores control.
		inputField.gameObject.SetActive (false);
		XInput.OpenControlInput ();
		if (pmti != null) {
			pmti.Remove (true);
		}
	}

	/// <summary>
	/// Checks run in order, and the first failure prints its notice and stops. The order is empty
	/// content, playback, online play, no login, messaging closed, no player unit, dead player,
	/// then crowding.
	/// </summary>
	private void AddPM(string content){
		if (content == string.Empty || content == " ") {
			UI_InfoPanel.AddInfo ("留言不能为空！", -1);
		} else if (Game.gli.gameMode == GameMode.Playback) {
			UI_InfoPanel.AddInfo ("录像回放不能添加留言！", -1);
		} else if (NetManager.GetInstance ().IsConnect ()) {
			UI_InfoPanel.AddInfo ("联机状态下不能添加留言！", -1);
		} else if (User.GetUserInfo () == null) {
			UI_InfoPanel.AddInfo ("使用留言功能需要登录账号！", -1);
		} else if (!PlayerMessage.openPM) {
			UI_InfoPanel.AddInfo ("请先打开玩家留言功能", -1);
		} else {
			Unit player = Unit.GetPlayerUnit ();
			if (player == null) {
				UI_InfoPanel.AddInfo ("玩家角色不存在！", -1);
				return;
			}
			if (player.IsDeath ()) {
				UI_InfoPanel.AddInfo ("无法在死亡状态下留言！", -1);
				return;
			}
			// Counts touching units that exist, are visible with alpha above 0, are active, hold a
			// skill, and are triggers or not of the Obstacle target type. Any one such unit blocks
			// the message.
			Unit[] us = player.uc.GetAllCollisionUnit ();
			int unitCount = 0;
			for (int i = 0; i < us.Length; i++) {
				if (us [i] && us [i].gameObject && us [i].GetAlpha () > 0 && us [i].GetActive () && us [i].GetSkillCount () > 0) {
					if (us [i].IsTrigger () || !TargetTypeManager.Detection(us[i].GetTargetType(),"Obstacle")) {
						unitCount++;
					}
				}
			}
			if (unitCount >= 1) {
				UI_InfoPanel.AddInfo ("请到空旷的地方尝试", -1);
				return;
			}
			pmi = new PlayerMessage.PMInfo ();
			pmi.content = content;
			if (User.GetUserInfo () != null) {
				pmi.userName = User.GetUserInfo ().name;
				pmi.userID = User.GetUserInfo ().id;
			}
			pmi.x = Unit.GetPlayerUnit ().GetPos (0).x;
			pmi.y = Unit.GetPlayerUnit ().GetPos (0).y;
			pmi.ver = GameData.GetInstance ().gid.ver;
			pmi.gVer = GameData.GetInstance ().gid.gVer;
			// The payload is the extended game id, the level id and the JSON of pmi, joined by
			// "&". AddPMCallBack handles the reply.
			ClientControl.Send ("<PM>", GameData.GetInstance ().egid.id + "&" + LevelManager.CurrentLevel.ld.id + "&" + XJson.ToJson (pmi), AddPMCallBack);
		}
	}
		
	private void AddPMCallBack(JsonTI jti){
		// Only the reply "Y" counts as success. The label carries the new message id, and the
		// 60-second cooldown starts.
		if (jti.content == "Y") {
			UI_InfoPanel.AddInfo ("<color=green>添加留言成功！</color>", -1);
			if (pmi != null) {
				pmi.id = jti.label;
				PlayerMessage.CreatePlayerMessage (pmi, LevelManager.CurrentLevel);
			}
			PlayerMessage.playerPMTime = 60;
		}
	}
}
