/*
 * Contract for lending REST client facades out, taking them back, and shutting the whole pool
 * down.
 */
namespace DM.API
{
    public interface IRestClientPool
    {
        IRestClientFacade Borrow();

        void Release(IRestClientFacade session);

        void Shutdown();
    }
}
