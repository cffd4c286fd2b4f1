// Stand-in for UnityEngine.Material and Shader's property ids: a material keeps the colours, floats and textures set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, whose materials are made from a shader or another material, this one is made
    /// with neither.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Texture> _textures = new Dictionary<int, Texture>();
        private readonly Dictionary<int, Vector2> _textureOffsets = new Dictionary<int, Vector2>();

        public Color color
        {
            get { return GetColor(Shader.PropertyToID("_Color")); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return _textures.TryGetValue(Shader.PropertyToID("_MainTex"), out Texture t) ? t : null; }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            _colors[nameID] = value;
        }

        /// <summary>A colour never set reads as clear black.</summary>
        public Color GetColor(int nameID)
        {
            return _colors.TryGetValue(nameID, out Color value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            _floats[nameID] = value;
        }

        /// <summary>A float never set reads as 0.</summary>
        internal float GetFloat(int nameID)
        {
            return _floats.TryGetValue(nameID, out float value) ? value : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            SetTexture(Shader.PropertyToID(name), value);
        }

        public void SetTexture(int nameID, Texture value)
        {
            _textures[nameID] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            _textureOffsets[Shader.PropertyToID(name)] = value;
        }

        /// <summary>A new material with the same properties, as Renderer.material makes it.</summary>
        internal Material Copy()
        {
            var copy = new Material { name = name + " (Instance)" };
            foreach (var pair in _colors) copy._colors[pair.Key] = pair.Value;
            foreach (var pair in _floats) copy._floats[pair.Key] = pair.Value;
            foreach (var pair in _textures) copy._textures[pair.Key] = pair.Value;
            foreach (var pair in _textureOffsets) copy._textureOffsets[pair.Key] = pair.Value;
            return copy;
        }

        /// <summary>Nothing is drawn; the pass always exists.</summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public static class Shader
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, Vector3> _globalVectors = new Dictionary<int, Vector3>();

        /// <summary>The same id for the same name, for the life of the program.</summary>
        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out int id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }

        /// <summary>Takes the Vector3 the game passes (Unity widens it to a Vector4).</summary>
        public static void SetGlobalVector(int nameID, Vector3 value)
        {
            _globalVectors[nameID] = value;
        }

        internal static Vector3 GetGlobalVector(string name)
        {
            return _globalVectors.TryGetValue(PropertyToID(name), out Vector3 value) ? value : Vector3.zero;
        }
    }
}
