/*
 * Content page whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeStarterPage : ContentPage
    {
        public WelcomeStarterPage()
        {
            // Builds the XAML-declared controls; they must not be used before this runs.
            InitializeComponent();
        }
    }
}
