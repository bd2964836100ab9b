using log4net;
using System;
using System.Reflection;

namespace DM.Upload.Module.Configuration
{
    /// <summary>
    /// Decrypts the text captured from ENC[...] with a passphrase read from the environment.
    /// </summary>
    public class DecryptionParser : IValueParser
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        private const string PassphraseEnvironmentVar = "EFS_LN_UPLOAD_MODULE_PASSPHRASE";

        public string Parse(string encryptedValue)
        {
            Log.DebugFormat("Decrypting value: [{0}]", encryptedValue);
            return CryptoUtil.Decrypt(encryptedValue, GetPassPhrase());
        }

        /// <summary>
        /// An unset or empty variable raises ConfigurationException rather than decrypting with an
        /// empty passphrase.
        /// </summary>
        private static string GetPassPhrase()
        {
            var passPhrase = Environment.GetEnvironmentVariable(PassphraseEnvironmentVar);
            if (string.IsNullOrEmpty(passPhrase))
            {
                throw new ConfigurationException($"Did not find decryption passphrase in environment variable {PassphraseEnvironmentVar}");
            }

            return passPhrase;
        }
    }
}
