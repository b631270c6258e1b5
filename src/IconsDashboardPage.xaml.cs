/*
 * Code-behind for a XAML page that stores its id in static properties and binds to a navigation
 * view model built from that id and its XAML file name.
 */
using UXDivers.Grial;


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

           
            ID = id;
            NavigationViewModel.ID = ID;
            
            // For this class the file name is "IconsDashboardPage.xaml", because GetType() returns
            // the runtime type.
            BindingContext = new NavigationViewModel(ID, GetType().Name + ".xaml");
        }
    }
}
