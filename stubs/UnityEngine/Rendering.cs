// Stand-in for Unity: renderers, sprites, textures, materials, particles, GL, GUI, Gizmos and the cursor. Plain data holders and the behaviour the game's code relies on.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha
    }

    public enum CullMode { Off, Front, Back }
}

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D whiteTexture { get; } = new Texture2D(4, 4);
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public bool packed { get { return false; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // Unlike Unity, this stub ignores pivot and pixelsPerUnit and keeps only the texture
            // and rect.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader here, whereas Unity returns null for a shader it cannot
            // find.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Vector2 mainTextureOffset;
        public int renderQueue = 2000;
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        // The renderer whose own copy this is (see Renderer.material).
        internal Renderer owner;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
            renderQueue = source.renderQueue;
            ints = new Dictionary<string, int>(source.ints);
        }

        public void SetInt(string name, int value) { ints[name] = value; }
        public int GetInt(string name) { return ints.TryGetValue(name, out int value) ? value : 0; }
        /// <summary>
        /// Always true in this stub, whereas Unity returns false when the pass cannot be set up.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        private Material m_Material;

        // As in Unity, reading material gives this renderer its own copy (a copied renderer does not share it).
        public Material material
        {
            get
            {
                if (m_Material == null || m_Material.owner != this)
                {
                    m_Material = m_Material == null ? new Material((Shader)null) : new Material(m_Material);
                    m_Material.owner = this;
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;
        public float widthMultiplier = 1f;
        public AnimationCurve widthCurve;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public bool useWorldSpace = true;
        public LineTextureMode textureMode;

        private Vector3[] positions = { new Vector3(0, 0, 0), new Vector3(0, 0, 1) };

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < positions.Length)
            {
                positions[index] = position;
            }
        }

        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct Particle
        {
            public Vector3 position;
            public float startSize;
            public Color32 startColor;
            public float remainingLifetime;
        }

        // The main module writes through to its system, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
            public bool playOnAwake { get { return system.playOnAwake; } set { system.playOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return system.startSpeed; } set { system.startSpeed = value; } }
            public MinMaxCurve startSize { get { return system.startSize; } set { system.startSize = value; } }
            public MinMaxCurve startRotation { get { return system.startRotation; } set { system.startRotation = value; } }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
            public float simulationSpeed { get { return system.simulationSpeed; } set { system.simulationSpeed = value; } }
            public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
        }

        private float duration = 5f;
        private bool loop = true;
        private bool playOnAwake = true;
        private MinMaxCurve startLifetime = 5f;
        private MinMaxCurve startSpeed = 5f;
        private MinMaxCurve startSize = 1f;
        private MinMaxCurve startRotation = 0f;
        private MinMaxGradient startColor = Color.white;
        private float simulationSpeed = 1f;
        private int maxParticles = 1000;

        /// <summary>
        /// Particles are only stored in this stub and are never moved, aged or removed, whereas
        /// Unity simulates them each frame.
        /// </summary>
        private readonly List<Particle> particles = new List<Particle>();
        private bool playing;
        private bool paused;
        private float playStartTime;

        public MainModule main { get { return new MainModule(this); } }

        // A system that does not loop stops emitting when its duration is over.
        public bool isPlaying { get { return playing && (loop || (Time.time - playStartTime) * simulationSpeed < duration); } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !isPlaying && !paused; } }
        public int particleCount { get { return particles.Count; } }

        void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            if (!paused)
            {
                playStartTime = Time.time;
            }
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            playing = false;
            paused = true;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Clear() { particles.Clear(); }

        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
            {
                // Each emitted particle gets the system's current position and the constant start
                // values, with no velocity, unlike Unity's emission.
                particles.Add(new Particle { position = transform.position, startSize = startSize.constant, startColor = startColor.color, remainingLifetime = startLifetime.constant });
            }
        }

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            for (int i = 0; i < size && i < particles.Length && i < maxParticles; i++)
            {
                this.particles.Add(particles[i]);
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, count);
            return count;
        }
    }

    public static class GL
    {
        public const int LINES = 1;

        /// <summary>
        /// These GL calls draw nothing in this stub, unlike Unity's immediate-mode drawing.
        /// </summary>
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static Color color = Color.white;
        /// <summary>
        /// The GUI, Gizmos and Cursor calls in this stub have no effect, whereas Unity draws or
        /// changes the cursor.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture2D image) { }
    }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
