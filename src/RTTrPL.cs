using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;

namespace RTTrP_Reader
{
    /// <summary>
    /// Keeps RTTrPL state across packets. UniverseModules and RTTrPLUniverses are parallel lists
    /// where one index means the same universe in both, so entries are always added to both
    /// together.
    /// </summary>
    public static class RTTrPL
    {
        public static LightingOutput lightingOutput = new LightingOutput();
        public static ObservableCollection<Universe> RTTrPLUniverses = new ObservableCollection<Universe>();
        public static ObservableCollection<Universe> FilteredRTTrPLUniverses = new ObservableCollection<Universe>();
        public static ObservableCollection<UniverseModule> UniverseModules = new ObservableCollection<UniverseModule>();
        public static ObservableCollection<UniverseModule> FilteredUniverseModules = new ObservableCollection<UniverseModule>();

        public static Universe RTTrPLUniverseLabels = new Universe();
               
        private static BinaryReader binaryReader;
        private static RTTrPPacket rttrpPacket;

        /// <summary>
        /// Parses one lighting output module. The helpers read through the static reader and packet
        /// fields, so these must be set before any helper runs.
        /// </summary>
        public static void Read(BinaryReader _binaryReader, RTTrPPacket _rttrpPacket)
        {                                                      
            binaryReader = _binaryReader;
            rttrpPacket = _rttrpPacket;

            // Read the Lighting Output
            lightingOutput.Type = binaryReader.ReadByte();

            // After the type byte come size 2, sequence 4, action 1, hold time 4 and universe
            // module count 2, which with the type makes 14 bytes.
            if (rttrpPacket.IntegerEndianBig)
            {
                ReadWithBigEndian();
            }
            else
            {
                ReadWithLittleEndian();
            }

            // Collects the universe IDs in this module, so universes missing from it can be marked
            // as not controlled once all have been read.
            IncludedUniverses includedUniverses = new IncludedUniverses();
            // Read an arbitrary amount of universe modules
            for (int universeModules = 0; universeModules < lightingOutput.NumberOfUniverseModules; universeModules++)
            {
                ReadUniverseModules(includedUniverses);                
            }

            // Runs only after every universe module is read, otherwise universes later in the
            // packet would be marked "No".
            CheckUniverseModules(includedUniverses);

            void ReadWithBigEndian()
            {
                lightingOutput.Size = Functions.ReverseEndian(binaryReader.ReadUInt16());
                lightingOutput.LightingSequence = Functions.ReverseEndian(binaryReader.ReadUInt32());
                lightingOutput.Action = binaryReader.ReadByte();
                lightingOutput.HoldTime = Functions.ReverseEndian(binaryReader.ReadUInt32());
                lightingOutput.NumberOfUniverseModules = Functions.ReverseEndian(binaryReader.ReadUInt16());
            }

            void ReadWithLittleEndian()
            {
                lightingOutput.Size = binaryReader.ReadUInt16();
                lightingOutput.LightingSequence = binaryReader.ReadUInt32();
                lightingOutput.Action = binaryReader.ReadByte();
                lightingOutput.HoldTime = binaryReader.ReadUInt32();
                lightingOutput.NumberOfUniverseModules = binaryReader.ReadUInt16();
            }
        }

