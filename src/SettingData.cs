using UnityEngine;

public class SettingData
{
  // Applies the player's saved graphics level; with none saved the engine keeps its own.
  public void initGraphic()
  {
    QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("graphic", QualitySettings.GetQualityLevel()));
  }
}
