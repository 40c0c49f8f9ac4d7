/*
 * Parses the 8-byte UDP header at the start of a buffer, converting the big-endian ports and
 * length field, and copies every byte after the header, up to the given length, into Data.
 */
using System;
using System.IO;

namespace RTTrP_Reader
{
    public class UDPHeader
    {
        public ushort SourcePort { get; }
        public ushort DestinationPort { get; }
        public int Length { get; }
        public byte[] Data { get; }

        // Read the UDP Header (network byte order)
        public UDPHeader(byte[] buffer, int length)
        {
            BinaryReader binaryReader = new BinaryReader(new MemoryStream(buffer, 0, length));

            SourcePort = Functions.ReverseEndian(binaryReader.ReadUInt16());
            DestinationPort = Functions.ReverseEndian(binaryReader.ReadUInt16());
            // The field counts header plus payload, so a field of 12 gives a Length of 4.
            Length = Functions.ReverseEndian(binaryReader.ReadUInt16()) - 8;
            binaryReader.ReadUInt16(); // Checksum

            // Copy the payload after the 8 byte header
            Data = new byte[length - 8];
            Buffer.BlockCopy(buffer, 8, Data, 0, length - 8);
        }
    }
}