        /// <summary>
        /// Universe module header: type 1, size 2, ID 2, spot module count 2. A known ID updates
        /// the stored entry in place, and an unknown one is appended.
        /// </summary>
        private static void ReadUniverseModules(IncludedUniverses includedUniverses)
        {
            UniverseModule TempUniverseModule = new UniverseModule();

            TempUniverseModule.Type = binaryReader.ReadByte();

            if (rttrpPacket.IntegerEndianBig)
            {
                TempUniverseModule.Size = Functions.ReverseEndian(binaryReader.ReadUInt16());
                TempUniverseModule.ID = Functions.ReverseEndian(binaryReader.ReadUInt16());
                TempUniverseModule.NumberOfSpotModules = Functions.ReverseEndian(binaryReader.ReadUInt16());
            }
            else
            {
                TempUniverseModule.Size = binaryReader.ReadUInt16();
                TempUniverseModule.ID = binaryReader.ReadUInt16();
                TempUniverseModule.NumberOfSpotModules = binaryReader.ReadUInt16();
            }

            includedUniverses.Universes.Add(TempUniverseModule.ID);

            // Check to see if this universe module has been initialised
            int universeIndex = -1;
            for (int universeSearching = 0; universeSearching < UniverseModules.Count; universeSearching++)
            {
                if (UniverseModules[universeSearching].ID == TempUniverseModule.ID)
                {
                    UniverseModules[universeSearching].Type = TempUniverseModule.Type;
                    UniverseModules[universeSearching].Size = TempUniverseModule.Size;
                    UniverseModules[universeSearching].ID = TempUniverseModule.ID;
                    UniverseModules[universeSearching].NumberOfSpotModules = TempUniverseModule.NumberOfSpotModules;
                    universeIndex = universeSearching;
                    break;
                }
            }

            if (universeIndex == -1)
            {
                // If not then initialise it
                Application.Current.Dispatcher.Invoke(() => { UniverseModules.Add(new UniverseModule(TempUniverseModule)); RTTrPLUniverses.Add(new Universe(TempUniverseModule)); });
                // Dispatcher.Invoke is synchronous, so the new module is already the last entry.
                // Both lists are changed on the UI thread in one call, which keeps their indexes
                // aligned.
                universeIndex = UniverseModules.Count - 1;
            }

            // Read an arbitrary amount of spot modules
            IncludedChannels includedChannels = new IncludedChannels();
            // The spot count was just copied from the packet, so it belongs to this module.
            for (int spotModules = 0; spotModules < UniverseModules[universeIndex].NumberOfSpotModules; spotModules++)
            {
                ReadSpotModules(universeIndex, includedChannels);
            }

            CheckChannelBlocks(universeIndex, includedChannels);
        }

        /// <summary>
        /// Marks every block of a stored universe as not controlled when its ID was absent from the
        /// module just read. Stored universes are never removed.
        /// </summary>
        private static void CheckUniverseModules(IncludedUniverses includedUniverses)
        {
            for (int i = 0; i < UniverseModules.Count; i++)
            {
                bool found = false;
                for(int j = 0; j < includedUniverses.Universes.Count; j++)
                {
                    if (UniverseModules[i].ID == includedUniverses.Universes[j])
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    foreach (ChannelBlock channelBlock in UniverseModules[i].ChannelBlocks)
                    {
                        channelBlock.Controlled = "No";
                    }
                }
            }
        }

        /// <summary>
        /// Spot module header: type 1, size 2, spot ID 2, spot offset 2, channel structure count 2.
        /// </summary>
        private static void ReadSpotModules(int universeIndex, IncludedChannels includedChannels)
        {
            SpotModule spotModule = new SpotModule();

            spotModule.Type = binaryReader.ReadByte();

            if (rttrpPacket.IntegerEndianBig)
            {
                ReadWithBigEndian();
            }
            else
            {
                ReadWithLittleEndian();
            }
             
            // Read an arbitrary amount of channel blocks
            for (uint channelStructure = 0; channelStructure < spotModule.NumberOfChannelStructures; channelStructure++)
            {
                ReadChannelBlocks(universeIndex, spotModule, includedChannels);
            }

            void ReadWithBigEndian()
            {
                spotModule.Size = Functions.ReverseEndian(binaryReader.ReadUInt16());
                spotModule.SpotID = Functions.ReverseEndian(binaryReader.ReadUInt16());
                spotModule.SpotOffset = Functions.ReverseEndian(binaryReader.ReadUInt16());
                spotModule.NumberOfChannelStructures = Functions.ReverseEndian(binaryReader.ReadUInt16());
            }

            void ReadWithLittleEndian()
            {
                spotModule.Size = binaryReader.ReadUInt16();
                spotModule.SpotID = binaryReader.ReadUInt16();
                spotModule.SpotOffset = binaryReader.ReadUInt16();
                spotModule.NumberOfChannelStructures = binaryReader.ReadUInt16();               
            }
        }

