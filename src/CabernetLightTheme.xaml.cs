using System.Reflection;
using Xamarin.Forms.Xaml;
namespace WaterApp {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Themes\\CabernetLightTheme.xaml")]
    public partial class CabernetLightTheme : global::Xamarin.Forms.ResourceDictionary {
        
        /// <summary>
        /// Prefers a runtime resource loader or XAML file provider when one answers; otherwise
        /// loads the XAML embedded in this assembly.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled)
            {
                var resourceLoader = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery();
                resourceLoader.AssemblyName = typeof(CabernetLightTheme).GetTypeInfo().Assembly.GetName();
                resourceLoader.ResourcePath = global::System.Xml.XmlConvert.DecodeName("Themes/CabernetLightTheme.xaml");
                resourceLoader.Instance = this;
                if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(resourceLoader))
                {
                	__InitComponentRuntime();
                	return;
                }
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null)
            {
                __InitComponentRuntime();
                return;
            }
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CabernetLightTheme));
        }

        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CabernetLightTheme));
        }
    }
}
