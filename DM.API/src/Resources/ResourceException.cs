/*
 * Exception the DM.API resources throw when a server call fails, with or without the underlying
 * cause.
 */
namespace DM.API.Resources
{
    public class ResourceException : System.Exception
    {
        public ResourceException(string message)
            : base(message)
        {
        }

        public ResourceException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
