using System;
using System.Threading.Tasks;

namespace Mobile.Core.Helpers
{
    public static class TaskExtensions
    {
        /// <summary>
        /// The task's result, or a TimeoutException when it has not finished in time.
        /// </summary>
        public static async Task<T> TimeoutAfter<T>(this Task<T> task, int millisecondsTimeout)
        {
            if (task == await Task.WhenAny(task, Task.Delay(millisecondsTimeout)))
            {
                return await task;
            }
            throw new TimeoutException();
        }
    }
}
