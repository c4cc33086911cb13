namespace Worker.Packets
{
    //Marks the packet type that is being sent
    public enum WorldPacketTag
    {
        /// <summary>
        /// Values come from order, so new members belong at the end.
        /// </summary>
        JoinRoom,
        WorldInfo,
        ClientMessage,
        ServerMessage,
        Tick,
        ChatMessage
    }
}
