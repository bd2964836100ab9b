using System.Reflection;
using log4net;

namespace DM.API
{
    public class RestClientFacadeFactory : IRestClientFacadeFactory
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ServerConfiguration _configuration;
        private readonly string _userAgent;

        public RestClientFacadeFactory(ServerConfiguration configuration, string userAgent)
        {
            _configuration = configuration;
            _userAgent = userAgent;
        }

        public IRestClientFacade Create()
        {
            Log.DebugFormat("Creating RestClientFacade with BaseUrl: [{0}]", _configuration.BaseUrl);
            return new RestClientFacade(_configuration, _userAgent);
        }
    }
}
