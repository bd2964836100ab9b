// Stand-in for the SimpleJson package, which no registry serves. RestSharp 106 carries the same
// code as RestSharp.SimpleJson; this class hands on to it, so the strategy set here is the one
// RestSharp uses for its JSON bodies too. PocoJsonSerializerStrategy is RestSharp's own
// (public), reached through the files' `using RestSharp;`.
namespace SimpleJson
{
    public static class SimpleJson
    {
        public static RestSharp.IJsonSerializerStrategy CurrentJsonSerializerStrategy
        {
            get { return RestSharp.SimpleJson.CurrentJsonSerializerStrategy; }
            set { RestSharp.SimpleJson.CurrentJsonSerializerStrategy = value; }
        }

        public static string SerializeObject(object json)
        {
            return RestSharp.SimpleJson.SerializeObject(json);
        }

        public static T DeserializeObject<T>(string json)
        {
            return RestSharp.SimpleJson.DeserializeObject<T>(json);
        }
    }
}
