/*
 * Expands game text marked with a leading @. Each <name> tag is replaced either by the current key
 * name for one of the default key slots or by an entry from the TextData table, which is loaded
 * once through Language.LoadTable. Key names come from the player field, else the local player's
 * key set, else the first KeyManager set, else the default letter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏文本：以 @ 开头的文本中的 &lt;名称&gt; 替换为文本表（Resources/TextData.txt，每行 名称=文本）中的文本，
/// &lt;W&gt; &lt;J&gt; &lt;O&gt; 等默认按键名替换为玩家该键位实际的按键
/// </summary>
public static class TextData
{
    /// <summary>按键名所属的玩家（为空时用本地玩家）</summary>
    public static Player player;

    /// <summary>默认按键组（按键1）的按键，序号即键位</summary>
    private static readonly string[] defKeys = { "W", "S", "A", "D", "J", "I", "O", "R", "K", "N" };

    private static Dictionary<string, string> textDic;

    static Dictionary<string, string> TextDic
    {
        get
        {
            if (textDic == null)
            {
                textDic = Language.LoadTable("TextData");
            }
            return textDic;
        }
    }

    /// <summary>
    /// 获取文本
    /// </summary>
    public static string GetText(string text)
    {
        if (text == null || !text.StartsWith("@"))
        {
            return text;
        }
        // Example: "@Press <J>" drops the @, and the J slot (index 4) is looked up so its bound
        // key replaces the tag; text without @ is returned untouched.
        text = text.Substring(1);
        //表中的文本可以再含有按键名，替换两次
        for (int n = 0; n < 2; n++)
        {
            text = ReplaceTag(text);
        }
        return text;
    }

    static string ReplaceTag(string text)
    {
        int start = 0;
        while ((start = text.IndexOf('<', start)) >= 0)
        {
            int end = text.IndexOf('>', start);
            if (end < 0)
                break;
            string name = text.Substring(start + 1, end - start - 1);
            string value;
            int keyIndex = Array.IndexOf(defKeys, name);
            if (keyIndex >= 0)
            {
                value = GetKeyName(keyIndex);
            }
            else if (!TextDic.TryGetValue(name, out value))
            {
                // Unknown tags stay in place and scanning resumes after them. After a replacement,
                // start moves past the inserted value so it is not rescanned in this pass, which
                // is why GetText runs two passes.
                start = end;
                continue;
            }
            text = text.Substring(0, start) + value + text.Substring(end + 1);
            start += value.Length;
        }
        return text;
    }

    /// <summary>
    /// 玩家在该键位上的按键名
    /// </summary>
    static string GetKeyName(int index)
    {
        Player p = player ? player : Player.GetLocalPlayer();
        if (p && p.GetPlayerInput() != null && p.GetPlayerInput().K != null)
        {
            return p.GetPlayerInput().K.GetKeyCodeName(index);
        }
        if (KeyManager.GetInstance().list.Count > 0)
        {
            return KeyManager.GetInstance().list[0].GetKeyCodeName(index);
        }
        return defKeys[index];
    }
}
