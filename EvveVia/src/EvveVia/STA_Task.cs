/*
 * Runs a function on a new dedicated STA thread and hands back its result or exception through a
 * Task backed by a TaskCompletionSource.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace EvveVia
{
    public class STA_Task
    {
        /// <summary>
        /// STA 스레드에서 함수를 실행하는 Task를 시작합니다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="func"></param>
        /// <returns></returns>
        public static Task<T> StartSTATask<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>();

            Thread thread = new Thread(() =>
                {
                    try
                    {
                        tcs.SetResult(func());
                    }
                    catch (Exception e)
                    {
                        // Exceptions from func fault the returned task instead of ending the
                        // thread unhandled.
                        tcs.SetException(e);
                    }
                });

            // Apartment state must be set before Start; it cannot be changed once the thread runs.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            return tcs.Task;
        }
    }
}
