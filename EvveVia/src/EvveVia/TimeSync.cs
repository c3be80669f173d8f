using System;
using System.Diagnostics;

namespace EvveVia
{
    /// <summary>
    /// 이 클래스는 Admin 권한을 필요로 합니다.
    /// </summary>
    public class TimeSync
    {
        #region [ DATA \\

        /// <summary>
        /// 텍스트의 값으로 다양한 타입을 나타낼 수 있습니다
        /// </summary>            
        public enum TimeServers
	    {
            /// <summary>
            /// KT 시간서버: 주소(ntp.kornet.net)
            /// </summary>
            [System.ComponentModel.Description("ntp.kornet.net")]
            KT,

            /// <summary>
            /// LG유플러스 시간서버: 주소(time.bora.net)
            /// </summary>
            [System.ComponentModel.Description("time.bora.net")]
            LG유플러스,

            /// <summary>
            /// 한국표준과학연구원 시간서버: 주소(time.kriss.re.kr)
            /// </summary>
            [System.ComponentModel.Description("time.kriss.re.kr")]
            한국표준과학연구원KRISS,

            /// <summary>
            /// 아이네트호스팅 시간서버: 주소(time.nuri.net)
            /// </summary>
            [System.ComponentModel.Description("time.nuri.net")]
            아이네트호스팅,

            /// <summary>
            /// NIST 시간서버: 주소(time.nist.gov)
            /// </summary>
            [System.ComponentModel.Description("time.nist.gov")]
            NIST,

            /// <summary>
            /// 마이크로소프트 시간서버: 주소(time.windows.com)
            /// </summary>
            [System.ComponentModel.Description("time.windows.com")]
            마이크로소프트
	    }

        #endregion \\

        /// <summary>
        /// * note:<br />
        /// 네트워크 서버의 시간의 신뢰성이 의문시 되는 경우 사용됨.<br />
        /// ntp.kornet.net : 시간서버: KT server(pool.ntp.org:기업과 계약하여 운영)<br />
        /// time.bora.net : 시간서버: LG 유플러스<br />
        /// time.kriss.re.kr : 시간서버: 한국표준과학연구원(KRISS)<br />
        /// time.nuri.net : 아이네트호스팅 회사(IDC시설), 시간서버<br />
        /// time.nist.gov : 시간서버: NIST(국립 컴퓨터 기술 연구소): 2012년 12월 12일에 timecenter.lanl.gov로 변경 예정<br />
        /// time.windows.com : 시간서버: Microsoft 사의 시간서버<br />
        /// ntp.kriss.re.kr : 시간서버<br />
        /// timer.nrf.re.kr : 시간서버<br />
        /// tock.usno.navy.mil : 시간서버: 군(Naval Observatory(USNO))<br />
        /// time-c.timefreq.bldrdoc.gov: 시간서버<br />
        /// utcnist2.colorado.edu: 시간서버: 국립표준기술연구소(NIST Internet Time Service)<br />
        /// </summary>
        /// <param name="timeserver">TimeServers 열거형 사용</param>
        /// <param name="changephaseCorrection"></param>
        public static void SyncLocalTime(TimeServers timeserver, bool changephaseCorrection)
        {
            // GetDescription reads the Description attribute, so each enum member maps to the host
            // name in it.
            SyncLocalTime(timeserver.GetDescription(), changephaseCorrection);
        }

        /// <summary>
        ///  SNTP/NTP 서버들입니다. 
        ///     ntp.kornet.net : 시간서버: KT server(위 문서에서는 pool.ntp.org:기업과 계약하여 운영)
        ///     time.bora.net : 시간서버: LG 유플러스
        ///     time.kriss.re.kr : 시간서버: 한국표준과학연구원(KRISS), 원래는 time2.kriss.re.kr
        ///     time.nuri.net : 아이네트호스팅 회사(IDC시설), 시간서버
        ///     time.nist.gov : 시간서버: NIST(정확: 국립 컴퓨터 기술 연구소), 2012년 12월 12일에 timecenter.lanl.gov로 변경 예정
        ///     time.windows.com : 시간서버: Microsoft 사의 시간서버
        ///     ntp.kriss.re.kr : 시간서버
        ///     timer.nrf.re.kr : 시간서버
        ///     tock.usno.navy.mil : 시간서버: 군(U.S.)(Naval Observatory(USNO))
        ///     time-c.timefreq.bldrdoc.gov: 시간서버
        ///     utcnist2.colorado.edu: 시간서버: NIST(National Institute of Standards and Technology (NIST) Internet Time Service)
        /// </summary>
        /// <param name="sntpServer"></param>
        /// <param name="changephaseCorrection"></param>
        public static void SyncLocalTime(string sntpServer, bool changephaseCorrection)
        {
            ProcessStartInfo psInfo = new ProcessStartInfo();
            psInfo.UseShellExecute = false;
            psInfo.CreateNoWindow = true;

            Process process;

            // WCTime -> Windows CE(WinCE)와 PDA 시간 동기화를 관리하는 응용 프로그램
            // w32tm -> 윈도우 time 유틸리티

            if (changephaseCorrection)
            {
                // 대화형 서비스 서버와의 동기화 허용
                psInfo.FileName = "reg";
                // 0xFFFFFFFF removes the limit on how far forward the clock may jump, so a large
                // offset is still applied.
                psInfo.Arguments = "add \"HKLM\\SYSTEM\\CurrentControlSet\\Services\\W32Time\\Config\" /v MaxPosPhaseCorrection /t REG_DWORD /d 0xFFFFFFFF /f";
                process = Process.Start(psInfo);
                process.WaitForExit();
                process.Close();

                psInfo.FileName = "reg";
                psInfo.Arguments = "add \"HKLM\\SYSTEM\\CurrentControlSet\\Services\\W32Time\\Config\" /v MaxNegPhaseCorrection /t REG_DWORD /d 0xFFFFFFFF /f";
                process = Process.Start(psInfo);
                process.WaitForExit();
                process.Close();
            }

            // The service must be running for the config /update call to reach it.
            psInfo.FileName = "net";
            psInfo.Arguments = "start w32time";
            process = Process.Start(psInfo);
            process.WaitForExit();
            process.Close();

            // /config -> 구성
            // /update -> 성공 또는 실패시 모두에서 명령 완료(백그라운드)
            psInfo.FileName = "w32tm";
            // Quotes are removed so the server name cannot break out of the quoted argument. With
            // null, an empty peer list is sent.
            psInfo.Arguments = string.Format("/config /syncfromflags:manual /manualpeerlist:\"{0}\" /update", (sntpServer ?? string.Empty).Replace("\"", ""));
            process = Process.Start(psInfo);
            process.WaitForExit();
            process.Close();

            // Restarting makes the service reload the new peer list before the resync.
            psInfo.FileName = "net";
            psInfo.Arguments = "stop w32time";
            process = Process.Start(psInfo);
            process.WaitForExit();
            process.Close();

            psInfo.FileName = "net";
            psInfo.Arguments = "start w32time";
            process = Process.Start(psInfo);
            process.WaitForExit();
            process.Close();

            // /resync -> 이 명령은 체결 시 사용되며 명령이 완료되면 각 서버에 패킷을 보낸다음 시스템 클럭에 적용됩니다.
            psInfo.FileName = "w32tm";
            psInfo.Arguments = "/resync";
            process = Process.Start(psInfo);
            process.WaitForExit();
            process.Close();
        }
    }
}
