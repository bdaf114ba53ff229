/*
 * Lazily created singleton holding the default font, loaded from Resources on the first
 * GetInstance; a failed load leaves defaultFont null and is not retried.
 */
using UnityEngine;

/// <summary>
/// 字体管理
/// </summary>
public class FontManager
{
    private static FontManager instance;

    /// <summary>默认字体</summary>
    public Font defaultFont;

    public static FontManager GetInstance()
    {
        if (instance == null)
        {
            instance = new FontManager();
            instance.defaultFont = Resources.Load<Font>("Font/DefaultFont");
        }
        return instance;
    }
}
