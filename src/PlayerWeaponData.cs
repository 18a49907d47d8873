/*
 * An empty asset type, so weapons differ only by asset name.
 */
using UnityEngine;

public class PlayerWeaponData : ScriptableObject
{
}
