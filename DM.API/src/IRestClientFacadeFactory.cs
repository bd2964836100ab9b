/*
 * Contract for making new REST client facades, one for each Create call.
 */
namespace DM.API
{
    public interface IRestClientFacadeFactory
    {
        IRestClientFacade Create();
    }
}
