/*
 * Holds lighting data and output state as objects that views can bind to. LightingOutput carries a
 * lighting header. UniverseModule owns a list of ChannelBlock rows, and each ChannelBlock works
 * out its Channel and Address from Universe and SpotOffset when ChannelOffset is set. Universe
 * keeps a flat 512-entry Data array beside a grid of 4 x 8 x 16 Channel objects.
 * DistributeChannels or DistributeChannelLabels copy values from a flat index into that grid. Many
 * setters raise PropertyChanged, so bound views refresh after an assignment.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RTTrP_Reader
{
    /// <summary>
    /// Each setter stores the value and then raises PropertyChanged with the property's name. It
    /// raises even when the new value equals the old one, so a binding refreshes on every
    /// assignment.
    /// </summary>
    public class LightingOutput : INotifyPropertyChanged
    {
        // lighting header
        private byte _type;

        public byte Type
        {
            get { return _type; }
            set { _type = value;  OnPropertyRaised("Type"); }
        }

        private ushort _size;

        public ushort Size
        {
            get { return _size; }
            set { _size = value;  OnPropertyRaised("Size"); }
        }

        private uint _lightingSequence;

        public uint LightingSequence
        {
            get { return _lightingSequence; }
            set { _lightingSequence = value;  OnPropertyRaised("LightingSequence"); }
        }

        private byte _action;

        public byte Action
        {
            get { return _action; }
            set { _action = value;  OnPropertyRaised("Action"); }
        }

        private uint _holdTime;

        public uint HoldTime
        {
            get { return _holdTime; }
            set { _holdTime = value;  OnPropertyRaised("HoldTime"); }
        }

        private ushort _numberOfUniverseModules;

        public ushort NumberOfUniverseModules
        {
            get { return _numberOfUniverseModules; }
            set { _numberOfUniverseModules = value;  OnPropertyRaised("NumberOfUniverseModules"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed. The string passed must match the property
        /// name exactly, or a binding will not pick up the change.
        /// </summary>
        private void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
    }

    /// <summary>
    /// Plain data holder with no change notification. Sorting goes through CompareTo, which hands
    /// both IDs to Functions.AlphanumericCompare as decimal strings; for example, IDs 7 and 12
    /// arrive as "7" and "12".
    /// </summary>
    public class UniverseModule : IComparable
    {
        public byte Type
        { get; set; }

        public ushort Size
        { get; set; }

        public ushort ID
        { get; set; }

        public ushort NumberOfSpotModules
        { get; set; }

        /// <summary>
        /// Each instance starts with its own empty collection. Because it is an
        /// ObservableCollection, adds and removes raise CollectionChanged for bound views.
        /// </summary>
        public ObservableCollection<ChannelBlock> ChannelBlocks = new ObservableCollection<ChannelBlock>();

        public UniverseModule() { }
        /// <summary>
        /// Copies only the four scalar header values. ChannelBlocks is not copied, so the new
        /// module begins with its own empty collection rather than sharing the source's blocks.
        /// </summary>
        public UniverseModule(UniverseModule universeModule)
        {
            Type = universeModule.Type;
            Size = universeModule.Size;
            ID = universeModule.ID;
            NumberOfSpotModules = universeModule.NumberOfSpotModules;
        }

        /// <summary>
        /// The argument must be a UniverseModule. For null or any other type, the as cast yields
        /// null and reading ID throws NullReferenceException.
        /// </summary>
        public int CompareTo(object universeModule)
        {
            return Functions.AlphanumericCompare(ID.ToString(), (universeModule as UniverseModule).ID.ToString());
        }
    }

    /// <summary>
    /// Plain record of one spot module's header fields. It raises no notifications, so changes made
    /// after binding are not pushed to a view.
    /// </summary>
    public class SpotModule
    {
        public byte Type
        { get; set; }

        public ushort Size
        { get; set; }

        public ushort SpotID
        { get; set; }

        public ushort SpotOffset
        { get; set; }

        public ushort NumberOfChannelStructures
        { get; set; }
    }

    public class ChannelBlock : INotifyPropertyChanged
    {
        /// <summary>
        /// Universe, SpotID and SpotOffset raise no notification. The ChannelOffset setter reads
        /// Universe and SpotOffset, so both must hold their final values before it runs; the
        /// constructor sets all three first.
        /// </summary>
        public ushort Universe
        { get; set; }

        public ushort SpotID
        { get; set; }

        public ushort SpotOffset
        { get; set; }

        private ushort _channelOffset;

        public ushort ChannelOffset
        {
            get { return _channelOffset; }
            // Setting ChannelOffset fills in the two derived columns. Channel is assigned the
            // offset, and Channel's own setter adds SpotOffset + 1. Address joins Universe with
            // the one-based spot number padded to three digits. Example: Universe 2, SpotOffset 9
            // and ChannelOffset 3 give Channel 13 and Address "2.010". ChannelOffset raises
            // nothing itself; only Channel and Address do.
            set { _channelOffset = value; Channel = ChannelOffset; Address = Universe + "." + (SpotOffset + 1).ToString("D3"); }
        }

        private int _xfade;
        public int Xfade
        {
            get { return _xfade; }
            set { _xfade = value; OnPropertyRaised("Xfade"); }
        }

        private byte _value; 
        public byte Value
        {
            get { return _value; }
            set { _value = value; OnPropertyRaised("Value"); }
        }

        private string _address; 
        public string Address
        {
            get { return _address; }
            set { _address = value; OnPropertyRaised("Address"); }
        }

        private int _channel; 
        public int Channel
        {
            get { return _channel; }
            // Every value assigned here is shifted by SpotOffset + 1. For example, assigning 5
            // with SpotOffset 0 stores 6.
            set { _channel = value + SpotOffset + 1; OnPropertyRaised("Channel"); }
        }

        /// <summary>
        /// Starts as "No" until a caller assigns something else.
        /// </summary>
        private string _controlled = "No"; 
        public string Controlled
        {
            get { return _controlled; }
            set { _controlled = value; OnPropertyRaised("Controlled"); }
        }

        public ChannelBlock(ushort _universe, ushort _spotID, ushort _spotOffset)
        {
            Universe = _universe;
            SpotID = _spotID;
            SpotOffset = _spotOffset;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
    }

    /// <summary>
    /// Thin wrappers around a public list of integers. Collection&lt;int&gt; accepts duplicates and
    /// raises no change events, and the field itself can be replaced.
    /// </summary>
    public class IncludedUniverses
    {
        public Collection<int> Universes = new Collection<int>();
    }

    public class IncludedChannels
    {
        public Collection<int> Channels = new Collection<int>();
    }

    /// <summary>
    /// Bindable holder for four output header values; each setter raises PropertyChanged with the
    /// matching name.
    /// </summary>
    public class ArtNetOutput : INotifyPropertyChanged
    {
        private ushort _opCode;

        public ushort OpCode
        {
            get { return _opCode; }
            set { _opCode = value; OnPropertyRaised("OpCode"); }
        }

        private ushort _protocolVersion;

        public ushort ProtocolVersion
        {
            get { return _protocolVersion; }
            set { _protocolVersion = value; OnPropertyRaised("ProtocolVersion"); }
        }

        private byte _sequence;

        public byte Sequence
        {
            get { return _sequence; }
            set { _sequence = value; OnPropertyRaised("Sequence"); }
        }

        private byte _physical;

        public byte Physical
        {
            get { return _physical; }
            set { _physical = value; OnPropertyRaised("Physical"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
    }

    /// <summary>
    /// Follows the same pattern as ArtNetOutput. Priority and SequenceNumber are bytes, so each
    /// ranges from 0 to 255.
    /// </summary>
    public class SACNOutput : INotifyPropertyChanged
    {
        private string _sourceName;
        public string SourceName
        {
            get { return _sourceName; }
            set { _sourceName = value; OnPropertyRaised("SourceName"); }
        }

        private byte _priority;
        public byte Priority
        {
            get { return _priority; }
            set { _priority = value; OnPropertyRaised("Priority"); }
        }

        private byte _sequenceNumber;

        public byte SequenceNumber
        {
            get { return _sequenceNumber; }
            set { _sequenceNumber = value; OnPropertyRaised("SequenceNumber"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
    }

    /// <summary>
    /// Keeps two views of 512 slots: Data as a flat array, and Channels as 4 rows of 8 blocks of 16
    /// Channel objects for display. Only SourceName notifies; ID, SubUniverse, SubNet and Length
    /// are plain auto-properties.
    /// </summary>
    public class Universe : IComparable, INotifyPropertyChanged
    {
        public int ID
        { get; set; }

        public byte SubUniverse
        { get; set; }

        public byte SubNet
        { get; set; }

        public ushort Length
        { get; set; }

        /// <summary>
        /// This is a public field, so writing to it directly skips the PropertyChanged that
        /// SourceName raises.
        /// </summary>
        public string _sourceName;

        public string SourceName
        {
            get { return _sourceName; }
            set { _sourceName = value; OnPropertyRaised("SourceName"); }
        }

        public ObservableCollection<ObservableCollection<ObservableCollection<Channel>>> Channels = new ObservableCollection<ObservableCollection<ObservableCollection<Channel>>>();

        /// <summary>
        /// Fixed at 512 entries. DistributeChannels walks a source Universe's Data, so that array
        /// must not exceed 512 entries or the row index passes 3.
        /// </summary>
        public int[] Data = new int[512];

        public Universe()
        {
            CreateChannels();
        }

        /// <summary>
        /// Takes only the ID from the module. The grid is built fresh, and Data keeps its default
        /// zeros.
        /// </summary>
        public Universe(UniverseModule universeModule)
        {
            ID = universeModule.ID;

            CreateChannels();
        }

        /// <summary>
        /// Appends 4 x 8 x 16 = 512 new Channel objects, and both constructors call it once.
        /// Calling it again appends a second set of rows, but both distribute methods index only
        /// rows 0 to 3.
        /// </summary>
        public void CreateChannels()
        {
            for (int a = 0; a < 4; a++)
            {
                Channels.Add(new ObservableCollection<ObservableCollection<Channel>>());

                for (int b = 0; b < 8; b++)
                {
                    Channels[a].Add(new ObservableCollection<Channel>());

                    for (int c = 0; c < 16; c++)
                    {
                        Channels[a][b].Add(new Channel());
                    }
                }
            }
        }

        /// <summary>
        /// Copies each flat index a of the source's Data to row a / 128, block (a mod 128) / 16 and
        /// channel a mod 16; Math.Truncate performs the integer division. Example: a = 300 goes to
        /// row 2, block 2, channel 12. Each write raises PropertyChanged on that Channel.
        /// </summary>
        public void DistributeChannels(Universe tempUniverse)
        {
            for (int a = 0; a < tempUniverse.Data.Length; a++)
            {
                double row = Math.Truncate(a / 128.0);
                double col = Math.Truncate((a - row * 128) / 16.0);
                double chnl = a - row * 128 - col * 16;

                Channels[(int)row][(int)col][(int)chnl].Value = tempUniverse.Data[a];
            }
        }

        /// <summary>
        /// Writes one-based channel numbers instead of data, using a - 1 as the flat index. Cell
        /// (1, 0, 0) gets 129, and the last cell (3, 7, 15) gets 512. This replaces anything
        /// DistributeChannels stored, because both write to Value.
        /// </summary>
        public void DistributeChannelLabels()
        {
            for (int a = 1; a < 513; a++)
            {
                double row = Math.Truncate((a - 1) / 128.0);
                double col = Math.Truncate((a - 1 - row * 128) / 16.0);
                double chnl = a - 1 - row * 128 - col * 16;

                Channels[(int)row][(int)col][(int)chnl].Value = a;
            }
        }

        /// <summary>
        /// Same precondition as in UniverseModule: a null or non-Universe argument makes the cast
        /// null, and reading ID then throws NullReferenceException.
        /// </summary>
        public int CompareTo(object universe)
        {
            return Functions.AlphanumericCompare(ID.ToString(), (universe as Universe).ID.ToString());
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
    }

    public class Channel : INotifyPropertyChanged
    {
        /// <summary>
        /// This is a public field, so assigning it directly bypasses the notification that Value
        /// raises.
        /// </summary>
        public int _value;

        public int Value
        {
            get { return _value; }
            set { _value = value; OnPropertyRaised("Value"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
