namespace DalneDor.Models.Services
{
    /// <summary>
    /// Request body of api/ErrorLog/SaveLogDetails: the error and the device it happened on.
    /// </summary>
    public class LogRequest
    {
        public LogDetails LogDetails { get; set; }

        public DeviceDetails DeviceDetails { get; set; }
    }
}
