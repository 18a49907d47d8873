// Stand-in for Unity's UnityEngine.SceneManagement: the host's part sets the active scene by name.
namespace UnityEngine.SceneManagement
{
  public struct Scene
  {
    public string name;
  }

  public static class SceneManager
  {
    static Scene active;

    public static Scene GetActiveScene() => active;

    public static void LoadScene(string sceneName) => active = new Scene { name = sceneName };
  }
}
