/*
 * Image that keeps the rect size from Start as a base and resizes to its sprite through
 * Tool.GetSpriteSize; Create instantiates it from a prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Image: Image 
{
    Vector2 initSize;

    private void UpdateImageSize()
    {
        if(sprite != null)
        {
            rectTransform.sizeDelta = Tool.GetSpriteSize(sprite, initSize);
        }
    }
    
    protected override void Start()
    {
        base.Start();

        initSize = rectTransform.sizeDelta;
        UpdateImageSize();
    }
    

    public static UI_Image Create(Transform parent)
    {
        return OBJ.CreateUI("UI/UI_Image", parent).GetComponent<UI_Image>();
    }

}
