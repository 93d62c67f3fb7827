namespace MILATOR.Response.Wordpad.Device
{
    using MILATOR.Response.Core;
    using MILATOR.Response.Wordpad.Game;

    /// <summary>
    /// A handset, known by its radio address.
    /// </summary>
    public class WordpadDeviceNode : DeviceNode
    {
        public WordpadDeviceNode(uint macAddress, int id)
        {
            MacAddress = macAddress;
            ID = id;
        }

        public uint MacAddress { get; private set; }

        public WordpadPlayer WordpadPlayer
        {
            get { return Player as WordpadPlayer; }
        }
    }
}
