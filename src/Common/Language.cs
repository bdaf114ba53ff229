/*
 * Lazily loads a name=text table from Resources and uses it to map interface strings, returning
 * the input unchanged when there is no entry; TextData reuses LoadTable for its own table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面文字：按文字表（Resources/Language.txt，每行 原文=显示文字）替换，表中没有的原样返回
/// </summary>
public static class Language
{
    private static Dictionary<string, string> dic;

    static Dictionary<string, string> Dic
    {
        get
        {
            if (dic == null)
            {
                dic = LoadTable("Language");
            }
            return dic;
        }
    }

    /// <summary>
    /// 读取 Resources 中的文字表：每行 名称=文字（# 开头为注释，文字中的 \n 为换行）
    /// </summary>
    public static Dictionary<string, string> LoadTable(string path)
    {
        Dictionary<string, string> table = new Dictionary<string, string>();
        TextAsset ta = Resources.Load<TextAsset>(path);
        if (ta != null)
        {
            foreach (string line in ta.text.Split('\n'))
            {
                // Only the first '=' splits, so "a=b=c" maps a to "b=c". Lines without '=' or
                // starting with it are skipped, Trim drops the trailing '\r' of Windows line ends,
                // and later duplicates overwrite earlier ones.
                int i = line.IndexOf('=');
                if (i <= 0 || line.StartsWith("#"))
                    continue;
                table[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
            }
        }
        return table;
    }

    /// <summary>
    /// 界面文字
    /// </summary>
    public static string Get(string text)
    {
        string value;
        if (text != null && Dic.TryGetValue(text.Trim(), out value))
        {
            return value;
        }
        return text;
    }

    /// <summary>
    /// 编辑器中的文字
    /// </summary>
    public static string GetEditorValue(string text)
    {
        return Get(text);
    }
}
