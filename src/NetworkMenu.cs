public static class NetworkMenu
{
    /// <summary>
    /// Set when the connection dropped after a JoinRoom call.
    /// </summary>
    public static bool JoinRoomException;
}
