/*
 * Adds scaled frame time while not paused and writes the whole-second count to the time resource
 * only when that count changes. Going from 3.9 to 4.0 seconds sets it to 4.
 */
using UnityEngine;

/// <summary>
/// 游戏时间（可以暂停），把时间写入 Time 资源
/// </summary>
public class GameTime : MonoBehaviour
{
    /// <summary>
    /// 暂停计时
    /// </summary>
    public bool isPause;

    /// <summary>
    /// 时间资源
    /// </summary>
    public GameResourceData timeGRD;

    private float time;

    void Update()
    {
        if (isPause)
            return;
        time += Time.deltaTime;
        if (timeGRD != null && (int)time != (int)timeGRD.value)
        {
            GameResourceManager.SetResource(timeGRD, (int)time);
        }
    }

    public float GetTime()
    {
        return time;
    }

    public void SetTime(float time)
    {
        this.time = time;
    }
}
