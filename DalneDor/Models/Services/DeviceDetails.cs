namespace DalneDor.Models.Services
{
    /// <summary>
    /// The device of an error log entry. Not the stored push-token row DalneDor.SQLLiteTable.DeviceDetails.
    /// </summary>
    public class DeviceDetails
    {
        public string Device { get; set; }

        public string Manufacturer { get; set; }

        public string DeviceName { get; set; }

        public string Version { get; set; }

        public string Platform { get; set; }

        public string Idiom { get; set; }

        public string DeviceType { get; set; }
    }
}
