/*
 * Holds the header values and capture details of one RTTrP packet so that a view can bind to them.
 * Each property stores its value in a backing field and then raises PropertyChanged with its own
 * name through OnPropertyRaised, so any assignment through a setter refreshes bound controls. The
 * class does no parsing, validation or calculation of its own; callers fill every value.
 */
using System.ComponentModel;
using System.Windows;

namespace RTTrP_Reader
{
    public class RTTrPPacket : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Source and destination addresses and ports are kept as text, so callers format them
        /// before assigning and the class never checks them.
        /// </summary>
        private string _sourceAddress;
        private string _sourcePort;
        private string _destinationAddress;
        private string _destinationPort;
        /// <summary>
        /// These two endian flags are public fields. Code that writes them directly changes what
        /// IntegerEndianBig and FloatPointEndianBig return without raising PropertyChanged; only
        /// the property setters notify bound views.
        /// </summary>
        public bool _integerEndianBig;
        public bool _floatPointEndianBig;
        private ushort _headerIntegerSignature;
        private ushort _headerFloatSignature;
        /// <summary>
        /// Signatures and version are stored as plain ushort values; nothing here compares them
        /// against expected constants.
        /// </summary>
        private ushort _rttrpPacketVersion;
        private uint _packetID;
        private byte _packetFormat;
        /// <summary>
        /// Size is a ushort, so it can hold at most 65535.
        /// </summary>
        private ushort _size;
        private uint _context;
        /// <summary>
        /// Stored as a byte, so the module count ranges from 0 to 255.
        /// </summary>
        private byte _numberOfPacketModules;
        /// <summary>
        /// Both timing values are only stored here; their units and how they are measured are
        /// decided by the code that sets them.
        /// </summary>
        private long _averageLatency;
        private long _readStartTime;


        public string SourceAddress
        {
            get
            {
                return _sourceAddress;
            }
            set
            {
                _sourceAddress = value;
                OnPropertyRaised("SourceAddress");
            }
        }

        public string SourcePort
        {
            get
            {
                return _sourcePort;
            }
            set
            {
                _sourcePort = value;
                OnPropertyRaised("SourcePort");
            }
        }

        public string DestinationAddress
        {
            get
            {
                return _destinationAddress;
            }
            set
            {
                _destinationAddress = value;
                OnPropertyRaised("DestinationAddress");
            }
        }

        public string DestinationPort
        {
            get
            {
                return _destinationPort;
            }
            set
            {
                _destinationPort = value;
                OnPropertyRaised("DestinationPort");
            }
        }

        public bool IntegerEndianBig
        {
            get
            {
                return _integerEndianBig;
            }
            set
            {
                _integerEndianBig = value;
                OnPropertyRaised("IntegerEndianBig");
            }
        }

        public bool FloatPointEndianBig
        {
            get
            {
                return _floatPointEndianBig;
            }
            set
            {
                _floatPointEndianBig = value;
                OnPropertyRaised("FloatPointEndianBig");
            }
        }

        public ushort HeaderIntegerSignature
        {
            get
            {
                return _headerIntegerSignature;
            }
            set
            {
                _headerIntegerSignature = value;
                OnPropertyRaised("HeaderIntegerSignature");
            }
        }

        public ushort HeaderFloatSignature
        {
            get
            {
                return _headerFloatSignature;
            }
            set
            {
                _headerFloatSignature = value;
                OnPropertyRaised("HeaderFloatSignature");
            }
        }

        public ushort RTTrPPacketVersion
        {
            get
            {
                return _rttrpPacketVersion;
            }
            set
            {
                _rttrpPacketVersion = value;
                OnPropertyRaised("RTTrPPacketVersion");
            }
        }

        /// <summary>
        /// PacketID is stored exactly as assigned; this class does not check it against earlier
        /// packets.
        /// </summary>
        public uint PacketID
        {
            get
            {
                return _packetID;
            }
            set
            {
                _packetID = value;
                OnPropertyRaised("PacketID");
            }
        }

        public byte PacketFormat
        {
            get
            {
                return _packetFormat;
            }
            set
            {
                _packetFormat = value;
                OnPropertyRaised("PacketFormat");
            }
        }

        public ushort Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                OnPropertyRaised("Size");
            }
        }

        public uint Context
        {
            get
            {
                return _context;
            }
            set
            {
                _context = value;
                OnPropertyRaised("Context");
            }
        }

        public byte NumberOfPacketModules
        {
            get
            {
                return _numberOfPacketModules;
            }
            set
            {
                _numberOfPacketModules = value;
                OnPropertyRaised("NumberOfPacketModules");
            }
        }

        /// <summary>
        /// Every set raises PropertyChanged even if the new value equals the old one, so each
        /// frequent update causes a binding refresh.
        /// </summary>
        public long AverageLatency
        {
            get
            {
                return _averageLatency;
            }
            set
            {
                _averageLatency = value;
                OnPropertyRaised("AverageLatency");
            }
        }

        public long ReadStartTime
        {
            get
            {
                return _readStartTime;
            }
            set
            {
                _readStartTime = value;
                OnPropertyRaised("ReadStartTime");
            }
        }


        /// <summary>
        /// Public so other code can raise a change notification by name. When no handler is
        /// attached, the null-conditional call does nothing.
        /// </summary>
        public void OnPropertyRaised(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
