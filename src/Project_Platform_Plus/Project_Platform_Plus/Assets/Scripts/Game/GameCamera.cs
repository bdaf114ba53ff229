/*
 * Places the main orthographic camera in LateUpdate by the first rule that applies. A registered
 * display area containing every player is framed whole; in LockLevel mode the current level is
 * framed whole; otherwise the camera centres on the average lock-target position, kept inside the
 * level. When isSnap is set the result is applied at once, otherwise it is eased toward using
 * unscaled time. followSize keeps the size from before a display area took over so following can
 * return to it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏摄像机：跟随玩家单位（不超出当前关卡），或显示整个关卡；玩家都在显示区域内时显示该区域
/// </summary>
public class GameCamera : MonoBehaviour
{
    public enum CameraMode
    {
        /// <summary>跟随目标</summary>
        LockTransform,
        /// <summary>显示整个关卡</summary>
        LockLevel,
    }

    /// <summary>
    /// 摄像机跟随的目标
    /// </summary>
    public class CameraLockTarget
    {
        public List<Transform> targetList = new List<Transform>();
        /// <summary>下一次更新时直接到位（不平滑）</summary>
        public bool isSnap = true;

        public void AddTarget(Transform t)
        {
            if (t != null && !targetList.Contains(t))
                targetList.Add(t);
        }

        public void RemoveTarget(Transform t)
        {
            targetList.Remove(t);
        }

        /// <summary>
        /// 复位摄像机：恢复初始缩放，isSmooth 为 false 时直接移到目标
        /// </summary>
        public void Set(bool isSmooth = true)
        {
            // Restores the size read from the main camera in Awake, or 5 if Awake never read one.
            if (Camera.main != null)
                Camera.main.orthographicSize = InitCameraSize;
            isSnap = !isSmooth;
        }

        /// <summary>
        /// 目标的中心，没有目标时返回 false
        /// </summary>
        public bool GetCenter(out Vector2 center)
        {
            // Destroyed transforms compare equal to null, so they are dropped first. Targets at
            // (0,0) and (4,2) give a centre of (2,1).
            targetList.RemoveAll(t => t == null);
            center = Vector2.zero;
            if (targetList.Count <= 0)
                return false;
            for (int i = 0; i < targetList.Count; i++)
                center += (Vector2)targetList[i].position;
            center /= targetList.Count;
            return true;
        }
    }

    /// <summary>摄像机初始大小</summary>
    public static float InitCameraSize = 5;

    private static GameCamera instance;

    public CameraLockTarget clt = new CameraLockTarget();
    public CameraMode mode = CameraMode.LockTransform;
    /// <summary>跟随速度</summary>
    public float followSpeed = 5;

    /// <summary>进入显示区域前的摄像机大小</summary>
    private float followSize = -1;
    private List<SK_DisplayArea> displayAreaList = new List<SK_DisplayArea>();

    public static GameCamera GetInstance()
    {
        if (instance == null)
        {
            instance = new GameObject("GameCamera").AddComponent<GameCamera>();
        }
        return instance;
    }

    void Awake()
    {
        // Awake replaces any earlier instance, including one made by GetInstance.
        instance = this;
        if (Camera.main != null)
            InitCameraSize = Camera.main.orthographicSize;
    }

    public void SetCameraMode(CameraMode mode)
    {
        this.mode = mode;
        // A mode change jumps straight to the new view on the next LateUpdate.
        clt.Set(false);
    }

    public void AddDisplayAreaSK(SK_DisplayArea sk)
    {
        if (!displayAreaList.Contains(sk))
            displayAreaList.Add(sk);
    }

    public void RemoveDisplayAreaSK(SK_DisplayArea sk)
    {
        displayAreaList.Remove(sk);
    }

    void LateUpdate()
    {
        Camera c = Camera.main;
        Level level = LevelManager.CurrentLevel;
        if (c == null)
            return;

        Vector2 pos;
        float size = c.orthographicSize;
        SK_DisplayArea da = GetDisplayArea();
        // Entering an area stores the current size once in followSize; -1 means nothing is stored.
        if (da != null)
        {
            //显示区域：显示整个区域
            if (followSize < 0)
                followSize = c.orthographicSize;
            pos = da.unit.GetPos();
            size = GetFitSize(da.unit.GetSize());
        }
        else if (mode == CameraMode.LockLevel && level != null)
        {
            pos = level.GetCenter();
            size = GetFitSize(level.GetSize());
        }
        else
        {
            // With no live targets, the camera stays where it is.
            if (!clt.GetCenter(out pos))
                return;
            //离开显示区域后恢复跟随时的大小
            if (followSize >= 0)
            {
                size = followSize;
                // The stored size is dropped once the eased size comes within 0.01 of it.
                if (Mathf.Abs(c.orthographicSize - followSize) < 0.01f)
                    followSize = -1;
            }
            // Clamping uses the target size, not the current one.
            if (level != null)
                pos = ClampToLevel(pos, size, level);
        }

        Vector3 target = new Vector3(pos.x, pos.y, c.transform.position.z);
        if (clt.isSnap)
        {
            c.transform.position = target;
            c.orthographicSize = size;
            clt.isSnap = false;
        }
        else
        {
            // Unscaled time keeps the camera moving while the game is paused. With followSpeed 5
            // and a 0.02 s frame, t is 0.1, covering a tenth of the remaining gap; the clamp stops
            // a long frame from overshooting.
            float t = Mathf.Clamp(followSpeed * Time.unscaledDeltaTime, 0, 1);
            c.transform.position = Vector3.Lerp(c.transform.position, target, t);
            c.orthographicSize = Mathf.Lerp(c.orthographicSize, size, t);
        }
    }

    /// <summary>
    /// 包含所有玩家的显示区域
    /// </summary>
    SK_DisplayArea GetDisplayArea()
    {
        displayAreaList.RemoveAll(sk => sk == null);
        // Searching from the end lets the most recently added matching area win.
        for (int i = displayAreaList.Count - 1; i >= 0; i--)
        {
            if (displayAreaList[i].IsContainAllPlayer())
                return displayAreaList[i];
        }
        return null;
    }

    float Aspect
    {
        get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1; }
    }

    /// <summary>
    /// 完整显示 size 大小的区域所需的摄像机大小
    /// </summary>
    float GetFitSize(Vector2 size)
    {
        // orthographicSize is half the view height. A 20 by 6 area at 16:9 needs max(3, 10 /
        // 1.78), about 5.63.
        return Mathf.Max(size.y * 0.5f, size.x * 0.5f / Aspect);
    }

    /// <summary>
    /// 让视野不超出关卡，关卡比视野小时居中
    /// </summary>
    Vector2 ClampToLevel(Vector2 pos, float size, Level level)
    {
        Vector2 center = level.GetCenter();
        Vector2 half = level.GetSize() * 0.5f;
        Vector2 view = new Vector2(size * Aspect, size);
        // view holds half extents. With a level centred at 0, a half width of 20 and a view half
        // width of 10, x is clamped to -10..10; a level half width of 8 centres x on 0.
        pos.x = half.x > view.x ? Mathf.Clamp(pos.x, center.x - half.x + view.x, center.x + half.x - view.x) : center.x;
        pos.y = half.y > view.y ? Mathf.Clamp(pos.y, center.y - half.y + view.y, center.y + half.y - view.y) : center.y;
        return pos;
    }
}
