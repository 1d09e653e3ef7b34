// Stand-in for UnityEngine's ParticleSystem, Renderer, TrailRenderer, Material, Shader and Sprite (engine not available here): they hold state and draw nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class TrailRenderer : Renderer { }

    public sealed class Shader : Object
    {
        Shader() { }
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Shader mShader;
        Material() { }
        public Material(Shader shader) { mShader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { mShader = source.mShader; color = source.color; mainTextureOffset = source.mainTextureOffset; name = source.name; }

        /// <summary>Main colour (DOFade changes its alpha).</summary>
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Vector2 mainTextureOffset { get; set; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
    }
}
