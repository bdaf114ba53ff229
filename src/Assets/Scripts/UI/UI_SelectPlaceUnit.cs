/*
 * A toolbar for the chosen PlaceUnit that shows its sprite and name and offers a move toggle,
 * delete, attribute editing and a switch of editor. SetPlaceUnit is the entry point: null hides
 * the bar and raises E_SelectPlaceEnd, and Awake calls it with null so the bar starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SelectPlaceUnit : MonoBehaviour
{
	public UI_ObjectEditor oe;
	public UI_ExtendedAttributes ea;
	public UI_SelectPlaceUnitAttribute spua;

	public Image iconImage;
	public Text nameText;
	public Button moveButton;
	public Button deleteButton;
	public Button editButton;
	public Button editTypeButton;
	public PlaceUnit placeUnit;

	public delegate void D_SelectPlaceEnd();
	public delegate void D_SelectButtonEnd();
	public delegate void D_OnSwitchMoveButton(bool openMove);
	public event D_SelectPlaceEnd E_SelectPlaceEnd;
	public event D_SelectButtonEnd E_SelectEditorButton;
	public event D_OnSwitchMoveButton E_OnSwitchMoveButton;

	bool openMove;
	public bool OpenMove
	{
		get
		{
			return openMove;
		}
	}
	void Awake()
	{
		moveButton.onClick.AddListener(SwitchMoveButton);
		deleteButton.onClick.AddListener(Delete);
		editButton.onClick.AddListener(OnClickEditButton);
		editTypeButton.onClick.AddListener(OnClickEditTypeButton);
		SetPlaceUnit(null);
	}

	public void SwitchMoveButton()
	{
		// Turning move mode on dims the button to half alpha, and listeners receive the new state.
		openMove = !openMove;
		if (openMove)
		{
			moveButton.image.color = new Color(1f, 1f, 1f, 0.5f);
		}
		else
		{
			moveButton.image.color = new Color(1f, 1f, 1f, 1f);
		}
		if (E_OnSwitchMoveButton != null)
		{
			E_OnSwitchMoveButton(openMove);
		}
	}

	void OnClickEditTypeButton()
	{
		UI_GameEditor.GetInstance().tool.SelectEditor("数据编辑器");
		if (E_SelectEditorButton != null)
		{
			E_SelectEditorButton();
		}
	}
	void OnClickEditButton()
	{
		// The edit button toggles the attribute panel, handing it the unit when opening and null
		// when closing.
		if (spua.gameObject.activeSelf)
		{
			spua.SetPlaceUnit(null);
			spua.gameObject.SetActive(false);
		}
		else
		{
			spua.SetPlaceUnit(placeUnit);
			spua.gameObject.SetActive(true);
		}
	}
	void Delete()
	{
		// The extended-attributes view is closed even when no unit is set.
		ea.Close();
		if (placeUnit)
		{
			Destroy(placeUnit.gameObject);
			SetPlaceUnit(null);
		}

	}
	public void SetPlaceUnit(PlaceUnit pu)
	{
		placeUnit = pu;
		if (pu == null)
		{
			if (E_SelectPlaceEnd != null)
			{
				E_SelectPlaceEnd();
			}
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			iconImage.sprite = pu.GetSprtie();
			nameText.text = pu.UD.name;
			// Forcing openMove to true before toggling means every newly shown unit starts with
			// move mode off, and listeners are told so.
			openMove = true;
			SwitchMoveButton();

		}
	}

}
