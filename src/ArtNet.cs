/*
 * Parses one packet from a BinaryReader into static shared state. Header fields go into the single
 * artNetOutput object. Channel bytes are read into a temporary Universe and then merged by ID into
 * ArtNetUniverses. Because the state is static, each call overwrites the header values left by the
 * previous packet.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace RTTrP_Reader
{
    public static class ArtNet
    {
        /// <summary>
        /// Shared by every call to Read, so it only ever holds the header of the latest parsed
        /// packet.
        /// </summary>
        public static ArtNetOutput artNetOutput = new ArtNetOutput();    
        public static ObservableCollection<Universe> ArtNetUniverses = new ObservableCollection<Universe>();
        public static ObservableCollection<Universe> FilteredArtNetUniverses = new ObservableCollection<Universe>();
        public static Universe ArtNetUniverseLabels = new Universe();

        // Read the Packet
        public static void Read(BinaryReader binaryReader)
        {
            Universe tempUniverse = new Universe();

            // These four characters are read and discarded without being checked; only the next
            // two bytes decide whether the packet is parsed.
            binaryReader.ReadChar();
            binaryReader.ReadChar();
            binaryReader.ReadChar();
            binaryReader.ReadChar();
            byte byte1 = binaryReader.ReadByte();
            byte byte2 = binaryReader.ReadByte();
            // Any other pair of bytes stops reading partway through the packet and changes no
            // state.
            if (byte1 + byte2 == 80)
            {
                // Read the ArtNet Header
                artNetOutput.OpCode = BitConverter.ToUInt16(new byte[] { byte1, byte2 }, 0);
                artNetOutput.ProtocolVersion = Functions.ReverseEndian(BitConverter.ToUInt16(new byte[] { binaryReader.ReadByte(), binaryReader.ReadByte() }, 0));
                artNetOutput.Sequence = binaryReader.ReadByte();
                artNetOutput.Physical = binaryReader.ReadByte();
                tempUniverse.SubUniverse = binaryReader.ReadByte();
                tempUniverse.SubNet = binaryReader.ReadByte();
                // Length sets how many bytes the loop below copies into tempUniverse.Data.
                tempUniverse.Length = Functions.ReverseEndian(binaryReader.ReadUInt16());

                for (int i = 0; i < tempUniverse.Length; i++)
                {
                    tempUniverse.Data[i] = binaryReader.ReadByte();
                }

                // Convert Sub Net and Sub Universe to a single Universe       
                tempUniverse.ID = (tempUniverse.SubNet * 256) + tempUniverse.SubUniverse;

                // Check the list for an existing universe and add it if not already exist                
                int universesCheck = Functions.CheckForUniverse(ArtNetUniverses, tempUniverse);                                                              
                                               
                // Distribute the channels into the existing universe in the list
                ArtNetUniverses[universesCheck].DistributeChannels(tempUniverse);
            }
        }
    }
}
