namespace RTTrP_Reader
{
    /// <summary>
    /// Provides RawPacketData
    /// This class handles raw packet data
    /// </summary>
    public static class RawPacketData
    {
        /// <summary>
        /// A byte buffer to read packets into
        /// </summary>
        public static byte[] Data = new byte[65536];

        /// <summary>
        /// The Current Identity
        /// </summary>
        public static int currentidentity = 0;

        /// <summary>
        /// The Message Length
        /// </summary>
        public static int MessageLength = 0;
    }
}
