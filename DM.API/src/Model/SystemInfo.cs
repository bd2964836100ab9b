/*
 * Small server payloads: the system info carrying the version text, an error with code and
 * message, and login credentials.
 */
namespace DM.API.Model
{
    public class SystemInfo
    {
        public string Version { get; set; }

        public override string ToString()
        {
            return $"SystemInfo[Version: {Version}]";
        }
    }

    public class RestError
    {
        public int ErrorCode { get; set; }
        public string Message { get; set; }
    }

    public class Credentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
