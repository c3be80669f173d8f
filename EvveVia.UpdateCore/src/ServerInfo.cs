namespace EvveVia.UpdateCore
{
    /// <summary>
    /// 업데이트 서버 정보, 요청 주소는 Url + 상대 경로
    /// </summary>
    public class ServerInfo
    {
        public string Url { get; set; }

        public string UserName { get; set; }

        public string UserPassword { get; set; }
    }
}
