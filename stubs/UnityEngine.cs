// Stand-in for the Unity engine (UnityEngine): only the members the game's scripts call. Unity itself is
// the host and is not rebuilt here; this lets the scripts run outside it.
using System.Collections.Generic;

namespace UnityEngine
{
  public class Object
  {
    public string name { get; set; }

    // As in Unity, an object tests true when it exists.
    public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null);
  }

  public class ScriptableObject : Object { }

  public class MonoBehaviour : Object
  {
    public static void print(object message) => Debug.Log(message);
  }

  public class Sprite : Object { }

  public class TextAsset : Object
  {
    public string text { get; set; }
  }

  public static class Debug
  {
    public static void Log(object message) => System.Console.WriteLine(message);
  }

  public static class Mathf
  {
    public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
  }

  public static class Random
  {
    static readonly System.Random random = new System.Random();

    // Max is left out.
    public static int Range(int min, int max) => random.Next(min, max);

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
  }

  public static class Application
  {
    // The version set once in Directory.Build.props.
    public static string version => typeof(Application).Assembly.GetName().Version.ToString(3);
  }

  // The renderer is not rebuilt: the level is only kept.
  public static class QualitySettings
  {
    static int level = 2;

    public static int GetQualityLevel() => level;

    public static void SetQualityLevel(int index) => level = index;
  }

  [System.AttributeUsage(System.AttributeTargets.Method)]
  public class RuntimeInitializeOnLoadMethodAttribute : System.Attribute { }

  // Kept in memory for the run.
  public static class PlayerPrefs
  {
    static readonly PrefsStore store = new PrefsStore();

    public static string GetString(string key, string defaultValue = "") => store.Get(key, defaultValue);
    public static void SetString(string key, string value) => store.Set(key, value);
    public static int GetInt(string key, int defaultValue = 0) => store.Get(key, defaultValue);
    public static void SetInt(string key, int value) => store.Set(key, value);
    public static void DeleteAll() => store.DeleteAll();
  }

  // The key-value store behind PlayerPrefs and ObscuredPrefs; a value of another type reads as the default.
  internal class PrefsStore
  {
    readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object value) && value is T found ? found : defaultValue;
    public void Set(string key, object value) => values[key] = value;
    public void DeleteAll() => values.Clear();
  }
}
