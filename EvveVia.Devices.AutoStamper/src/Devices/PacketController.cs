using System;
using System.Collections.Generic;

namespace EvveVia.Devices
{
    /// <summary>
    /// 패킷 수신 이벤트
    /// </summary>
    public class PacketReceivedEventArgs<T> : EventArgs
    {
        public PacketReceivedEventArgs(T packet)
        {
            this.Packet = packet;
        }

        public T Packet { get; private set; }
    }

    /// <summary>
    /// 패킷 생성/파싱 기본 클래스
    /// </summary>
    public abstract class PacketControllerBase<TPacket>
    {
        /// <summary>
        /// 패킷 수신 완료
        /// </summary>
        public event EventHandler<PacketReceivedEventArgs<TPacket>> OnPacketReceived;

        /// <summary>
        /// 데이터 오류 (오류 바이트, 그때까지 수신된 데이터)
        /// </summary>
        public event Action<byte, byte[]> OnDataError;

        /// <summary>
        /// 현재 패킷으로 수신된 데이터
        /// </summary>
        protected List<byte> CurrentBuffer = new List<byte>();

        /// <summary>
        /// 원본 데이터 → 패킷
        /// </summary>
        public abstract byte[] GeneratePacket(params byte[] data);

        /// <summary>
        /// 1바이트 파싱 프로세스
        /// </summary>
        protected abstract void PacketProc(byte data);

        /// <summary>
        /// 초기 상태로 되돌림
        /// </summary>
        protected virtual void Reset()
        {
            CurrentBuffer.Clear();
        }

        /// <summary>
        /// 수신 데이터 입력 - 바이트마다 버퍼에 추가한 후 파싱
        /// </summary>
        public void ReceiveData(byte[] data, int count)
        {
            for (int i = 0; i < count; i++)
            {
                CurrentBuffer.Add(data[i]);
                PacketProc(data[i]);
            }
        }

        protected void RaisePacketEvent(TPacket packet)
        {
            Reset();
            var handler = OnPacketReceived;
            if (handler != null)
            {
                handler(this, new PacketReceivedEventArgs<TPacket>(packet));
            }
        }

        protected void RaiseDataErrorEvent(byte data)
        {
            var received = CurrentBuffer.ToArray();
            Reset();
            var handler = OnDataError;
            if (handler != null)
            {
                handler(data, received);
            }
        }
    }

    /// <summary>
    /// 시퀀스(상태) 기반 패킷 파서 기본 클래스
    /// </summary>
    public abstract class PacketControllerSequenceBase<TPacket, TSeq> : PacketControllerBase<TPacket>
    {
        private readonly TSeq InitialSeq;

        protected PacketControllerSequenceBase(TSeq initialSeq)
        {
            this.InitialSeq = initialSeq;
            this.CurrentSeq = initialSeq;
        }

        /// <summary>
        /// 현재 파싱 단계
        /// </summary>
        protected TSeq CurrentSeq { get; set; }

        protected override void Reset()
        {
            base.Reset();
            CurrentSeq = InitialSeq;
        }
    }
}
