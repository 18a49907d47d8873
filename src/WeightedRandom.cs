using System.Collections.Generic;

namespace bririnor
{
  public class WeightedRandom<T>
  {
    List<T> items = new List<T>();
    List<float> weights = new List<float>();

    public void AddRange(IEnumerable<T> range, System.Func<T, float> weightOf)
    {
      foreach (T item in range)
      {
        Set(item, weightOf(item));
      }
    }

    // Replaces the item's weight, or adds the item when it is absent.
    public void Set(T item, float weight)
    {
      int index = items.IndexOf(item);
      if (index < 0)
      {
        items.Add(item);
        weights.Add(weight);
      }
      else
      {
        weights[index] = weight;
      }
    }

    // An item with no weight is never picked; with none at all the default comes back.
    public T GetRandom()
    {
      float total = 0f;
      foreach (float weight in weights) total += weight;
      float pick = UnityEngine.Random.Range(0f, total);

      T picked = default(T);
      for (int i = 0; i < items.Count; i++)
      {
        if (weights[i] <= 0f) continue;
        picked = items[i];
        pick -= weights[i];
        if (pick < 0f) break;
      }
      return picked;
    }
  }
}
