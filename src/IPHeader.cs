using System;
using System.IO;
using System.Net;

namespace RTTrP_Reader
{
    public class IPHeader
    {
        public IPAddress SourceAddress { get; }
        public IPAddress DestinationAddress { get; }
        public Protocol ProtocolType { get; }
        public ushort Identification { get; }
        public int MessageLength { get; }
        public byte[] Data { get; }
        public string Flags { get; }
        public string FragmentationOffset { get; }

        // Read the IPv4 Header (network byte order)
        public IPHeader(byte[] buffer, int received)
        {
            BinaryReader binaryReader = new BinaryReader(new MemoryStream(buffer, 0, received));

            // IHL counts 32-bit words: 5 gives a 20-byte header, options included.
            int headerLength = (binaryReader.ReadByte() & 0x0F) * 4;
            binaryReader.ReadByte(); // Differentiated Services
            ushort totalLength = Functions.ReverseEndian(binaryReader.ReadUInt16());
            Identification = Functions.ReverseEndian(binaryReader.ReadUInt16());
            ushort flagsAndOffset = Functions.ReverseEndian(binaryReader.ReadUInt16());
            binaryReader.ReadByte(); // Time To Live
            byte protocol = binaryReader.ReadByte();
            binaryReader.ReadUInt16(); // Checksum
            SourceAddress = new IPAddress(binaryReader.ReadBytes(4));
            DestinationAddress = new IPAddress(binaryReader.ReadBytes(4));

            // Any protocol other than 6 or 17 becomes Unknown.
            ProtocolType = protocol == 6 || protocol == 17 ? (Protocol)protocol : Protocol.Unknown;

            // More Fragments is the lowest of the three flag bits, the reserved and Don't Fragment bits are left out
            Flags = (flagsAndOffset & 0x2000) != 0 ? "More fragments to come" : "0";
            FragmentationOffset = (flagsAndOffset & 0x3FFF).ToString();

            // Copy the data after the header
            MessageLength = totalLength - headerLength;
            // Total length includes the header: 60 - 20 leaves 40 payload bytes. BlockCopy throws
            // if that runs past the end of buffer.
            Data = new byte[MessageLength];
            Buffer.BlockCopy(buffer, headerLength, Data, 0, MessageLength);
        }
    }
}
