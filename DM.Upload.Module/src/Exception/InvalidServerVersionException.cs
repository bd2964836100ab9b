namespace DM.API.Exception
{
    /// <summary>
    /// The server's system info cannot be read. This namespace lives in the module's assembly: in
    /// DM.API's it would hide System.Exception from the code there.
    /// </summary>
    public class InvalidServerVersionException : System.Exception
    {
        public InvalidServerVersionException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
