using RestSharp;

namespace DM.API.Model
{
    /// <summary>
    /// What travels beside the document in a multipart upload: its file.
    /// </summary>
    public class DocumentOptionals
    {
        public DocumentFile File { get; set; }

        public void Apply(IRestRequest request)
        {
            request.AddFile("file", File.Data, "document." + File.Extension);
        }

        public override string ToString()
        {
            return $"DocumentOptionals[File: {File.Extension}, {File.Data?.Length} bytes]";
        }
    }
}
