using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using EvveVia;
using EvveVia.Log4net;

namespace EvveVia.Devices.AutoStamper.AT50
{
    /// <summary>
    /// 자동우편날인기 AT-50 컨트롤러
    /// </summary>
    public class ControllerAT50 : SerialPortControlBase<PacketControllerAT50, PacketAT50>
    {
        #region 변수

        /// <summary>
        /// 마지막으로 전송한 명령
        /// </summary>
        private ReqCMD lastCommand;

        /// <summary>
        /// 통신 진행 결과
        /// </summary>
        private CommResults CommResult;

        /// <summary>
        /// 마지막으로 수신된 패킷
        /// </summary>
        private PacketAT50 LastPacket;

        /// <summary>
        /// Alive 수신 여부
        /// </summary>
        private bool IsDetectAliveSignal;
        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="regDeviceId">기기 등록 ID(Ex. AT50) - 로그 기록시 각 기기별로 로그 파일을 분리하기 위해 사용됨</param>
        public ControllerAT50(string regDeviceId)
            : base(regDeviceId)
        {
            //상속성을 가지는 로그 기록 함수를 직접 연결
            this.LogAction = LoggerForInheritance<Logger>.Log;
            this.LogExceptionAction = LoggerForInheritance<Logger>.Log;

            //통신포트의 설정을 재 지정
            SetPortInfo(115200, 8, Parity.Odd, StopBits.One);
            // Replies are awaited 500 ms by default, and GetDetail raises this to 3 s because the
            // issue record is the longest reply.
            this.CommWaitOneTimeout = 500;
        }

        /// <summary>
        /// 장치 오픈 시도. 로그에 구분선을 먼저 남긴 후 버전 요청으로 연결을 확인함.
        /// </summary>
        public string TryOpen()
        {
            this.Log("");
            this.Log("");
            this.Log("===========================================================================");

            // The device counts as open only when the version request returns non-blank text. A
            // timeout or an error reply throws out of GerVersion.
            return base.TryOpen(() => !String.IsNullOrWhiteSpace(this.GerVersion()));
        }

        /// <summary>
        /// 버전 요청
        /// </summary>
        /// <returns></returns>
        public string GerVersion()
        {
            //명령 전송
            if (this.SendCommand(ReqCMD.Version))
            {
                // LastPacket is set only in the receive handler. Success means it holds the reply
                // to this Version request.
                string version = this.ParseVersion(this.LastPacket.DATA.ToArray());
                this.Log("버전: " + version);
                return version;
            }
            else
            {
                // CommResult holds the reason for the last failure: timeout, error reply, or a
                // mismatched or undefined command.
                throw new Exception(CommResult.GetDescription());
            }
        }

        /// <summary>
        /// 인덱스 목록 요청
        /// </summary>
        public DateIndex[] GetIndexList()
        {
            //명령 전송
            if (this.SendCommand(ReqCMD.IndexList))
            {
                //패킷 파싱
                DateIndexRecord[] records = this.ParseIndexList(this.LastPacket.DATA.ToArray());

                //UI 출력 가능하도록 UI 표시용 구조체로 변환하여 반환
                return records
                    .Where(r => r.DayIndex != 0xFF)
                    .Select(r => new DateIndex(r))
                    .OrderBy(r => r.Date)
                    .ToArray();
            }
            else
            {
                throw new Exception(CommResult.GetDescription());
            }
        }

        /// <summary>
        /// 상세 정보(전년월일)표시 요청
        /// </summary>
        public Issue GetDetail(int index)
        {
            //명령 전송
            if (this.SendCommand(ReqCMD.IssueRecord, (byte)index, timeout: 3000))  //수신 대기 시간을 기본값(500ms)에서 3초로 늘림
            {
                Issue issue = this.ParseIssueRecord(this.LastPacket.DATA.ToArray());
                if (issue == null)
                {
                    throw new Exception("Parse Error");
                }
                else
                {
                    return issue;
                }
            }
            else
            {
                throw new Exception(CommResult.GetDescription());
            }
        }

        #region 재정의

