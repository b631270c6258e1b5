/*
 * Reusable content view whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrandBlock : ContentView
    {
        public BrandBlock()
        {
            // Without this call, none of the XAML content appears.
            InitializeComponent();
        }
    }
}
