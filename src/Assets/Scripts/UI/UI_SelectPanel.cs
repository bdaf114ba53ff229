/*
 * Keeps an ordered list of UI_SelectFrame entries under a grid and turns their clicks into a
 * single selection. Frames join through Add, either created by name or collected from the grid two
 * frames after Start. Each Add subscribes OnSelect and OnDoubleClick and copies the panel's style
 * flags onto the frame. OnSelect alone changes currentSelectFrame and the frames' alpha, applying
 * canCancel, canRepeat and autoDelete. With useKeyControl, each frame gets a UI_Node linked to its
 * neighbours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
public class UI_SelectPanel : MonoBehaviour
{

	public delegate void D_OnSelect(UI_SelectFrame sf);
	public delegate void D_OnSelect_C(UI_SelectFrame sf, bool isCancel);
	public event D_OnSelect E_OnSelect;
	public event D_OnSelect_C E_OnSelect_C;
	public event D_OnSelect E_OnDoubleClick;

	public GridLayoutGroup grid;
	bool autoDelete;
	public bool autoSelect = true;
	public bool canCancel;
	public bool canRepeat;
	public bool canDelete;
	public bool useClick;
	public int fontSize = 20;
	public FontStyle fontStyle;
	public Color fontColor = Color.white;
	public Color fontColor_New = Color.black;
	public Sprite selectFrameSprite;


	public bool useKeyControl;
	public UI_Node rightNode;

	/// <summary>
	/// Returns the index of currentSelectFrame, not lastSelectFrame, and -1 when nothing is
	/// selected.
	/// </summary>
	public int LastSelectIndex
	{
		get
		{
			return GetSelectFrameIndex(GetCurrentSelectFrame());
		}
	}

	UI_SelectFrame currentSelectFrame;
	UI_SelectFrame lastSelectFrame;
	public UI_NodeManager bm;

	List<UI_SelectFrame> selectFrameList = new List<UI_SelectFrame>();

	/// <summary>
	/// Holds an optional action per frame, registered by Add(name, callback) and run each time that
	/// frame becomes selected.
	/// </summary>
	Dictionary<UI_SelectFrame, Data.D_Void> dic = new Dictionary<UI_SelectFrame, Data.D_Void>();
	public List<UI_SelectFrame> List
	{
		get
		{
			return selectFrameList;
		}
	}

	public UI_SelectFrame GetCurrentSelectFrame()
	{
		return currentSelectFrame;
	}

	public int GetCurrentSelectFrameIndex()
	{
		return GetSelectFrameIndex(currentSelectFrame);
	}

	public UI_SelectFrame GetLastSelectFrame()
	{
		return lastSelectFrame;
	}

	public void Sort()
	{
		for (int i = 0; i < List.Count; ++i)
		{
			List[i].transform.SetSiblingIndex(i);
		}
		NodeSort();
	}

	/// <summary>
	/// Links each node to its list neighbours and wraps the ends: with three frames, the first's up
	/// is the third and the third's down is the first. With a single frame no links are written.
	/// </summary>
	public void NodeSort()
	{
		for (int i = 0; i < List.Count; i++)
		{
			UI_Node nb = List[i].node;
			if (nb != null)
			{
				if (i == 0)
				{
					if (List.Count > 1)
					{
						nb.up = List[List.Count - 1].node;
					}
				}
				else
				{
					nb.up = List[i - 1].node;
				}

				if (i == List.Count - 1)
				{
					if (List.Count > 1)
					{
						nb.down = List[0].node;
					}
				}
				else
				{
					nb.down = List[i + 1].node;
				}
			}
		}
	}

	/// <summary>
	/// Builds a pick-once panel from one string or a string array, and other data adds no frames.
	/// With autoDelete, the panel destroys itself after the first selection, and callback receives
	/// the chosen frame.
	/// </summary>
	public static void Create(object data, D_OnSelect callback, bool autoDelete = true)
	{
		UI_SelectPanel sp = OBJ.CreateUI("UI/GameEditor/UI_SelectPanel", null).GetComponent<UI_SelectPanel>();
		if (data is string[])
		{
			string[] arry = (string[])data;
			for (int i = 0; i < arry.Length; i++)
			{
				sp.Add(arry[i]);
			}
		}
		else if (data is string)
		{
			sp.Add((string)data);
		}

		sp.autoDelete = autoDelete;
		sp.E_OnSelect += callback;
	}

	void Awake()
	{
		if (useKeyControl && bm == null)
		{

			bm = gameObject.AddComponent<UI_NodeManager>();
		}
		if (bm)
		{
			bm.E_OnUseKeySelectNode += OnUseKeySelectNode;
		}
	}

	IEnumerator Start()
	{
		// Waits two frames before collecting frames already placed under the grid, and Add skips
		// any frame that is already in the list.
		yield return null;
		yield return null;
		if (grid)
		{
			UI_SelectFrame[] nodeFrames = grid.GetComponentsInChildren<UI_SelectFrame>();
			for (int i = 0; i < nodeFrames.Length; i++)
			{
				Add(nodeFrames[i]);
			}
		}
		// Auto-selection is skipped for auto-deleting panels, because selecting here would destroy
		// the panel before the user picks.
		if (autoSelect && autoDelete == false)
		{
			AutoSelect();
		}
	}

	public void AutoSelect()
	{
		if (currentSelectFrame == null && selectFrameList.Count > 0)
		{
			OnSelect(selectFrameList[0]);
		}
	}

	public UI_SelectFrame Add(string name, object obj)
	{
		UI_SelectFrame sf = Add(name);
		sf.obj = obj;
		return sf;
	}

	public UI_SelectFrame Add(string name, Data.D_Void callback)
	{
		UI_SelectFrame sf = Add(name);
		dic.Add(sf, callback);
		return sf;
	}


	public UI_SelectFrame Add(string name)
	{

		UI_SelectFrame sf = UI_SelectFrame.Create(name, grid.transform);
		Add(sf);
		return sf;
	}

	public void Add(UI_SelectFrame sf)
	{
		if (selectFrameList.Contains(sf))
		{
			return;
		}
		sf.transform.SetParent(grid.transform);
		selectFrameList.Add(sf);
		sf.E_Callback += OnSelect;
		sf.E_DoubleClickCallback += OnDoubleClick;
		sf.CanDelete(canDelete);
		sf.SetFontSize(fontSize);
		// fontColor tints the frame's background image, while fontColor_New colours its text.
		sf.SetColor(fontColor);
		sf.SetFontColor(fontColor_New);
		sf.SetFontStyle(fontStyle);
		sf.SetUseClick(useClick);
		if (selectFrameSprite != null)
		{
			sf.SetSprite(selectFrameSprite);
		}

		if (useKeyControl)
		{
			UI_Node nb = sf.gameObject.AddComponent<UI_Node>();
			sf.node = nb;
			nb.onlyUseKeyControl = true;
			if (sf.GetType() != typeof(UI_SelectFrame))
			{
				nb.useNodeScale = false;
			}
			if (rightNode != null)
			{
				nb.right = rightNode;

			}
			// The new frame is linked below the previous last frame; only NodeSort makes the
			// wrap-around links.
			if (selectFrameList.Count > 1)
			{
				UI_Node other = selectFrameList[selectFrameList.Count - 2].node;
				if (other != null)
				{
					nb.up = other;
					other.down = nb;
				}
			}

		}

		OnAddEnd(sf);

	}


	public void OnUseKeySelectNode(UI_Node n)
	{
		// When the node reached is tied to rightNode, its left link points at the last selected
		// frame, or at the first frame if none, so moving left returns to where the user left the
		// list.
		if (n.AssociationNode(rightNode))
		{
			if (lastSelectFrame)
			{
				n.left = lastSelectFrame.GetComponent<UI_Node>();
			}
			else
			{
				if (selectFrameList.Count > 0)
				{
					n.left = selectFrameList[0].GetComponent<UI_Node>();
				}
			}
		}

		UI_SelectFrame sf = n.gameObject.GetComponent<UI_SelectFrame>();
		if (sf)
		{
			sf.OnUseKeySelectNode(n);
		}

	}

	public void UpdateGridSize()
	{
		if (grid)
		{
			grid.GetComponent<RectTransform>().sizeDelta = grid.cellSize;
		}
	}

	public void SetSelectFrameIndex(UI_SelectFrame sf, int index, bool useSwap = true)
	{
		// In move mode the frame is removed and then inserted, so the others shift, and sibling
		// order is rewritten to match. The index goes to Insert unclamped and has to lie between 0
		// and the count after removal.
		if (useSwap == false)
		{

			selectFrameList.Remove(sf);
			selectFrameList.Insert(index, sf);

			for (int i = 0; i < selectFrameList.Count; i++)
			{
				selectFrameList[i].transform.SetSiblingIndex(i);
			}
			return;
		}

		// In swap mode the index is clamped and the frame trades list slot and world position with
		// the frame there, leaving sibling order and node links unchanged. With [A, B, C], moving
		// A to 5 clamps to 2 and gives [C, B, A].
		int lastIndex = GetSelectFrameIndex(sf);
		if (lastIndex >= 0)
		{
			if (lastIndex == index)
			{
				return;
			}
			if (index > 0)
			{
				if (index >= selectFrameList.Count)
				{
					index = selectFrameList.Count - 1;
				}
			}
			else
			{

				index = 0;
			}

			UI_SelectFrame sfTemp = selectFrameList[index];

			selectFrameList[index] = sf;
			selectFrameList[lastIndex] = sfTemp;

			Vector2 pos = sf.transform.position;
			sf.transform.position = sfTemp.transform.position;
			sfTemp.transform.position = pos;

		}
	}

	public virtual void OnAddEnd(UI_SelectFrame sf) { }
	public void CancelSelect()
	{
		// Goes through the frame's OnClick, so the interactable flag and select condition apply,
		// and OnSelect then treats the repeated click as a deselect.
		if (GetCurrentSelectFrame() && this.canCancel)
		{
			GetCurrentSelectFrame().OnClick();
		}
	}

	public void Clear()
	{
		CancelSelect();
		// The update step leaves i at 0, so each pass removes the first frame until the list is
		// empty.
		for (int i = 0; i < selectFrameList.Count; i--, i++)
		{
			Remove(selectFrameList[i]);
		}
		currentSelectFrame = null;
	}


	public void Remove(UI_SelectFrame sf)
	{
		if (selectFrameList.Contains(sf))
		{
			sf.E_DoubleClickCallback -= OnDoubleClick;
			sf.E_Callback -= OnSelect;
			selectFrameList.Remove(sf);
			GameObject.Destroy(sf.gameObject);
		}


	}
	void SetGridSize()
	{
		Vector2 size = grid.GetComponent<RectTransform>().sizeDelta;
		size.y = selectFrameList.Count * grid.cellSize.y;
		grid.GetComponent<RectTransform>().sizeDelta = size;
	}

	public void SelectToNull()
	{
		OnSelect(null);
	}
	public void Select(UI_SelectFrame sf)
	{
		for (int i = 0; i < selectFrameList.Count; i++)
		{
			if (sf == selectFrameList[i])
			{
				OnSelect(selectFrameList[i]);
				return;
			}
		}
	}

	public void Select(object obj)
	{
		for (int i = 0; i < selectFrameList.Count; i++)
		{
			if (selectFrameList[i].obj == obj)
			{
				OnSelect(selectFrameList[i]);
				return;
			}
		}
	}

	public void Select(string value)
	{
		if (value == null)
		{
			OnSelect(null);
			return;
		}

		for (int i = 0; i < selectFrameList.Count; i++)
		{
			if (value.Equals(selectFrameList[i].value))
			{
				OnSelect(selectFrameList[i]);
				return;
			}
		}
	}

	public void SelectToTail()
	{
		if (selectFrameList.Count > 0)
		{
			Select(selectFrameList.Count - 1);
		}
	}

	public void Select(int index)
	{
		if (selectFrameList.Count <= 0)
		{
			return;
		}
		if (index < 0)
		{
			OnSelect(selectFrameList[0]);
			return;
		}
		if (index >= selectFrameList.Count)
		{
			OnSelect(selectFrameList[selectFrameList.Count - 1]);
			return;
		}
		OnSelect(selectFrameList[index]);
	}


	public int GetSelectFrameIndex(UI_SelectFrame sf)
	{
		for (int i = 0; i < selectFrameList.Count; i++)
		{
			if (selectFrameList[i] == sf)
			{
				return i;
			}
		}
		return -1;
	}


	void OnDoubleClick(UI_SelectFrame sf)
	{
		if (E_OnDoubleClick != null)
		{
			E_OnDoubleClick(sf);
		}
	}

	/// <summary>
	/// Every frame other than sf is reset to full alpha. Clicking the current frame with canCancel
	/// clears it and raises E_OnSelect_C(true), then E_OnSelect(null). Without canCancel or
	/// canRepeat, a repeat click is skipped entirely, including autoDelete. Otherwise sf becomes
	/// current at half alpha, and the events fire in this order: E_OnSelect, the frame's dictionary
	/// action, E_OnSelect_C(false).
	/// </summary>
	void OnSelect(UI_SelectFrame sf)
	{
		for (int i = 0; i < selectFrameList.Count; i++)
		{
			if (sf != null && selectFrameList[i] == sf)
			{
				if (canCancel && currentSelectFrame == sf)
				{
					sf.SetAlpha(1f);
					if (E_OnSelect_C != null)
					{
						E_OnSelect_C(currentSelectFrame, true);
					}
					currentSelectFrame = null;
					if (E_OnSelect != null)
					{
						E_OnSelect(null);
					}

				}
				else
				{
					if (!canRepeat && currentSelectFrame == sf)
					{
						continue;
					}
					currentSelectFrame = sf;
					sf.SetAlpha(0.5f);
					if (E_OnSelect != null)
					{
						E_OnSelect(sf);
					}
					if (dic.ContainsKey(sf))
					{
						dic[sf]();
					}
					if (E_OnSelect_C != null)
					{
						E_OnSelect_C(currentSelectFrame, false);
					}
					lastSelectFrame = currentSelectFrame;

				}
				if (autoDelete)
				{

					// Destroy is deferred to the end of the frame, so the loop still resets the
					// remaining frames.
					Destroy(this.gameObject);
				}

			}
			else
			{
				selectFrameList[i].SetAlpha(1f);
			}
		}
		// A null sf reaches here after every frame has been reset. A frame not in the list resets
		// the others but leaves currentSelectFrame as it was.
		if (sf == null)
		{
			currentSelectFrame = null;
			if (E_OnSelect != null)
			{
				E_OnSelect(null);
			}
		}
	}
	public int GetSelectFrameCount()
	{
		return selectFrameList.Count;
	}

}
