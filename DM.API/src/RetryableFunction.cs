using System;
using System.Reflection;
using log4net;

namespace DM.API
{
    public static class WithRetry
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static T Do<T>(Func<RetryableFunction<T>> function, Func<RetryStrategy> strategyGenerator = null)
        {
            var retryStrategy = strategyGenerator != null ? strategyGenerator() : RetryStrategy.Default();
            while (true)
            {
                Log.Debug("Start retryable call");
                var outcome = function();
                Log.DebugFormat("Got result: {0}", outcome);
                if (outcome.Success)
                {
                    return outcome.ReturnValue;
                }
                if (outcome.Retry && retryStrategy.Retry())
                {
                    Log.DebugFormat("Retrying...");
                    continue;
                }
                if (outcome.Exception != null)
                {
                    throw new Exception("Request failed and there are no more retries", outcome.Exception);
                }
                else
                {
                    Log.Warn("Request failed and there are no more retries");
                    return outcome.ReturnValue;
                }
            }
        }
    }     
    
    public abstract class RetryStrategy
    {
        public abstract bool Retry();

        public static RetryStrategy Timeout(params int[] timeoutsMs)
        {
            return new TimeoutStrategy(timeoutsMs);
        }

        public static RetryStrategy Default()
        {
            return new TimeoutStrategy(1000, 3000, 5000, 7000);
        }

        public static RetryStrategy NoRetries()
        {
            return new NoRetryStrategy();
        }

        protected RetryStrategy()
        {
        }

        private class NoRetryStrategy : RetryStrategy
        {
            public override bool Retry()
            {
                return false;
            }
        }

        private class TimeoutStrategy : RetryStrategy
        {
            private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

            private int _attemptRemaining;
            private int  _timeoutIndex;
            private readonly int[] _timeoutsMs;

            public TimeoutStrategy (params int[]  timeoutsMs)
            {
                _timeoutsMs      = timeoutsMs;
                _attemptRemaining = timeoutsMs.Length;
                _timeoutIndex     = 0;
            }

            public override bool Retry()
            {
                if (_attemptRemaining-- > 0)
                {
                    Log.WarnFormat("Call failure - will retry (attempt {0}) after {1} milliseconds", _timeoutIndex + 1, _timeoutsMs[_timeoutIndex]);
                    System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(_timeoutsMs[_timeoutIndex++]));
                    return true;
                }
                Log.ErrorFormat("Wrapped call failed after {0} attempts", _timeoutsMs.Length);
                return false;
            }
        }
    }

    public class RetryableFunction<T>
    {
        public bool Success { get; set; }

        public bool Retry { get; set; }

        public T ReturnValue { get; set; }

        public Exception Exception { get; set; }

        public override string ToString()
        {
            return $"RetryableFunction[Success: {Success}, Retry: {Retry}, ReturnValue: {ReturnValue}, Exception: {Exception}]";
        }
    }
}
