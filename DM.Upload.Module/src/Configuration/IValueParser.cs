namespace DM.Upload.Module.Configuration
{
    /// <summary>
    /// Turns the text captured by a configuration marker into the value actually used.
    /// </summary>
    public interface IValueParser
    {
        string Parse(string value);
    }
}
