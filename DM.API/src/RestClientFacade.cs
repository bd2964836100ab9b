using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using DM.API.Model;
using DM.API.Resources;
using log4net;
using RestSharp;
using SimpleJson;

namespace DM.API
{
    public class RestClientFacade : IRestClientFacade
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly ISet<Method> UnsafeMethods = new HashSet<Method>
        {
            Method.POST,
            Method.PUT,
            Method.DELETE
        };

        private const string SessionIdCookieName = "JSESSIONID";
        private const string XsrfCookieName = "DM-XSRF-TOKEN";
        private const string XsrfHeaderName = "X-XSRF-TOKEN";

        private readonly CookieContainer _cookieContainer = new CookieContainer();
        private readonly RestClient _client;
        private readonly Credentials _credentials;
        private readonly Uri _restUri;
        private readonly Func<RetryStrategy> _retryStrategy;
        private readonly Func<RetryStrategy> _logoutRetryStrategy = () => RetryStrategy.Timeout(250, 250, 250, 250);

        static RestClientFacade()
        {
            // Need our properties as lowercase to match against DM
            SimpleJson.SimpleJson.CurrentJsonSerializerStrategy = new LowercaseJsonSerializerStrategy();
        }

        internal RestClientFacade(ServerConfiguration configuration, string userAgent)
        {
            _credentials = new Credentials
            {
                Username = configuration.Username,
                Password = configuration.Password
            };

            _restUri = new Uri(NormalisedBaseUrl(configuration) + "rest/v1");

            _client = new RestClient(_restUri) {
                CookieContainer = _cookieContainer,
                UserAgent = userAgent
            };

            if (configuration.UseProxy)
            {
                _client.Proxy = new WebProxy(string.Format("http://{0}:{1}", configuration.ProxyHost, configuration.ProxyPort), false);
            }

            _retryStrategy = () => RetryStrategy.Timeout(Enumerable.Range(0, configuration.RetryCount).Select(r => configuration.RetryDelayMs).ToArray());
        }

        private static string NormalisedBaseUrl(ServerConfiguration configuration)
        {
            var baseUrl = configuration.BaseUrl;
            return baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
        }

        private void Login()
        {
            Log.Debug("Logging in...");
            var request = new RestRequest("sessions", Method.POST) {RequestFormat = DataFormat.Json};
            request.AddJsonBody(_credentials);

            AddXsrfToken(request);

            var loginResponse = _client.Execute(request);

            if (loginResponse.ResponseStatus == ResponseStatus.Completed && loginResponse.StatusCode == HttpStatusCode.OK)
                return;

            Log.Debug($"Login failed with... Status: [{loginResponse.StatusCode}], Content [{loginResponse.Content}]");
            if (loginResponse.StatusCode == HttpStatusCode.Unauthorized)
                throw new ResourceException("Could not login - DM credentials incorrect");
        }

        public void Logout()
        {
            Log.Debug("Logging out");
            var logoutRequest = new RestRequest("sessions", Method.DELETE) {RequestFormat = DataFormat.Json};
            try
            {
                WithRetry.Do(() => DoExecute(logoutRequest, false), _logoutRetryStrategy);
            }
            catch (Exception ex)
            {
                Log.Warn("Ignoring exception during logout (usually means we can't connect to DM)", ex);
            }
        }

        public IRestResponse Execute(IRestRequest request)
        {
            return WithRetry.Do(() => DoExecute(request), _retryStrategy);
        }

        public IRestResponse<T> Execute<T>(IRestRequest request) where T : new()
        {
            return WithRetry.Do(() => DoExecute<T>(request), _retryStrategy);
        }

        private RetryableFunction<IRestResponse> DoExecute(IRestRequest request, bool tryLogin = true)
        {
            AddXsrfToken(request);
            Log.Debug("Performing request");
            var response = _client.Execute(request);

            if (response.StatusCode == HttpStatusCode.Unauthorized & tryLogin)
            {
                Log.Debug("Not authorised - logging in before replaying request");
                Login();
                return DoExecute(request, false);
            }

            var checkResult = ResponseChecker.check(response);
            return new RetryableFunction<IRestResponse>
            {
                Success = checkResult.Success,
                Retry = checkResult.Retry,
                Exception = checkResult.Exception,
                ReturnValue = response
            };
        }

        private RetryableFunction<IRestResponse<T>> DoExecute<T>(IRestRequest request, bool tryLogin = true) where T : new()
        {   
            AddXsrfToken(request);
            Log.Debug("Performing request");
            var response = _client.Execute<T>(request);

            if (response.StatusCode == HttpStatusCode.Unauthorized & tryLogin)
            {
                Log.Debug("Not authorised - logging in before replaying request");
                Login();
                return DoExecute<T>(request, false);
            }
            var checkResult = ResponseChecker.check(response);
            return new RetryableFunction<IRestResponse<T>>
            {
                Success = checkResult.Success,
                Retry = checkResult.Retry,
                Exception = checkResult.Exception,
                ReturnValue = response
            };
        }

        private void AddXsrfToken(IRestRequest request)
        {
            if (!UnsafeMethods.Contains(request.Method))
            {
                return;
            }
            var xsrfToken = _cookieContainer
                .GetCookies(_restUri).Cast<Cookie>()
                .Where(cookie => cookie.Name == XsrfCookieName)
                .Select(cookie => cookie.Value)
                .DefaultIfEmpty("")
                .First();
            Log.DebugFormat("Adding XSRFToken: [{0}]", xsrfToken);
            request.AddOrUpdateParameter(XsrfHeaderName, xsrfToken, ParameterType.HttpHeader);
        }

        public override string ToString()
        {
            var sessionId = _cookieContainer
                .GetCookies(_restUri).Cast<Cookie>()
                .Where(cookie => cookie.Name == SessionIdCookieName)
                .Select(cookie => cookie.Value)
                .DefaultIfEmpty("")
                .First();
            return "ServerSession[sessionId=" + sessionId + "]";
        }
    }

    class LowercaseJsonSerializerStrategy : PocoJsonSerializerStrategy
    {
        protected override string MapClrMemberNameToJsonFieldName(string clrPropertyName)
        {
            return char.ToLower(clrPropertyName[0]) + clrPropertyName.Substring(1);
        }
    }
}
