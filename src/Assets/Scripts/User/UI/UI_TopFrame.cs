/*
 * Instantiates a frame prefab under a given parent; Close destroys that parent object, which takes
 * the frame and its siblings with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TopFrame : MonoBehaviour {

    public static UI_TopFrame Create(Transform parent) {
        UI_TopFrame tf = OBJ.CreateUI("UI/UI_TopFrame", parent).GetComponent<UI_TopFrame>();
        return tf;
    }

    public void Close() {
        Destroy(transform.parent.gameObject);
    }
}
