using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Windows.Controls;

namespace RTTrP_Reader
{
    /// <summary>
    /// Provides Network Addresses
    /// This class handles the Network Addresses
    /// </summary>
    public static class NetworkAddresses
    {
        /// <summary>
        /// The Etherent Adapters
        /// </summary>
        public static ObservableCollection<NetworkInterface> EthernetAdapters = new ObservableCollection<NetworkInterface>();

        /// <summary>
        /// The Adapter Addresses
        /// </summary>
        public static ObservableCollection<UnicastIPAddressInformation> AdapterAddresses = new ObservableCollection<UnicastIPAddressInformation>();

        /// <summary>
        /// The Destination Addresses
        /// </summary>
        public static ObservableCollection<DestinationAddress> DestinationAddresses = new ObservableCollection<DestinationAddress>();

        /// <summary>
        /// The list of Destination Addresses
        /// </summary>
        public static ListBox list_destination_addresses;

        /// <summary>
        /// The selected Destination Port
        /// </summary>
        public static uint selectedDestinationPort;

        /// <summary>
        /// The selected Destination Address
        /// </summary>
        public static DestinationAddress selectedDestinationAddress = new DestinationAddress();
    }
}
