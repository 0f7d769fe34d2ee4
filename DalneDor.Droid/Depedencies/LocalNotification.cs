namespace DalneDor.Droid.Depedencies
{
    /// <summary>
    /// A scheduled local notification; it travels XML-serialized in the alarm intent's
    /// "LocalNotification" extra to ScheduledAlarmHandler.
    /// </summary>
    public class LocalNotification
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public int Id { get; set; }
    }
}
