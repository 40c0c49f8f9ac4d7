/*
 * Parses one received UDP datagram into the shared rttrpPacket and hands its body to a protocol
 * reader. Read checks the first four bytes to tell RTTrPM, RTTrPL, Art-Net and sACN apart. It
 * marks every matching destination in NetworkAddresses.list_destination_addresses as carrying that
 * protocol, and parses only when the destination, port and Settings.selectedTab match the user's
 * choice. For the two RTTrP kinds, the header byte order is chosen by ReadWithBigEndian or
 * ReadWithLittleEndian, and then each module is read from the same BinaryReader. Every call,
 * parsed or not, adds a timing sample to a rolling latency average.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace RTTrP_Reader
{
    /// <summary>
    /// Provides PacketData
    /// This class handles the packet data
    /// </summary>
    public static class PacketData
    {
        /// <summary>
        /// The BinaryReader
        /// </summary>
        static BinaryReader binaryReader;

        /// <summary>
        /// The MemoryStream
        /// </summary>
        static MemoryStream memoryStream;

        /// <summary>
        /// The RTTrP Packet
        /// </summary>
        public static RTTrPPacket rttrpPacket = new RTTrPPacket();

        /// <summary>
        /// A list for double values
        /// </summary>
        private static List<double> averageLatency = new List<double>();

        /// <summary>
        /// The last known sACN Source Port
        /// </summary>
        public static ushort sACNLastSourcePort = 0;

        /// <summary>
        /// The last known sACN Destination Address
        /// </summary>
        public static IPAddress sACNLastDestinationAddress;

        /// <summary>
        /// Reads the packet header fields in big endian
        /// </summary>
        private static void ReadWithBigEndian()
        {
            // Reads the 14 header bytes that follow the 4 signature bytes, in this fixed order (2
            // + 4 + 1 + 2 + 4 + 1), so the first module starts at offset 18 of the datagram; each
            // multi-byte field goes through Functions.ReverseEndian.
            rttrpPacket.RTTrPPacketVersion = Functions.ReverseEndian(binaryReader.ReadUInt16());
            rttrpPacket.PacketID = Functions.ReverseEndian(binaryReader.ReadUInt32());
            rttrpPacket.PacketFormat = binaryReader.ReadByte();
            rttrpPacket.Size = Functions.ReverseEndian(binaryReader.ReadUInt16());
            rttrpPacket.Context = Functions.ReverseEndian(binaryReader.ReadUInt32());
            rttrpPacket.NumberOfPacketModules = binaryReader.ReadByte();
        }

        /// <summary>
        /// Reads the packet header fields in little endian
        /// </summary>
        private static void ReadWithLittleEndian()
        {
            // Reads the same fields in the same order as ReadWithBigEndian, but takes the values
            // exactly as BinaryReader returns them.
            rttrpPacket.RTTrPPacketVersion = binaryReader.ReadUInt16();
            rttrpPacket.PacketID = binaryReader.ReadUInt32();
            rttrpPacket.PacketFormat = binaryReader.ReadByte();
            rttrpPacket.Size = binaryReader.ReadUInt16();
            rttrpPacket.Context = binaryReader.ReadUInt32();
            rttrpPacket.NumberOfPacketModules = binaryReader.ReadByte();
        }

        /// <summary>
        /// The method used to read the packet data
        /// </summary>
        /// <param name="byBuffer">A byte array</param>
        /// <param name="nReceived">An integer</param>
        /// <param name="sourceAddress">The source address</param>
        /// <param name="sourcePort">The source port</param>
        /// <param name="destinationAddress">The destination address</param>
        /// <param name="destinationPort">The destination port</param>
        public static void Read(byte[] byBuffer, int nReceived, IPAddress sourceAddress, ushort sourcePort, IPAddress destinationAddress, ushort destinationPort)
        {
            // Timestamp taken before any parsing; the latency sample at the end of Read measures
            // from here.
            rttrpPacket.ReadStartTime = DateTime.Now.Ticks;
            // Only the first nReceived bytes of the buffer are exposed, so readers stop at the
            // datagram's end rather than at the buffer's end. The stream and reader are replaced
            // on every call and shared with the module readers through the static field.
            memoryStream = new MemoryStream(byBuffer, 0, nReceived);
            binaryReader = new BinaryReader(memoryStream);
            ushort HeaderIntegerSignature;
            ushort HeaderFloatSignature;
            // The first two 16-bit words are the integer and float signatures; afterwards the
            // reader sits at offset 4, which is where the header reads and the Art-Net and sACN
            // readers continue.
            HeaderIntegerSignature = Functions.ReverseEndian(binaryReader.ReadUInt16());
            HeaderFloatSignature = Functions.ReverseEndian(binaryReader.ReadUInt16());
            // Each accepted integer signature has its two bytes swapped relative to the other, and
            // the pair gives the integer byte order. A datagram matching no branch is ignored,
            // though it still adds a latency sample.
            if (HeaderIntegerSignature == 0x4154 || HeaderIntegerSignature == 0x5441) //-----AT--//-----TA--//
            {
                // This float-signature pair selects RTTrPM. A float signature outside both pairs
                // falls through without parsing.
                if (HeaderFloatSignature == 0x4334 || HeaderFloatSignature == 0x3443) //-----C4--//-----4C--//
                {
                    // Every list item whose address equals the packet's destination is flagged,
                    // whether or not this packet is parsed; the colour is stored as a string
                    // value.
                    foreach (var item in NetworkAddresses.list_destination_addresses.Items)
                    {
                        var itemToCheck = item as DestinationAddress;
                        if (itemToCheck.Address.Equals(destinationAddress))
                        {
                            itemToCheck.DestinationEnabled = true;
                            itemToCheck.RTTrPMColor = "LimeGreen";
                            itemToCheck.RTTrPMEnabled = true;
                        }
                    }
                    // Parses only for the selected destination address, on the selected port or on
                    // any port while selectedDestinationPort is 0, and only while tab 1 is shown.
                    if (destinationAddress.Equals(NetworkAddresses.selectedDestinationAddress.Address)
                        && (destinationPort == NetworkAddresses.selectedDestinationPort || NetworkAddresses.selectedDestinationPort == 0) && Settings.selectedTab == 1)
                    {
                        rttrpPacket.SourceAddress = sourceAddress.ToString();
                        rttrpPacket.SourcePort = sourcePort.ToString();
                        rttrpPacket.DestinationAddress = destinationAddress.ToString();
                        // The first parsed packet locks the port: for example, with
                        // selectedDestinationPort 0, a packet to port 24220 sets it to 24220, and
                        // a later packet to 24221 then fails the port test. DestinationPort is
                        // written only here, so it keeps its old value until destinationPortSet is
                        // cleared.
                        if (!Settings.destinationPortSet)
                        {
                            rttrpPacket.DestinationPort = destinationPort.ToString();
                            NetworkAddresses.selectedDestinationPort = destinationPort;
                            Settings.destinationPortSet = true;
                        }
                        rttrpPacket.HeaderIntegerSignature = HeaderIntegerSignature;
                        rttrpPacket.HeaderFloatSignature = HeaderFloatSignature;
                        // Integer and float byte orders are recorded separately, because the two
                        // signatures can disagree.
                        if (rttrpPacket.HeaderIntegerSignature == 0x4154)
                        {
                            rttrpPacket.IntegerEndianBig = true;
                        }
                        else if (rttrpPacket.HeaderIntegerSignature == 0x5441)
                        {
                            rttrpPacket.IntegerEndianBig = false;
                        }
                        if (rttrpPacket.HeaderFloatSignature == 0x4334)
                        {
                            rttrpPacket.FloatPointEndianBig = true;
                        }
                        else if (rttrpPacket.HeaderFloatSignature == 0x3443)
                        {
                            rttrpPacket.FloatPointEndianBig = false;
                        }
                        // Only the integer flag picks the header reader; the float flag stays on
                        // rttrpPacket for the module readers.
                        if (rttrpPacket.IntegerEndianBig == true)
                        {
                            ReadWithBigEndian();
                        }
                        else
                        {
                            ReadWithLittleEndian();
                        }
                        // The module count byte from the header drives the loop; each RTTrPM.Read
                        // call continues from where the previous one left the shared reader.
                        for (int i = 0; i < rttrpPacket.NumberOfPacketModules; i++)
                        {
                            RTTrPM.Read(binaryReader, rttrpPacket);
                        }
                    }
                } 
                else if (HeaderFloatSignature == 0x4434 || HeaderFloatSignature == 0x3444) //-----D4--//-----4D--//
                {
                    // Same destination flagging as the RTTrPM branch, but for the RTTrPL flags.
                    foreach (var item in NetworkAddresses.list_destination_addresses.Items)
                    {
                        var itemToCheck = item as DestinationAddress;
                        if (itemToCheck.Address.Equals(destinationAddress))
                        {
                            itemToCheck.DestinationEnabled = true;
                            itemToCheck.RTTrPLColor = "LimeGreen";
                            itemToCheck.RTTrPLEnabled = true;
                        }
                    }
                    // Same filter as the RTTrPM branch, but requiring tab 2.
                    if (destinationAddress.Equals(NetworkAddresses.selectedDestinationAddress.Address)
                        && (destinationPort == NetworkAddresses.selectedDestinationPort || NetworkAddresses.selectedDestinationPort == 0) && Settings.selectedTab == 2)
                    {
                        rttrpPacket.SourceAddress = sourceAddress.ToString();
                        rttrpPacket.SourcePort = sourcePort.ToString();
                        rttrpPacket.DestinationAddress = destinationAddress.ToString();
                        if (!Settings.destinationPortSet)
                        {
                            rttrpPacket.DestinationPort = destinationPort.ToString();
                            NetworkAddresses.selectedDestinationPort = destinationPort;
                            Settings.destinationPortSet = true;
                        }
                        rttrpPacket.HeaderIntegerSignature = HeaderIntegerSignature;
                        rttrpPacket.HeaderFloatSignature = HeaderFloatSignature;
                        if (rttrpPacket.HeaderIntegerSignature == 0x4154)
                        {
                            rttrpPacket.IntegerEndianBig = true;
                        }
                        else if (rttrpPacket.HeaderIntegerSignature == 0x5441)
                        {
                            rttrpPacket.IntegerEndianBig = false;
                        }
                        // RTTrPL uses its own float-signature pair, so the float byte order is
                        // tested against these values rather than the RTTrPM ones.
                        if (rttrpPacket.HeaderFloatSignature == 0x4434)
                        {
                            rttrpPacket.FloatPointEndianBig = true;
                        }
                        else if (rttrpPacket.HeaderFloatSignature == 0x3444)
                        {
                            rttrpPacket.FloatPointEndianBig = false;
                        }
                        if (rttrpPacket.IntegerEndianBig == true)
                        {
                            ReadWithBigEndian();
                        }
                        else
                        {
                            ReadWithLittleEndian();
                        }
                        for (int i = 0; i < rttrpPacket.NumberOfPacketModules; i++)
                        {
                            // Each RTTrPL module is read in turn from the shared reader,
                            // positioned after the 18-byte header.
                            RTTrPL.Read(binaryReader, rttrpPacket);
                        }
                    }
                }
            }
            else if (HeaderIntegerSignature == 0x4172) //----Ar--//
            {
                // Art-Net is recognised from the first word alone; the float signature is not
                // checked.
                foreach (var item in NetworkAddresses.list_destination_addresses.Items)
                {
                    var itemToCheck = item as DestinationAddress;
                    if (itemToCheck.Address.Equals(destinationAddress))
                    {
                        itemToCheck.DestinationEnabled = true;
                        itemToCheck.ArtNetColor = "LimeGreen";
                        itemToCheck.ArtNetEnabled = true;
                    }
                }
                // Art-Net uses the same address, port and tab filter, with tab 3.
                if (destinationAddress.Equals(NetworkAddresses.selectedDestinationAddress.Address)
                    && (destinationPort == NetworkAddresses.selectedDestinationPort || NetworkAddresses.selectedDestinationPort == 0) && Settings.selectedTab == 3)
                {
                    rttrpPacket.SourceAddress = sourceAddress.ToString();
                    rttrpPacket.SourcePort = sourcePort.ToString();
                    rttrpPacket.DestinationAddress = destinationAddress.ToString();
                    if (!Settings.destinationPortSet)
                    {
                        rttrpPacket.DestinationPort = destinationPort.ToString();
                        NetworkAddresses.selectedDestinationPort = destinationPort;
                        Settings.destinationPortSet = true;
                    }
                    // No RTTrP header is read, so ArtNet.Read starts at offset 4 of the datagram.
                    ArtNet.Read(binaryReader);
                }
            }
            else if (HeaderIntegerSignature == 0x0010) //----0x00--0x10//
            {
                // sACN is recognised when the first word equals 0x0010.
                foreach (var item in NetworkAddresses.list_destination_addresses.Items)
                {
                    var itemToCheck = item as DestinationAddress;
                    if (itemToCheck.Address.Equals(destinationAddress))
                    {
                        itemToCheck.DestinationEnabled = true;
                        itemToCheck.SACNColor = "LimeGreen";
                        itemToCheck.SACNEnabled = true;
                    }
                }
                // Unlike the other branches, sACN checks only the port, not the selected
                // destination address, so traffic to any destination on that port is parsed.
                if ((destinationPort == NetworkAddresses.selectedDestinationPort || NetworkAddresses.selectedDestinationPort == 0))
                {
                    if (Settings.selectedTab == 4)
                    {
                        rttrpPacket.SourceAddress = sourceAddress.ToString();
                        // sACNLastSourcePort is 0 until the first sACN packet has been parsed, so
                        // that packet shows its own source port and destination directly.
                        if (sACNLastSourcePort == 0)
                        {
                            rttrpPacket.SourcePort = sourcePort.ToString();
                            rttrpPacket.DestinationAddress = destinationAddress.ToString();
                        }
                        else
                        {
                            // Compares only with the immediately previous packet: for source ports
                            // 5568, 5569, 5569 the display shows 5568, then Multiple, then 5569
                            // again.
                            if (sourcePort != sACNLastSourcePort)
                            {
                                rttrpPacket.SourcePort = "Multiple";
                            }
                            else
                            {
                                rttrpPacket.SourcePort = sourcePort.ToString();
                            }
                            if (!destinationAddress.Equals(sACNLastDestinationAddress))
                            {
                                rttrpPacket.DestinationAddress = "Multiple";
                            }
                            else
                            {
                                rttrpPacket.DestinationAddress = destinationAddress.ToString();
                            }
                        }
                        // Stored after the comparison, so the next packet is checked against this
                        // one.
                        sACNLastSourcePort = sourcePort;
                        sACNLastDestinationAddress = destinationAddress;
                        if (!Settings.destinationPortSet)
                        {
                            rttrpPacket.DestinationPort = destinationPort.ToString();
                            NetworkAddresses.selectedDestinationPort = destinationPort;
                            Settings.destinationPortSet = true;
                        }
                        // SACN.Read continues from offset 4, just as ArtNet.Read does.
                        SACN.Read(binaryReader);
                    }
                }
            }
            // Caps the window at 250 samples by dropping the oldest before adding, so the average
            // covers the latest 250 calls.
            if (averageLatency.Count >= 250)
            {
                averageLatency.RemoveAt(0);
            }
            // Ticks are 100 ns, and integer division by 100 gives units of 10 µs: 25,000 ticks
            // (2.5 ms) becomes 250. The sample is added on every call, parsed or not.
            averageLatency.Add((DateTime.Now.Ticks - rttrpPacket.ReadStartTime) / 100);
            // Samples are always collected, but the displayed average is updated only while the
            // latency tester is on, so it reflects history from before it was enabled.
            if (Settings.LatencyTesterEnabled == true)
            {
                rttrpPacket.AverageLatency = (long)averageLatency.Average();
            }
        }
    }
}
