/*
 * Lists serial ports as numbers by parsing the "COMn" names from SerialPort.GetPortNames, and
 * converts between port numbers and names.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace ITS.SDK
{
    public static class RS232
    {
        /// <summary>
        /// 시스템에 연결된 시리얼포트 목록을 가져온다.
        /// </summary>
        /// <returns></returns>
        public static int[] GetPortList()
        {
            string[] ports = SerialPort.GetPortNames();
            List<int> result = new List<int>();

            foreach (var item in ports)
            {
                int r = PortStringToInt(item);
                // Names that fail to parse give −1 and "COM0" gives 0; both are dropped.
                if ( r > 0 )
                {
                    result.Add(r);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// 문자열을 포트번호로 변환
        /// COM3 > 3
        /// COM4 > 4
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int PortStringToInt(string str)
        {
            try
            {
                // Case-insensitive prefix: "com10" gives 10. "COM" alone leaves an empty suffix
                // and gives −1; a null or shorter string throws inside Substring and the catch
                // returns −1.
                if ( str.Substring(0,3).ToUpper().Equals("COM") )
                {
                    string numberString = str.Substring(3, str.Length - 3);

                    int r = 0;

                    if ( Int32.TryParse(numberString, out r) )
                    {
                        return r;
                    }
                    
                    return -1;
                }

                return -1;
            }
            catch (System.Exception)
            {
                return -1;
            }
        }

        public static string IntToPortString(int no)
        {
            // Inverse of PortStringToInt for positive numbers: 3 gives "COM3".
            return "COM" + no.ToString();
        }
    }
}
