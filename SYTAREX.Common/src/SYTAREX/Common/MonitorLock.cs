/*
 * Wraps Monitor.TryEnter and Monitor.Exit in a disposable object so a lock can be held for a using
 * block, writing each attempt, success, failure and release to the console with the thread id. The
 * constructor throws TimeoutException when the lock isn't taken within the timeout, so no instance
 * exists and there is nothing to dispose.
 */
using System;
using System.Threading;

namespace SYTAREX.Common
{
    public class MonitorLock : IDisposable
    {
        private readonly object _l;
        private readonly string info;
        /// <summary>
        /// The default timeout is 5000 ms; info only labels the console lines and the exception
        /// message.
        /// </summary>
        public static MonitorLock CreateLock(object value, int timeout = 5000, string info = "")
        {
            return new MonitorLock(value, timeout, info);
        }
        protected MonitorLock(object l, int timeout = 5000, string info = "")
        {
            this.info = info;
            this._l = l;
            var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
            Console.WriteLine("{3} Lock {0} attempt by {1} {2}", _l, info, Thread.CurrentThread.ManagedThreadId, now);
            if (Monitor.TryEnter(_l, timeout))
            {
                Console.WriteLine("{3} Lock {0} held by {1} {2}", _l, info, Thread.CurrentThread.ManagedThreadId, now);
            }
            else
            {
                Console.WriteLine("{3} Failed to Lock {0} by {1} {2}", _l, info, Thread.CurrentThread.ManagedThreadId, now);
                _l = null;
                throw new TimeoutException(string.Format("Failed to acquire lock {0} within {1} ms ({2})", l, timeout, info));
            }
        }
        /// <summary>
        /// Monitor.Exit must run on the thread that took the lock, so dispose this object on the
        /// thread that created it.
        /// </summary>
        public void Dispose()
        {
            if (_l != null)
            {
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
                Monitor.Exit(_l);
                Console.WriteLine("{3} Lock {0} released by {1} {2}", _l, info, Thread.CurrentThread.ManagedThreadId, now);
            }
        }
    }
}
