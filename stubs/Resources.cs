// Stand-in for Unity's Resources: reads the assets under Resources/ beside the running assembly. A .json
// file is one asset with the class's public fields; a field that holds another asset holds its resource
// path and gets the same loaded instance. A text file is a TextAsset; any other file (an image) an empty
// asset of the asked type.
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
  public static class Resources
  {
    static readonly string root = Path.Combine(System.AppContext.BaseDirectory, "Resources");
    static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
    static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
      IncludeFields = true,
      TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { referencesByPath } },
    };

    public static T[] LoadAll<T>(string path) where T : Object
    {
      return Directory.GetFiles(Path.Combine(root, path)).Select(Path.GetFileNameWithoutExtension)
        .Order(System.StringComparer.Ordinal).Select(name => Load<T>(path + "/" + name)).ToArray();
    }

    public static T Load<T>(string path) where T : Object
    {
      if (!loaded.TryGetValue(path, out Object asset))
      {
        string file = Directory.GetFiles(Path.Combine(root, Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*")[0];
        if (file.EndsWith(".json"))
          asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), typeof(T), options);
        else if (typeof(T) == typeof(TextAsset))
          asset = new TextAsset { text = File.ReadAllText(file) };
        else
          asset = System.Activator.CreateInstance<T>();
        asset.name = Path.GetFileName(path);
        loaded[path] = asset;
      }
      return (T)asset;
    }

    static void referencesByPath(JsonTypeInfo info)
    {
      foreach (JsonPropertyInfo property in info.Properties)
      {
        if (typeof(Object).IsAssignableFrom(property.PropertyType))
          property.CustomConverter = (JsonConverter)System.Activator.CreateInstance(typeof(Reference<>).MakeGenericType(property.PropertyType));
      }
    }

    class Reference<T> : JsonConverter<T> where T : Object
    {
      public override T Read(ref Utf8JsonReader reader, System.Type type, JsonSerializerOptions options) => Load<T>(reader.GetString());

      public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) => throw new System.NotSupportedException();
    }
  }
}
