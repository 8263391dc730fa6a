/*
 * Lists the machine's network adapters and keeps only those that are Ethernet or Wi-Fi, are up,
 * and have at least one IPv4 unicast address. Each adapter that passes is wrapped in a
 * NetworkInterfaceInformation record. SearchNetworkInterface does the filtering, then passes the
 * kept list to LogNicInfoList, which writes one info line per adapter before the array is
 * returned. The logger is fetched once in the constructor and is the only state the class holds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

using MultiProjectionAutoAlignment.Logger;
using MultiProjectionAutoAlignment.Models.ApplicationLayer;

namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    public class NetworkInterfaceManager
    {
        /// <summary>
        /// Set once in the constructor and used only by LogNicInfoList.
        /// </summary>
        private readonly ILogger _logger;

        public NetworkInterfaceManager()
        {
            _logger = LoggerFactory.GetLoggerInstance();
        }

        /// <summary>
        /// このシステムで扱えるネットワーク インターフェイスを探索します。
        /// </summary>
        /// <returns></returns>
        public NetworkInterfaceInformation[] SearchNetworkInterface()
        {
            // The filters run in the order type, status, IPv4. An adapter that fails any of them
            // is skipped, so the result can be empty; in that case nothing is logged and an empty
            // array comes back.
            List<NetworkInterfaceInformation> nicInfoList = new List<NetworkInterfaceInformation>();

            // 稼働中のネットワーク インターフェイスを取得
            foreach (NetworkInterface nicInfo in NetworkInterface.GetAllNetworkInterfaces())
            {
                // 
                //  Ethernet, 無線LAN であること
                // 
                if (nicInfo.NetworkInterfaceType != NetworkInterfaceType.Ethernet && nicInfo.NetworkInterfaceType != NetworkInterfaceType.Wireless80211)
                {
                    continue;
                }
                // 
                //  稼働中であること
                // 
                if (nicInfo.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }

                // 
                //  IPv4 アドレスを持つこと
                // 
                var ipAddressList = nicInfo.GetIPProperties().UnicastAddresses
                    .Where(addr => addr.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    .Select(addr => addr.Address);
                // ipAddressList is a deferred LINQ query over the unicast addresses. Any() only
                // checks for a first IPv4 match, and the query itself is passed on to the record
                // unevaluated.
                if (!ipAddressList.Any())
                {
                    continue;
                }


                // 
                //  利用可能なネットワーク インターフェイスとして登録
                // 
                var availableNicInfo = new NetworkInterfaceInformation(
                                                                        nicInfo.Name,
                                                                        nicInfo.Description,
                                                                        nicInfo.NetworkInterfaceType,
                                                                        nicInfo.Speed,
                                                                        ipAddressList,
                                                                        nicInfo.GetPhysicalAddress()
                                                                      );
                // Adapters are added in the order GetAllNetworkInterfaces reports them, and the
                // returned array keeps that order.
                nicInfoList.Add(availableNicInfo);
            }

            LogNicInfoList(nicInfoList);

            return nicInfoList.ToArray();
        }

        /// <summary>
        /// Writes one log line per adapter. For example, an adapter with two IPv4 addresses gives
        /// "(NetworkAdapter) name [first] [second]", with each address in its own bracket pair in
        /// list order. An adapter with no addresses would log just its name, but the search above
        /// never passes one.
        /// </summary>
        private void LogNicInfoList(IEnumerable<NetworkInterfaceInformation> nicInfoList)
        {
            foreach (var nicInfo in nicInfoList)
            {
                StringBuilder strbld = new StringBuilder();

                strbld.Append("(NetworkAdapter) ");
                strbld.Append(nicInfo.Name);
                foreach (var ipAddr in nicInfo.IPAddressList)
                {
                    strbld.Append(" [");
                    strbld.Append(ipAddr.ToString());
                    strbld.Append("]");
                }

                // Each adapter is a separate LogInfo call, so one adapter's line is not merged
                // with another's.
                _logger.LogInfo(strbld.ToString());
            }
        }
    }
}
