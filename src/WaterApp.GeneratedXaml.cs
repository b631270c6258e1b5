namespace WaterApp {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Controls\\Popups\\Resources\\DialogsResources.xaml")]
    public partial class DialogsResources : Xamarin.Forms.ResourceDictionary {
        public DialogsResources() {
            // Loads the styles from the markup; without it the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
