/*
 * Supplies a XAML-defined resource dictionary for dialogs, whose resources are loaded into the
 * instance when it is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogsResources : ResourceDictionary
    {
        public DialogsResources()
        {
            InitializeComponent();
        }

        private void __InitComponentRuntime() {
            // Parses the XAML tied to this type at runtime and applies its resources to this
            // instance.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(DialogsResources));
        }
    }
}
