/*
 * Wraps a System.IO.Ports.SerialPort with a background thread that reads incoming bytes and passes
 * each chunk to the virtual OnDataReceived for derived classes to parse. Open closes any current
 * port, opens a new one with the stored settings and starts a reader thread tied to that port
 * instance. Close clears the Port field first, so the reader loop sees the change and exits, and
 * then waits briefly for it. The Port field is the state shared between callers and the reader
 * thread. Logging goes through optional delegates and is skipped when none is set.
 */
using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;

namespace EvveVia.Devices
{
    /// <summary>
    /// 기본 시리얼 통신 - 포트 열기/닫기, 전송, 수신 쓰레드
    /// </summary>
    public class SimpleSerialPort
    {
        #region 변수

        private SerialPort Port;
        private Thread ReceiveThread;

        /// <summary>
        /// The defaults are 9600 baud, 8 data bits, no parity and one stop bit. SetPortInfo
        /// replaces them, and only later Open calls use the new values.
        /// </summary>
        private int BaudRate = 9600;
        private int DataBits = 8;
        private Parity Parity = Parity.None;
        private StopBits StopBits = StopBits.One;

        #endregion

        /// <summary>
        /// 로그 기록 함수
        /// </summary>
        public Action<string> LogAction { get; set; }

        /// <summary>
        /// 예외 로그 기록 함수 (예외, 내부 예외 포함 여부, 호출 함수, 파일, 줄)
        /// </summary>
        public Action<Exception, bool, string, string, int> LogExceptionAction { get; set; }

        public bool IsOpen
        {
            get { return Port != null && Port.IsOpen; }
        }

        /// <summary>
        /// 통신포트 설정 - 다음 Open부터 적용
        /// </summary>
        public void SetPortInfo(int baudRate, int dataBits, Parity parity, StopBits stopBits)
        {
            this.BaudRate = baudRate;
            this.DataBits = dataBits;
            this.Parity = parity;
            this.StopBits = stopBits;
        }

        public void Log(string message)
        {
            var action = LogAction;
            if (action != null)
            {
                action(message);
            }
        }

        /// <summary>
        /// The caller attributes fill in the calling member, file and line at compile time, so
        /// callers pass only the exception. The true flag is passed unchanged to
        /// LogExceptionAction.
        /// </summary>
        protected void LogException(Exception ex, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var action = LogExceptionAction;
            if (action != null)
            {
                action(ex, true, memberName, sourceFilePath, sourceLineNumber);
            }
        }

        /// <summary>
        /// 포트 열기 - 열려 있던 포트는 닫고 새로 연다.
        /// </summary>
        public void Open(string portName)
        {
            // Closing first means at most one port and one reader thread exist at a time. The old
            // reader sees Port change and stops.
            Close();

            var port = new SerialPort(portName, BaudRate, Parity, DataBits, StopBits);
            // The 100 ms timeout makes Read return regularly with a TimeoutException, so the loop
            // can recheck whether this port is still the current one.
            port.ReadTimeout = 100;
            port.Open();

            // Port must be assigned before the thread starts; otherwise the loop condition port ==
            // this.Port would be false at once and the reader would exit.
            this.Port = port;
            this.ReceiveThread = new Thread(ReceiveLoop) { IsBackground = true, Name = "Serial " + portName };
            this.ReceiveThread.Start(port);
            Log(portName + " 열림");
        }

        /// <summary>
        /// 포트 닫기
        /// </summary>
        public void Close()
        {
            var port = this.Port;
            if (port == null)
            {
                return;
            }

            // Clearing the field before closing tells the reader loop to stop and makes later
            // Write calls throw.
            this.Port = null;
            try
            {
                port.Close();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            // The join is skipped when Close runs on the reader thread itself, for example from
            // inside OnDataReceived, because that thread would block waiting for itself. Otherwise
            // the wait is capped at one second.
            if (ReceiveThread != null && ReceiveThread != Thread.CurrentThread)
            {
                ReceiveThread.Join(1000);
            }
            ReceiveThread = null;
        }

        /// <summary>
        /// 데이터 전송
        /// </summary>
        protected void Write(byte[] data)
        {
            // Copying the field to a local keeps a concurrent Close between the null check and the
            // write from causing a null reference.
            var port = this.Port;
            if (port == null)
            {
                throw new InvalidOperationException("포트가 열려 있지 않습니다.");
            }
            port.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 데이터 수신 - 파생 클래스에서 처리
        /// </summary>
        protected virtual void OnDataReceived(byte[] data, int count)
        {
        }

        private void ReceiveLoop(object state)
        {
            var port = (SerialPort)state;
            var buffer = new byte[4096];
            // The loop runs only while this thread's port is still the current one, so Close or a
            // new Open ends it.
            while (port == this.Port)
            {
                int count;
                try
                {
                    // The same 4096-byte buffer is reused on every pass. OnDataReceived must use
                    // only the first count bytes and must not keep the array.
                    count = port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception ex)
                {
                    // 닫힌 포트는 조용히 종료
                    if (port == this.Port)
                    {
                        // Errors raised after Close are expected from the closed port and are not
                        // logged. Only failures on the still-current port are logged.
                        LogException(ex);
                    }
                    return;
                }

                try
                {
                    OnDataReceived(buffer, count);
                }
                catch (Exception ex)
                {
                    // Handler exceptions are logged and reading continues, so one bad chunk does
                    // not stop the reader.
                    LogException(ex);
                }
            }
        }
    }
}
