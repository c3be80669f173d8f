using System.IO;
using System.Reflection;
using EvveVia;
using EvveVia.Log4net;

namespace EvveVia.Devices.AutoStamper.AT50
{
    public class Logger : LoggerForInheritance<Logger>
    {
        /// <summary>
        /// Log4net 설정(기본)
        /// 외부 참조 문제로 처리가 안되다면 어쩔 수 없이 UI단에서 처리해야 함.
        /// </summary>
        public static void CreateLoggerDefault()
        {
            string logFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // Log files are written to a Log folder beside the entry executable, with names
            // starting "AT50_".
            CreateLogger("AT50_", Path.Combine(logFolder, "Log"), false, false);
        }
    }
}
