using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace RTTrP_Reader
{
    /// <summary>
    /// Shared sACN state: the last source details, every universe seen, the filtered view and the
    /// labels row.
    /// </summary>
    public static class SACN
    {
        public static SACNOutput sACNOutput = new SACNOutput();
        public static ObservableCollection<Universe> sACNUniverses = new ObservableCollection<Universe>();
        public static ObservableCollection<Universe> FilteredsACNUniverses = new ObservableCollection<Universe>();
        public static Universe sACNUniverseLabels = new Universe();

        // Read the Packet (after the Preamble and Post-amble Size)
        public static void Read(BinaryReader binaryReader)
        {
            Universe tempUniverse = new Universe();

            // Root Layer: ACN Packet Identifier, Flags and Length, Vector
            binaryReader.ReadBytes(12);
            binaryReader.ReadUInt16();
            // Header fields are big endian. Only root vector 4 (data) is read, and any other
            // vector, such as 8, leaves everything untouched.
            uint rootVector = Functions.ReverseEndian(binaryReader.ReadUInt32());
            if (rootVector != 4)
            {
                return;
            }

            // CID, then the Framing Layer: Flags and Length, Vector
            binaryReader.ReadBytes(16);
            binaryReader.ReadUInt16();
            binaryReader.ReadUInt32();
            string sourceName = Encoding.UTF8.GetString(binaryReader.ReadBytes(64)).TrimEnd('\0');
            byte priority = binaryReader.ReadByte();
            binaryReader.ReadUInt16(); // Synchronization Address
            byte sequenceNumber = binaryReader.ReadByte();
            binaryReader.ReadByte(); // Options
            tempUniverse.ID = Functions.ReverseEndian(binaryReader.ReadUInt16());

            // DMP Layer: Flags and Length, Vector, Address and Data Type, First Property Address, Address Increment
            binaryReader.ReadBytes(8);
            // The property value count includes the start code, so a count of 513 gives 512
            // channels.
            tempUniverse.Length = (ushort)(Functions.ReverseEndian(binaryReader.ReadUInt16()) - 1);
            // Only start code 0 (DMX levels) updates sACNOutput and the universes. Any other start
            // code changes nothing.
            if (binaryReader.ReadByte() == 0) // DMX Start Code
            {
                sACNOutput.SourceName = sourceName;
                sACNOutput.Priority = priority;
                sACNOutput.SequenceNumber = sequenceNumber;

                for (int i = 0; i < tempUniverse.Length; i++)
                {
                    tempUniverse.Data[i] = binaryReader.ReadByte();
                }

                // Check the list for an existing universe and add it if not already exist
                int universesCheck = Functions.CheckForUniverse(sACNUniverses, tempUniverse);

                // Distribute the channels into the existing universe in the list
                sACNUniverses[universesCheck].DistributeChannels(tempUniverse);
                sACNUniverses[universesCheck].SourceName = sourceName;
            }
        }
    }
}
