// Replacement for the Anti-Cheat Toolkit's ObscuredPrefs and ObscuredInt (CodeStage.AntiCheat.ObscuredTypes):
// the same calls, with values kept plainly in a store of their own, apart from PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
  public static class ObscuredPrefs
  {
    /// <summary>
    /// Values live in memory only and are lost when the run ends, unlike the toolkit, which writes
    /// them encrypted into PlayerPrefs.
    /// </summary>
    static readonly PrefsStore store = new PrefsStore();

    public static string GetString(string key, string defaultValue = "") => store.Get(key, defaultValue);
    public static void SetString(string key, string value) => store.Set(key, value);
    public static float GetFloat(string key, float defaultValue) => store.Get(key, defaultValue);
    public static void SetFloat(string key, float value) => store.Set(key, value);
    public static int GetInt(string key, int defaultValue) => store.Get(key, defaultValue);
    public static void SetInt(string key, int value) => store.Set(key, value);
    public static bool GetBool(string key, bool defaultValue) => store.Get(key, defaultValue);
    public static void SetBool(string key, bool value) => store.Set(key, value);
    public static void DeleteAll() => store.DeleteAll();
  }

  public struct ObscuredInt
  {
    readonly int value;

    ObscuredInt(int value) => this.value = value;

    public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
    public static implicit operator int(ObscuredInt value) => value.value;
  }
}
