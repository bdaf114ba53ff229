/// <summary>
/// Shows one game resource as a frame with an icon or a name label and a value text, all read from
/// the GameResourceData in grd. Create builds the frame from a prefab and assigns grd before
/// applying the icon, name, icon mode and text, because SetName and SetText read grd. With
/// grd.useAnimation set, SetValue restarts a half-second pop of the value text, and Update redraws
/// the text only when that pop finishes. Without it, Update redraws the text every frame.
/// </summary>
public class UI_GameResourceFrame : UnityEngine.MonoBehaviour{
	public GameResourceData grd;
	public UnityEngine.UI.Image image;
	public UnityEngine.UI.Text text;
	public UnityEngine.UI.Text nameText;
	private UnityEngine.AnimationCurve ac;
	/// <summary>
	/// Length of the pop in seconds. Update adds deltaTime divided by this value to acTime_, so 0.5
	/// runs the 0-to-1 curve in half a second.
	/// </summary>
	private float acTime = 0.5f;
	/// <summary>
	/// Progress of the pop from 0 to 1. It starts at 1, so no pop runs until SetValue resets it to
	/// 0.
	/// </summary>
	private float acTime_ = 1;
	/// <summary>
	/// Makes the first Update draw the text even with animation on, because no pop has run yet to
	/// draw it.
	/// </summary>
	private bool isInit = true;

	private void Awake(){
		ac = new UnityEngine.AnimationCurve ();
		ac.AddKey (0, 1);
		ac.AddKey (0.7f,1.5f);
		ac.AddKey (1, 1);
	}

	private void Update(){
		if (grd == null) {
			return;
		}
		if (!grd.useAnimation || isInit) {
			SetText ();
			isInit = false;
			return;
		}
		// While a pop runs, the curve value scales all three axes: 1 at the start, 1.5 at 0.7 and
		// back to 1. The text changes only once progress reaches 1, so the new number appears as
		// the pop settles.
		if (acTime_ < 1.0f) {
			acTime_ += UnityEngine.Time.deltaTime / acTime;
			text.transform.localScale = new UnityEngine.Vector3 (ac.Evaluate (acTime_), ac.Evaluate (acTime_), ac.Evaluate (acTime_));
			if (acTime_ >= 1) {
				SetText ();
			}
		}
		isInit = false;
	}

	/// <summary>
	/// In effect this starts a new pop only when progress is past 0.25. A call in the first quarter
	/// is ignored, and the running pop still redraws at its end. A call later in an unfinished pop
	/// redraws at once and then restarts from 0. Example: at progress 0.6 the text updates now and
	/// a fresh pop begins.
	/// </summary>
	public void SetValue(){
		if (acTime_ >= 1 || (acTime_ < 1 && acTime_ > 0.25f)) {
			if (acTime_ < 1 && acTime_ > 0.25f) {
				SetText ();
			}
			acTime_ = 0;
		}
	}

	/// <summary>
	/// Builds the value text. valueText wins over value when set, then " / base" and a red " / max"
	/// are appended when those are above 0. In non-Common mode, numbers of 60 or more show as
	/// minutes:seconds without padding, so 125 gives "2:5" while 45 stays "45".
	/// </summary>
	public void SetText(){
		if (grd.valueText != null) {//当值文本不为空时
			text.text = grd.valueText;
		} else {//否则
			if (grd.sm == GameResourceData.ShowMode.Common) {//当游戏资源显示方式为标准时
				text.text = grd.value.ToString ();	
			} else {
				int m = (int)(grd.value / 60);//获取分钟
				if (m <= 0) {//当分钟小于等于0时
					text.text = grd.value.ToString ();
				} else {
					text.text = m + ":" + ((int)grd.value % 60).ToString();
				}
			}	
		}

		// The color changes only when a base or max exists. The max check below runs after this
		// one, so it overrides the base color.
		if (grd.baseValue > 0) {//当存在基础值时
			if (grd.sm == GameResourceData.ShowMode.Common){//当游戏资源显示方式为标准时
				text.text += " / " + grd.baseValue;
			} else {
				int m = (int)(grd.baseValue / 60);//获取分钟
				if (m <= 0) {//当分钟小于等于0时
					text.text += " / " + grd.baseValue;
				} else {
					text.text += (" / " + m + ":" + ((int)grd.baseValue % 60));
				}
			}
			if (grd.value >= grd.baseValue) {//如果数值大于基本值
				text.color = grd.OverstepBaseValueColor;
			} else {
				text.color = grd.defaultColor;
			}
		}
		if (grd.maxValue > 0) {//当存在最大值时
			if (grd.sm == GameResourceData.ShowMode.Common){//当游戏资源显示方式为标准时
				text.text += " / <color=red>" + grd.maxValue + "</color>";
			} else {
				int m = (int)(grd.maxValue / 60);//获取分钟
				if (m <= 0) {//分钟小于等于0时
					text.text += " / <color=red>" + grd.maxValue + "</color>";
				} else {
					text.text += (" / <color=red>" + m + ":" + ((int)grd.maxValue % 60) + "</color>");
				}
			}
			// With canOverstepMaxValue, the color changes only when value exceeds max; without it,
			// reaching max is enough. For max 100 and value 100, the first case gives the default
			// color and the second gives the overstep color.
			if((grd.value >= grd.maxValue && !grd.canOverstepMaxValue) || grd.value > grd.maxValue){//如果数值大于最大值
				text.color = grd.OverstepMaxValueColor;
			} else {
				text.color = grd.defaultColor;
			}
		}
	}

	public void SetIcon(UnityEngine.Sprite sp){//设置图标
		image.sprite = sp;
	}

	public UnityEngine.Sprite GetIcon (){
		return image.sprite;
	}

	public void SetName(string name){//设置名字
		nameText.text = name;
		// Without an icon, the name label shrinks to its text and the value text sits 11 units
		// after it, so the value follows names of any length.
		if (!grd.useIcon) {//当资源不使用图标
			nameText.rectTransform.sizeDelta = new UnityEngine.Vector2 (nameText.preferredWidth, nameText.rectTransform.sizeDelta.y);//设置宽度与文本大小一致
			text.rectTransform.anchoredPosition = new UnityEngine.Vector2 (nameText.preferredWidth + 11, text.rectTransform.anchoredPosition.y);//重设文本位置
		}
	}

	public void SetUseIcon(bool be){//设置是否应用图标
		nameText.gameObject.SetActive (!be);
		image.gameObject.SetActive (be);
	}

	public static UI_GameResourceFrame Create(GameResourceData grd,UnityEngine.Transform parent){
		UI_GameResourceFrame ui_r = OBJ.CreateUI ("UI/UI_ResourceFrame", parent).GetComponent<UI_GameResourceFrame> ();
		ui_r.grd = grd;
		ui_r.SetIcon (grd.icon);
		ui_r.SetName (grd.name);
		ui_r.SetUseIcon (grd.useIcon);
		ui_r.SetText ();
		return ui_r;
	}
}