        /// <summary>
        /// Decides from the reply's CMD and the last request whether the wait succeeded. Alive
        /// packets return early and never release the waiting sender.
        /// </summary>
        protected override void Packet_OnPacketReceived(object sender, PacketReceivedEventArgs<PacketAT50> e)
        {
            PacketAT50 packet = e.Packet;
            ResCMD cmd = (ResCMD)packet.CMD;

            //Command가 정의되어있는 값인지 확인, 시스템 자동 Alive-check 또는 원하는 자료가 아닌 경우는 별도로 분기
            if (!Enum.IsDefined(typeof(ResCMD), (int)packet.CMD))
            {
                //얼라이브 값이 아닌 경우 - 기대하는 명령은 정의되어있는 값이거나 Alive 이므로 해당 케이스가 아닌 모든 경우는 모르는 상황
                this.CommResult = CommResults.UndefinedCommand;
            }

            #region 수신된 패킷 타입 분리

            //Error
            else if (cmd == ResCMD.Error)
            {
                this.CommResult = CommResults.CommError;
                ErrorCodes code = ErrorCodes.UnknownError;
                if (packet.DATA != null && packet.DATA.Count > 0)
                {
                    byte err = packet.DATA[0];
                    if (Enum.IsDefined(typeof(ErrorCodes), (int)err))
                    {
                        code = (ErrorCodes)err;
                    }
                }

                //에러 로그 기록
                this.Log("에러 수신 - " + code.GetDescription());
            }
            //Alive
            else if (cmd == ResCMD.Alive)
            {
                //Alive 로그는 구분하기 어려우니 따로 로그 기록
                this.Log("Alive 수신");
                this.IsDetectAliveSignal = true;
                // Returning before base.Packet_OnPacketReceived keeps the sender waiting for the
                // real reply.
                return;
            }

            #endregion

            //버전
            #region 버전
            else if (this.lastCommand == ReqCMD.Version && cmd == ResCMD.Version)
            {
                this.CommResult = CommResults.Success;
            }
            #endregion

            //인덱스 목록
            #region 인덱스 목록
            else if (this.lastCommand == ReqCMD.IndexList && cmd == ResCMD.IndexList)
            {
                this.CommResult = CommResults.Success;
            }
            #endregion

            //상세 정보
            #region 상세 정보
            else if (this.lastCommand == ReqCMD.IssueRecord && cmd == ResCMD.IssueRecord)
            {
                this.CommResult = CommResults.Success;
            }
            #endregion

            else
            {
                //에러 없이 전송은 성공했지만, 기대하던 응답과 다른 케이스 - 요청 명령을 보낼 경우, 응답 명령은 항상 정해져있으므로, 전송 명령과 수신 응답 값이 다르면 잘못됐다는 뜻.
                this.CommResult = CommResults.InvalidCommand;
            }

            //명령 수신 처리 성공했다는 의미로 패킷 속성 값 설정 - 명령을 통하지 않고 수신하는 경우 Timeout 등의 케이스가 있을 수 있음.
            this.LastPacket = packet;

            //마지막에 WaitHandle 상태로
            base.Packet_OnPacketReceived(sender, e);
        }

        #endregion

        #region Structure To Model
        /// <summary>
        /// 바이트배열 → 요청날짜 배열
        /// </summary>
        private DateIndexRecord[] ParseIndexList(byte[] data)
        {
            //출력 정보
            DateIndexRecord[] records = ByteToStructureArray<DateIndexRecord>(data);


            // DayIndex 0xFF marks an unused slot, and GetIndexList filters those out. A reply
            // whose length is not a multiple of 4 bytes throws in ByteToStructureArray.
            return records;
        }

