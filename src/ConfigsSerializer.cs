using System.Text;
using JsonFx.Json;

/// <summary>
/// Reads and writes the game's JSON configs. Byte input is UTF-8 text and may start with a BOM.
/// </summary>
public static class ConfigsSerializer
{
    public static T DeserializeConfig<T>(string json)
    {
        return JsonReader.Deserialize<T>(json);
    }

    public static T DeserializeConfig<T>(byte[] data)
    {
        // Encoding.GetString keeps a leading BOM as U+FEFF, which is not valid JSON.
        string json = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        return DeserializeConfig<T>(json);
    }

    public static string SerializeConfig(object config)
    {
        return JsonWriter.Serialize(config);
    }
}
