/*
 * Drives a password reset by phone: the user first requests a verification code, then submits that
 * code with a new password entered twice. OnLoginTapped sends the code request and stores the
 * server's reply in result, and btnResetPassword_Clicked reads that reply, so the code must be
 * requested first. The reset checks the code with the server and, on a match, sends the new
 * password, reporting each outcome in a popup dialog. Requests are JSON text built by string
 * concatenation, with user input passed through OtherMethods.JsonEscape.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using WaterApp.Helpers.Others;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordRecoveryPage : ContentPage
    {
        /// <summary>
        /// Reply text from the last code request; it is null until OnLoginTapped has run and is
        /// never cleared, so a later reset reuses it.
        /// </summary>
        private String result;
        public PasswordRecoveryPage()
        {
            InitializeComponent();
        }

        async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        async void OnLoginTapped(object sender, EventArgs e)
        {
            // Only null is rejected here; an empty or all-space entry is still sent.
            if (PhoneNumber.Text == null)
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请输入手机号！", "");
                await PopupNavigation.Instance.PushAsync(dialog);
                return;
            }
            // The request runs synchronously inside the tap handler, and the reply is stored
            // rather than shown.
            result = Helpers.Webs.WebMethods.getVcode("{\r\n    \"postID\":\"getVcode\",\r\n    \"phoneNum\":\"" + OtherMethods.JsonEscape(PhoneNumber.Text.ToString().Trim()) + "  \",\r\n    \"passWord\":\"\",\r\n    \"ID\":\"\"\r\n}");
        }

        private async void btnResetPassword_Clicked(object sender, EventArgs e)
        {
            if (result == null)
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请获取验证码！", "");
                await PopupNavigation.Instance.PushAsync(dialog);
                return;
            }
            // Success is detected by the reply containing the send-success text; any other reply
            // ends in the wrong-phone-number dialog.
            if (result.Contains("发送成功"))
            {
                if (Vcode.Text==null)
                {
                    SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请输入验证码！","");
                    await PopupNavigation.Instance.PushAsync(dialog);
                    return;
                }
                
                // The whole reply must equal the exact success text; any other reply, including
                // different wording, is reported as a wrong code.
                if (Helpers.Webs.WebMethods.postMethod("{\r\n    \"postID\":\"CheckVcode\",\r\n    \"phoneNum\":\"" + OtherMethods.JsonEscape(PhoneNumber.Text.ToString().Trim()) + "\",\r\n    \"Vcode\":\"" + OtherMethods.JsonEscape(Vcode.Text.ToString().Trim()) + "\"\r\n}") == "验证码正确")
                {
                    if (string.IsNullOrEmpty(passwordEntry.Text) || string.IsNullOrEmpty(passwordDoubleCheck.Text))
                    {
                        SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("请输入密码！", "");
                        await PopupNavigation.Instance.PushAsync(dialog);
                    }
                    else if (passwordEntry.Text.ToString().Trim() == passwordDoubleCheck.Text.ToString().Trim())
                    {
                        // Both entries were trimmed for the comparison, so "abc " and "abc" match
                        // and "abc" is sent as the new password.
                        String changeFlag = Helpers.Webs.WebMethods.setPassWord("{\r\n    \"postID\":\"SetPassWord\",\r\n    \"phoneNum\":\"" + OtherMethods.JsonEscape(PhoneNumber.Text.ToString().Trim()) + "\",\r\n    \"passWord\":\"" + OtherMethods.JsonEscape(passwordDoubleCheck.Text.ToString().Trim()) + "\",\r\n    \"ID\":\"\"\r\n}");
                        // Exact comparison, including the trailing punctuation of the server's
                        // success text.
                        if (changeFlag== "修改成功！")
                        {
                            SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("您已修改成功！", "");
                            await PopupNavigation.Instance.PushAsync(dialog);
                        }
                        else
                        {
                            SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("修改失败！", "");
                            await PopupNavigation.Instance.PushAsync(dialog);
                        }
                    }
                    else
                    {
                        SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("两次输入的密码不同！", "");
                        await PopupNavigation.Instance.PushAsync(dialog);
                    }
                }
                else
                {
                    SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("验证码错误！", "");
                    await PopupNavigation.Instance.PushAsync(dialog);
                }
            }
            else
            {
                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("手机号不正确！","");
                await PopupNavigation.Instance.PushAsync(dialog);
            }           
        }
    }
}
