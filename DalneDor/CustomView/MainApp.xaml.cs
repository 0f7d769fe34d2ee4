/*
 * Code-behind for a XAML-compiled content view whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.CustomView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainApp : ContentView
    {
        public MainApp()
        {
            InitializeComponent();
        }
    }
}
