namespace DalneDor.Helpers
{
    /// <summary>
    /// The server's answer to a version check: Informative offers an update, ServerError requires one.
    /// </summary>
    public enum ConnectionStatus
    {
        Success,
        Informative,
        ServerError
    }
}
