using UXDivers.Grial;

using WaterApp.Constants;
using WaterApp.Dto.Menu;
using WaterApp.Dto.Navigation;
using WaterApp.Services.Menu;
using WaterApp.Services.Settings;
using WaterApp.Services.Utils;
using WaterApp.ViewModels.Navigation;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WaterApp.Helpers;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconsDashboardPage : ContentPage
    {
        public static string ID { get; set; }
        public static string PageType { get; set; }
        public IconsDashboardPage(string id)
        {
            InitializeComponent();

           
            // ID is static, so each new page overwrites it for all instances.
            ID = id;
            NavigationViewModel.ID = ID;
            
            // Static ID is already set here; the second argument is "IconsDashboardPage.xaml".
            BindingContext = new NavigationViewModel(ID, GetType().Name + ".xaml");
        }
    }
}
