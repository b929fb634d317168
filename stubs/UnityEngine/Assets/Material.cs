// Stand-in for UnityEngine.Material and Shader (Unity engine): property values kept, no rendering.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Material m_ValuesOwner;
        private readonly Shader m_Shader;

        public Material()
        {
            m_ValuesOwner = this;
        }

        public Material(Shader shader)
        {
            m_ValuesOwner = this;
            m_Shader = shader;
        }

        public void SetFloat(string name, float value)
        {
            EnsureOwnValues();
            m_Floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            EnsureOwnValues();
            m_Textures[name] = value;
        }

        // A copy (Instantiate) starts with the original's values in tables of its own.
        private void EnsureOwnValues()
        {
            if (!ReferenceEquals(m_ValuesOwner, this))
            {
                m_ValuesOwner = this;
                m_Floats = new Dictionary<string, float>(m_Floats);
                m_Textures = new Dictionary<string, Texture>(m_Textures);
            }
        }
    }

    public sealed class Shader : Object
    {
        public Shader()
        {
        }

        // No shader sources exist here: a blank shader carrying the name asked for.
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }
}
