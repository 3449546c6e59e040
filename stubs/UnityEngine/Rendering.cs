// Stand-in for the Unity engine's renderers, materials, meshes, sprites, textures and TextMesh: they keep what is set and draw nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        internal Renderer owner;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
        /// <summary>
        /// Always 0 here, while Unity's GetFloat returns the named shader property's value.
        /// </summary>
        public float GetFloat(string name) => 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        // As in Unity, the first use of material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial.owner != this)
                    sharedMaterial = new Material(sharedMaterial ?? new Material()) { owner = this };
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
    }

    // A unit cube.
    public class Mesh : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh = new Mesh();
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored here, while Unity cuts the sprite from that area of the
        /// texture around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }
}
