// Stand-in for Microsoft.WindowsAPICodePack.Net (WindowsAPICodePack-Core; no package registry here serves it):
// the list of the machine's networks, read from its network interfaces.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Microsoft.WindowsAPICodePack.Net
{
    public enum NetworkConnectivityLevels
    {
        Connected = 1,
        Disconnected = 2,
        All = 3
    }

    public class Network
    {
        public string Name { get; internal set; }

        public bool IsConnected { get; internal set; }

        public bool IsConnectedToInternet { get; internal set; }
    }

    public class NetworkCollection : IEnumerable<Network>
    {
        private readonly List<Network> myNetworks;

        internal NetworkCollection(IEnumerable<Network> theNetworks)
        {
            myNetworks = theNetworks.ToList();
        }

        public IEnumerator<Network> GetEnumerator() => myNetworks.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class NetworkListManager
    {
        /// <summary>
        ///     One network for each interface other than the loopback; it is connected when the interface is up, and
        ///     counts as reaching the internet when it also has a default gateway.
        /// </summary>
        public static NetworkCollection GetNetworks(NetworkConnectivityLevels theLevel)
        {
            var theNetworks = NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(x => new Network
                {
                    Name = x.Name,
                    IsConnected = x.OperationalStatus == OperationalStatus.Up,
                    IsConnectedToInternet = x.OperationalStatus == OperationalStatus.Up && x.GetIPProperties().GatewayAddresses.Any()
                })
                .Where(x => (theLevel.HasFlag(NetworkConnectivityLevels.Connected) && x.IsConnected) ||
                            (theLevel.HasFlag(NetworkConnectivityLevels.Disconnected) && !x.IsConnected));

            return new NetworkCollection(theNetworks);
        }
    }
}
