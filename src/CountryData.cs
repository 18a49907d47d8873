using UnityEngine;

public class CountryData : ScriptableObject
{
  // Countries of the basic pack.
  public bool existing;
  // The country's own decorations and equipment, picked more often than the others.
  public Equipment[] equips;

  [System.Serializable]
  public class Equipment
  {
    public ObjectData data;
    // The weight of data is 3 to this power.
    public int chance;
  }
}
