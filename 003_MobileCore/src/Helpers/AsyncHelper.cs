using System;
using System.Threading.Tasks;

namespace Mobile.Core.Helpers
{
    /// <summary>
    /// Runs asynchronous work to completion from synchronous code. The work runs on the thread
    /// pool, so a caller on the UI thread does not deadlock on its own context.
    /// </summary>
    public static class AsyncHelper
    {
        public static T RunSync<T>(Func<Task<T>> func)
        {
            return Task.Run(func).GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            Task.Run(func).GetAwaiter().GetResult();
        }
    }
}
