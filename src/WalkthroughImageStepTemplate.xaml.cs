/*
 * Declares a XAML-compiled WalkthroughBaseStepItemTemplate subclass that adds no code of its own;
 * its content comes from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamanimation;

using UXDivers.Grial;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkthroughImageStepTemplate : WalkthroughBaseStepItemTemplate
    {
        public WalkthroughImageStepTemplate()
        {
            // Builds the controls declared in XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
