using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextManager
{
  // The game's texts by key, from Resources/texts: a line a text, the key and the text split by a tab.
  public static Dictionary<string, string> texts = new Dictionary<string, string>();

  public static IEnumerator initProcess()
  {
    texts = new Dictionary<string, string>();
    foreach (string line in Resources.Load<TextAsset>("texts").text.Split('\n'))
    {
      string[] pair = line.TrimEnd('\r').Split('\t');
      if (pair.Length == 2) texts[pair[0]] = pair[1];
    }
    yield break;
  }
}
