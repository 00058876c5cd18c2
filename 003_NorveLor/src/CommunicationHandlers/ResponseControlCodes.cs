namespace NorveLor.CommunicationHandlers
{
    /// <summary>
    /// Control bytes a meter answers with; ACK accepts a command.
    /// </summary>
    enum ResponseControlCodes : byte
    {
        ACK = 6
    }
}
