using DM.API.Model;
using RestSharp;

namespace DM.API
{
    public static class ResponseUtil
    {
        /// <summary>
        /// The server answers an upload with the id and revision of the stored document.
        /// </summary>
        public static DocumentKey ExtractDocumentKey(IRestResponse response)
        {
            return SimpleJson.SimpleJson.DeserializeObject<DocumentKey>(response.Content);
        }
    }
}
