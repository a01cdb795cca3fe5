// Stand-in of Unity's engine: materials, render textures, text resources and the inspector
// attributes. Graphics.Blit stands in for the renderer and draws nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Material
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.GetValueOrDefault(name);
    }

    public class RenderTexture
    {
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
        }
    }

    public class TextAsset
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        // Reads Resources/<path>.txt beside the program; null when there is none, as in Unity.
        public static T Load<T>(string path) where T : class
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }
}
