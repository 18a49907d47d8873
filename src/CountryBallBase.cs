/*
 * Holds a ball's country and the objects it wears; setObject appends, so repeated objects stack
 * up.
 */
using System.Collections.Generic;
using UnityEngine;

public class CountryBallBase : MonoBehaviour
{
  public CountryData country;
  // What the ball wears or holds.
  public List<ObjectData> objects = new List<ObjectData>();

  public CountryData getCountry()
  {
    return country;
  }

  public void setObject(ObjectData data)
  {
    objects.Add(data);
  }
}
