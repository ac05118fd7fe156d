// Stand-in for UnityEngine.Material and Shader: keep the colour and named float values set on them; render nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        // Any name gives a blank shader of that name.
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Shader materialShader;
        private Color materialColor = Color.white;
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            materialShader = shader;
        }

        // A copy with the source's values, as the engine makes for per-renderer instances.
        public Material(Material source)
        {
            materialShader = source.materialShader;
            materialColor = source.materialColor;
            floats = new Dictionary<string, float>(source.floats);
            name = source.name;
        }

        public Color color
        {
            get => materialColor;
            set => materialColor = value;
        }

        // A blank material declares no properties: a float exists once it has been set.
        public bool HasFloat(string name) => floats.ContainsKey(name);

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
    }
}
