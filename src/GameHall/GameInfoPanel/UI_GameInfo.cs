/// <summary>
/// A single game-info window, created on first GetInstance, that shows a game's name, author, icon
/// and description and starts the game. Open reads the info from a game file or takes it directly,
/// fills the window, stores the file path and plays a scale-in. Close plays a 0.5 s scale-out and
/// deactivates the window when it ends. While that close is pending, Open and both start buttons do
/// nothing.
/// </summary>
public class UI_GameInfo : UI_Root{
	public delegate void D_OnStartGame();
	public UnityEngine.UI.Image icon;
	public UnityEngine.UI.Text gameName;
	public UnityEngine.UI.Text gameDescribe;
	public UnityEngine.UI.Button startButton;
	public UnityEngine.UI.Button restartButton;
	private string gamePath;
	/// <summary>
	/// Mirrors whether the window is enabled, through OnEnable and OnDisable.
	/// </summary>
	private static bool isOpen = false;
	private static UI_GameInfo instance = null;
	private XTween closeXT;

	public static UI_GameInfo GetInstance(){
		if (instance == null) {//实例为空时·
			instance = OBJ.CreateUI ("UI/UI_GameInfo", null).GetComponent<UI_GameInfo> ();//创建界面
		}
		return instance;
	}

	public override void OnAwake ()
	{
		startButton.onClick.AddListener (this.StartGame);
		restartButton.onClick.AddListener (this.RestartGame);
	}

	public D_OnStartGame De_OnStartGame;

	public static bool IsOpen{
		get{ return isOpen; }
	}

	protected void OnEnable(){
		isOpen = true;
	}

	protected void OnDisable(){
		isOpen = false;
	}

	public override void RClose (){
		base.RClose ();
		UI_GameInfo.Close ();
	}

	public static void Close(){//关闭界面
		GetInstance ().closeXT = XTween.CreateUIScale_End (GetInstance ().gameObject, 0.5f);//创建一个XUI动画器
		// When the tween ends, Close_ clears closeXT, which lifts the block on Open and on the
		// buttons.
		GetInstance ().closeXT.E_OnRunEnd += GetInstance().Close_;
	}

	private void Close_(XTween xt){
		this.closeXT = null;
		gameObject.SetActive (false);
	}

	public static void Open(string path){//打开界面
		GameInfoData gid = GameEditor.GameFileToData<GameInfoData> (path);
		ExtendedGameInfoData egid = GameEditor.GameFileToData<ExtendedGameInfoData> (path);
		Open (gid, egid);
	}

	public static void Open(GameInfoData gid,ExtendedGameInfoData egid){//打开界面Ex
		if (GetInstance ().closeXT != null) {//当关闭动画存在时
			return;//阻断执行
		}
		// Without base info nothing opens; the extended info is optional.
		if (gid != null) {//当游戏信息数据不为空时
			Set (gid);
			if (egid != null) {//当游戏信息数据不为空时
				Set (egid);
			}
			GetInstance ().gameObject.SetActive (true);
			GetInstance ().gamePath = gid.GetFilePath();
			XTween.CreateUIScale (GetInstance ().gameObject, 0.5f);//创建一个XUI动画器
		}
	}

	public static void Set(GameInfoData gid){//设置界面数据
		GetInstance ().gameName.text = gid.name + " - [<color=#FF0033>" + gid.author + "</color>]";//设置界面数据
	}

	public static void Set(ExtendedGameInfoData egid){//设置界面扩展数据
		GetInstance ().icon.sprite = SpriteManager.GetSprite (egid.iconPath);
		GetInstance ().gameDescribe.text = egid.describe;
		// An existing archive turns the start button into continue and shows the restart button.
		if (GameArchive.ArchiveIsExists (egid.id)) {
			GetInstance ().startButton.GetComponentInChildren<UnityEngine.UI.Text>().text = "继续游戏";
			GetInstance ().restartButton.gameObject.SetActive (true);
		} else {
			GetInstance ().startButton.GetComponentInChildren<UnityEngine.UI.Text>().text = "开始游戏";
			GetInstance ().restartButton.gameObject.SetActive (false);
		}
	}

	public void StartGame(){//开始游戏
		if (this.closeXT) {
			return;
		}
		// Listeners run before the game data is replaced and the scene loads.
		if (De_OnStartGame != null) {
			De_OnStartGame ();
		}
		GameData.SetInstance(GameEditor.GameFileToGameData (this.gamePath));
		Scene.LoadGameScene ();
	}

	public void RestartGame(){//重新开始游戏
		if (this.closeXT) {
			return;
		}
		if (De_OnStartGame != null) {
			De_OnStartGame ();
		}
		GameData.SetInstance(GameEditor.GameFileToGameData (this.gamePath));
		// The archive is cleared only after the new game data is installed, because Clear is given
		// GameData.GetInstance().
		GameArchive.Clear (GameData.GetInstance ());
		Scene.LoadGameScene ();
	}
}
