using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using DM.API.Model;
using DM.API.Resources;
using log4net;
using RestSharp;
using SimpleJson;

namespace DM.API
{
    public static class ResponseChecker
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static ResponseResult check(IRestResponse response)
        {
            Log.DebugFormat("Checking REST response with StatusCode: {0} and Content: {1}", response.StatusCode, response.Content);

            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                case HttpStatusCode.NoContent:
                    return new ResponseResult { Success = true };
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.Forbidden:
                    return new ResponseResult
                    {
                        Success = false,
                        Retry = false,
                        Exception = new ResourceException(string.Format("Did not execute request successfully - received {0} from the server", response.StatusCode))
                    };
                case HttpStatusCode.NotFound:
                    return CheckNotFound(response);
                case HttpStatusCode.InternalServerError:
                case HttpStatusCode.ServiceUnavailable:
                    return new ResponseResult
                    {
                        Success = false,
                        Retry = true,
                        Exception = new ResourceException("General error in DM. Body was: ["+ response.Content +"]", response.ErrorException)
                    };
                default:
                    var innerException = response.ErrorException?.InnerException;
                    if (innerException != null && innerException.GetType() == typeof(SocketException))
                    {
                        return new ResponseResult
                        {
                            Success = false,
                            Retry = true,
                            Exception = new ResourceException("Network communication error with DM", response.ErrorException)
                        };
                    }
                    return new ResponseResult { Success = false, Retry = false };
            }
        }

        private static ResponseResult CheckNotFound(IRestResponse response)
        {
            Log.DebugFormat("Checking if 404 is caused by application or webserver. Content-Type is {0}", response.ContentType);
            if (response.ContentType != "application/json")
            {
                return new ResponseResult
                {
                    Success = false,
                    Retry   = true,
                    Exception = new ResourceException("Received StatusCode 404, but Content-Type is [" + response.ContentType + "] - looks like DM is not deployed")
                };
            }
            var restError = SimpleJson.SimpleJson.DeserializeObject<RestError>(response.Content);
            if (restError != null && restError.ErrorCode == 404)
            {
                // This "Error" checks out! A failed request to /foo should give us a 404, and we've receiver an error object that says 404
                return new ResponseResult { Success = true };
            }
            // Same status code, same content type, but not the "Error" we're expecting.. Retry this, but raise the app exception
            return new ResponseResult
            {
                Success = false,
                Retry = true,
                Exception = new ResourceException("Received StatusCode 404, Content-Type is 'application/json', but response body was: ["+response.Content+"]")
            };
        }
    }

    public class ResponseResult
    {
        public bool Success { get; set; }
        public bool Retry { get; set; }
        public Exception Exception { get; set; }

        public override string ToString()
        {
            return $"ResponseResult[Success: {Success}, Retry: {Retry}, Exception: {Exception}]";
        }
    }
}
