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
    /// Named colors ("_Color" is <see cref="color"/>). Nothing draws, so textures and texture offsets are not kept.
    /// </summary>
    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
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

        public void SetTexture(string propertyName, Texture2D texture)
        {
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
        }
    }

    /// <summary>
    /// A named placeholder: no pixels, no size.
    /// </summary>
    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    /// <summary>
    /// Its texture only (nothing reads a sprite's rect or pivot).
    /// </summary>
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;

        private Sprite()
        {
        }

        public Texture2D texture { get { return m_Texture; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.m_Texture = texture;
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

        [System.NonSerialized]
        private Material m_Instance;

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
                    if (camera.tag == "MainCamera")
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

    public class BoxCollider : Component
    {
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
