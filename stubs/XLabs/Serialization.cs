// Stand-in for XLabs.Serialization and XLabs.Serialization.JsonNET (not served by NuGet): hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace XLabs.Serialization
{
    /// <summary>
    /// Serializes objects to and from JSON text.
    /// </summary>
    public interface IJsonSerializer
    {
        string Serialize<T>(T obj);

        T Deserialize<T>(string data);
    }
}

namespace XLabs.Serialization.JsonNET
{
    /// <summary>
    /// <see cref="IJsonSerializer"/> through Newtonsoft.Json with the given <see cref="Settings"/>.
    /// </summary>
    public class JsonSerializer : IJsonSerializer
    {
        public JsonSerializerSettings Settings { get; set; } = new JsonSerializerSettings();

        public string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public T Deserialize<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data, Settings);
        }
    }
}
