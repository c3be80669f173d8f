/*
 * Prints the current thread's hash code, whether it is a pool thread, and the runtime pool's free
 * worker and completion-port thread counts to the console.
 */
using System;
using System.Threading;

namespace AT.Lib.Threading
{
    public static class ThreadPool
    {
        public static void ShowThreadsInfo()
        {
            Console.WriteLine("Thread HashCode: {0}", Thread.CurrentThread.GetHashCode());
            Console.WriteLine("Is Thread Pool? : {0}", Thread.CurrentThread.IsThreadPoolThread);

            int workerThreads, completionPortThreads;

            // Fully qualified because this class is itself named ThreadPool.
            System.Threading.ThreadPool.GetAvailableThreads(out workerThreads, out completionPortThreads);

            Console.WriteLine("Available Threads");

            Console.WriteLine("WorkerThreads: {0}, CompletionPortThreads: {1}", workerThreads, completionPortThreads);
        }
    }
}
