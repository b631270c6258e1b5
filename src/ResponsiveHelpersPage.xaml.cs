/*
 * Code-behind for a XAML page with compiled markup that adds no behavior beyond loading it.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Grial;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResponsiveHelpersPage : ContentPage
    {
        public ResponsiveHelpersPage()
        {
            // Builds the page's content from its XAML markup.
            InitializeComponent();
        }
    }
}
