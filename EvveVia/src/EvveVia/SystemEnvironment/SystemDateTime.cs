using System;
using System.Net.Sockets;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using EvveVia.Native;

namespace EvveVia.SystemEnvironment
{
    /// <summary>
    /// 네트워크로 시간 동기화 및 시스템 시간을 설정합니다.
    /// </summary>
    class SystemDateTime
    {
        /// <summary>
        /// 인터넷으로 시간으로 오늘이 시간을 가져옵니다.
        /// </summary>
        public DateTime GetInternetTime()
        {
            // NIST 시간 서버 (국립 표준 기술 연구소(NIST)는 고정밀 시간 코드 방송을 제공합니다.)
            var client = new TcpClient("time.nist.gov", 13);

            using (var streamReader = new StreamReader(client.GetStream()))
            {
                // The daytime service sends one line and then closes the connection, so ReadToEnd
                // returns when the server disconnects.
                var response = streamReader.ReadToEnd();

                // NIST 서버로 부터 받은 결과에서 뽑아옴..
                var utcDateTimeString = response.Substring(7, 17);

                // 결과를 파싱..
                return DateTime.ParseExact(utcDateTimeString, "yy-MM-dd HH:mm:ss",
                            CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
            }
        }

        /// <summary>
        /// 시스템에 시간을 설정합니다.
        /// </summary>
        /// <param name="datetime"></param>
        public bool SetSystemTime(DateTime datetime)
        {
            // The Win32 SetSystemTime call expects UTC, so local values are converted first.
            // Milliseconds are left at 0.
            var time = datetime.ToUniversalTime();

            var sysTime = new SYSTEMTIME();

            sysTime.wYear = (ushort) time.Year;
            sysTime.wMonth = (ushort) time.Month;
            sysTime.wDay = (ushort) time.Day;
            sysTime.wHour = (ushort) time.Hour;
            sysTime.wMinute = (ushort) time.Minute;
            sysTime.wSecond = (ushort) time.Second;

            int iRet = NativeMethods.SetSystemTime(ref sysTime);

            // A zero return means failure, for example when the process lacks the right to change
            // the system time.
            if (iRet == 0) return false;

            return true;
        }
    }
}
