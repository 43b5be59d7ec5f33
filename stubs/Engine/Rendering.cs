// Stand-in for the engine's rendering objects: a plain replacement so the game's scripts run outside
// the engine. Nothing is drawn; materials keep the values set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>One shader per name.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        private T Get<T>(string name, T fallback)
        {
            object value;
            return properties.TryGetValue(name, out value) && value is T ? (T)value : fallback;
        }

        public float GetFloat(string name)
        {
            return Get(name, 0f);
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public Color GetColor(string name)
        {
            return Get(name, Color.white);
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            return Get(name, Vector4.zero);
        }

        public void SetVector(string name, Vector4 value)
        {
            properties[name] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material(Shader.Find("Diffuse")) };
        private Material[] instances;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; instances = null; }
        }

        /// <summary>This renderer's own copies, made on first use as the engine does.</summary>
        public Material[] materials
        {
            get
            {
                if (instances == null || instances.Length != sharedMaterials.Length)
                {
                    instances = sharedMaterials.Select(m => new Material(m)).ToArray();
                    sharedMaterials = instances;
                }
                return instances;
            }
            set { sharedMaterials = instances = value; }
        }

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { materials = new[] { value }; }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public void Apply()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
