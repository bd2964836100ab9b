using log4net;
using log4net.Appender;
using log4net.Util;
using System.Reflection;

namespace DM.Upload.Module.Configuration
{
    public static class ConfigurationContextualisation
    {
        /// <summary>
        /// Environment substitution runs before decryption, so ENV[NAME] may point at a variable
        /// holding ENC[...] and still end up decrypted; in the reverse order such a value would
        /// stay encrypted.
        /// </summary>
        public static DM.API.ServerConfiguration Reify(DM.API.ServerConfiguration configuration)
        {
            configuration = new EnvironmentalConfiguration().Reify(configuration);
            configuration = new EncryptedConfiguration().Reify(configuration);
            return configuration;
        }
    }

    public abstract class ConfigurationContextualiser
    {
        protected readonly ILog Log;

        protected ConfigurationContextualiser()
        {
            Log = LogManager.GetLogger(GetType());
        }

        /// <summary>
        /// Only BaseUrl, Username and Password are processed; the object is changed in place and
        /// the same instance is returned.
        /// </summary>
        public DM.API.ServerConfiguration Reify(DM.API.ServerConfiguration configuration)
        {
            Log.DebugFormat("Processing server configuration: {0}", configuration);
            configuration.BaseUrl = Decode(nameof(configuration.BaseUrl), configuration.BaseUrl);
            configuration.Username = Decode(nameof(configuration.Username), configuration.Username);
            configuration.Password = Decode(nameof(configuration.Password), configuration.Password);
            return configuration;
        }

        protected abstract string Decode(string variableName, string value);
    }

    public abstract class RegexConfigurationContextualiser : ConfigurationContextualiser
    {
        private readonly string _matchString;
        private readonly IValueParser _valueParser;

        protected RegexConfigurationContextualiser(string matchString, IValueParser valueParser)
        {
            _matchString = matchString;
            _valueParser = valueParser;
        }

        /// <summary>
        /// Null passes through, and a value with no marker is returned unchanged, so plain values
        /// need no prefix. The match is unanchored and only the captured group is used, so "a
        /// ENV[HOST] b" becomes the variable's value alone.
        /// </summary>
        protected override string Decode(string variableName, string value)
        {
            if (value == null) { return null; }

            var m = System.Text.RegularExpressions.Regex.Match(value, _matchString);
            if (m.Success) { return _valueParser.Parse(m.Groups["value"].Value); }

            Log.DebugFormat("Did not detect parsable value in variable [{0}]", variableName);
            return value;
        }
    }

    public class EnvironmentalConfiguration : RegexConfigurationContextualiser
    {
        /// <summary>
        /// \w* limits names to letters, digits and underscore; ENV[] matches with an empty name,
        /// which the parser then rejects.
        /// </summary>
        public EnvironmentalConfiguration()
            : base(@"ENV\[(?<value>\w*)\]", new EnvironmentParser())
        {
        }
    }

    public class EncryptedConfiguration : RegexConfigurationContextualiser
    {
        /// <summary>
        /// \S* admits base64 characters such as +, / and =, but whitespace inside the brackets
        /// prevents a match.
        /// </summary>
        public EncryptedConfiguration()
            : base(@"ENC\[(?<value>\S*)\]", new DecryptionParser())
        {
        }
    }

    public class ConfigurationException : System.Exception
    {
        public ConfigurationException(string message)
            : base(message)
        {

        }
    }
}
