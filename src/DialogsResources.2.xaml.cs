using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp {
    [XamlFilePath("Controls\\Popups\\Resources\\DialogsResources.xaml")]
    public partial class DialogsResources : ResourceDictionary {
        private void __InitComponentRuntime() {
            // Parses this type's embedded XAML and fills this dictionary with its resources.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(DialogsResources));
        }
    }
}
