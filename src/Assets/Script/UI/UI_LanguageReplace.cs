/*
 * On Start, runs the current text of each active Text component under this object through
 * Language.Get and shows the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LanguageReplace : MonoBehaviour {

    Text[] textArray;

    private void Start()
    {
        textArray = GetComponentsInChildren<Text>();

        if (textArray != null)
        {
            for (int i = 0; i < textArray.Length; ++i)
            {
                textArray[i].text = Language.Get(textArray[i].text);
            }
        }
    }

}
