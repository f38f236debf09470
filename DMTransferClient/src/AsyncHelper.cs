/*
 * Runs asynchronous delegates to completion on the calling thread. Each delegate starts on the
 * default thread-pool scheduler, its inner task is unwrapped, and the caller blocks on its result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DMTransferClient
{
    public static class AsyncHelper
    {
        /// <summary>
        /// The default scheduler keeps the delegate off any caller synchronization context while
        /// the caller blocks.
        /// </summary>
        private static readonly TaskFactory _taskFactory = new TaskFactory(CancellationToken.None, TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            return _taskFactory
              .StartNew(func)
              .Unwrap()
              .GetAwaiter()
              .GetResult();
        }
        
        public static void RunSync(Func<Task> func)
        {
            _taskFactory
              .StartNew(func)
              .Unwrap()
              .GetAwaiter()
              .GetResult();
        }
    }
}
