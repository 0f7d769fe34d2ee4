// Stand-in for Microsoft.AppCenter (+ Analytics, Crashes): Start records that it was called; nothing is sent.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Started { get; private set; }

        public static void Start(string appSecret, params Type[] services) => Started = true;
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes { }
}