        /// <summary>
        /// Each channel block is 5 bytes: channel offset 2, crossfade 2, value 1.
        /// </summary>
        private static void ReadChannelBlocks(int universeIndex, SpotModule spotModule, IncludedChannels includedChannels)
        {
            ChannelBlock TempChannelBlock = new ChannelBlock(UniverseModules[universeIndex].ID, spotModule.SpotID, spotModule.SpotOffset);
                        
            if (rttrpPacket.IntegerEndianBig)
            {
                TempChannelBlock.ChannelOffset = Functions.ReverseEndian(binaryReader.ReadUInt16());
                // Integer division drops the remainder, so a raw crossfade of 250 becomes 2 and
                // anything under 100 becomes 0.
                TempChannelBlock.Xfade = Functions.ReverseEndian(binaryReader.ReadUInt16()) / 100;
            }
            else
            {
                TempChannelBlock.ChannelOffset = binaryReader.ReadUInt16();
                TempChannelBlock.Xfade = binaryReader.ReadUInt16() / 100;
            }

            TempChannelBlock.Value = binaryReader.ReadByte();

            includedChannels.Channels.Add(TempChannelBlock.Channel);

            // Check to see if this channel block has been initialised
            int channelIndex = -1;
            for (int channelSearching = 0; channelSearching < UniverseModules[universeIndex].ChannelBlocks.Count; channelSearching++)
            {
                if (UniverseModules[universeIndex].ChannelBlocks[channelSearching].Channel == TempChannelBlock.Channel)
                {
                    channelIndex = channelSearching;
                    break;
                }
            }

            // ChannelBlocks stays sorted by Channel. A new block goes before the first block with
            // a higher channel, or at the end if none is higher. It is created with universe and
            // spot data only, and its values are copied in below.
            if (channelIndex == -1)
            {
                if (UniverseModules[universeIndex].ChannelBlocks.Count == 0)
                {
                    // If not then initialise it
                    Application.Current.Dispatcher.Invoke(() => UniverseModules[universeIndex].ChannelBlocks.Add(new ChannelBlock(TempChannelBlock.Universe, TempChannelBlock.SpotID, TempChannelBlock.SpotOffset)));
                    channelIndex = UniverseModules[universeIndex].ChannelBlocks.Count - 1;
                }
                else
                {
                    // If not then initialise it in the right position
                    bool addedToList = true;
                    for (int i = 0; i < UniverseModules[universeIndex].ChannelBlocks.Count; i++)
                    {
                        if (TempChannelBlock.Channel < UniverseModules[universeIndex].ChannelBlocks[i].Channel)
                        {
                            // Invoke must stay synchronous because the lambda captures the loop
                            // variable i, and channelIndex is used right after.
                            Application.Current.Dispatcher.Invoke(() => UniverseModules[universeIndex].ChannelBlocks.Insert(i, new ChannelBlock(TempChannelBlock.Universe, TempChannelBlock.SpotID, TempChannelBlock.SpotOffset)));
                            channelIndex = i;
                            addedToList = false;
                            break;
                        }
                    }
                    if (addedToList)
                    {
                        Application.Current.Dispatcher.Invoke(() => UniverseModules[universeIndex].ChannelBlocks.Add(new ChannelBlock(TempChannelBlock.Universe, TempChannelBlock.SpotID, TempChannelBlock.SpotOffset)));
                        channelIndex = UniverseModules[universeIndex].ChannelBlocks.Count - 1;
                    }
                }
            }

            // Controlled becomes "Yes" for each packet carrying this channel. CheckChannelBlocks
            // sets it back to "No" when a later module omits the channel.
            UniverseModules[universeIndex].ChannelBlocks[channelIndex].ChannelOffset = TempChannelBlock.ChannelOffset;
            UniverseModules[universeIndex].ChannelBlocks[channelIndex].Xfade = TempChannelBlock.Xfade;
            UniverseModules[universeIndex].ChannelBlocks[channelIndex].Value = TempChannelBlock.Value;
            UniverseModules[universeIndex].ChannelBlocks[channelIndex].Controlled = "Yes";

            // Channels count from 1 and split into pages of 128 and banks of 16. Channel 300: 299
            // / 128 gives page 2 with 43 left, and 43 / 16 gives bank 2 with 11 left, so
            // Channels[2][2][11]. Channel 1 maps to [0][0][0].
            double PagesFullFloat = Math.Truncate((TempChannelBlock.Channel - 1.0d) / 128.0d);
            double BanksFullFloat = Math.Truncate((TempChannelBlock.Channel - 1.0d - PagesFullFloat * 128.0d) / 16.0d);
            double ChannelLeft = TempChannelBlock.Channel - 1 - PagesFullFloat * 128.0d - BanksFullFloat * 16.0d;
            RTTrPLUniverses[universeIndex].Channels[(int)PagesFullFloat][(int)BanksFullFloat][(int)ChannelLeft].Value= TempChannelBlock.Value;
        }

        /// <summary>
        /// Marks blocks of this universe that the module just read did not include as not
        /// controlled. The blocks are kept, not removed.
        /// </summary>
        private static void CheckChannelBlocks(int universeIndex, IncludedChannels includedChannels)
        {
            for (int i = 0; i < UniverseModules[universeIndex].ChannelBlocks.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < includedChannels.Channels.Count; j++)
                {
                    if (UniverseModules[universeIndex].ChannelBlocks[i].Channel == includedChannels.Channels[j])
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    UniverseModules[universeIndex].ChannelBlocks[i].Controlled = "No";
                }
            }
        }
    }
}
