/*
 * Holds one destination IP address for display through data binding, along with a
 * destination-enabled flag, four per-protocol enable flags and four per-protocol color names.
 * ReceivePacket creates one of these for each destination address it has not seen before,
 * comparing by Address. Address, DestinationEnabled and the color properties raise PropertyChanged
 * through OnPropertyRaised. The four protocol enable flags do not, so a bound view is not told
 * when they change.
 */
using System.ComponentModel;
using System.Net;

namespace RTTrP_Reader
{
    public class DestinationAddress : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _destinationEnabled;
        private bool _RTTrPMEnabled;
        private bool _RTTrPLEnabled;
        private bool _ArtNetEnabled;
        private bool _SACNEnabled;
        private IPAddress _address = new IPAddress(0);
        /// <summary>
        /// Each protocol color starts as the text Gray until a setter changes it.
        /// </summary>
        private string _rttrpmColor = "Gray";
        private string _rttrplColor = "Gray";
        private string _artnetColor = "Gray";
        private string _sacnColor = "Gray";               

        public DestinationAddress(IPAddress _address)
        {
            // Assigning through the property raises PropertyChanged, but no handler can be
            // attached yet during construction, so nothing is notified.
            Address = _address;
        }

        public DestinationAddress()
        {

        }
        
        public IPAddress Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                OnPropertyRaised("Address");
            }
        }

        public bool DestinationEnabled
        {
            get
            {
                return _destinationEnabled;
            }
            set
            {
                _destinationEnabled = value;
                OnPropertyRaised("DestinationEnabled");
            }
        }

        public string RTTrPMColor
        {
            get
            {
                return _rttrpmColor;
            }
            set
            {
                _rttrpmColor = value;
                OnPropertyRaised("RTTrPMColor");
            }
        }

        public string RTTrPLColor
        {
            get
            {
                return _rttrplColor;
            }
            set
            {
                _rttrplColor = value;
                OnPropertyRaised("RTTrPLColor");
            }
        }

        public string ArtNetColor
        {
            get
            {
                return _artnetColor;
            }
            set
            {
                _artnetColor = value;
                OnPropertyRaised("ArtNetColor");
            }
        }

        public string SACNColor
        {
            get
            {
                return _sacnColor;
            }
            set
            {
                _sacnColor = value;
                OnPropertyRaised("SACNColor");
            }
        }

        /// <summary>
        /// Unlike the color properties, this setter and the other three protocol setters store the
        /// value without raising PropertyChanged.
        /// </summary>
        public bool RTTrPMEnabled
        {
            get
            {
                return _RTTrPMEnabled;
            }
            set
            {
                _RTTrPMEnabled = value;
            }
        }

        public bool RTTrPLEnabled
        {
            get
            {
                return _RTTrPLEnabled;
            }
            set
            {
                _RTTrPLEnabled = value;
            }
        }

        public bool ArtNetEnabled
        {
            get
            {
                return _ArtNetEnabled;
            }
            set
            {
                _ArtNetEnabled = value;
            }
        }

        public bool SACNEnabled
        {
            get
            {
                return _SACNEnabled;
            }
            set
            {
                _SACNEnabled = value;
            }
        }


        /// <summary>
        /// The null-conditional call makes this a no-op when nothing is subscribed. The name passed
        /// must match the property name exactly for bindings to refresh.
        /// </summary>
        public void OnPropertyRaised(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
