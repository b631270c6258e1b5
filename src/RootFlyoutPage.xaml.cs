/*
 * Hosts a menu in the flyout; the menu's callback sets its page as detail and hides the flyout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootFlyoutPage : FlyoutPage
    {
        public static string ID { get; set; }
        public RootFlyoutPage(string id)
        {
            InitializeComponent();

			// Static, so each construction replaces the value for every instance.
			ID = id;

            Flyout = new MainMenuPage(LaunchPageInDetail, ID);
        }

        protected override void OnAppearing()
        {
        }

        void LaunchPageInDetail(Page page)
        {
            Detail = page;
            IsPresented = false;
        }
    }
}
