/*
 * Keeps one GameManager on a persistent object created on first request. It sets the static IsQuit
 * flag when the application quits while an instance exists.
 */
using UnityEngine;

/// <summary>
/// 游戏管理器：不随场景销毁，记录程序是否正在退出
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    /// <summary>
    /// 程序正在退出
    /// </summary>
    public static bool IsQuit;

    public static GameManager GetInstance()
    {
        if (instance == null)
        {
            instance = new GameObject("GameManager").AddComponent<GameManager>();
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }

    private void OnApplicationQuit()
    {
        IsQuit = true;
    }
}
