public partial class CSBridge
{
    /// <summary>
    /// Starts the server-info step by calling BootStrap with a null argument.
    /// </summary>
    public void StartDownloadServerInfo()
    {
        BootStrap.DoGateWayUpdateRequestAddress(null);
    }
}
