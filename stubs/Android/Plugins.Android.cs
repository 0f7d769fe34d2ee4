// Stands in for the Android parts of three plugins: Plugin.Permissions (permission results), Rg.Plugins.Popup
// (Popup.Init) and CarouselView.FormsPlugin.Android (renderer Init). Nothing to set up off a phone.
namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(global::Android.Content.Context context, global::Android.OS.Bundle bundle) { }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public class CarouselViewRenderer
    {
        public static void Init() { }
    }
}
