/*
 * Builds a panel for editing key bindings. Awake creates one frame for each ControlKey value that
 * has an info attribute and chains the frames' navigation nodes in a column under the dropdown. It
 * then fills the dropdown with KeyManager's key names and loads the selected key. SelectKey and
 * Save pair frame i with kcaArray[i], so the list must hold at least as many frames as the key has
 * arrays. Frames are edited apart from the key until Save writes them back and calls
 * KeyManager.Save; Cancel and the manager's close event destroy the panel without writing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_KeySetPanel : MonoBehaviour {

    public Dropdown dropDown;
    public UI_Node dropDownNode;
    public UI_Node addNode;
    public UI_Node removeNode;
    public UI_Node saveNode;
    public UI_Node cancelNode;
    public Transform grid;
    public UI_NodeManager nm;

    Key key;
    public List<UI_KeyCodeArraySetFrame> list = new List<UI_KeyCodeArraySetFrame>();

    public static UI_KeySetPanel Create()
    {
        UI_KeySetPanel ss = OBJ.CreateUI("UI/UI_KeySetPanel").GetComponent<UI_KeySetPanel>();
        return ss;
    }

    private void Awake()
    {
        // Closing through the node manager, such as with the Esc key, destroys the panel without
        // saving.
        nm.E_OnClose += Cancel;

        System.Array array = System.Enum.GetValues(typeof(ControlKey));

        for (int i = 0; i < array.Length; ++i)
        {
            InfoAttribute ia = Tool.GetInfoAttribute(array.GetValue(i), array.GetValue(i).ToString());
            if (ia == null)
            {
                continue;
            }
            list.Add(UI_KeyCodeArraySetFrame.Create(ia.Name, grid));

            // The node goes on the frame's button object; the linking below finds it again with
            // GetComponentInChildren on the frame.
            list[list.Count - 1].buttn.gameObject.AddComponent<UI_Node>();

            if (list.Count > 1)
            {

                // Links the previous frame and the new one both ways, so up and down step through
                // the column in enum order.
                list[list.Count - 2].GetComponentInChildren<UI_Node>().down = list[list.Count - 1].GetComponentInChildren<UI_Node>();
                list[list.Count - 1].GetComponentInChildren<UI_Node>().up = list[list.Count - 2].GetComponentInChildren<UI_Node>();
            }
            else
            if (list.Count == 1)
            {
                // The first frame becomes the down target of the dropdown and of all four buttons,
                // and its up link points back to the dropdown.
                UI_Node un = list[0].GetComponentInChildren<UI_Node>();
                un.up = dropDownNode;
                dropDownNode.down = un;

                addNode.down = un;
                removeNode.down = un;
                saveNode.down = un;
                cancelNode.down = un;
            }

            // The None entry still gets a frame and keeps its slot in the list, but that frame is
            // hidden.
            if ((ControlKey)array.GetValue(i) == ControlKey.None)
            {
                list[list.Count - 1].gameObject.SetActive(false);
            }
        }

        UpdateKey();
        // Shows the selected option's text in the caption, then loads the matching key into the
        // frames.
        dropDown.captionText.text = dropDown.options[dropDown.value].text;
        Select();
    }

    void UpdateKey()
    {
        // Rebuilds the options so that dropdown index i names KeyManager's list entry i; Select
        // and DeleteKey index KeyManager by the dropdown value.
        dropDown.ClearOptions();

        for (int i = 0; i < KeyManager.GetInstance().list.Count; ++i)
        {
            Dropdown.OptionData od = new Dropdown.OptionData(KeyManager.GetInstance().list[i].Name);
            dropDown.options.Add(od);
        }
    }

    public void AddKey()
    {
        // The name uses the count plus one, so with 3 keys the new key gets suffix 4; the last
        // option, which matches the last key in KeyManager's list, is then selected.
        KeyManager.CreateKey("按键" + (KeyManager.GetInstance().list.Count + 1), null, true);
        UpdateKey();
        dropDown.value = (dropDown.options.Count - 1);
    }

    public void DeleteKey()
    {
        // Indices 0 and 1 are refused with a message box, so the first two keys can't be deleted.
        if (dropDown.value <= 1)
        {
            UI_InfoBox.Create("无法删除！", "默认的按键不可删除！");
            return;
        }

        // Selection moves to the entry above the deleted one, so deleting index 3 leaves index 2
        // selected.
        int v = dropDown.value - 1;
        if (v < 0)
        {
            v = 0;
        }

        KeyManager.DeleteKey(dropDown.value);
        UpdateKey();
        dropDown.value = v;
    }

    public void SelectKey(Key key)
    {
        this.key = key;

        for (int i = 0; i < key.kcaArray.Length; ++i)
        {
            // Frames get the result of Tool.CopyOjbect instead of the key's own arrays; only Save
            // writes the frames' arrays back into the key.
            list[i].SetKeyCodeArray((KeyCodeArray)Tool.CopyOjbect(key.kcaArray[i]));
        }
    }

    public void Select()
    {
        // The dropdown value is used directly as the index into KeyManager's list.
        SelectKey(KeyManager.GetInstance().list[dropDown.value]);
    }

    public void Save()
    {
        for (int i = 0; i < key.kcaArray.Length; ++i)
        {
            // Stores each frame's array in the key before persisting, and then the panel closes.
            key.kcaArray[i] = list[i].kca;
        }
        KeyManager.Save();

        Cancel();
    }

    public void Cancel()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Replaces the key's in-memory arrays with those loaded by name and refreshes the frames. It
    /// does nothing when no key is selected or the load returns null, and it persists nothing.
    /// </summary>
    public void Reset()
    {
        if (key != null)
        {
            Key k = Key.Load(key.Name);

            if (k != null)
            {
                key.kcaArray = k.kcaArray;
                SelectKey(key);
            }
        }
    }
}
