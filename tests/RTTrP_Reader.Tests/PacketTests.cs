/*
 * Tests the packet readers on hand-built byte arrays. Datagram wraps a payload in IPv4 and UDP
 * headers, and Receive parses it back with IPHeader and UDPHeader. ArtDmx, E131 and Trackable
 * build the protocol payloads that ArtNet.Read, SACN.Read and RTTrPM.Read parse into shared static
 * collections. Assertions read channel levels through Level and count posted warnings through
 * WindowContext.Posted, and each constructor clears the static state.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using RTTrP_Reader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RTTrP_Reader.Tests
{
    // Runs Send inline as the window's dispatcher does, and counts what is posted to the window instead of showing it
    class WindowContext : SynchronizationContext
    {
        /// <summary>
        /// Static and never reset, so a test compares the count before and after its own calls
        /// rather than with zero.
        /// </summary>
        public static int Posted;

        public override void Post(SendOrPostCallback d, object state)
        {
            // The callback is dropped, not run, so posted work never executes during tests.
            Posted++;
        }
    }

    public class PacketTests
    {
        public PacketTests()
        {
            // The context is set for the current thread, so reader code running in the test uses
            // the counting context.
            SynchronizationContext.SetSynchronizationContext(new WindowContext());
            ArtNet.ArtNetUniverses.Clear();
            SACN.sACNUniverses.Clear();
            RTTrPM.Trackables.Clear();
        }

        // An IPv4 packet holding a UDP datagram, as the raw socket delivers it
        static byte[] Datagram(byte[] payload, ushort flagsAndOffset = 0, byte protocol = 17)
        {
            // A 20-byte IPv4 header plus an 8-byte UDP header; with a 4-byte payload this is 32,
            // and IPHeader reports MessageLength 32 - 20 = 12.
            int totalLength = 20 + 8 + payload.Length;
            byte[] packet = new byte[totalLength];
            // Version 4 in the high nibble, header length 5 in the low nibble, which IPHeader
            // turns into 5 * 4 = 20 bytes.
            packet[0] = 0x45;
            packet[2] = (byte)(totalLength >> 8);
            packet[3] = (byte)totalLength;
            packet[4] = 0x12;
            packet[5] = 0x34;
            packet[6] = (byte)(flagsAndOffset >> 8);
            packet[7] = (byte)flagsAndOffset;
            packet[8] = 64;
            packet[9] = protocol;
            new byte[] { 127, 0, 0, 1, 127, 0, 0, 2 }.CopyTo(packet, 12);
            // UDP ports 0x1936 = 6454 and 0x1937 = 6455, then a length field covering header and
            // payload, from which UDPHeader subtracts 8; the checksum stays zero.
            new byte[] { 0x19, 0x36, 0x19, 0x37, (byte)((8 + payload.Length) >> 8), (byte)(8 + payload.Length) }.CopyTo(packet, 20);
            payload.CopyTo(packet, 28);
            return packet;
        }

        // What PacketData.Read hands on: the UDP payload, past the 4 bytes of its header signatures
        static BinaryReader Receive(byte[] payload)
        {
            byte[] datagram = Datagram(payload);
            IPHeader ipHeader = new IPHeader(datagram, datagram.Length);
            UDPHeader udpHeader = new UDPHeader(ipHeader.Data, ipHeader.MessageLength);
            Assert.Equal(6454, udpHeader.SourcePort);
            Assert.Equal(6455, udpHeader.DestinationPort);
            // Bounded by the UDP length, so the reader ends where the payload ends.
            BinaryReader binaryReader = new BinaryReader(new MemoryStream(udpHeader.Data, 0, udpHeader.Length));
            binaryReader.ReadBytes(4);
            return binaryReader;
        }

        static byte[] ArtDmx(byte opCodeHigh, byte subUniverse, byte[] levels, byte net = 0)
        {
            byte[] header = Encoding.ASCII.GetBytes("Art-Net\0");
            byte[] fields = { 0x00, opCodeHigh, 0, 14, 9, 0, subUniverse, net, (byte)(levels.Length >> 8), (byte)levels.Length };
            return header.Concat(fields).Concat(levels).ToArray();
        }

        static byte[] E131(uint rootVector, ushort universe, byte startCode, byte[] levels)
        {
            // The first level sits at 126, after the 4 bytes of preamble and post-amble size and
            // the root, framing and DMP fields that SACN.Read walks.
            byte[] packet = new byte[126 + levels.Length];
            // Receive skips the 4 bytes of preamble and post-amble size, leaving the reader at the
            // ACN identifier at offset 4, as SACN.Read expects.
            packet[1] = 0x10;
            Encoding.ASCII.GetBytes("ASC-E1.17").CopyTo(packet, 4);
            // Low byte of the big-endian root vector in bytes 18 to 21; 4 passes SACN.Read's
            // check.
            packet[21] = (byte)rootVector;
            // The 64-byte source name field starts at 44, after the CID and framing fields; its
            // zero padding is trimmed on reading.
            Encoding.UTF8.GetBytes("Desk").CopyTo(packet, 44);
            packet[108] = 100;
            packet[111] = 42;
            packet[113] = (byte)(universe >> 8);
            packet[114] = (byte)universe;
            // The count includes the start code and SACN.Read subtracts 1, so 512 levels are
            // written as 513 and give a universe length of 512.
            packet[123] = (byte)((levels.Length + 1) >> 8);
            packet[124] = (byte)(levels.Length + 1);
            packet[125] = startCode;
            levels.CopyTo(packet, 126);
            return packet;
        }

        // A big endian RTTrPM trackable of packet type 81 named "Actor", holding the given modules
        static BinaryReader Trackable(params byte[][] modules)
        {
            // Name length 5 precedes Actor, the bytes 0, 0, 0, 7 give timestamp 7, and the last
            // byte is the module count.
            byte[] header = { 81, 0, 0, 5, (byte)'A', (byte)'c', (byte)'t', (byte)'o', (byte)'r', 0, 0, 0, 7, (byte)modules.Length };
            return new BinaryReader(new MemoryStream(header.Concat(modules.SelectMany(m => m)).ToArray()));
        }

        static byte[] Centroid(double x, double y, double z)
        {
            // 29 is this module's full length: 5 header bytes plus three 8-byte doubles.
            byte[] module = { 2, 0, 29, 0, 4 };
            // GetBytes follows the machine's byte order, so the reversal gives big endian on a
            // little-endian machine, as bigEndian expects.
            return module.Concat(new[] { x, y, z }.SelectMany(v => BitConverter.GetBytes(v).Reverse())).ToArray();
        }

        static readonly RTTrPPacket bigEndian = new RTTrPPacket { IntegerEndianBig = true, FloatPointEndianBig = true };

        static byte[] Levels(int count, int start)
        {
            // Values wrap at 256, so with start 0 channel 512 holds 511 as a byte, 255.
            return Enumerable.Range(start, count).Select(i => (byte)i).ToArray();
        }

        static int Level(ObservableCollection<Universe> universes, int channel)
        {
            // Channels are grouped 128 per block, then 16 per row: channel 130 is index 129,
            // giving [1][0][1].
            return universes[0].Channels[(channel - 1) / 128][(channel - 1) % 128 / 16][(channel - 1) % 16].Value;
        }

        [Fact]
        public void ArtDmxFillsItsUniverseAndUpdatesItOnTheNextPacket()
        {
            ArtNet.Read(Receive(ArtDmx(0x50, 5, Levels(512, 0))));

            Assert.Equal(5, Assert.Single(ArtNet.ArtNetUniverses).ID);
            // Read little endian: bytes 0x00 and 0x50 give 0x5000.
            Assert.Equal(0x5000, ArtNet.artNetOutput.OpCode);
            Assert.Equal(14, ArtNet.artNetOutput.ProtocolVersion);
            Assert.Equal(9, ArtNet.artNetOutput.Sequence);
            Assert.Equal(1, Level(ArtNet.ArtNetUniverses, 2));
            Assert.Equal(129, Level(ArtNet.ArtNetUniverses, 130));
            Assert.Equal(255, Level(ArtNet.ArtNetUniverses, 512));

            // Universe 5 again, so the existing entry is updated instead of a second one being
            // added.
            ArtNet.Read(Receive(ArtDmx(0x50, 5, Levels(512, 100))));

            Assert.Single(ArtNet.ArtNetUniverses);
            Assert.Equal(101, Level(ArtNet.ArtNetUniverses, 2));
        }

        [Fact]
        public void ArtDmxFilesEachNetAndSubUniverseUnderItsOwnPortAddress()
        {
            // Net 1 with sub-universe 0x15 combines to 0x115; net 0 with 0x29 stays 0x29.
            ArtNet.Read(Receive(ArtDmx(0x50, 0x15, Levels(2, 1), 1)));
            ArtNet.Read(Receive(ArtDmx(0x50, 0x29, Levels(2, 7))));

            Assert.Equal(new[] { 0x29, 0x115 }, ArtNet.ArtNetUniverses.Select(u => u.ID).OrderBy(id => id));
        }

        [Fact]
        public void ArtNetPacketOtherThanArtDmxIsLeftAlone()
        {
            // artNetOutput is static; zeroing it first shows that the ignored packet writes
            // nothing.
            ArtNet.artNetOutput.OpCode = 0;

            ArtNet.Read(Receive(ArtDmx(0x20, 5, Levels(2, 1))));

            Assert.Empty(ArtNet.ArtNetUniverses);
            Assert.Equal(0, ArtNet.artNetOutput.OpCode);
        }

        [Fact]
        public void SACNDataPacketFillsItsUniverseAndUpdatesItOnTheNextPacket()
        {
            // Universe 258 travels as bytes 0x01, 0x02.
            SACN.Read(Receive(E131(4, 258, 0, Levels(512, 0))));

            Universe universe = Assert.Single(SACN.sACNUniverses);
            Assert.Equal(258, universe.ID);
            Assert.Equal("Desk", universe.SourceName);
            Assert.Equal("Desk", SACN.sACNOutput.SourceName);
            Assert.Equal(100, SACN.sACNOutput.Priority);
            Assert.Equal(42, SACN.sACNOutput.SequenceNumber);
            Assert.Equal(0, Level(SACN.sACNUniverses, 1));
            Assert.Equal(129, Level(SACN.sACNUniverses, 130));
            Assert.Equal(255, Level(SACN.sACNUniverses, 512));

            // A 3-level packet to the same universe overwrites channels 1 to 3 and keeps a single
            // entry.
            SACN.Read(Receive(E131(4, 258, 0, Levels(3, 7))));

            Assert.Single(SACN.sACNUniverses);
            Assert.Equal(7, Level(SACN.sACNUniverses, 1));
            Assert.Equal(9, Level(SACN.sACNUniverses, 3));
        }

        [Theory]
        [InlineData(8u, (byte)0)]
        [InlineData(4u, (byte)0xDD)]
        public void SACNPacketOtherThanDmxDataIsLeftAlone(uint rootVector, byte startCode)
        {
            // sACNOutput is written only after both checks pass, so an unchanged sequence number
            // shows each case stopped early: root vector 8 at the first check, start code 0xDD at
            // the second.
            SACN.sACNOutput.SequenceNumber = 0;

            SACN.Read(Receive(E131(rootVector, 1, startCode, Levels(4, 1))));

            Assert.Empty(SACN.sACNUniverses);
            Assert.Equal(0, SACN.sACNOutput.SequenceNumber);
        }

        /// <summary>
        /// Flags tests only 0x2000, and the offset keeps the low 14 bits: 0x4000 is masked away,
        /// while 0x20B9 &amp; 0x3FFF stays 0x20B9, which is 8377.
        /// </summary>
        [Theory]
        [InlineData(0x0000, "0", "0")]
        [InlineData(0x4000, "0", "0")]
        [InlineData(0x2000, "More fragments to come", "8192")]
        [InlineData(0x20B9, "More fragments to come", "8377")]
        [InlineData(0x00B9, "0", "185")]
        public void IPHeaderTellsWholePacketsFromFragments(int flagsAndOffset, string flags, string fragmentationOffset)
        {
            byte[] datagram = Datagram(Levels(4, 1), (ushort)flagsAndOffset);

            IPHeader ipHeader = new IPHeader(datagram, datagram.Length);

            Assert.Equal(flags, ipHeader.Flags);
            Assert.Equal(fragmentationOffset, ipHeader.FragmentationOffset);
            Assert.Equal(0x1234, ipHeader.Identification);
            Assert.Equal("127.0.0.1", ipHeader.SourceAddress.ToString());
            Assert.Equal("127.0.0.2", ipHeader.DestinationAddress.ToString());
            Assert.Equal(12, ipHeader.MessageLength);
        }

        [Theory]
        [InlineData(17, Protocol.UDP)]
        [InlineData(6, Protocol.TCP)]
        [InlineData(1, Protocol.Unknown)]
        public void IPHeaderNamesTheProtocol(byte protocol, Protocol expected)
        {
            byte[] datagram = Datagram(Levels(4, 1), 0, protocol);

            Assert.Equal(expected, new IPHeader(datagram, datagram.Length).ProtocolType);
        }

        [Theory]
        [InlineData(3, "Stage")]
        [InlineData(1, "-N/A-")]
        public void RTTrPMTrackableReadsItsCentroidAndZones(int version, string zone)
        {
            // A zone module whose length 11 equals its byte count, holding one name of length 5.
            byte[] zones = { 34, 0, 11, 1, 8, 5, (byte)'S', (byte)'t', (byte)'a', (byte)'g', (byte)'e' };
            // The version is a static setting, so finally restores 3 for later tests even if Read
            // throws.
            Settings.RTTrPMVersion = version;
            try
            {
                RTTrPM.Read(Trackable(zones, Centroid(1.5, -2.25, 3)), bigEndian);
            }
            finally
            {
                Settings.RTTrPMVersion = 3;
            }

            Trackable trackable = Assert.Single(RTTrPM.Trackables);
            Assert.Equal("Actor", trackable.TrackableName);
            Assert.Equal(7u, trackable.TrackableTimestamp);
            Assert.Equal((1.5).ToString("F6"), trackable.CentroidX);
            Assert.Equal((-2.25).ToString("F6"), trackable.CentroidY);
            Assert.Equal(zone, Assert.Single(trackable.ZoneIDs));
        }

        [Fact]
        public void RTTrPMUnknownModuleIsSkippedAndWarnedOfOnce()
        {
            int posted = WindowContext.Posted;

            // A 7-byte module of unrecognised type 5, whose length field is also 7, comes before
            // the centroid, which is still read.
            RTTrPM.Read(Trackable(new byte[] { 5, 0, 7, 1, 2, 3, 4 }, Centroid(1.5, 0, 0)), bigEndian);
            RTTrPM.Read(Trackable(new byte[] { 5, 0, 7, 1, 2, 3, 4 }, Centroid(2.5, 0, 0)), bigEndian);

            Assert.Equal((2.5).ToString("F6"), Assert.Single(RTTrPM.Trackables).CentroidX);
            // Two reads carrying the same unknown module post a single warning.
            Assert.Equal(posted + 1, WindowContext.Posted);
        }
    }
}
