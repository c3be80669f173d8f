/*
 * Queries the local machine's host name, IPv4 addresses and adapter hardware addresses through
 * System.Net DNS lookups and NetworkInformation adapter lists. Each call asks the system again and
 * nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace EvveVia.SystemEnvironment
{
    public static class Network
    {
        /// <summary>
        /// 현재 시스템에 할당된 Primary NIC의 이름(Host name)을 가져옵니다.
        /// </summary>
        /// <returns>Host name</returns>
        public static string GetHostName()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// IP주소 리턴
        /// </summary>
        public static string[] GetLocalIPAddress()
        {
            List<string> ip_list = new List<string>();

            ip_list.Clear();

            // Resolves the machine's own host name through DNS; only InterNetwork (IPv4) entries
            // are kept, so IPv6 addresses are dropped.
            IPHostEntry ip_addr = Dns.GetHostEntry(Dns.GetHostName());

            // Loof-Back 주소를 제외한 IP주소를 가져옴.
            for(int i=0; i<ip_addr.AddressList.Length; i++)
            {
                if (ip_addr.AddressList[i].AddressFamily == AddressFamily.InterNetwork)   
                {
                    ip_list.Add(ip_addr.AddressList[i].ToString());
                }
            }

            return ip_list.ToArray();
        }

        /// <summary>
        /// 본 클래스에는 Mac어드레스를 가져옵니다.
        /// </summary>
        public static string[] GetLocalMacAddress()
        {
            List<string> mac_list = new List<string>();

            mac_list.Clear();

            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface adapter in adapters)
            {
                PhysicalAddress address = adapter.GetPhysicalAddress();
                    
                // Adapters with an empty physical address are skipped; the others are returned as
                // PhysicalAddress.ToString gives them, uppercase hex with no separators, such as
                // "001A2B3C4D5E".
                if (address != null)
                {
                    if (!address.ToString().Equals(""))
                    {
                        mac_list.Add(address.ToString());
                    }
                }
            }

            return mac_list.ToArray();
        }

        /// <summary>
        /// IP주소로 MAC주소를 가져옴.
        /// </summary>
        /// <param name="strIPAddress"></param>
        /// <returns></returns>
        public static string GetLocalMacAddress(string strIPAddress)
        {
            // MacAddress 저장 변수.
            string strMac = string.Empty;

            // 다수의 네트워크 카드 리턴.
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();

            // 다수의 네트워크 카드로 부터 Mac어 드레스를 얻어옴.
            foreach(NetworkInterface adapter in adapters)
            {
                UnicastIPAddressInformationCollection Unicast = adapter.GetIPProperties().UnicastAddresses;

                foreach(IPAddressInformation ip in Unicast)
                {
                    IPAddress ipaddr = ip.Address;

                    if(ipaddr.AddressFamily == AddressFamily.InterNetwork && strIPAddress == ipaddr.ToString())
                    {
                        PhysicalAddress address = adapter.GetPhysicalAddress();

                        if(address == null || address.ToString().Equals(""))
                        {
                            // Both breaks leave only the inner loop, so later adapters are still
                            // scanned and a later match would replace strMac.
                            break;
                        }

                        strMac = address.ToString();

                        break;
                    }
                }
            }

            // Empty when no adapter has that IPv4 address or the matching adapter's physical
            // address is empty.
            return strMac;
        }
    }
}
