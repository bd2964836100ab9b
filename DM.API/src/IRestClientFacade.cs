/*
 * Contract for one REST client session: runs raw or typed requests and logs the session out.
 */
using RestSharp;

namespace DM.API
{
    public interface IRestClientFacade
    {
        IRestResponse Execute(IRestRequest request);

        IRestResponse<T> Execute<T>(IRestRequest request) where T : new();

        void Logout();
    }
}
