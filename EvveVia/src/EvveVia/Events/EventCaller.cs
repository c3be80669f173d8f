/*
 * Raises a plain or generic event handler only when it is not null, either directly or on a
 * thread-pool task through Task.Run. The caller member, file and line parameters are filled in at
 * the call site and passed along, but nothing shown reads them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace EvveVia.Events
{
    public static class EventCaller
    {
        public static void Invoke<T>(object sender, T args, EventHandler<T> handler, [CallerMemberName]string member = "", [CallerFilePath]string filepath = "", [CallerLineNumber]int line = 0) where T : EventArgs
        {
            // Copying the delegate into a local means the null check and the call use the same
            // delegate value.
            EventHandler<T> Handler = handler;
            if (null != Handler)
                Handler(sender, args);
        }

        public static void Invoke(object sender, EventHandler handler, [CallerMemberName]string member = "", [CallerFilePath]string filepath = "", [CallerLineNumber]int line = 0)
        {
            EventHandler Handler = handler;
            if (null != Handler)
                Handler(sender, new EventArgs());
        }

        public static Task InvokeAsync(object sender, EventHandler handler, [CallerMemberName]string member = "", [CallerFilePath]string filepath = "", [CallerLineNumber]int line = 0)
        {
            // The returned task may finish after this method returns, and an exception from a
            // handler is stored in that task instead of reaching the caller.
            return Task.Run(() => { Invoke(sender, handler, member, filepath, line); });
        }

        public static Task InvokeAsync<T>(object sender, T args, EventHandler<T> handler, [CallerMemberName]string member = "", [CallerFilePath]string filepath = "", [CallerLineNumber]int line = 0) where T : EventArgs
        {
            return Task.Run(() => { Invoke<T>(sender, args, handler, member, filepath, line); });
        }
    }
}
