using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using WaterApp.Resx;
using WaterApp.Services;


namespace WaterApp
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // Registered before the first page is built so that page can resolve the shared
            // strings.
            Resources["DefaultStringResources"] = new AppResources();
            MainPage = GetMainPage();
        }
        public static Page GetMainPage()
        {
            bool isLoggedIn;
            // A missing flag counts as signed out.
            if (Application.Current.Properties.ContainsKey("IsLoggedIn"))
                isLoggedIn = Convert.ToBoolean(Application.Current.Properties["IsLoggedIn"]);
            else
                isLoggedIn = false;

            if (!isLoggedIn)
            {
                // Reached only when the flag is false or absent; a stored flag with non-empty user
                // details still opens the main menu.
                if (Application.Current.Properties.ContainsKey("IsLoggedIn") && Application.Current.Properties.ContainsKey("UserDetail") && Application.Current.Properties["UserDetail"].ToString() != "")
                {
                    return new RootFlyoutPage(Application.Current.Properties["UserDetail"].ToString());
                }
                else
                {
                    return new LoginPage();
                }

            }
            else
            {
                // A true IsLoggedIn flag requires UserDetail to be stored as well.
                return new RootFlyoutPage(Application.Current.Properties["UserDetail"].ToString());
            }
        }
    }
}
