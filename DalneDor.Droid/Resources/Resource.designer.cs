// The Resource class the Android build (aapt) generates from Resources/: one id per layout, style and drawable.
namespace DalneDor.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int cornerBorder = 0x7f020000;
            public const int icon = 0x7f020001;
            public const int logo = 0x7f020002;
            public const int rectangularProfileBorder = 0x7f020003;
        }

        public partial class Layout
        {
            public const int AboutTab = 0x7f030000;
            public const int AboutToolbar = 0x7f030001;
        }

        public partial class Style
        {
            public const int MyTheme = 0x7f040000;
            public const int splashscreen = 0x7f040001;
        }
    }
}
