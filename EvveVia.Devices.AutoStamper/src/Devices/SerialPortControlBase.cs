using System;
using System.IO.Ports;
using System.Threading;

namespace EvveVia.Devices
{
    /// <summary>
    /// 전송 후 응답 대기 결과
    /// </summary>
    public enum WaitOneResult
    {
        Succeed,
        Timeout,
    }

    /// <summary>
    /// 패킷 파서를 이용하여 명령 전송 후 응답을 기다리는 시리얼 장치 기본 클래스
    /// </summary>
    public class SerialPortControlBase<TPacketController, TPacket> : SimpleSerialPort
        where TPacketController : PacketControllerBase<TPacket>, new()
    {
        #region 변수

        /// <summary>
        /// 패킷 파서
        /// </summary>
        protected readonly TPacketController PacketController = new TPacketController();

        /// <summary>
        /// 응답 수신 대기 핸들
        /// </summary>
        private readonly AutoResetEvent ReceivedEvent = new AutoResetEvent(false);

        private readonly object ReceiveLock = new object();

        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="deviceId">기기 등록 ID</param>
        public SerialPortControlBase(string deviceId)
        {
            this.DeviceId = deviceId;
            this.CommWaitOneTimeout = 1000;
            PacketController.OnPacketReceived += Packet_OnPacketReceived;
            PacketController.OnDataError += (data, received) => Log(string.Format("데이터 오류 - {0:X2}, 수신: {1}", data, Converter.HexDataToStr(received)));
        }

        public string DeviceId { get; private set; }

        /// <summary>
        /// 응답 대기 시간 기본값(ms)
        /// </summary>
        public int CommWaitOneTimeout { get; set; }

        /// <summary>
        /// 시스템의 포트를 차례로 열고 check가 true인 첫 포트를 열어둔 채 그 이름을 반환. 없으면 null
        /// </summary>
        public string TryOpen(Func<bool> check)
        {
            foreach (var portName in SerialPort.GetPortNames())
            {
                try
                {
                    Open(portName);
                    if (check())
                    {
                        Log(DeviceId + " 연결 - " + portName);
                        return portName;
                    }
                }
                catch (Exception ex)
                {
                    Log(DeviceId + " 연결 실패 - " + portName + " : " + ex.Message);
                }
                Close();
            }

            Log(DeviceId + " 장치를 찾을 수 없음");
            return null;
        }

        /// <summary>
        /// 데이터를 패킷으로 만들어 전송하고 응답을 기다림. 응답이 없으면 retryCount번까지 재전송
        /// </summary>
        /// <param name="timeout">응답 대기 시간(ms), 0이면 CommWaitOneTimeout</param>
        public WaitOneResult SendDataAndWaitOne(byte[] data, string description, int retryCount, int timeout)
        {
            var packet = PacketController.GeneratePacket(data);
            if (timeout <= 0)
            {
                timeout = CommWaitOneTimeout;
            }

            for (int i = 0; i <= retryCount; i++)
            {
                ReceivedEvent.Reset();
                Log(string.Format("{0} 전송{1} - {2}", description, i == 0 ? "" : "(재전송 " + i + ")", Converter.HexDataToStr(packet)));
                Write(packet);

                if (ReceivedEvent.WaitOne(timeout))
                {
                    return WaitOneResult.Succeed;
                }
                Log(description + " 응답 없음");
            }

            return WaitOneResult.Timeout;
        }

        protected override void OnDataReceived(byte[] data, int count)
        {
            lock (ReceiveLock)
            {
                PacketController.ReceiveData(data, count);
            }
        }

        /// <summary>
        /// 패킷 수신 - 기다리는 전송을 깨운다.
        /// </summary>
        protected virtual void Packet_OnPacketReceived(object sender, PacketReceivedEventArgs<TPacket> e)
        {
            ReceivedEvent.Set();
        }
    }
}
