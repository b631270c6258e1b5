using Xamarin.Forms;

namespace WaterApp
{
    public partial class CabernetLightTheme : ResourceDictionary
    {
        public CabernetLightTheme()
        {
            // Without this call the dictionary holds no theme keys, so lookups fail.
            InitializeComponent();
        }
    }
}
