// Unity 替身 (stand-in): not the real engine.
// 渲染器和声音源：只保存状态，不绘制、不发声
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material material { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        public Sprite sprite
        {
            get => m_Sprite;
            set { m_Sprite = value; if (drawMode == SpriteDrawMode.Simple && value != null) size = value.rect.size / value.pixelsPerUnit; }
        }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
    }

    /// <summary>不发声；Play 之后 isPlaying 为真，直到 Stop/Pause</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        /// <summary>
        /// isPlaying stays true after Play until Pause, even when a non-looping clip's length has
        /// passed, whereas in Unity a non-looping source stops playing when its clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; time = 0f; }
        public void Pause() => isPlaying = false;
    }
}
