/*
 * Signs a user in from a phone number and password and opens the paths to sign-up, password
 * recovery and the privacy policy as modal pages. The login handler checks the inputs locally,
 * posts them to the server, treats a digits-only reply as the user's ID, stores it in the
 * application properties and swaps the app's main page.
 */
using System;
using Newtonsoft.Json;
using WaterApp.Helpers.Webs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            // The privacy page is pushed modally as soon as the login page is built, and the call
            // is not awaited.
            Navigation.PushModalAsync(new WaterApp.Views.Forms.PrivacyPage());
        }


        private async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            await Navigation.PopModalAsync();
        }

        private void btnRegister_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new SignUpPage());
        }

        /// <summary>
        /// 登录
        /// </summary>
        private void btnLogin_Clicked(object sender, EventArgs e)
        {
            // The checks run in order: account, password, then the privacy checkbox. The first one
            // that fails shows an alert and returns before any request is sent.
            if (string.IsNullOrEmpty(phoneNumberEntry.Text))
            {
                DisplayAlert("", "账号不能为空", "确定");
                return;
            }

            if (string.IsNullOrEmpty(passwordEntry.Text))
            {
                DisplayAlert("", "密码不能为空", "确定");
                return;
            }

            if (ifPrivacy.IsChecked == false)
            {
                DisplayAlert("", "请阅读我们的用户隐私政策", "确定");
                return;
            }


            // JsonConvert.ToString wraps each entry in quotes and escapes it as a JSON string
            // literal, so quotes or backslashes the user types cannot break the hand-built request
            // body.
            string UserMsg = WebMethods.postMethod("{\r\n    \"postID\":\"Login\",\r\n    \"phoneNum\":" + JsonConvert.ToString(phoneNumberEntry.Text + "  ") + ",\r\n    \"passWord\":" + JsonConvert.ToString(passwordEntry.Text + " ") + "\r\n}");

            // The server answers the user's ID (digits) on success, else the reason it refused.
            if (!System.Text.RegularExpressions.Regex.IsMatch(UserMsg, "^[0-9]+$"))
            {
                DisplayAlert("", UserMsg, "确定");
                return;
            }


            // The returned ID string is stored under "UserDetail" next to the logged-in flag.
            Application.Current.Properties["IsLoggedIn"] = Boolean.TrueString;


            Application.Current.Properties["UserDetail"] = UserMsg.ToString();




            // Replacing MainPage makes the flyout page, given the user ID, the new navigation
            // root.
            Application.Current.MainPage = new RootFlyoutPage(UserMsg);

            Navigation.PopToRootAsync();




        }
        /// <summary>
        /// 忘记密码
        /// </summary>
        private void btnForgetPassword_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new PasswordRecoveryPage());
        }

        private void btnPrivacy_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new WaterApp.Views.Forms.PrivacyPage());
        }
    }
}
