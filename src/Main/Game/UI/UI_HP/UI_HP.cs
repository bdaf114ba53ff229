/// <summary>
/// A health bar bound to a unit's SK_UnitAttribute skill. Each frame its fill width is the HP to
/// max HP ratio of the full width taken from the layout. The name label and colors can be set by
/// other code.
/// </summary>
[FunctionClassInfo(Name="UI_血条")]
public class UI_HP : UnityEngine.MonoBehaviour{
	public UnityEngine.UI.Image hpImage;
	public UnityEngine.UI.Image hpBottomImage;
	private UnityEngine.Vector2 hpImageSize;
	public UnityEngine.UI.Text nameText;
	private SK_UnitAttribute ua;

	[FunctionInfoAttribute(Name="设置单位",Text="设置血条绑定到单位·")]
	public void SetUnit(Unit unit){
		SetUnitAttribute ((SK_UnitAttribute)unit.GetSkill (typeof(SK_UnitAttribute)));
	}

	[FunctionInfoAttribute(Name="设置血条颜色",Text="设置血条颜色为·")]
	public void SetHpColor(UnityEngine.Color c){
		this.hpImage.color = c;
	}

	[FunctionInfoAttribute(Name="设置血条底部颜色",Text="设置血条底部颜色为·")]
	public void SetHpBottomColor(UnityEngine.Color c){
		this.hpBottomImage.color = c;
	}

	[FunctionInfoAttribute(Name="设置血条名字为",Text="设置血条名字为·")]
	public void SetName(string name){
		this.nameText.text = name;
	}

	[FunctionInfoAttribute(Name="设置血条名字颜色",Text="设置血条名字颜色为·")]
	public void SetNameColor(UnityEngine.Color c){
		this.nameText.color = c;
	}

	public void SetUnitAttribute(SK_UnitAttribute ua){
		this.ua = ua;
		// Binding to no attribute, or to one with no HP, hides the bar. Otherwise the name and
		// white color are reset, and Update sizes the bar at once.
		if (ua == null || ua.GetHP () <= 0) {
			gameObject.SetActive (false);
			return;
		}
		gameObject.SetActive (true);
		nameText.text = ua.unitName;
		nameText.color = UnityEngine.Color.white;
		Update ();
	}

	private void Update(){
		// Only a missing attribute hides the bar here. HP that falls to zero later shrinks the bar
		// to no width but keeps it shown.
		if (ua == null) {
			gameObject.SetActive (false);
			return;
		}
		// The bar's width is captured as the full width the first time it is nonzero, before any
		// resizing.
		if (hpImageSize == UnityEngine.Vector2.zero) {
			hpImageSize = hpImage.rectTransform.sizeDelta;
		}
		hpImage.rectTransform.sizeDelta = new UnityEngine.Vector2 (ua.GetHP() / ua.GetMaxHP () * hpImageSize.x, hpImageSize.y);
	}
}
