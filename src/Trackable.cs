/*
 * Holds the decoded state of one tracked object, flattened into a single bindable class with one
 * property per header and module field. Trackable groups its fields into a header, a centroid
 * block, quaternion and Euler orientation blocks, a zone list and three numbered tracked-point
 * blocks. Every Trackable setter raises PropertyChanged with its own name. Positions, velocities,
 * accelerations and rotations are stored as strings, so number formatting happens wherever they
 * are assigned. TrackedPoint has the same fields as one numbered block but raises no notification,
 * and Trackable.CompareTo orders trackables by name.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RTTrP_Reader
{
    /// <summary>
    /// Every setter assigns the value and then calls OnPropertyRaised with a literal name, even
    /// when the value is unchanged. When adding a property, that literal must match the property
    /// name exactly, or bound views will not refresh.
    /// </summary>
    public class Trackable : IComparable, INotifyPropertyChanged
    {
        // header
        private byte _trackableType;

        /// <summary>
        /// Type and size values in each block are stored as given. Nothing in this class checks
        /// them against each other or against which blocks hold data.
        /// </summary>
        public byte TrackableType
        {
            get { return _trackableType; }
            set { _trackableType = value;  OnPropertyRaised("TrackableType"); }
        }

        private ushort _trackableSize;

        public ushort TrackableSize
        {
            get { return _trackableSize; }
            set { _trackableSize = value;  OnPropertyRaised("TrackableSize"); }
        }

        private byte _trackableNameLength;

        /// <summary>
        /// Stored separately from TrackableName and never compared with it, so the two can disagree
        /// if a caller sets them inconsistently.
        /// </summary>
        public byte TrackableNameLength
        {
            get { return _trackableNameLength; }
            set { _trackableNameLength = value;  OnPropertyRaised("TrackableNameLength"); }
        }

        private string _trackableName;

        public string TrackableName
        {
            get { return _trackableName; }
            set { _trackableName = value;  OnPropertyRaised("TrackableName"); }
        }

        private uint _trackableTimestamp;

        /// <summary>
        /// Unsigned 32-bit, so it ranges from 0 to 4294967295. No unit conversion is applied here.
        /// </summary>
        public uint TrackableTimestamp
        {
            get { return _trackableTimestamp; }
            set { _trackableTimestamp = value;  OnPropertyRaised("TrackableTimestamp"); }
        }

        private byte _trackableNumberOfPacketModules;

        /// <summary>
        /// A byte, so 0 to 255. The class has fixed property slots for every block whatever this
        /// count holds.
        /// </summary>
        public byte TrackableNumberOfPacketModules
        {
            get { return _trackableNumberOfPacketModules; }
            set { _trackableNumberOfPacketModules = value;  OnPropertyRaised("TrackableNumberOfPacketModules"); }
        }

        // centroid
        private byte _centroidType;

        /// <summary>
        /// In the centroid block the type, size and latency are numeric. X, Y, Z and their
        /// acceleration and velocity components are strings that stay null until assigned.
        /// </summary>
        public byte CentroidType
        {
            get { return _centroidType; }
            set { _centroidType = value;  OnPropertyRaised("CentroidType"); }
        }

        private ushort _centroidSize;

        public ushort CentroidSize
        {
            get { return _centroidSize; }
            set { _centroidSize = value;  OnPropertyRaised("CentroidSize"); }
        }

        private ushort _centroidLatency;

        /// <summary>
        /// An unsigned 16-bit value, 0 to 65535, stored without conversion; the other latency
        /// properties follow the same rule.
        /// </summary>
        public ushort CentroidLatency
        {
            get { return _centroidLatency; }
            set { _centroidLatency = value;  OnPropertyRaised("CentroidLatency"); }
        }

        private string _centroidX;

        /// <summary>
        /// Coordinate strings are kept exactly as given. Code that needs arithmetic on them must
        /// parse them back, and must allow for null when nothing has been assigned.
        /// </summary>
        public string CentroidX
        {
            get { return _centroidX; }
            set { _centroidX = value;  OnPropertyRaised("CentroidX"); }
        }

        private string _centroidY;

        public string CentroidY
        {
            get { return _centroidY; }
            set { _centroidY = value;  OnPropertyRaised("CentroidY"); }
        }

        private string _centroidZ;

        public string CentroidZ
        {
            get { return _centroidZ; }
            set { _centroidZ = value;  OnPropertyRaised("CentroidZ"); }
        }

        private string _centroidAccelerationX;

        public string CentroidAccelerationX
        {
            get { return _centroidAccelerationX; }
            set { _centroidAccelerationX = value;  OnPropertyRaised("CentroidAccelerationX"); }
        }

        private string _centroidAccelerationY;

        public string CentroidAccelerationY
        {
            get { return _centroidAccelerationY; }
            set { _centroidAccelerationY = value;  OnPropertyRaised("CentroidAccelerationY"); }
        }

        private string _centroidAccelerationZ;

        public string CentroidAccelerationZ
        {
            get { return _centroidAccelerationZ; }
            set { _centroidAccelerationZ = value;  OnPropertyRaised("CentroidAccelerationZ"); }
        }

        private string _centroidVelocityX;

        public string CentroidVelocityX
        {
            get { return _centroidVelocityX; }
            set { _centroidVelocityX = value;  OnPropertyRaised("CentroidVelocityX"); }
        }

        private string _centroidVelocityY;

        public string CentroidVelocityY
        {
            get { return _centroidVelocityY; }
            set { _centroidVelocityY = value;  OnPropertyRaised("CentroidVelocityY"); }
        }

        private string _centroidVelocityZ;

        public string CentroidVelocityZ
        {
            get { return _centroidVelocityZ; }
            set { _centroidVelocityZ = value;  OnPropertyRaised("CentroidVelocityZ"); }
        }

        // orientation
        private byte _qType;

        /// <summary>
        /// The quaternion block holds its four components, Qx, Qy, Qz and Qw, as separate strings.
        /// Nothing here normalises them or checks that all four were set together.
        /// </summary>
        public byte QType
        {
            get { return _qType; }
            set { _qType = value;  OnPropertyRaised("QType"); }
        }

        private ushort _qSize;

        public ushort QSize
        {
            get { return _qSize; }
            set { _qSize = value;  OnPropertyRaised("QSize"); }
        }

        private ushort _qLatency;

        public ushort QLatency
        {
            get { return _qLatency; }
            set { _qLatency = value;  OnPropertyRaised("QLatency"); }
        }

        private string _qx;

        public string Qx
        {
            get { return _qx; }
            set { _qx = value;  OnPropertyRaised("Qx"); }
        }

        private string _qy;

        public string Qy
        {
            get { return _qy; }
            set { _qy = value;  OnPropertyRaised("Qy"); }
        }

        private string _qz;

        public string Qz
        {
            get { return _qz; }
            set { _qz = value;  OnPropertyRaised("Qz"); }
        }

        private string _qw;

        public string Qw
        {
            get { return _qw; }
            set { _qw = value;  OnPropertyRaised("Qw"); }
        }

        // euler orientation
        private byte _eType;

        /// <summary>
        /// The Euler block keeps EOrder as a string alongside three rotation strings, ER1, ER2 and
        /// ER3. The class only stores these values and applies no rotation logic.
        /// </summary>
        public byte EType
        {
            get { return _eType; }
            set { _eType = value;  OnPropertyRaised("EType"); }
        }

        private ushort _eSize;

        public ushort ESize
        {
            get { return _eSize; }
            set { _eSize = value;  OnPropertyRaised("ESize"); }
        }

        private ushort _eLatency;

        public ushort ELatency
        {
            get { return _eLatency; }
            set { _eLatency = value;  OnPropertyRaised("ELatency"); }
        }

        private string _eOrder;

        public string EOrder
        {
            get { return _eOrder; }
            set { _eOrder = value;  OnPropertyRaised("EOrder"); }
        }

        private string _eR1;

        public string ER1
        {
            get { return _eR1; }
            set { _eR1 = value;  OnPropertyRaised("ER1"); }
        }

        private string _eR2;

        public string ER2
        {
            get { return _eR2; }
            set { _eR2 = value;  OnPropertyRaised("ER2"); }
        }

        private string _eR3;

        public string ER3
        {
            get { return _eR3; }
            set { _eR3 = value;  OnPropertyRaised("ER3"); }
        }

        // zones
        private byte _zoneType;

        /// <summary>
        /// The zone block pairs a type and size with a count and a list of zone identifiers.
        /// </summary>
        public byte ZoneType
        {
            get { return _zoneType; }
            set { _zoneType = value;  OnPropertyRaised("ZoneType"); }
        }

        private ushort _zoneSize;

        public ushort ZoneSize
        {
            get { return _zoneSize; }
            set { _zoneSize = value;  OnPropertyRaised("ZoneSize"); }
        }

        private int _zoneAmount;

        /// <summary>
        /// Not tied to ZoneIDs: nothing here updates ZoneAmount when the list changes. A view
        /// showing both values can therefore show different numbers.
        /// </summary>
        public int ZoneAmount
        {
            get { return _zoneAmount; }
            set { _zoneAmount = value;  OnPropertyRaised("ZoneAmount"); }
        }

        /// <summary>
        /// Null until a collection is assigned, so readers must handle null before the first
        /// assignment.
        /// </summary>
        private ObservableCollection<string> _zoneIds;

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged for ZoneIDs. Adding to or removing
        /// from the current collection raises CollectionChanged on that collection instead, not
        /// PropertyChanged here.
        /// </summary>
        public ObservableCollection<string> ZoneIDs
        {
            get { return _zoneIds; }
            set { _zoneIds = value;  OnPropertyRaised("ZoneIDs"); }
        }

        // trackedpoint1
        private byte _tp1_type;

        /// <summary>
        /// First of three tracked-point groups. The TP1_, TP2_ and TP3_ groups have identical
        /// shapes and match TrackedPoint field for field, so a layout change means editing all four
        /// places.
        /// </summary>
        public byte TP1_Type
        {
            get { return _tp1_type; }
            set { _tp1_type = value;  OnPropertyRaised("TP1_Type"); }
        }

        private ushort _tp1_size;

        public ushort TP1_Size
        {
            get { return _tp1_size; }
            set { _tp1_size = value;  OnPropertyRaised("TP1_Size"); }
        }

        private ushort _tp1_latency;

        public ushort TP1_Latency
        {
            get { return _tp1_latency; }
            set { _tp1_latency = value;  OnPropertyRaised("TP1_Latency"); }
        }

        private string _tp1_x;

        public string TP1_X
        {
            get { return _tp1_x; }
            set { _tp1_x = value;  OnPropertyRaised("TP1_X"); }
        }

        private string _tp1_y;

        public string TP1_Y
        {
            get { return _tp1_y; }
            set { _tp1_y = value;  OnPropertyRaised("TP1_Y"); }
        }

        private string _tp1_z;

        public string TP1_Z
        {
            get { return _tp1_z; }
            set { _tp1_z = value;  OnPropertyRaised("TP1_Z"); }
        }

        private string _tp1_accelerationX;

        public string TP1_AccelerationX
        {
            get { return _tp1_accelerationX; }
            set { _tp1_accelerationX = value;  OnPropertyRaised("TP1_AccelerationX"); }
        }

        private string _tp1_accelerationY;

        public string TP1_AccelerationY
        {
            get { return _tp1_accelerationY; }
            set { _tp1_accelerationY = value;  OnPropertyRaised("TP1_AccelerationY"); }
        }

        private string _tp1_accelerationZ;

        public string TP1_AccelerationZ
        {
            get { return _tp1_accelerationZ; }
            set { _tp1_accelerationZ = value;  OnPropertyRaised("TP1_AccelerationZ"); }
        }

        private string _tp1_velocityX;

        public string TP1_VelocityX
        {
            get { return _tp1_velocityX; }
            set { _tp1_velocityX = value;  OnPropertyRaised("TP1_VelocityX"); }
        }

        private string _tp1_velocityY;

        public string TP1_VelocityY
        {
            get { return _tp1_velocityY; }
            set { _tp1_velocityY = value;  OnPropertyRaised("TP1_VelocityY"); }
        }

        private string _tp1_velocityZ;

        public string TP1_VelocityZ
        {
            get { return _tp1_velocityZ; }
            set { _tp1_velocityZ = value;  OnPropertyRaised("TP1_VelocityZ"); }
        }

        private byte _tp1_index;

        /// <summary>
        /// A byte, so 0 to 255. It is stored alongside the position data without checking against
        /// any other value.
        /// </summary>
        public byte TP1_Index
        {
            get { return _tp1_index; }
            set { _tp1_index = value;  OnPropertyRaised("TP1_Index"); }
        }


        // trackedpoint2

        private byte _tp2_type;

        /// <summary>
        /// Second group, with the same layout as TP1. It keeps default values (zero numbers, null
        /// strings) until its setters are called.
        /// </summary>
        public byte TP2_Type
        {
            get { return _tp2_type; }
            set { _tp2_type = value;  OnPropertyRaised("TP2_Type"); }
        }

        private ushort _tp2_size;

        public ushort TP2_Size
        {
            get { return _tp2_size; }
            set { _tp2_size = value;  OnPropertyRaised("TP2_Size"); }
        }

        private ushort _tp2_latency;

        public ushort TP2_Latency
        {
            get { return _tp2_latency; }
            set { _tp2_latency = value;  OnPropertyRaised("TP2_Latency"); }
        }

        private string _tp2_x;

        public string TP2_X
        {
            get { return _tp2_x; }
            set { _tp2_x = value;  OnPropertyRaised("TP2_X"); }
        }

        private string _tp2_y;

        public string TP2_Y
        {
            get { return _tp2_y; }
            set { _tp2_y = value;  OnPropertyRaised("TP2_Y"); }
        }

        private string _tp2_z;

        public string TP2_Z
        {
            get { return _tp2_z; }
            set { _tp2_z = value;  OnPropertyRaised("TP2_Z"); }
        }

        private string _tp2_accelerationX;

        public string TP2_AccelerationX
        {
            get { return _tp2_accelerationX; }
            set { _tp2_accelerationX = value;  OnPropertyRaised("TP2_AccelerationX"); }
        }

        private string _tp2_accelerationY;

        public string TP2_AccelerationY
        {
            get { return _tp2_accelerationY; }
            set { _tp2_accelerationY = value;  OnPropertyRaised("TP2_AccelerationY"); }
        }

        private string _tp2_accelerationZ;

        public string TP2_AccelerationZ
        {
            get { return _tp2_accelerationZ; }
            set { _tp2_accelerationZ = value;  OnPropertyRaised("TP2_AccelerationZ"); }
        }

        private string _tp2_velocityX;

        public string TP2_VelocityX
        {
            get { return _tp2_velocityX; }
            set { _tp2_velocityX = value;  OnPropertyRaised("TP2_VelocityX"); }
        }

        private string _tp2_velocityY;

        public string TP2_VelocityY
        {
            get { return _tp2_velocityY; }
            set { _tp2_velocityY = value;  OnPropertyRaised("TP2_VelocityY"); }
        }

        private string _tp2_velocityZ;

        public string TP2_VelocityZ
        {
            get { return _tp2_velocityZ; }
            set { _tp2_velocityZ = value;  OnPropertyRaised("TP2_VelocityZ"); }
        }

        private byte _tp2_index;

        public byte TP2_Index
        {
            get { return _tp2_index; }
            set { _tp2_index = value;  OnPropertyRaised("TP2_Index"); }
        }

        // trackedpoint3

        private byte _tp3_type;

        /// <summary>
        /// Third group. The class has exactly three numbered groups, so data for further points has
        /// no property here.
        /// </summary>
        public byte TP3_Type
        {
            get { return _tp3_type; }
            set { _tp3_type = value;  OnPropertyRaised("TP3_Type"); }
        }

        private ushort _tp3_size;

        public ushort TP3_Size
        {
            get { return _tp3_size; }
            set { _tp3_size = value;  OnPropertyRaised("TP3_Size"); }
        }

        private ushort _tp3_latency;

        public ushort TP3_Latency
        {
            get { return _tp3_latency; }
            set { _tp3_latency = value;  OnPropertyRaised("TP3_Latency"); }
        }

        private string _tp3_x;

        public string TP3_X
        {
            get { return _tp3_x; }
            set { _tp3_x = value;  OnPropertyRaised("TP3_X"); }
        }

        private string _tp3_y;

        public string TP3_Y
        {
            get { return _tp3_y; }
            set { _tp3_y = value;  OnPropertyRaised("TP3_Y"); }
        }

        private string _tp3_z;

        public string TP3_Z
        {
            get { return _tp3_z; }
            set { _tp3_z = value;  OnPropertyRaised("TP3_Z"); }
        }

        private string _tp3_accelerationX;

        public string TP3_AccelerationX
        {
            get { return _tp3_accelerationX; }
            set { _tp3_accelerationX = value;  OnPropertyRaised("TP3_AccelerationX"); }
        }

        private string _tp3_accelerationY;

        public string TP3_AccelerationY
        {
            get { return _tp3_accelerationY; }
            set { _tp3_accelerationY = value;  OnPropertyRaised("TP3_AccelerationY"); }
        }

        private string _tp3_accelerationZ;

        public string TP3_AccelerationZ
        {
            get { return _tp3_accelerationZ; }
            set { _tp3_accelerationZ = value;  OnPropertyRaised("TP3_AccelerationZ"); }
        }

        private string _tp3_velocityX;

        public string TP3_VelocityX
        {
            get { return _tp3_velocityX; }
            set { _tp3_velocityX = value;  OnPropertyRaised("TP3_VelocityX"); }
        }

        private string _tp3_velocityY;

        public string TP3_VelocityY
        {
            get { return _tp3_velocityY; }
            set { _tp3_velocityY = value;  OnPropertyRaised("TP3_VelocityY"); }
        }

        private string _tp3_velocityZ;

        public string TP3_VelocityZ
        {
            get { return _tp3_velocityZ; }
            set { _tp3_velocityZ = value;  OnPropertyRaised("TP3_VelocityZ"); }
        }

        private byte _tp3_index;

        public byte TP3_Index
        {
            get { return _tp3_index; }
            set { _tp3_index = value;  OnPropertyRaised("TP3_Index"); }
        }

        /// <summary>
        /// Orders trackables by passing both TrackableName values to Functions.AlphanumericCompare.
        /// The argument must be a Trackable; for null or any other type, the as cast yields null
        /// and reading TrackableName throws NullReferenceException.
        /// </summary>
        public int CompareTo(object trackable)
        {
            return Functions.AlphanumericCompare(TrackableName, (trackable as Trackable).TrackableName);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public here, unlike the private raisers in the lighting classes, so outside code can
        /// raise a notification for any name. The ?. operator reads the event once and does nothing
        /// when no handler is subscribed.
        /// </summary>
        public void OnPropertyRaised(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }

    /// <summary>
    /// Plain counterpart of one numbered tracked-point group, with the same fields. Its setters
    /// only store values and raise nothing, so views bound directly to it do not refresh after a
    /// change.
    /// </summary>
    public class TrackedPoint
    {
        // tracked point
        private byte _type;

        public byte Type
        {
            get { return _type; }
            set { _type = value; }
        }

        private ushort _size;

        public ushort Size
        {
            get { return _size; }
            set { _size = value; }
        }

        private ushort _latency;

        public ushort Latency
        {
            get { return _latency; }
            set { _latency = value; }
        }

        private string _x;

        public string X
        {
            get { return _x; }
            set { _x = value; }
        }

        private string _y;

        public string Y
        {
            get { return _y; }
            set { _y = value; }
        }

        private string _z;

        public string Z
        {
            get { return _z; }
            set { _z = value; }
        }

        private string _accelerationX;

        public string AccelerationX
        {
            get { return _accelerationX; }
            set { _accelerationX = value; }
        }

        private string _accelerationY;

        public string AccelerationY
        {
            get { return _accelerationY; }
            set { _accelerationY = value; }
        }

        private string _accelerationZ;

        public string AccelerationZ
        {
            get { return _accelerationZ; }
            set { _accelerationZ = value; }
        }

        private string _velocityX;

        public string VelocityX
        {
            get { return _velocityX; }
            set { _velocityX = value; }
        }

        private string _velocityY;

        public string VelocityY
        {
            get { return _velocityY; }
            set { _velocityY = value; }
        }

        private string _velocityZ;

        public string VelocityZ
        {
            get { return _velocityZ; }
            set { _velocityZ = value; }
        }

        private byte _index;

        /// <summary>
        /// A byte, 0 to 255, matching the type of TP1_Index, TP2_Index and TP3_Index in Trackable.
        /// </summary>
        public byte Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }
}
