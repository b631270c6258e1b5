/*
 * Resets a user's password through phone verification in two steps. The first button asks the
 * server to send a code and stores its reply in a field. The second button reads that reply, has
 * the server check the entered code, and then sends the new password if both password entries
 * match. Each failed check shows a popup and returns. The code button has to be pressed before the
 * change button, because the change handler depends on the stored reply.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WaterApp.Helpers.Others;

namespace WaterApp.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordChangePage : ContentPage
    {
        /// <summary>
        /// Static, so every new page overwrites the same value for all instances.
        /// </summary>
        public static string ID { get; set; }
        /// <summary>
        /// Raw server reply to the code request. It stays null until btnResetPassword_Clicked runs,
        /// and Button_Clicked uses it to tell whether a code was sent.
        /// </summary>
        private string result;
        public PasswordChangePage(string id)
        {
            InitializeComponent();
            ID = id;
        }

        private async void btnResetPassword_Clicked(object sender, EventArgs e)
        {
            // Only null is rejected here, so an empty entry is still sent to the server.
            if (PhoneNumber.Text == null)
            {
                SimpleDialogNoTitle phone = new SimpleDialogNoTitle("请输入手机号！", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(phone);
                return;
            }

            // The request JSON is built by string concatenation, so the phone number goes through
            // JsonEscape first. Each press replaces any earlier reply.
            result = Helpers.Webs.WebMethods.getVcode(@"{
    ""postID"":""getVcode"",
    ""phoneNum"":""" + OtherMethods.JsonEscape(PhoneNumber.Text.ToString().Trim()) + @"  "",
    ""passWord"":"""",
    ""ID"":""""
}");

        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // A null reply means the code button was never pressed on this page.
            if (result == null)
            {
                SimpleDialogNoTitle v = new SimpleDialogNoTitle("请获取验证码！", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(v);
                return;
            }
            // The reply must contain the server's "sent successfully" text. Any other reply falls
            // through to the wrong-phone-number popup at the end.
            if (result.Contains("发送成功"))
            {
                if (Vcode.Text == null)
                {
                    SimpleDialogNoTitle v = new SimpleDialogNoTitle("请输入验证码！", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(v);
                    return;
                }
                // The code is checked against the server on every press, and only the exact reply
                // "code correct" passes.
                if (Helpers.Webs.WebMethods.postMethod(@"{
    ""postID"":""CheckVcode"",
    ""phoneNum"":""" + OtherMethods.JsonEscape(PhoneNumber.Text.ToString().Trim()) + @""",
    ""Vcode"":""" + OtherMethods.JsonEscape(Vcode.Text.ToString().Trim()) + @"""
}") == "验证码正确")
                {

                    if (string.IsNullOrEmpty(passwordEntry.Text) || string.IsNullOrEmpty(passwordDoubleCheck.Text))
                    {
                        SimpleDialogNoTitle ps = new SimpleDialogNoTitle("请输入密码！", "");
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(ps);
                        return;
                    }
                    else
                    {
                        // Both entries are compared after trimming, and the trimmed second entry
                        // is the one sent as the new password.
                        if (passwordEntry.Text.ToString().Trim() == passwordDoubleCheck.Text.ToString().Trim())
                        {


                            // Success requires the exact reply "changed successfully!". Any other
                            // reply shows the failure popup.
                            if (Helpers.Webs.WebMethods.setPassWord(@"{
    ""postID"":""SetPassWord"",
    ""phoneNum"":""" + OtherMethods.JsonEscape(PhoneNumber.Text.ToString().Trim()) + @""",
    ""passWord"":""" + OtherMethods.JsonEscape(passwordDoubleCheck.Text.ToString().Trim()) + @""",
    ""ID"":""""
}") == "修改成功！")
                            {
                                SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("您已修改成功！", "");
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog);
                            }
                            else
                            {
                                SimpleDialogNoTitle w = new SimpleDialogNoTitle("修改失败！", "");
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(w);
                            }

                        }
                        else
                        {
                            SimpleDialogNoTitle dialog = new SimpleDialogNoTitle("两次输入的密码不同！", "");
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog);
                        }
                    }


                }
                else
                {
                    SimpleDialogNoTitle v = new SimpleDialogNoTitle("验证码错误！", "");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(v);
                }

            }
            else
            {
                SimpleDialogNoTitle w = new SimpleDialogNoTitle("手机号不正确！", "");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(w);
            }
        }

    }

}
