namespace MILATOR.Response.Wordpad.Game
{
    using MILATOR.Response.Wordpad.Device;

    /// <summary>
    /// The commands the handset framework gives the game.
    /// </summary>
    public interface IWordpadGame
    {
        void OnWordpadCommandRequestUpdate(WordpadDeviceNode node);

        void OnWordpadCommandJoinSession(WordpadDeviceNode deviceNode, bool isFirstAttempt);

        void OnWordpadCommandStart(WordpadPlayer player);

        void OnWordpadCommandLobby(WordpadPlayer player, bool dropIdentity);

        void OnWordpadCommandNext(WordpadPlayer player);

        void OnWordpadCommandPrevious(WordpadPlayer player);

        void OnWordpadCommandReload(WordpadPlayer player);

        void OnWordpadCommandLoad(WordpadPlayer player);
    }
}
