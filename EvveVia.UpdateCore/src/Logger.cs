/*
 * Gives the update code one shared logger plus extension methods that let exceptions and strings
 * log themselves. The static constructor sets the log file prefix and a Log folder under the
 * application base directory.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using EvveVia.Log4net;

namespace EvveVia.UpdateCore
{
    public class Logger : LoggerForInheritance<Logger>
    {
        /// <summary>
        /// Runs once, before the first use of Logger.
        /// </summary>
        static Logger()
        {
            // 실행 파일 폴더의 Log 폴더
            CreateLogger("UpdateCore_", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"));
        }
    }

    /// <summary>
    /// 예외와 문자열을 바로 로그로 남기는 확장 함수
    /// </summary>
    public static class LoggerExtension
    {
        /// <summary>
        /// The caller attributes record where ex.Log() was called, not where the exception was
        /// thrown.
        /// </summary>
        public static void Log(this Exception ex
            , [CallerMemberName] string memberName = ""
            , [CallerFilePath] string sourceFilePath = ""
            , [CallerLineNumber] int sourceLineNumber = 0)
        {
            Logger.Log(ex, true, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Log(this string message)
        {
            Logger.Log(message);
        }
    }
}
