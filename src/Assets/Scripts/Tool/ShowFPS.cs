/*
 * Shows a frames-per-second label through a persistent singleton. Run opens or closes it from
 * ExtendedSetInfoData's showFPS setting. Open creates the object on first use, while Close only
 * hides the label. Update counts frames and recomputes the rate whenever more than UpdateInterval
 * seconds of real time have passed.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
    public float UpdateInterval = 0.5f;

    private float _lastInterval; // 最后一段时间
    private int _frames; // 帧
    private float _fps; // fps

    private bool isShow = true;

    // 获取单例
    private static ShowFPS instance;
    public static ShowFPS GetInstance()
    {
        if (instance == null)
        {
            instance = new GameObject("FPS").AddComponent<ShowFPS>();
            DontDestroyOnLoad(instance.gameObject);
        }

        return instance;
    }

    public static void Run()
    {
        if (ExtendedSetInfoData.GetInstance().showFPS)
        {
            ShowFPS.Open();
        }
        else
        {
            ShowFPS.Close();
        }
    }

    // 关闭
    public static void Close()
    {
        if (instance != null)
        {
            // Only hides the label; the object stays and keeps counting frames.
            instance.isShow = false;
        }
    }

    // 开启
    public static void Open()
    {
        GetInstance();
        instance.isShow = true;
    }

    void Start()
    {
        _lastInterval = Time.realtimeSinceStartup;
        _frames = 0;
    }

    void OnGUI()
    {
        if (isShow)
        {
            GUILayout.Label("FPS:" + _fps.ToString("f2"));
        }
    }

    void Update()
    {
        ++_frames;

        // For example, 30 frames over 0.51 s gives 58.82. Real time is used, so timeScale does not
        // affect the reading.
        if (Time.realtimeSinceStartup > _lastInterval + UpdateInterval)
        {
            _fps = _frames / (Time.realtimeSinceStartup - _lastInterval);
            _frames = 0;
            _lastInterval = Time.realtimeSinceStartup;
        }
    }
}
