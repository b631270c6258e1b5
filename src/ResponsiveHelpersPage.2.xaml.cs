using UXDivers.Grial;
using Xamarin.Forms;

namespace WaterApp
{
    public partial class ResponsiveHelpersPage : ContentPage
    {
        public ResponsiveHelpersPage()
        {
            // Builds the page from its XAML; without it nothing shows.
            InitializeComponent();
        }
    }
}
