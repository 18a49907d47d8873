// The host's part, as Unity does it: a scene is loaded, then every [RuntimeInitializeOnLoadMethod] method
// of the game's scripts is called.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

SceneManager.LoadScene(args.Length > 0 ? args[0] : "main");
foreach (System.Type type in typeof(MainData).Assembly.GetTypes())
{
  foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
  {
    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) method.Invoke(null, null);
  }
}
