// Stand-in for Unity's rendering types: renderers, materials, textures, sprites, cameras, colliders, particles, quality settings (not the engine; just enough for the game's scripts to run)
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    /// <summary>
    /// Named properties: colors ("_Color" is <see cref="color"/>), textures and texture offsets.
    /// </summary>
    public class Material : Object
    {
        private Shader m_Shader;
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public Shader shader { get { return m_Shader; } }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>
        /// An unset color reads as white.
        /// </summary>
        public Color GetColor(string propertyName)
        {
            Color value;
            return m_Colors.TryGetValue(propertyName, out value) ? value : Color.white;
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture value;
            return m_Textures.TryGetValue(propertyName, out value) ? value : null;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_Textures[propertyName] = texture;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 value;
            return m_Offsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_Offsets[propertyName] = offset;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;

        private Sprite()
        {
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }

        /// <summary>
        /// The pivot in pixels from the rect's corner.
        /// </summary>
        public Vector2 pivot { get { return m_Pivot; } }

        /// <summary>
        /// <paramref name="pivot"/> is relative to the rect, (0.5, 0.5) being its centre.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            sprite.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return sprite;
        }
    }

    /// <summary>
    /// <see cref="material"/> gives this renderer its own copy of the shared material on first use;
    /// <see cref="sharedMaterial"/> is whatever it draws with.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField]
        private Material m_Material;

        [SerializeField]
        private bool m_Enabled = true;

        [System.NonSerialized]
        private Material m_Instance;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public Material material
        {
            get
            {
                if (m_Material != null && !ReferenceEquals(m_Material, m_Instance))
                {
                    m_Instance = new Material(m_Material);
                    m_Instance.name = m_Material.name + " (Instance)";
                    m_Material = m_Instance;
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value)
        {
            m_BlendShapeWeights[index] = value;
        }

        public float GetBlendShapeWeight(int index)
        {
            float value;
            return m_BlendShapeWeights.TryGetValue(index, out value) ? value : 0f;
        }
    }

    /// <summary>
    /// Draws nothing. <see cref="main"/> is the first enabled camera on an active object tagged "MainCamera";
    /// screen points are world x and y unchanged (z is the depth).
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera camera in (Camera[])FindObjectsOfType(typeof(Camera)))
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public static class QualitySettings
    {
        private static int s_Level;

        public static void SetQualityLevel(int index)
        {
            s_Level = index;
        }

        public static int GetQualityLevel()
        {
            return s_Level;
        }
    }

    /// <summary>
    /// Emits nothing: whether it plays, whether emission is on, the start size.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float startSize = 1f;

        private bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
