using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;

namespace RTTrP_Reader
{ 
    /// <summary>
    /// Captures every IPv4 packet arriving at one local address through a raw socket. It records
    /// each destination address, rebuilds fragmented UDP datagrams and passes each UDP payload to
    /// PacketData.Read.
    /// </summary>
    public class ReceivePacket
    {
        public Socket mainSocket;
        public bool continueCapturing = true;

        byte[] byteData = new byte[4096];

        public void StartCapturing(UnicastIPAddressInformation unicastAddressInformation, ListBox _list_destination_addresses)
        {
            NetworkAddresses.list_destination_addresses = _list_destination_addresses;

            if (continueCapturing)
            {
                // A raw IP socket receives whole IPv4 packets, so ParseData sees the IP header
                // before the UDP header.
                mainSocket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.IP);

                IPEndPoint ipEndPoint = new IPEndPoint(unicastAddressInformation.Address, 0);
                mainSocket.Bind(ipEndPoint);
                mainSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AcceptConnection, true);

                byte[] byIn = new byte[4] { 1, 0, 0, 0 };
                byte[] byOut = new byte[4] { 1, 0, 0, 0 };

                // ReceiveAll needs a socket already bound to a local address, so Bind must come
                // first. The 1 in byIn switches receive-all on.
                mainSocket.IOControl(IOControlCode.ReceiveAll, byIn, byOut);
                
                // Each receive fills at most 4096 bytes and holds one packet.
                mainSocket.BeginReceive(byteData, 0, byteData.Length, SocketFlags.None, new AsyncCallback(OnReceive), null);
            }
        }

        private void OnReceive(IAsyncResult ar)
        {
            try
            {
                int nReceived = mainSocket.EndReceive(ar);

                ParseData(byteData, nReceived);

                // The stop flag is only checked when a receive completes. The socket closes and
                // the list clears only after one more packet arrives.
                if (continueCapturing)
                {
                    byteData = new byte[4096];

                    mainSocket.BeginReceive(byteData, 0, byteData.Length, SocketFlags.None, new AsyncCallback(OnReceive), null);
                }
                else
                {
                    mainSocket.Close();
                    // DestinationAddresses is changed on the UI thread through the dispatcher.
                    Application.Current.Dispatcher.Invoke(() => NetworkAddresses.DestinationAddresses.Clear());
                }
            }
            catch (ObjectDisposedException)
            {
                // We disposed of the socket so we are able to gracefully close the thread
            }
            catch (Exception)
            {
                // Any other failure, including a parse error, drops that packet and keeps
                // capturing.
                if (continueCapturing)
                {
                    byteData = new byte[4096];

                    mainSocket.BeginReceive(byteData, 0, byteData.Length, SocketFlags.None, new AsyncCallback(OnReceive), null);
                }
                else
                {
                    mainSocket.Close();
                    Application.Current.Dispatcher.Invoke(() => NetworkAddresses.DestinationAddresses.Clear());
                }
            }
        }

        private void ParseData(byte[] byteData, int nReceived)
        {
            IPHeader ipHeader = new IPHeader(byteData, nReceived);

            // Update destination IP Addresses listbox and array
            bool foundDestination = false;
            // The list is searched on the socket thread, but additions go through the dispatcher.
            // Each destination address is added once.
            foreach (DestinationAddress destinationAddress in NetworkAddresses.DestinationAddresses)
            {
                if (destinationAddress.Address.Equals(ipHeader.DestinationAddress))
                {
                    foundDestination = true;
                    break;
                }
            }
            if (!foundDestination)
            {
                Application.Current.Dispatcher.Invoke(() => NetworkAddresses.DestinationAddresses.Add(new DestinationAddress(ipHeader.DestinationAddress)));
            }

            // Only read UDP packets
            if (ipHeader.ProtocolType != Protocol.UDP)
            {
                return;
            }

            // If using the advanced settings pause RTTrP Listener processing packets then exit
            if (Settings.pauseParsing)
            {
                return;
            }

            // Check that the packet isn't fragmented
            if (ipHeader.Flags == "0")
            {
                // Check that there is no offset
                if (ipHeader.FragmentationOffset == "0" || ipHeader.FragmentationOffset == "8192")
                {
                    // Parse the UDP packet
                    UDPHeader udpHeader = new UDPHeader(ipHeader.Data, ipHeader.MessageLength);

                    // Parse through all known received packet structures
                    PacketData.Read(udpHeader.Data, udpHeader.Length, ipHeader.SourceAddress, udpHeader.SourcePort, ipHeader.DestinationAddress, udpHeader.DestinationPort);
                    return;
                }
            }

            // Check if this is the start of a fragmented packet
            if (ipHeader.Flags == "More fragments to come" && ipHeader.FragmentationOffset == "8192")
            {
                // A first fragment resets the buffer and remembers its Identification. Later
                // fragments are appended in arrival order, and only while their Identification
                // matches.
                RawPacketData.MessageLength = 0;
                RawPacketData.currentidentity = ipHeader.Identification;

                // Copy the packet data into its data structure
                Buffer.BlockCopy(ipHeader.Data, 0, RawPacketData.Data, RawPacketData.MessageLength, ipHeader.MessageLength);
                RawPacketData.MessageLength += ipHeader.MessageLength;
            }
            // Check if this is the not the end of a fragmented packet
            else if (ipHeader.Flags == "More fragments to come" && ipHeader.Identification == RawPacketData.currentidentity)
            {
                // Copy the packet data into its data structure
                Buffer.BlockCopy(ipHeader.Data, 0, RawPacketData.Data, RawPacketData.MessageLength, ipHeader.MessageLength);
                RawPacketData.MessageLength += ipHeader.MessageLength;

            }
            else if(ipHeader.Flags == "0" && ipHeader.Identification == RawPacketData.currentidentity)
            {
                // Copy the packet data into its data structure
                Buffer.BlockCopy(ipHeader.Data, 0, RawPacketData.Data, RawPacketData.MessageLength, ipHeader.MessageLength);
                RawPacketData.MessageLength += ipHeader.MessageLength;

                // Parse the UDP packet
                UDPHeader udpHeader = new UDPHeader(RawPacketData.Data, RawPacketData.MessageLength);

                // Parse through all known receieved packet structures
                PacketData.Read(udpHeader.Data, udpHeader.Length, ipHeader.SourceAddress, udpHeader.SourcePort, ipHeader.DestinationAddress, udpHeader.DestinationPort);
            }
        }
    }
}
