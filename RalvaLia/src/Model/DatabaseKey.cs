/*
 * Holds the three string parts of a record key: the issue date and creation date as yyyyMMdd, and
 * the creation time as HH:mm:ss.
 */
using System;

namespace RalvaLia.Model
{
    public class DatabaseKey
    {
        public DatabaseKey(string issueDate, string createDate, string createTime)
        {
            IssueDate = issueDate;
            CreateDate = createDate;
            CreateTime = createTime;
        }

        public DatabaseKey(DateTime createAndissueDate)
        {
            // One instant fills all three. Both dates get the same yyyyMMdd text, and the time
            // uses a 24-hour clock, so 2:03:09 PM becomes 14:03:09.
            IssueDate = createAndissueDate.ToString("yyyyMMdd");
            CreateDate = IssueDate;
            CreateTime = createAndissueDate.ToString("HH:mm:ss");
        }

        public DatabaseKey(string issueDate, DateTime createDate)
        {
            IssueDate = issueDate;
            CreateDate = createDate.ToString("yyyyMMdd");
            CreateTime = createDate.ToString("HH:mm:ss");
        }

        public string IssueDate { get; set; }
        public string CreateDate { get; set; }
        public string CreateTime { get; set; }
    }
}
