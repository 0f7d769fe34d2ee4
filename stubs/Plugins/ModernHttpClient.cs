// Stand-in for ModernHttpClient: its native handler is a plain HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler { }
}
