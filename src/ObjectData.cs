/*
 * An asset type that adds only an icon sprite to its name.
 */
using UnityEngine;

public class ObjectData : ScriptableObject
{
  public Sprite icon;
}
