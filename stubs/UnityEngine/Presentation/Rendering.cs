// Stand-in for Unity's rendering (Texture, Material, Renderer, Camera, Canvas, ParticleSystem, TextMesh): nothing is drawn; the state is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        internal Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string name)
        {
            Color value;
            return m_Colors.TryGetValue(name, out value) ? value : Color.white;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        Material m_Material;
        bool m_OwnMaterial;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; m_OwnMaterial = false; }
        }

        // As in Unity, the first read gives this renderer its own copy of the shared material
        // (a blank one when it has none).
        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    m_Material = m_Material == null ? new Material() : new Material(m_Material);
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        private float fieldOfView = 60f;

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (!camera.enabled)
                        continue;
                    if (camera.gameObject.tag == "MainCamera")
                        return camera;
                    // Unity's Camera.main is null when no enabled camera is tagged MainCamera, but
                    // here the first enabled camera of any tag is returned instead.
                    if (first == null)
                        first = camera;
                }
                return first;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 direction = new Vector3((position.x / Screen.width * 2f - 1f) * tan * aspect,
                                            (position.y / Screen.height * 2f - 1f) * tan, 1f);
            // The ray starts at the camera's position, while Unity starts it on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * direction.normalized);
        }
    }

    // A panel the player sees: shown and hidden print one line.
    public class Canvas : Behaviour
    {
        public Camera worldCamera;

        void OnEnable() { Host.Print("canvas shown: " + gameObject.name); }
        void OnDisable() { Host.Print("canvas hidden: " + gameObject.name); }
    }

    // Plays once when its object wakes and is alive for its duration.
    public class ParticleSystem : Component
    {
        public float duration = 1f;

        float m_Start;

        public bool IsAlive()
        {
            return Time.time < m_Start + duration;
        }

        void Awake()
        {
            m_Start = Time.time;
            Host.Print("particles: play " + gameObject.name);
        }
    }

    public class TextMesh : Component
    {
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = Shown.Text(gameObject, m_Text, value); }
        }
    }
}
