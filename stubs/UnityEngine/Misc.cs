// Stand-in for the Unity engine (not Unity itself): animation, sound, UI, settings, JSON and the
// editor-only parts, kept so the host can read them back. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Keeps each parameter; a trigger counts how often it was set.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public void SetTrigger(string name) => Values[name] = (Values.TryGetValue(name, out var count) ? (int)count : 0) + 1;
        public void SetBool(string name, bool value) => Values[name] = value;
        public void SetFloat(string name, float value) => Values[name] = value;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The clip names played, for the host to show.</summary>
        public static List<string> Played { get; } = new List<string>();
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;

        public void Play() => Played.Add(clip?.name);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class SpriteRenderer : Component
    {
        public Bounds bounds;
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Screen
    {
        public static bool fullScreen;
    }

    /// <summary>Public fields to and from JSON.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true });

        public static T FromJson<T>(string json)
        {
            var obj = RuntimeHelpers.GetUninitializedObject(typeof(T));
            foreach (var property in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                var field = typeof(T).GetField(property.Name);
                field?.SetValue(obj, property.Value.Deserialize(field.FieldType));
            }
            return (T)obj;
        }
    }

    /// <summary>Editor drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    /// <summary>The value is kept within minValue..maxValue.</summary>
    public class Slider : Behaviour
    {
        float current, max = 1;
        public float minValue;

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, minValue, max);
        }
    }
}

namespace UnityEngine.Audio
{
}
