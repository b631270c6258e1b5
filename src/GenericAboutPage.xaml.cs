/*
 * Code-behind for a Xamarin.Forms page whose content comes only from its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using UXDivers.Grial;

using FFImageLoading.Forms;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericAboutPage : ContentPage
    {
        public GenericAboutPage()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
