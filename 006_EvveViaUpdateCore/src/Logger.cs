using System;
using System.IO;
using EvveVia.Log4net;

namespace EvveVia.UpdateCore
{
    public class Logger : LoggerForInheritance<Logger>
    {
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
        public static void Log(this Exception ex)
        {
            Logger.Log(ex, true);
        }

        public static void Log(this string message)
        {
            Logger.Log(message);
        }
    }
}
