using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DM.API
{
    public struct ServerConfiguration
    {
        public string BaseUrl { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int RetryDelayMs { get; set; }
        public int RetryCount { get; set; }
        public bool UseProxy { get; set; }
        public string ProxyHost { get; set; }
        public int? ProxyPort { get; set; }

        public bool Equals(ServerConfiguration other)
        {
            return string.Equals(BaseUrl, other.BaseUrl) && string.Equals(Username, other.Username) && string.Equals(Password, other.Password) && RetryDelayMs == other.RetryDelayMs && RetryCount == other.RetryCount && UseProxy == other.UseProxy && string.Equals(ProxyHost, other.ProxyHost) && ProxyPort == other.ProxyPort;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is ServerConfiguration && Equals((ServerConfiguration) obj);
        }

        public static bool operator ==(ServerConfiguration left, ServerConfiguration right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ServerConfiguration left, ServerConfiguration right)
        {
            return !left.Equals(right);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = BaseUrl != null ? BaseUrl.GetHashCode() : 0;
                hashCode = (hashCode*397) ^ (Username != null ? Username.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Password != null ? Password.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ RetryDelayMs;
                hashCode = (hashCode*397) ^ RetryCount;
                hashCode = (hashCode*397) ^ UseProxy.GetHashCode();
                hashCode = (hashCode*397) ^ (ProxyHost != null ? ProxyHost.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ ProxyPort.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            // Don't want to display a password in text
            var passwordHash = Password != null ? CreateHash() : null;
            return $"ServerConfiguration[BaseUrl: {BaseUrl}, Username: {Username}, Password (sha256): {passwordHash}, RetryDelayMs: {RetryDelayMs}, RetryCount: {RetryCount}, UseProxy: {UseProxy}, ProxyHost: {ProxyHost}, ProxyPort: {ProxyPort}]";
        }

        private string CreateHash()
        {
            using (var sha256 = SHA256.Create())
            {
                var hashbytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(Password));
                var strBuilder = new StringBuilder();
                foreach(var b in hashbytes)
                {
                    strBuilder.Append(b.ToString("x2"));
                }
                return strBuilder.ToString();
            }
        }
    }
}
