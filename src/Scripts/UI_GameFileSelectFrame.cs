/// <summary>
/// A selectable row for a game file with file, game and author texts, built by Create from a prefab
/// with only a name. OnUpdate splits the row width among the three texts whenever the row resizes.
/// GetGameDifficulty reads the difficulty when the row's object is a GameInfoData, and key
/// selection acts as a click.
/// </summary>
public class UI_GameFileSelectFrame : UI_SelectFrame{
	public UnityEngine.UI.Text fileNameText;
	public UnityEngine.UI.Text gameNameText;
	public UnityEngine.UI.Text authorNameText;
	public float totalDays;
	public GameFileInfo gfi;//自身的游戏文件实例
	private UnityEngine.RectTransform rt;
	private UnityEngine.Vector2 size;
	/// <summary>
	/// Stored file name; the fileNameText label shows the sort field from SetSortText instead.
	/// </summary>
	private string fileName;

	public static UI_GameFileSelectFrame Create(string name,UnityEngine.Transform parent){//创建文件框
		UI_GameFileSelectFrame uGsF = OBJ.CreateUI ("UI/Game/GameFileSelectFrame", parent).GetComponent<UI_GameFileSelectFrame> ();//获取并赋值
		uGsF.Set(name, null);//设置文件名
		return uGsF;
	}

	public override void OnAwake(){//唤醒时
		base.OnAwake ();
		rt = GetComponent<UnityEngine.RectTransform> ();
	}

	public override void OnUpdate(){//更新时
		base.OnUpdate ();
		// Usable width is the row width minus the first text's x plus the author text's x, and
		// each text gets a third of it. Example: a row 600 wide with x of 10 and 400 gives 990, so
		// each text gets 326.7. size is then reset to the real row size, so the next comparison is
		// not made against the adjusted width.
		if(this.size != rt.sizeDelta){//当自身大小改变时·：
			this.size = rt.sizeDelta;
			this.size.x = this.size.x - fileNameText.rectTransform.anchoredPosition.x + authorNameText.rectTransform.anchoredPosition.x;
			fileNameText.rectTransform.sizeDelta = new UnityEngine.Vector2 (this.size.x * 0.33f, fileNameText.rectTransform.sizeDelta.y);
			gameNameText.rectTransform.sizeDelta = new UnityEngine.Vector2 (this.size.x * 0.33f, gameNameText.rectTransform.sizeDelta.y);
			authorNameText.rectTransform.sizeDelta = new UnityEngine.Vector2 (this.size.x * 0.33f, authorNameText.rectTransform.sizeDelta.y);
			this.size = rt.sizeDelta;
		}
	}

	public string GetGameDifficulty(){//获取游戏难度
		if (this.obj is GameInfoData) {//当Obj类型为GameInfoData
			GameInfoData gid = (GameInfoData)this.obj;
			return gid.gd;
		} else
			return null;
	}

	public void SetSortText(string text){//设置需要显示的辅助排序字段·
		fileNameText.text = text;
	}

	public void SetFileName(string value){
		this.fileName = value;
	}

	public string GetFileName(){
		return fileName;
	}

	public string GetAuthorName(){
		return authorNameText.text;
	}

	public string GetGameName(){
		return gameNameText.text;
	}

	public override void OnUseKeySelectNode (UI_Node n){
		this.OnClick ();
	}
}
