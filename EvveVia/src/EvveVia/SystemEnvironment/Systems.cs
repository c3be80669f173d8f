/*
 * Reads the processor core count through WMI and lists drives through DriveInfo.
 */
using System.IO;
using System.Linq;
using System.Management;

namespace EvveVia.SystemEnvironment
{
    public static class Systems
    {
        /// <summary>
        /// 프로세싱의 Core 수를 가져옴
        /// </summary>
        /// <returns></returns>
        public static int GetNumberOfCpuCore()
        {
            int coreCount = 0;

            using (var searcher = new System.Management.ManagementObjectSearcher("Select * from Win32_Processor"))
            using (var results = searcher.Get())
            foreach (var item in results)
            {
                // Sums NumberOfCores over every Win32_Processor instance, so two sockets with 8
                // cores each give 16; logical processors from hyper-threading are not counted.
                coreCount += int.Parse(item["NumberOfCores"].ToString());
            }

            return coreCount;
        }

        /// <summary>
        /// 컴퓨터가 갖고 있는 Drive 들을 리턴한다.
        /// </summary>
        /// <returns></returns>
        public static DriveInfo[] GetHardDriveList()
        {
            return DriveInfo.GetDrives();
        }
    }
}
