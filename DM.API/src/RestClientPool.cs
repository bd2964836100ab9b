using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;

namespace DM.API
{
    public class RestClientPool : IRestClientPool
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IRestClientFacadeFactory _clientFacadeFactory;
        private readonly Stack<IRestClientFacade> _availableRestClients = new Stack<IRestClientFacade>();
        private readonly ISet<IRestClientFacade> _loanedRestClients = new HashSet<IRestClientFacade>();

        public RestClientPool(IRestClientFacadeFactory clientFacadeFactory)
        {
            _clientFacadeFactory = clientFacadeFactory;
        }

        public IRestClientFacade Borrow()
        {
            Log.Debug("Borrowing session");
            lock (_availableRestClients)
            {
                IRestClientFacade freeSession;
                if (_availableRestClients.Count > 0)
                {
                    Log.Debug("Popped existing session");
                    freeSession = _availableRestClients.Pop();
                }
                else
                {
                    Log.Debug("Pool exhausted - creating new session");
                    freeSession = _clientFacadeFactory.Create();
                }
                _loanedRestClients.Add(freeSession);
                Log.DebugFormat("Borrowing session: {0}", freeSession);
                return freeSession;
            }
        }

        public void Release(IRestClientFacade session)
        {
            Log.DebugFormat("Returning session: {0}", session);
            lock (_availableRestClients)
            {
                _loanedRestClients.Remove(session);
                _availableRestClients.Push(session);
            }
        }

        public void Shutdown()
        {
            Log.DebugFormat("Shutting down session pool");
            lock(_availableRestClients) {
                _availableRestClients.AsParallel().ForAll(session =>
                {
                    Log.DebugFormat("Logging out: {0}", session);
                    session.Logout();
                });
                _availableRestClients.Clear();
                _loanedRestClients.AsParallel().ForAll(session =>
                {
                    Log.WarnFormat("Logging out while loaned: {0}", session);
                    session.Logout();
                });
                _loanedRestClients.Clear();
            }
        }

        internal int AvailableClientCount()
        {
            return _availableRestClients.Count;
        }

        internal int LoanedClientCount()
        {
            return _loanedRestClients.Count;
        }
    }
}
