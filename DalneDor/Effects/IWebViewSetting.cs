/*
 * Platform hook that applies user settings to web views and takes no arguments.
 */
namespace DalneDor.Effects
{
    public interface IWebViewSetting
    {
        void WebViewUserSetting();
    }
}
