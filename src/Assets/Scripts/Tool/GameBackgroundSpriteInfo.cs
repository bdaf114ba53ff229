/*
 * Serializable holder of four separate inspector-editable sprite lists: backgrounds, two further
 * background layers and ornaments.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameBackgroundSpriteInfo
{
    // 背景列表
    public List<Sprite> bgList = new List<Sprite>();

    // 背景1列表
    public List<Sprite> bottomList = new List<Sprite>();

    // 背景2列表
    public List<Sprite> foList = new List<Sprite>();

    // 装饰品列表
    public List<Sprite> ornamentList = new List<Sprite>();
}
