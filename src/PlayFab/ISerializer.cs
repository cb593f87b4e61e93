/*
 * Contract for turning objects into JSON strings and back, optionally with a serializer strategy
 * object.
 */
namespace PlayFab
{
    public interface ISerializer
    {
        T DeserializeObject<T>(string json);
        T DeserializeObject<T>(string json, object jsonSerializerStrategy);
        string SerializeObject(object json);
        string SerializeObject(object json, object jsonSerializerStrategy);
    }
}
