// Stand-in for the Unity engine's asset and rendering types: ScriptableObject, Sprite, Texture2D, AudioClip, Material,
// Renderer/SpriteRenderer and AudioSource (plain replacement written for this project; not Unity's code). Nothing is drawn or heard:
// each keeps the state the game sets.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Rect rect { get; internal set; }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length { get; internal set; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public void SetTextureOffset(string name, Vector2 value) => mainTextureOffset = value;
    }

    public class Renderer : Component
    {
        int m_SortingOrder;
        [NonSerialized] Material instance;

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        /// <summary>This renderer's own material (made on first use, as Unity copies it for the renderer).</summary>
        public Material material => instance ?? (instance = new Material { name = name + " (Instance)" });
    }

    public class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    /// <summary>Silent: it keeps the playing state. A clip that does not loop stops once its length has passed
    /// (real time, scaled by pitch).</summary>
    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f, m_Pitch = 1f;
        bool m_Loop;
        [NonSerialized] bool playing, paused;
        [NonSerialized] double startedAt, playedBefore;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || m_Clip == null) return false;
                if (m_Loop || m_Pitch == 0) return true;
                return (playedBefore + Time.realTime - startedAt) * Math.Abs(m_Pitch) < m_Clip.length;
            }
        }

        public void Play() { playing = true; paused = false; playedBefore = 0; startedAt = Time.realTime; }
        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            playedBefore += Time.realTime - startedAt;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt = Time.realTime;
        }
    }
}
