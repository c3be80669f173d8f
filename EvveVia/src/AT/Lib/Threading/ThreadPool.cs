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

            int minThreads, maxThreads;

            // The out names are misleading: the first is available worker threads and the second
            // is available I/O completion threads.
            System.Threading.ThreadPool.GetAvailableThreads(out minThreads, out maxThreads);

            Console.WriteLine("Available Threads");

            Console.WriteLine("WorkerThreads: {0}, CompletionPortThreads: {1}", minThreads, maxThreads);
        }
    }
}
