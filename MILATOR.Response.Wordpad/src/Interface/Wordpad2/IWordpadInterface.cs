namespace MILATOR.Response.Wordpad.Interface.Wordpad2
{
    using MILATOR.Response.Wordpad.Device;
    using MILATOR.Response.Wordpad.Game;

    public interface IWordpadInterface
    {
        /// <summary>
        /// Called on the device's dispatch thread for every packet that is not a handshake reply.
        /// </summary>
        void OnWordpadDevicePacket(DataPacket packet);

        void OnGameEventShutdown();

        void OnWordpadEventUpdate(WordpadPlayer player, object hint);
    }
}
