/*
 * Decodes one trackable from an RTTrPM packet, reading from a shared BinaryReader into the static
 * Trackables collection. Read parses the trackable header and finds the entry with the same name,
 * or creates one. It then loops over the trackable's modules and dispatches each one by its type
 * byte to a reader that fills that entry's fields, or skips it using its size field. After the
 * loop, a second pass writes "-" placeholders into every field group whose module was absent, so
 * values from earlier packets do not linger. Read stores the reader and packet in static fields
 * that every helper uses, and the packet's two endian flags choose integer and floating-point byte
 * order independently.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows;

namespace RTTrP_Reader
{
    /// <summary>
    /// The collections and the warned-type set live for the whole process, and this class never
    /// removes an entry from Trackables, so every trackable name seen so far keeps its entry.
    /// </summary>
    public static class RTTrPM
    {
        /// <summary>
        /// Contains a list of all trackables in the packet collection and their associated data
        /// </summary>
        public static ObservableCollection<Trackable> Trackables = new ObservableCollection<Trackable>();

        /// <summary>
        /// Contains a list of all trackables filtered by text input
        /// </summary>
        public static ObservableCollection<Trackable> FilteredTrackables = new ObservableCollection<Trackable>();

        /// <summary>
        /// Provides a synchronisation context to the main view
        /// </summary>
        private static SynchronizationContext uiContext = SynchronizationContext.Current;

        /// <summary>
        /// Provides a delimiter in a reception of a ASCII string
        /// </summary>
        private static char[] charSeparators = new char[] { '$' };

        /// <summary>
        /// Holds the reader of the Read call in progress; every module helper reads from it, so the
        /// helpers only work after Read has set it and depend on the stream position left by the
        /// previous read.
        /// </summary>
        private static BinaryReader binaryReader;

        /// <summary>
        /// Holds the packet whose IntegerEndianBig and FloatPointEndianBig flags pick the byte
        /// order for integer and floating-point fields separately, so one packet can use big endian
        /// integers with little endian doubles or the reverse.
        /// </summary>
        private static RTTrPPacket rttrpPacket;

        /// <summary>
        /// The unknown module types already warned of
        /// </summary>
        private static HashSet<byte> unknownModuleTypes = new HashSet<byte>();

        /// <summary>
        /// Decodes the input RTTrPM
        /// </summary>
        /// <param name="_binaryReader">Contains the RTTrPM as a byte array</param>
        public static void Read(BinaryReader _binaryReader, RTTrPPacket _rttrpPacket)
        {
            // These are stored before any helper runs, because the helpers take no reader or
            // packet argument and read these fields instead.
            binaryReader = _binaryReader;

            rttrpPacket = _rttrpPacket;

            // The header is parsed into a detached object first, so the name is known before
            // searching for an existing entry to update.
            Trackable TempTrackable = new Trackable();
            // -1 means no entry with this name has been found yet.
            int trackableIndex = -1;

            // Each flag records whether a module group appeared in this trackable; the clear pass
            // after the loop uses them to blank the groups that did not.
            bool centroidExists = false;
            bool orientationQuaternionExists = false;
            bool orientationEulerExists = false;
            bool trackedPointExists = false;
            bool centroidWithAccelerationVelocityExists = false;
            bool trackedPointWithAccelerationVelocityExists = false;
            bool zoneExists = false;

            // The stream must be positioned at the trackable's type byte. Only types 1 and 81 have
            // a header layout here.
            TempTrackable.TrackableType = binaryReader.ReadByte(); // Trackable Packet Type

            // Type 1 header: size (2 bytes), name length (1 byte), the name, and the module count
            // (1 byte). Only the integer fields are byte-swapped for big endian; the name is read
            // as characters either way.
            if (TempTrackable.TrackableType == 1 && rttrpPacket.IntegerEndianBig) // RTTrPM ASCII version 2.4.10 and below or binary version 2.4.20 and below (Big Endian)
            {
                TempTrackable.TrackableSize = Functions.ReverseEndian(binaryReader.ReadUInt16());
                TempTrackable.TrackableNameLength = binaryReader.ReadByte();
                // ReadChars reads TrackableNameLength characters in the reader's encoding, so with
                // a multi-byte encoding more bytes than the length value can be consumed.
                TempTrackable.TrackableName = new string(binaryReader.ReadChars(TempTrackable.TrackableNameLength));
                TempTrackable.TrackableNumberOfPacketModules = binaryReader.ReadByte();
            }
            else if (TempTrackable.TrackableType == 1 && !rttrpPacket.IntegerEndianBig) // RTTrPM ASCII version 2.4.10 and below or binary version 2.4.20 and below (Little Endian)
            {
                TempTrackable.TrackableSize = binaryReader.ReadUInt16();
                TempTrackable.TrackableNameLength = binaryReader.ReadByte();
                TempTrackable.TrackableName = new string(binaryReader.ReadChars(TempTrackable.TrackableNameLength));
                TempTrackable.TrackableNumberOfPacketModules = binaryReader.ReadByte();
            }
            else if (TempTrackable.TrackableType == 81 && rttrpPacket.IntegerEndianBig) // RTTrPM ASCII version 2.4.20 and above or binary version 2.4.21 and above (Big Endian)
            {
                // Type 81 adds a 4-byte timestamp between the name and the module count, so for
                // the same name its header is 4 bytes longer than a type 1 header.
                TempTrackable.TrackableSize = Functions.ReverseEndian(binaryReader.ReadUInt16());
                TempTrackable.TrackableNameLength = binaryReader.ReadByte();
                TempTrackable.TrackableName = new string(binaryReader.ReadChars(TempTrackable.TrackableNameLength));
                TempTrackable.TrackableTimestamp = Functions.ReverseEndian(binaryReader.ReadUInt32());
                TempTrackable.TrackableNumberOfPacketModules = binaryReader.ReadByte();
            }
            else if (TempTrackable.TrackableType == 81 && !rttrpPacket.IntegerEndianBig) // RTTrPM ASCII version 2.4.20 and above or binary version 2.4.21 and above (Little Endian)
            {
                TempTrackable.TrackableSize = binaryReader.ReadUInt16();
                TempTrackable.TrackableNameLength = binaryReader.ReadByte();
                TempTrackable.TrackableName = new string(binaryReader.ReadChars(TempTrackable.TrackableNameLength));
                TempTrackable.TrackableTimestamp = binaryReader.ReadUInt32();
                TempTrackable.TrackableNumberOfPacketModules = binaryReader.ReadByte();
            }

            // If the type is neither 1 nor 81, no header field is read, and TempTrackable keeps
            // the values its constructor gave it, including the module count that the loop below
            // uses.
            for (int i = 0; i < Trackables.Count; i++) // Check if trackable already exists
            {
                // Entries are matched by exact name, so two sources sending the same name update
                // one entry, and break keeps the first match.
                if (Trackables[i].TrackableName == TempTrackable.TrackableName)
                {
                    trackableIndex = i;
                    break;
                }
            }

            if (trackableIndex == -1) // If it does not, create it
            {
                // Send blocks until the add has run on the context captured when the class was
                // initialised, so the new entry exists before the next line takes its index from
                // Count.
                uiContext.Send(x => Trackables.Add(new Trackable()), null);

                trackableIndex = Trackables.Count - 1;
            }

            // Add every received parameter to the trackable
            uiContext.Send(x => Trackables[trackableIndex].TrackableType = TempTrackable.TrackableType, null);
            // Each property is set by its own Send call, so each change runs on the captured
            // context before the next one starts.
            uiContext.Send(x => Trackables[trackableIndex].TrackableSize = TempTrackable.TrackableSize, null);
            uiContext.Send(x => Trackables[trackableIndex].TrackableNameLength = TempTrackable.TrackableNameLength, null);
            uiContext.Send(x => Trackables[trackableIndex].TrackableName = TempTrackable.TrackableName, null);
            // The timestamp is copied for type 1 too, where it holds whatever TempTrackable
            // started with, because only type 81 reads it.
            uiContext.Send(x => Trackables[trackableIndex].TrackableTimestamp = TempTrackable.TrackableTimestamp, null);
            uiContext.Send(x => Trackables[trackableIndex].TrackableNumberOfPacketModules = TempTrackable.TrackableNumberOfPacketModules, null);

            // Each iteration consumes one whole module, starting with its type byte. A helper that
            // reads fewer or more bytes than the module holds puts every later module in this
            // trackable out of step.
            for (int i = 0; i < TempTrackable.TrackableNumberOfPacketModules; i++) // Read every packet module
            {
                byte newModuleType = binaryReader.ReadByte();

                switch (newModuleType)
                {
                    // Types 2 and 32 both fill the centroid fields; their flags are kept separate
                    // so the clear pass can tell whether acceleration and velocity were sent.
                    case 2: // Centroid
                        centroidExists = true;

                        ReadCentroid(trackableIndex, newModuleType, false);
                        break;
                    case 3: // Orientation Quaternion
                        orientationQuaternionExists = true;

                        ReadOrientationQuaternion(trackableIndex, newModuleType);
                        break;
                    case 4: // Orientation Euler
                        orientationEulerExists = true;

                        ReadOrientationEuler(trackableIndex, newModuleType);
                        break;
                    // Types 6 and 33 write into one of three tracked point slots, chosen by an
                    // index byte at the end of the module.
                    case 6: // Tracked Point
                        trackedPointExists = true;

                        ReadTrackedPoint(trackableIndex, newModuleType, false);
                        break;
                    case 32: // Centroid with Acceleration and Velocity
                        centroidWithAccelerationVelocityExists = true;

                        ReadCentroid(trackableIndex, newModuleType, true);
                        break;
                    case 33: // Tracked Point with Acceleration and Velocity
                        trackedPointWithAccelerationVelocityExists = true;

                        ReadTrackedPoint(trackableIndex, newModuleType, true);
                        break;
                    // Zone modules are decoded only for versions 2 and 3, each with its own
                    // layout. With version 1 or any other value, the module is skipped by its size
                    // and zoneExists stays false.
                    case 34: // Zone
                        if (Settings.RTTrPMVersion == 2 || Settings.RTTrPMVersion == 3)
                        {
                            zoneExists = true;

                            switch (Settings.RTTrPMVersion)
                            {
                                case 2:
                                    ReadZoneV2410(trackableIndex, newModuleType);
                                    break;
                                case 3:
                                    ReadZoneV2420(trackableIndex, newModuleType);
                                    break;
                            }
                        }
                        else
                        {
                            SkipModule();
                        }
                        break;
                    default:
                        // The module's bytes are skipped before the warning so the stream stays
                        // aligned. HashSet.Add returns true only the first time a type is added,
                        // so each unknown type is reported once per run, and Post queues the
                        // message box without waiting for it.
                        SkipModule();
                        if (unknownModuleTypes.Add(newModuleType))
                        {
                            uiContext.Post(x => MessageBox.Show("Unknown RTTrPM module type received: " + newModuleType, "RTTrP Reader", MessageBoxButton.OK, MessageBoxImage.Warning), null);
                        }
                        break;
                }
            }

            // This runs after all modules, so it overrides what the readers wrote. With no
            // centroid module, the position is blanked too. With only type 2, the acceleration and
            // velocity it never supplies are blanked. If type 32 was present, nothing is cleared.
            if (!centroidExists && !centroidWithAccelerationVelocityExists)
            {
                ClearCentroid(trackableIndex, true); // Clear Centroid Position as well
            }
            else if (centroidExists && !centroidWithAccelerationVelocityExists)
            {
                ClearCentroid(trackableIndex, false); // Clear Acceleration and Velocity but not the Position of the Centroid
            }

            // The same rule applies to tracked points. With only type 6, ReadTrackedPoint still
            // copies a fresh TrackedPoint's unset acceleration and velocity into the slot, and
            // this call replaces them with "-". Slots whose index was not sent in this packet keep
            // their earlier positions.
            if (!trackedPointExists && !trackedPointWithAccelerationVelocityExists)
            {
                ClearTrackedPoint(trackableIndex, true); // Clear Tracked Point Position as well
            }
            else if (trackedPointExists && !trackedPointWithAccelerationVelocityExists)
            {
                ClearTrackedPoint(trackableIndex, false); // Clear Acceleration and Velocity but not the Position of the Tracked Point
            }

            // The two orientation groups are independent: each is blanked whenever its own module
            // was missing, whatever the other one did.
            if (!orientationQuaternionExists)
            {
                ClearOrientationQuaternion(trackableIndex);
            }
            if (!orientationEulerExists)
            {
                ClearOrientationEuler(trackableIndex);
            }
            // Version 1 marks zones as not applicable. Any other version shows the no-zone marker,
            // including a version other than 2 or 3 whose zone module was skipped above.
            if (!zoneExists)
            {
                if (Settings.RTTrPMVersion == 1)
                {
                    ZonesNotApplicable(trackableIndex);
                }
                else
                {
                    ClearZone(trackableIndex);
                }
            }
        }

        /// <summary>
        /// Reads the input centroid in rttrp ASCII protocol v1.x
        /// </summary>
        /// <param name="trackable"></param>
        /// <param name="packetModuleType"></param>
        /// <param name="AccelerationAndVelocityIncluded"></param>
        private static void ReadCentroid(int trackable, byte packetModuleType, bool AccelerationAndVelocityIncluded)
        {
            // Type 2 layout after the type byte: size and latency as 2-byte integers, then X, Y
            // and Z as 8-byte doubles, 1 + 2 + 2 + 24 = 29 bytes in all.
            void ReadWithBigEndian()
            {
                Trackables[trackable].CentroidSize = Functions.ReverseEndian(binaryReader.ReadUInt16());
                Trackables[trackable].CentroidLatency = Functions.ReverseEndian(binaryReader.ReadUInt16());
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadCentroidWithBigEndianFloat();
                }
                else
                {
                    ReadCentroidWithLittleEndianFloat();
                }
            }

            void ReadWithLittleEndian()
            {
                Trackables[trackable].CentroidSize = binaryReader.ReadUInt16();
                Trackables[trackable].CentroidLatency = binaryReader.ReadUInt16();
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadCentroidWithBigEndianFloat();
                }
                else
                {
                    ReadCentroidWithLittleEndianFloat();
                }
            }

            // Each coordinate passes through Functions.Round, and the rounded result, not the raw
            // double, is stored on the entry.
            void ReadCentroidWithBigEndianFloat()
            {
                Trackables[trackable].CentroidX = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                Trackables[trackable].CentroidY = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                Trackables[trackable].CentroidZ = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
            }

            void ReadCentroidWithLittleEndianFloat()
            {
                Trackables[trackable].CentroidX = Functions.Round(binaryReader.ReadDouble());
                Trackables[trackable].CentroidY = Functions.Round(binaryReader.ReadDouble());
                Trackables[trackable].CentroidZ = Functions.Round(binaryReader.ReadDouble());
            }

            // Type 32 has no latency field: size, three position doubles, then three singles for
            // acceleration and three for velocity, 1 + 2 + 24 + 12 + 12 = 51 bytes including the
            // type byte.
            void ReadWithBigEndianWithAccelerationAndVelociy()
            {
                Trackables[trackable].CentroidSize = Functions.ReverseEndian(binaryReader.ReadUInt16());
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadCentroidAccelerationVelocityWithBigEndianFloat();
                }
                else
                {
                    ReadCentroidAccelerationVelocityWithLittleEndianFloat();
                }
            }

            void ReadWithLittleEndianWithAccelerationAndVelociy()
            {
                Trackables[trackable].CentroidSize = binaryReader.ReadUInt16();
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadCentroidAccelerationVelocityWithBigEndianFloat();
                }
                else
                {
                    ReadCentroidAccelerationVelocityWithLittleEndianFloat();
                }
            }

            void ReadCentroidAccelerationVelocityWithBigEndianFloat()
            {
                Trackables[trackable].CentroidX = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                Trackables[trackable].CentroidY = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                Trackables[trackable].CentroidZ = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                // Acceleration comes before velocity in the stream; reordering these lines would
                // swap the two vectors.
                Trackables[trackable].CentroidAccelerationX = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                Trackables[trackable].CentroidAccelerationY = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                Trackables[trackable].CentroidAccelerationZ = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                Trackables[trackable].CentroidVelocityX = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                Trackables[trackable].CentroidVelocityY = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                Trackables[trackable].CentroidVelocityZ = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
            }

            void ReadCentroidAccelerationVelocityWithLittleEndianFloat()
            {
                Trackables[trackable].CentroidX = Functions.Round(binaryReader.ReadDouble());
                Trackables[trackable].CentroidY = Functions.Round(binaryReader.ReadDouble());
                Trackables[trackable].CentroidZ = Functions.Round(binaryReader.ReadDouble());
                Trackables[trackable].CentroidAccelerationX = Functions.Round(binaryReader.ReadSingle());
                Trackables[trackable].CentroidAccelerationY = Functions.Round(binaryReader.ReadSingle());
                Trackables[trackable].CentroidAccelerationZ = Functions.Round(binaryReader.ReadSingle());
                Trackables[trackable].CentroidVelocityX = Functions.Round(binaryReader.ReadSingle());
                Trackables[trackable].CentroidVelocityY = Functions.Round(binaryReader.ReadSingle());
                Trackables[trackable].CentroidVelocityZ = Functions.Round(binaryReader.ReadSingle());
            }

            // The type is stored first, and the branches below test the stored value. Any type
            // other than 2 or 32 matches no branch and reads nothing.
            Trackables[trackable].CentroidType = packetModuleType;

            if (Trackables[trackable].CentroidType == 2 && rttrpPacket.IntegerEndianBig) // Centroid rx (Big Endian)
            {
                ReadWithBigEndian();
            }
            else if (Trackables[trackable].CentroidType == 2 && !rttrpPacket.IntegerEndianBig) // Centroid rx (Little Endian)
            {
                ReadWithLittleEndian();
            }
            else if (Trackables[trackable].CentroidType == 32 && rttrpPacket.IntegerEndianBig) // Centroid with Acceleration and Velocity rx (Big Endian)
            {
                ReadWithBigEndianWithAccelerationAndVelociy();
            }
            else if (Trackables[trackable].CentroidType == 32 && !rttrpPacket.IntegerEndianBig) // Centroid with Acceleration and Velocity rx (Little Endian)
            {
                ReadWithLittleEndianWithAccelerationAndVelociy();
            }
        }

        /// <summary>
        /// Reads the input tracked point in rttrp ASCII protocol v1.x
        /// </summary>
        /// <param name="trackable"></param>
        /// <param name="packetModuleType"></param>
        /// <param name="AccelerationAndVelocityIncluded"></param>
        private static void ReadTrackedPoint(int trackable, byte packetModuleType, bool AccelerationAndVelocityIncluded)
        {
            // A fresh point collects the values for each call because the index byte that picks
            // the target slot comes last in the module.
            var TempTrackedPoint = new TrackedPoint();


            // This is the same layout as a type 2 centroid: size, latency, then three doubles.
            void ReadWithBigEndian()
            {
                TempTrackedPoint.Size = Functions.ReverseEndian(binaryReader.ReadUInt16());
                TempTrackedPoint.Latency = Functions.ReverseEndian(binaryReader.ReadUInt16());
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadTrackedPointWithBigEndianFloat();
                }
                else
                {
                    ReadTrackedPointWithLittleEndianFloat();
                }
            }

            void ReadWithLittleEndian()
            {
                TempTrackedPoint.Size = binaryReader.ReadUInt16();
                TempTrackedPoint.Latency = binaryReader.ReadUInt16();
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadTrackedPointWithBigEndianFloat();
                }
                else
                {
                    ReadTrackedPointWithLittleEndianFloat();
                }
            }

            void ReadTrackedPointWithBigEndianFloat()
            {
                TempTrackedPoint.X = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                TempTrackedPoint.Y = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                TempTrackedPoint.Z = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
            }

            void ReadTrackedPointWithLittleEndianFloat()
            {
                TempTrackedPoint.X = Functions.Round(binaryReader.ReadDouble());
                TempTrackedPoint.Y = Functions.Round(binaryReader.ReadDouble());
                TempTrackedPoint.Z = Functions.Round(binaryReader.ReadDouble());
            }

            // Type 33 mirrors the type 32 centroid: no latency, position doubles, then
            // acceleration and velocity singles.
            void ReadWithBigEndianWithAccelerationAndVelociy()
            {
                TempTrackedPoint.Size = Functions.ReverseEndian(binaryReader.ReadUInt16());
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadTrackedPointAccelerationVelocityWithBigEndianFloat();
                }
                else
                {
                    ReadTrackedPointAccelerationVelocityWithLittleEndianFloat();
                }
            }

            void ReadWithLittleEndianWithAccelerationAndVelociy()
            {
                TempTrackedPoint.Size = binaryReader.ReadUInt16();
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadTrackedPointAccelerationVelocityWithBigEndianFloat();
                }
                else
                {
                    ReadTrackedPointAccelerationVelocityWithLittleEndianFloat();
                }
            }

            void ReadTrackedPointAccelerationVelocityWithBigEndianFloat()
            {
                TempTrackedPoint.X = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                TempTrackedPoint.Y = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                TempTrackedPoint.Z = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                TempTrackedPoint.AccelerationX = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                TempTrackedPoint.AccelerationY = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                TempTrackedPoint.AccelerationZ = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                TempTrackedPoint.VelocityX = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                TempTrackedPoint.VelocityY = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
                TempTrackedPoint.VelocityZ = Functions.Round(Functions.ReverseEndian(binaryReader.ReadSingle()));
            }

            void ReadTrackedPointAccelerationVelocityWithLittleEndianFloat()
            {
                TempTrackedPoint.X = Functions.Round(binaryReader.ReadDouble());
                TempTrackedPoint.Y = Functions.Round(binaryReader.ReadDouble());
                TempTrackedPoint.Z = Functions.Round(binaryReader.ReadDouble());
                TempTrackedPoint.AccelerationX = Functions.Round(binaryReader.ReadSingle());
                TempTrackedPoint.AccelerationY = Functions.Round(binaryReader.ReadSingle());
                TempTrackedPoint.AccelerationZ = Functions.Round(binaryReader.ReadSingle());
                TempTrackedPoint.VelocityX = Functions.Round(binaryReader.ReadSingle());
                TempTrackedPoint.VelocityY = Functions.Round(binaryReader.ReadSingle());
                TempTrackedPoint.VelocityZ = Functions.Round(binaryReader.ReadSingle());
            }

            TempTrackedPoint.Type = packetModuleType;

            // The branches test the type stored on the temporary point. A type other than 6 or 33
            // reads no coordinates but still reads the index byte below.
            if (TempTrackedPoint.Type == 6 && rttrpPacket.IntegerEndianBig) // Tracked Point (Big Endian)
            {
                ReadWithBigEndian();
            }
            else if (TempTrackedPoint.Type == 6 && !rttrpPacket.IntegerEndianBig) // Tracked Point (Little Endian)
            {
                ReadWithLittleEndian();
            }
            else if (TempTrackedPoint.Type == 33 && rttrpPacket.IntegerEndianBig) // Tracked Point with Acceleration and Velocity (Big Endian)
            {
                ReadWithBigEndianWithAccelerationAndVelociy();
            }
            else if (TempTrackedPoint.Type == 33 && !rttrpPacket.IntegerEndianBig) // Tracked Point with Acceleration and Velocity (Little Endian)
            {
                ReadWithLittleEndianWithAccelerationAndVelociy();
            }

            // The index byte follows the coordinates for both types, so it can only be read after
            // the type-specific fields.
            TempTrackedPoint.Index = binaryReader.ReadByte();

            // Index 0, 1 and 2 map to TP1, TP2 and TP3. Any other index consumes the module but
            // stores nothing.
            switch (TempTrackedPoint.Index)
            {
                case 0:
                    Trackables[trackable].TP1_X = TempTrackedPoint.X;
                    Trackables[trackable].TP1_Y = TempTrackedPoint.Y;
                    Trackables[trackable].TP1_Z = TempTrackedPoint.Z;
                    Trackables[trackable].TP1_AccelerationX = TempTrackedPoint.AccelerationX;
                    Trackables[trackable].TP1_AccelerationY = TempTrackedPoint.AccelerationY;
                    Trackables[trackable].TP1_AccelerationZ = TempTrackedPoint.AccelerationZ;
                    Trackables[trackable].TP1_VelocityX = TempTrackedPoint.VelocityX;
                    Trackables[trackable].TP1_VelocityY = TempTrackedPoint.VelocityY;
                    Trackables[trackable].TP1_VelocityZ = TempTrackedPoint.VelocityZ;
                    break;
                case 1:
                    Trackables[trackable].TP2_X = TempTrackedPoint.X;
                    Trackables[trackable].TP2_Y = TempTrackedPoint.Y;
                    Trackables[trackable].TP2_Z = TempTrackedPoint.Z;
                    Trackables[trackable].TP2_AccelerationX = TempTrackedPoint.AccelerationX;
                    Trackables[trackable].TP2_AccelerationY = TempTrackedPoint.AccelerationY;
                    Trackables[trackable].TP2_AccelerationZ = TempTrackedPoint.AccelerationZ;
                    Trackables[trackable].TP2_VelocityX = TempTrackedPoint.VelocityX;
                    Trackables[trackable].TP2_VelocityY = TempTrackedPoint.VelocityY;
                    Trackables[trackable].TP2_VelocityZ = TempTrackedPoint.VelocityZ;
                    break;
                case 2:
                    Trackables[trackable].TP3_X = TempTrackedPoint.X;
                    Trackables[trackable].TP3_Y = TempTrackedPoint.Y;
                    Trackables[trackable].TP3_Z = TempTrackedPoint.Z;
                    Trackables[trackable].TP3_AccelerationX = TempTrackedPoint.AccelerationX;
                    Trackables[trackable].TP3_AccelerationY = TempTrackedPoint.AccelerationY;
                    Trackables[trackable].TP3_AccelerationZ = TempTrackedPoint.AccelerationZ;
                    Trackables[trackable].TP3_VelocityX = TempTrackedPoint.VelocityX;
                    Trackables[trackable].TP3_VelocityY = TempTrackedPoint.VelocityY;
                    Trackables[trackable].TP3_VelocityZ = TempTrackedPoint.VelocityZ;
                    break;
            }
        }

        /// <summary>
        /// Reads the input orientation quaternion in rttrp ASCII protocol v1.x and binary protocol v2.2 and above
        /// </summary>
        /// <param name="trackable"></param>
        /// <param name="packetModuleType"></param>
        private static void ReadOrientationQuaternion(int trackable, byte packetModuleType)
        {
            // Quaternion layout: size, latency, then four doubles in x, y, z, w order.
            void ReadWithBigEndian()
            {
                Trackables[trackable].QSize = Functions.ReverseEndian(binaryReader.ReadUInt16());
                Trackables[trackable].QLatency = Functions.ReverseEndian(binaryReader.ReadUInt16());
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadQuaternionWithBigEndianFloat();
                }
                else
                {
                    ReadQuaternionWithLittleEndianFloat();
                }
            }

            void ReadWithLittleEndian()
            {
                Trackables[trackable].QSize = binaryReader.ReadUInt16();
                Trackables[trackable].QLatency = binaryReader.ReadUInt16();
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadQuaternionWithBigEndianFloat();
                }
                else
                {
                    ReadQuaternionWithLittleEndianFloat();
                }
            }

            void ReadQuaternionWithBigEndianFloat()
            {
                Trackables[trackable].Qx = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                Trackables[trackable].Qy = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                Trackables[trackable].Qz = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
                Trackables[trackable].Qw = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()));
            }

            void ReadQuaternionWithLittleEndianFloat()
            {
                Trackables[trackable].Qx = Functions.Round(binaryReader.ReadDouble());
                Trackables[trackable].Qy = Functions.Round(binaryReader.ReadDouble());
                Trackables[trackable].Qz = Functions.Round(binaryReader.ReadDouble());
                Trackables[trackable].Qw = Functions.Round(binaryReader.ReadDouble());
            }

            // Unlike the position readers, only the integer flag chooses the branch here, because
            // this module has a single layout.
            Trackables[trackable].QType = packetModuleType;
            if (rttrpPacket.IntegerEndianBig)
            {
                ReadWithBigEndian();
            }
            else
            {
                ReadWithLittleEndian();
            }
        }

        /// <summary>
        /// Reads the input orientation euler in rttrp ASCII protocol v1.x and binary protocol v2.2 and above
        /// </summary>
        /// <param name="trackable"></param>
        /// <param name="packetModuleType"></param>
        private static void ReadOrientationEuler(int trackable, byte packetModuleType)
        {
            void ReadWithBigEndian()
            {
                Trackables[trackable].ESize = Functions.ReverseEndian(binaryReader.ReadUInt16());
                Trackables[trackable].ELatency = Functions.ReverseEndian(binaryReader.ReadUInt16());
                // The order field becomes hex text with "0x0" prepended; for example, a raw value
                // of 0x123 formats as "123" and is stored as "0x0123".
                Trackables[trackable].EOrder = "0x0" + Functions.ReverseEndian(binaryReader.ReadUInt16()).ToString("X");
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadEulerWithBigEndianFloat();
                }
                else
                {
                    ReadEulerWithLittleEndianFloat();
                }
            }

            void ReadWithLittleEndian()
            {
                Trackables[trackable].ESize = binaryReader.ReadUInt16();
                Trackables[trackable].ELatency = binaryReader.ReadUInt16();
                Trackables[trackable].EOrder = "0x0" + binaryReader.ReadUInt16().ToString("X");
                if (rttrpPacket.FloatPointEndianBig)
                {
                    ReadEulerWithBigEndianFloat();
                }
                else
                {
                    ReadEulerWithLittleEndianFloat();
                }
            }

            void ReadEulerWithBigEndianFloat()
            {
                // Angles arrive in radians and are converted to degrees before rounding, then
                // suffixed with a degree sign; for example, π/2 becomes 90, and Round's result for
                // 90 is stored followed by "°".
                Trackables[trackable].ER1 = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()) * (180 / Math.PI)) + "°";
                Trackables[trackable].ER2 = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()) * (180 / Math.PI)) + "°";
                Trackables[trackable].ER3 = Functions.Round(Functions.ReverseEndian(binaryReader.ReadDouble()) * (180 / Math.PI)) + "°";
            }

            void ReadEulerWithLittleEndianFloat()
            {
                Trackables[trackable].ER1 = Functions.Round(binaryReader.ReadDouble() * (180 / Math.PI)) + "°";
                Trackables[trackable].ER2 = Functions.Round(binaryReader.ReadDouble() * (180 / Math.PI)) + "°";
                Trackables[trackable].ER3 = Functions.Round(binaryReader.ReadDouble() * (180 / Math.PI)) + "°";
            }

            Trackables[trackable].EType = packetModuleType;
            if (rttrpPacket.IntegerEndianBig)
            {
                ReadWithBigEndian();
            }
            else
            {
                ReadWithLittleEndian();
            }
        }

        /// <summary>
        /// Reads the input zone in rttrp ASCII protocol v2.1 and below and binary protocol v2.1 and below
        /// </summary>
        /// <param name="trackable"></param>
        /// <param name="packetModuleType"></param>
        private static void ReadZoneV2410(int trackable, byte packetModuleType)
        {
            // In this layout ZoneAmount is a 2-byte count of characters in the zone text, not a
            // count of zones.
            void ReadWithBigEndian()
            {
                Trackables[trackable].ZoneSize = Functions.ReverseEndian(binaryReader.ReadUInt16());
                Trackables[trackable].ZoneAmount = Functions.ReverseEndian(binaryReader.ReadUInt16());
            }

            void ReadWithLittleEndian()
            {
                Trackables[trackable].ZoneSize = binaryReader.ReadUInt16();
                Trackables[trackable].ZoneAmount = binaryReader.ReadUInt16();
            }

            Trackables[trackable].ZoneType = packetModuleType;
            if (rttrpPacket.IntegerEndianBig)
            {
                ReadWithBigEndian();
            }
            else
            {
                ReadWithLittleEndian();
            }
            // The text is split on '$' with empty pieces removed; for example, "$A$B" yields A and
            // B.
            Trackables[trackable].ZoneIDs = new ObservableCollection<string>(new string(binaryReader.ReadChars(Trackables[trackable].ZoneAmount)).Split(charSeparators, System.StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Reads the input zone in rttrp ASCII protocol v2.2 and above and binary protocol v2.2 and above
        /// </summary>
        /// <param name="trackable"></param>
        /// <param name="packetModuleType"></param>
        private static void ReadZoneV2420(int trackable, byte packetModuleType)
        {
            // This layout has only a size before the zone count; the count is a single byte and is
            // never byte-swapped.
            void ReadWithBigEndian()
            {
                Trackables[trackable].ZoneSize = Functions.ReverseEndian(binaryReader.ReadUInt16());
            }

            void ReadWithLittleEndian()
            {
                Trackables[trackable].ZoneSize = binaryReader.ReadUInt16();
            }

            Trackables[trackable].ZoneType = packetModuleType;
            if (rttrpPacket.IntegerEndianBig)
            {
                ReadWithBigEndian();
            }
            else
            {
                ReadWithLittleEndian();
            }
            Trackables[trackable].ZoneAmount = binaryReader.ReadByte();
            // A new collection is assigned before filling, so zones from an earlier packet are not
            // kept.
            Trackables[trackable].ZoneIDs = new ObservableCollection<string>();

            for (int i = 0; i < Trackables[trackable].ZoneAmount; i++)
            {
                // Each zone entry starts with a byte that is read and discarded, then a one-byte
                // name length and that many characters.
                binaryReader.ReadByte();
                byte zoneIDLength = binaryReader.ReadByte();
                Trackables[trackable].ZoneIDs.Add(new string(binaryReader.ReadChars(zoneIDLength)));
            }
        }

        /// <summary>
        /// With PositionIncluded false, the coordinates just written by a type 2 module are kept
        /// and only acceleration and velocity are blanked.
        /// </summary>
        private static void ClearCentroid(int trackable, bool PositionIncluded)
        {
            Trackables[trackable].CentroidAccelerationX = "-";
            Trackables[trackable].CentroidAccelerationY = "-";
            Trackables[trackable].CentroidAccelerationZ = "-";
            Trackables[trackable].CentroidVelocityX = "-";
            Trackables[trackable].CentroidVelocityY = "-";
            Trackables[trackable].CentroidVelocityZ = "-";
            if (PositionIncluded)
            {
                Trackables[trackable].CentroidX = "-";
                Trackables[trackable].CentroidY = "-";
                Trackables[trackable].CentroidZ = "-";
            }
        }

        /// <summary>
        /// This clears all three slots at once. Read passes PositionIncluded false when only plain
        /// tracked points arrived, so their positions are kept.
        /// </summary>
        private static void ClearTrackedPoint(int trackable, bool PositionIncluded)
        {
            Trackables[trackable].TP1_AccelerationX = "-";
            Trackables[trackable].TP1_AccelerationY = "-";
            Trackables[trackable].TP1_AccelerationZ = "-";
            Trackables[trackable].TP1_VelocityX = "-";
            Trackables[trackable].TP1_VelocityY = "-";
            Trackables[trackable].TP1_VelocityZ = "-";
            Trackables[trackable].TP2_AccelerationX = "-";
            Trackables[trackable].TP2_AccelerationY = "-";
            Trackables[trackable].TP2_AccelerationZ = "-";
            Trackables[trackable].TP2_VelocityX = "-";
            Trackables[trackable].TP2_VelocityY = "-";
            Trackables[trackable].TP2_VelocityZ = "-";
            Trackables[trackable].TP3_AccelerationX = "-";
            Trackables[trackable].TP3_AccelerationY = "-";
            Trackables[trackable].TP3_AccelerationZ = "-";
            Trackables[trackable].TP3_VelocityX = "-";
            Trackables[trackable].TP3_VelocityY = "-";
            Trackables[trackable].TP3_VelocityZ = "-";
            if (PositionIncluded)
            {
                Trackables[trackable].TP1_X = "-";
                Trackables[trackable].TP1_Y = "-";
                Trackables[trackable].TP1_Z = "-";
                Trackables[trackable].TP2_X = "-";
                Trackables[trackable].TP2_Y = "-";
                Trackables[trackable].TP2_Z = "-";
                Trackables[trackable].TP3_X = "-";
                Trackables[trackable].TP3_Y = "-";
                Trackables[trackable].TP3_Z = "-";
            }
        }

        /// <summary>
        /// QType, QSize and QLatency are left as they were; only the four components are blanked.
        /// </summary>
        private static void ClearOrientationQuaternion(int trackable)
        {
            Trackables[trackable].Qx = "-";
            Trackables[trackable].Qy = "-";
            Trackables[trackable].Qz = "-";
            Trackables[trackable].Qw = "-";
        }

        /// <summary>
        /// EOrder is blanked along with the angles, so no rotation order remains without angles.
        /// </summary>
        private static void ClearOrientationEuler(int trackable)
        {
            Trackables[trackable].EOrder = "-";
            Trackables[trackable].ER1 = "-";
            Trackables[trackable].ER2 = "-";
            Trackables[trackable].ER3 = "-";
        }

        /// <summary>
        /// Skips the rest of a module that is not read, its size counts the type and size fields
        /// </summary>
        private static void SkipModule()
        {
            // The size is read under the integer flag like other module sizes. It counts the type
            // byte and its own two bytes, so size - 3 bytes remain; for example, a size of 20
            // skips 17 bytes. A size below 3 gives a negative count, and ReadBytes throws; near
            // the end of the stream ReadBytes returns fewer bytes than asked.
            ushort size = rttrpPacket.IntegerEndianBig ? Functions.ReverseEndian(binaryReader.ReadUInt16()) : binaryReader.ReadUInt16();
            binaryReader.ReadBytes(size - 3);
        }

        private static void ClearZone(int trackable)
        {
            // "-None-" marks a version that supports zones when no zone module arrived in this
            // packet.
            Trackables[trackable].ZoneIDs = new ObservableCollection<string>() { "-None-" };
        }

        private static void ZonesNotApplicable(int trackable)
        {
            // This is called only for version 1, where zone modules are never decoded.
            Trackables[trackable].ZoneIDs = new ObservableCollection<string>() { "-N/A-" };
        }
    }
}