        /// <summary>
        /// 바이트배열 → 발행내역 배열
        /// </summary>
        private Issue ParseIssueRecord(byte[] data)
        {
            // The reply is copied to unmanaged memory so the packed structures can be read with
            // PtrToStructure. The finally block frees it even when a read throws.
            IntPtr ptr = Marshal.AllocHGlobal(data.Length);

            try
            {
                int len = data.Length;
                Marshal.Copy(data, 0, ptr, len);

                int headSize = Marshal.SizeOf(typeof(IssueRecord));
                int bodySize = Marshal.SizeOf(typeof(UnitPriceRecord));
                // This reads the header without checking the length first. The header layout is 54
                // bytes, so a shorter reply reads beyond the copied data.
                IssueRecord head = (IssueRecord)Marshal.PtrToStructure(ptr, typeof(IssueRecord));
                List<UnitPriceRecord> rec = new List<UnitPriceRecord>();
                // Reads whole 8-byte fee records that fit after the header, at most 500. For
                // example, 54 + 3 × 8 = 78 bytes gives 3 records.
                for (int i = 0; i < 500 && headSize + (i + 1) * bodySize <= len; i++)
                {
                    IntPtr ptr2 = new IntPtr(headSize + ptr.ToInt64() + (i * bodySize));
                    UnitPriceRecord body = (UnitPriceRecord)Marshal.PtrToStructure(ptr2, typeof(UnitPriceRecord));
                    // All-zero records are skipped as empty slots, and they do not count toward
                    // Log_Each_Index.
                    if (body.SpeedNumber != 0 || body.LossCount !=0 || body.IssueCount != 0 || body.Amount != 0)
                    {
                        rec.Add(body);
                        // Stops once the header's fee-record count is reached. If Log_Each_Index
                        // is 0, this never matches and every non-empty record is kept.
                        if (rec.Count == head.Log_Each_Index)
                        {
                            break;
                        }
                    }
                }
                return new Issue(head, rec.ToArray());
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// 바이트배열 → 구조체 배열
        /// </summary>
        public static TStruct[] ByteToStructureArray<TStruct>(byte[] data)
            where TStruct :struct
        {
            int size = Marshal.SizeOf(typeof(TStruct));
            // The data must be an exact multiple of the structure size. A trailing partial record
            // throws instead of being dropped. Empty data gives an empty array.
            if (data.Length % size != 0)
            {
                throw new Exception("Length not match");
            }
            int count = data.Length / size;
            TStruct[] result = new TStruct[count];
            IntPtr ptr = Marshal.AllocHGlobal(data.Length);

            try
            {
                Marshal.Copy(data, 0, ptr, data.Length);

                for (int i = 0; i < count; i++)
                {
                    IntPtr ptr2 = new IntPtr(ptr.ToInt64() + (i * size));
                    result[i] = (TStruct)Marshal.PtrToStructure(ptr2, typeof(TStruct));
                }

                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
        #endregion

        #region 지원 기능

        /// <summary>
        /// 명령 전송
        /// </summary>
        private bool SendCommand(ReqCMD cmd, int retryCount = 3, int timeout = 0)
        {
            // retryCount and timeout are passed by name here. A single byte would otherwise bind
            // to the byte overload, not to retryCount.
            return this.SendCommand(cmd, new byte[0], retryCount, timeout);

        }

        /// <summary>
        /// 명령 전송
        /// </summary>
        private bool SendCommand(ReqCMD cmd, byte data, int retryCount = 3, int timeout = 0)
        {
            return this.SendCommand(cmd, new byte[] { data }, retryCount, timeout);
        }

        /// <summary>
        /// 명령 전송
        /// </summary>
        private bool SendCommand(ReqCMD cmd, byte[] data, int retryCount = 3, int timeout = 0)
        {
            List<byte> commandData = new List<byte>();
            commandData.Add((byte)cmd);
            commandData.AddRange(data);

            //이번 명령 보존 경우 응답 패킷 확인
            this.lastCommand = cmd;
            // This loop retries only when a reply arrives but is not a success. Any wait failure
            // ends the call at once with Timeout.
            for (int i = 0; i < retryCount; i++)
            {
                // retryCount is also handed to the base class wait, so the send may be retried
                // there as well.
                if (this.SendDataAndWaitOne(commandData.ToArray(), cmd.GetDescription(), retryCount, timeout) != WaitOneResult.Succeed)
                {
                    this.CommResult = CommResults.Timeout;
                    return false;
                }

                //결과가 성공한 경우는 종료
                if (this.CommResult == CommResults.Success)
                {
                    return true;
                }
            }
            //모두 실패한 경우
            return false;
        }

        /// <summary>
        /// 바이트 배열 → 버전 문자열
        /// </summary>
        private string ParseVersion(byte[] data)
        {
            // The version reply is ASCII text. Trim drops padding spaces and control characters.
            return Encoding.ASCII.GetString(data).Trim();
        }
        #endregion

        #region 상수
        /// <summary>
        /// 통신 진행 결과
        /// </summary>
        enum CommResults
        {
            [Description("성공")]
            Success = 0,

            [Description("정의된지 않은 명령 수신")]
            UndefinedCommand = 1,

            [Description("일치하지 않는 명령 수신")]
            InvalidCommand = 2,

            [Description("통신 에러 수신")]
            CommError = 3,

            [Description("응답없음")]
            Timeout = 4
        }

        enum ErrorCodes
        {
            [Description("BCC 에러")]
            BCC = 1,
            [Description("ETX 에러")]
            ETX = 2,
            [Description("STX 에러")]
            STX = 3,
            [Description("TPH 필름 부족")]
            TPH_Empty = 4,
            [Description("자유금액 메모리 공간 부족")]
            FreeMemoryFull = 5,
            [Description("정의되지 않은 오류")]
            UnknownError = 0x99
        }

        /// <summary>
        /// 장치로 보낸 명령어
        /// </summary>
        enum ReqCMD
        {
            [Description("버전요청")]
            Version = 0x10,     //16
            [Description("인덱스요청")]
            IndexList = 0x11,   //17
            [Description("발행내역요청")]
            IssueRecord = 0x12  //18
        }

        /// <summary>
        /// 수신된 명령어
        /// </summary>
        enum ResCMD
        {
            Error = 0x6F,   //111
            Version = 0x60, //96
            IndexList = 0x61, //97
            IssueRecord = 0x62,//98
            Alive = 0x6E    //110
        }
        #endregion
    }
}
