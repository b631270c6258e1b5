/*
 * Resource dictionary for a light theme, built from its paired XAML.
 */
using System.Reflection;
using Xamarin.Forms.Xaml;
namespace WaterApp {
    public partial class CabernetLightTheme : global::Xamarin.Forms.ResourceDictionary {
        
        public CabernetLightTheme()
        {
            // Loads the resources declared in the paired XAML markup into this dictionary.
            InitializeComponent();
        }
    }
}
