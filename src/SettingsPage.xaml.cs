/*
 * Shows a settings list of six fixed entries and opens a page for whichever entry is tapped,
 * handing the stored user id to the pages that take one. The id sits in a static property, so
 * every instance shares it.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using UXDivers.Grial;
using Xamarin.Forms;
using WaterApp.Views.Forms;


namespace WaterApp
{
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Static, so each new SettingsPage overwrites the id that earlier instances and the tap
        /// handler read.
        /// </summary>
        public static string ID { get; set; }
        public ObservableCollection<string> Items { get; set; }

        public SettingsPage(String id)
        {
            InitializeComponent();
            ID = id;
            // The tap handler matches these exact strings, so renaming an entry here needs the
            // same change there.
            Items = new ObservableCollection<string>() { "更改密码", "实名认证", "户主认证", "隐私政策", "解绑户号", "退出登录" };//Operation Entry
            listSetting.ItemsSource = Items;
        }

        private void listSetting_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            if (e.Item.ToString() == "更改密码")
            {
                Navigation.PushAsync(new PasswordChangePage(ID));
            }
            // Logging out blanks both id copies, saves logged-out state in the app properties and
            // swaps the main page for a fresh login navigation stack.
            if (e.Item.ToString() == "退出登录")
            {
                ID = "";
                MainMenuViewModel.ID = "";
                Application.Current.Properties["IsLoggedIn"] = Boolean.FalseString;
                Application.Current.Properties["UserDetail"] = "";
                Application.Current.MainPage = new NavigationPage(new LoginPage());
                Navigation.PopToRootAsync();//IsLoggedIn&UserDetail back to init
            }
            if (e.Item.ToString() == "实名认证")
            {
                Navigation.PushAsync(new RealNameVerify(ID));
            }
            if (e.Item.ToString() == "户主认证")
            {
                Navigation.PushAsync(new AccOwnerVerify(ID));
            }
            if (e.Item.ToString() == "隐私政策"){
                Navigation.PushAsync(new PrivacyPage());
            }
            if (e.Item.ToString() == "解绑户号")
            {
                Navigation.PushAsync(new DisbindPage(ID));
            }

            ((ListView)sender).SelectedItem = null;
        }
    }
}
