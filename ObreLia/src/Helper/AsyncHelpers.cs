using System;
using System.Threading.Tasks;

namespace ObreLia.Helper
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs the task to its end on a worker thread, so it cannot wait on the caller's thread,
        /// and rethrows its exception.
        /// </summary>
        public static void RunSync(Func<Task> task)
        {
            Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
