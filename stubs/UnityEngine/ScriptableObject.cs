// Stand-in for Unity's UnityEngine.ScriptableObject and TextAsset: data objects that live outside scenes.
using System;
using System.IO;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            EngineLoop.sendMessage(o, "Awake");
            EngineLoop.sendMessage(o, "OnEnable");
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        // Added for the host: an asset from a file's bytes.
        public TextAsset(byte[] bytes) { m_bytes = bytes; }

        public byte[] bytes => m_bytes;
        public string text => new StreamReader(new MemoryStream(m_bytes), true).ReadToEnd();
    }
}
