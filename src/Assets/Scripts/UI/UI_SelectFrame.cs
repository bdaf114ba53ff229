/*
 * A clickable list entry that shows either a text label or an icon with a name, and reports
 * clicks, double-clicks, deletes and a countdown end through its events. Clicks can come from the
 * button wired in Awake, from a keyboard shortcut polled in Update, or from callers. All of them
 * go through OnClick, which checks the interactable flag and the optional select condition before
 * firing E_Callback. OnClick and Update share a double-click window. With useClick set, LateUpdate
 * replays OnClick once on the same frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SelectFrame : MonoBehaviour
{
	public delegate void D_Callback(UI_SelectFrame sf);
	public delegate bool D_SelectCondition(UI_SelectFrame sf);
	public event D_Callback E_Callback;
	public event D_Callback E_DoubleClickCallback;
	public event D_Callback E_DeleteCallback;

	public object obj;
	public string value;

	public Text text;
	public Text keyText;
	public Text nameText;
	public Button button;
	public Button deleteButton;
	public Image image;
	public Image iconImage;
	string textValue;
	Vector2 iconSize;
	float doubleClickTime = 0.3f;
	public D_SelectCondition De_SelectCondition;
	KeyCode keyboardShortcuts;
	[HideInInspector]
	public UI_Node node;

	bool isInteractable = true;


	public D_Callback E_OnTimeEnd;//时间结束时调用

	float time;

	public void SetTime(float time)
	{

		this.time = time;
	}
	void Update()
	{
		// The shortcut only fires when there are no touches, UI_Panel counts no panels, and the
		// focused object has no InputField under it, so typing that key into a field does not also
		// click the frame.
		if (XTouch.GetTouchCount() <= 0 && keyboardShortcuts != KeyCode.None && XInput.IsPressKey(keyboardShortcuts) && UI_Panel.GetPanelCount() <= 0)
		{
			if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null || UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponentInChildren<InputField>() == null)
			{
				OnClick();
			}
		}

		if (doubleClickTime_ > 0)
		{
			doubleClickTime_ -= Time.deltaTime;
		}

		// This is the countdown started by SetTime, and E_OnTimeEnd fires once, on the frame the
		// value crosses to zero or below; SetTime(1) at 60 fps fires after about 60 frames.
		if (time > 0)
		{
			time -= Time.deltaTime;
			Debug.Log(time);
			if (time <= 0)
			{

				if (E_OnTimeEnd != null)
				{
					E_OnTimeEnd(this);
				}
			}
		}


		OnUpdate();

	}

	void LateUpdate()
	{
		// OnClick sets autoCancel when useClick is on, so the click is replayed here in the same
		// frame; in a UI_SelectPanel with canCancel this second call deselects the frame again,
		// making it act as a momentary button.
		if (autoCancel)
		{
			OnClick();
		}
	}

	public virtual void OnUpdate() { }
	void Awake()
	{

		if (iconImage)
		{
			iconSize = iconImage.rectTransform.sizeDelta;
		}
		if (button)
		{
			button.onClick.AddListener(OnClick);
		}
		if (image == null)
		{
			image = GetComponent<Image>();
		}
		OnAwake();
	}

	public virtual void OnAwake() { }

	public virtual void OnUseKeySelectNode(UI_Node n) { }
	/// <summary>
	/// Switches to the icon-and-name layout, and iconImage, nameText and text all have to be
	/// assigned because none is null-checked here.
	/// </summary>
	public void SetObject(Sprite icon, string name)
	{
		iconImage.gameObject.SetActive(true);
		nameText.gameObject.SetActive(true);
		text.gameObject.SetActive(false);
		textValue = name;
		iconImage.sprite = icon;
		iconImage.rectTransform.sizeDelta = Tool.GetSpriteSize(icon, iconSize);

		nameText.text = name;
		iconImage.rectTransform.anchorMin = new Vector2(0.5f, 0f);
		iconImage.rectTransform.anchorMax = new Vector2(0.5f, 0f);
		iconImage.rectTransform.pivot = new Vector2(0.5f, 0f);
		// The icon is anchored at bottom center and raised by the name text's current height minus
		// 5 before that height is set to 15, so a 20-high name text puts the icon at y 15.
		iconImage.rectTransform.anchoredPosition = new Vector2(iconImage.rectTransform.anchoredPosition.x, nameText.rectTransform.sizeDelta.y - 5);
		nameText.rectTransform.sizeDelta = new Vector2(nameText.rectTransform.sizeDelta.x, 15);
	}
	public void SetKeyboardShortcuts(KeyCode kc, bool useText = true)
	{
		keyboardShortcuts = kc;
		// The prefix is built on textValue rather than on the label's current text, so calling
		// this again replaces the shortcut tag instead of stacking another in front.
		string t = "<color=blue>[" + Tool.GetKeyCodeName(kc) + "]-</color>" + textValue;
		if (useText)
		{
			if (text.gameObject.activeSelf)
			{
				text.text = t;
			}
			else if (nameText.gameObject.activeSelf)
			{
				nameText.text = t;
			}

		}
	}

	public void SetKeyboardShortcuts(string name, bool useText = true)
	{
		foreach (KeyCode kc in System.Enum.GetValues(typeof(KeyCode)))
		{
			if (name == kc.ToString())
			{
				SetKeyboardShortcuts(kc, useText);
				return;
			}
		}
	}


	public static UI_SelectFrame Create(string name, Transform parent)
	{
		UI_SelectFrame sf = OBJ.CreateUI("UI/GameEditor/SelectFrame", parent).GetComponent<UI_SelectFrame>();
		sf.Set(name);
		return sf;
	}

	public void Set(string name, object obj = null)
	{
		this.name = name;
		SetText(name);
		this.obj = obj;
	}

	public void SetSprite(Sprite sp)
	{
		if (image)
		{
			image.sprite = sp;
		}
	}

	public void SetFontColor(Color c)
	{
		if (text)
		{
			text.color = c;
		}
	}

	public void SetFontSize(int size)
	{
		if (text)
		{
			text.fontSize = size;
		}
	}


	public void SetFontStyle(FontStyle style)
	{
		if (text)
		{
			text.fontStyle = style;
		}

	}

	public void CanDelete(bool be = true)
	{
		if (deleteButton)
		{
			deleteButton.gameObject.SetActive(be);
		}
	}

	public void SetColor(Color c)
	{
		if (image)
		{
			image.color = c;
		}
	}

	public void SetTextColor(Color c)
	{
		if (text)
		{
			text.color = c;
		}
	}
	public void SetNameTextColor(Color c)
	{
		if (nameText)
		{
			nameText.color = c;
		}
	}

	public void SetAlpha(float a)
	{
		if (image)
		{
			Color c = image.color;
			c.a = a;
			image.color = c;
		}
	}
	public void SetIconAlpha(float a)
	{
		if (iconImage)
		{
			Color c = iconImage.color;
			c.a = a;
			iconImage.color = c;
		}
	}

	public void SetName(string str)
	{
		if (nameText != null)
		{
			nameText.text = str;
		}
	}

	public void SetText(string text)
	{
		// UI_SelectPanel.Select(string) matches against value, and the shortcut label in
		// SetKeyboardShortcuts is built on textValue.
		this.value = text;
		this.textValue = text;
		if (this.text)
		{
			this.text.text = text;
		}
	}

	public void OnClickDelete()
	{
		if (E_DeleteCallback != null)
		{
			E_DeleteCallback(this);
		}
	}

	public void OnDoubleClick()
	{
		if (E_DoubleClickCallback != null)
		{
			E_DoubleClickCallback(this);
		}
	}

	bool useClick;
	bool autoCancel;
	public void SetUseClick(bool be)
	{
		useClick = be;
	}
	float doubleClickTime_;
	public void OnClick()
	{

		if (!isInteractable)
		{
			return;
		}
		if (De_SelectCondition != null && !De_SelectCondition(this))
		{
			return;
		}
		if (E_Callback != null)
		{
			E_Callback(this);
		}

		// The double-click check runs only on real clicks; the replay from LateUpdate just clears
		// autoCancel. With the 0.3 s window in doubleClickTime, two clicks 0.2 s apart find 0.1 s
		// left, so OnDoubleClick is raised after E_Callback.
		if (!autoCancel)
		{
			if (doubleClickTime_ > 0)
			{
				OnDoubleClick();
			}
			doubleClickTime_ = doubleClickTime;
			if (useClick)
			{
				autoCancel = true;
			}
		}
		else
		{
			autoCancel = false;
		}


	}

	public void SetActive(bool be)
	{
		this.gameObject.SetActive(be);
	}
	public bool GetActive()
	{
		return gameObject.activeSelf;
	}

	public void SetInteractable(bool be)
	{
		isInteractable = be;
	}
	public bool GetInteractable()
	{
		return isInteractable;
	}
}
