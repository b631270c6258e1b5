/*
 * Runs a phone-number sign-up flow in two steps. One handler requests a verification code and
 * keeps the server's reply in the result field. The register handler reads that field, so the code
 * has to be requested first. Registration then asks the server to check the code and, if it is
 * accepted, sends the password to create the account, showing a popup dialog for each outcome.
 * Request bodies are JSON strings built by hand around escaped, trimmed user input.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Grial;
using WaterApp.Helpers;
using Rg.Plugins.Popup.Services;
using WaterApp.Helpers.Webs;
using WaterApp.Helpers.Others;
using RestSharp;
using Newtonsoft.Json;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : ContentPage
    {
        /// <summary>
        /// Raw reply to the last code request. It stays null until OnLoginTapped runs, and
        /// btnRegister_Clicked refuses to continue while it is null.
        /// </summary>
        String result;
        public SignUpPage ()
		{
			InitializeComponent();
		}
        async void OnLoginTapped(object sender, EventArgs e)
        {//获取验证码
            // Only null is rejected here, so an empty entry still passes and is sent as an empty
            // number.
            if(PhoneNumber.Text == null)
            {
                SimpleDialogNoTitle em = new SimpleDialogNoTitle("请输入手机号！", "");
                await PopupNavigation.Instance.PushAsync(em, true);
                return;
            }
          // The reply is stored rather than checked here; btnRegister_Clicked later looks for the
          // send-success text in it.
          result = WebMethods.getVcode( "{\r\n    \"postID\":\"Register\",\r\n    \"phoneNum\":\"" +
                                         OtherMethods.JsonEscape(PhoneNumber.Text.ToString().Trim()) + 
                                         "  \",\r\n    \"passWord\":\"\",\r\n    \"ID\":\"\"\r\n}"
                                     );


        }

        async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Registration proceeds only if each check passes in this order: a code was requested, the
        /// send reply reports success, a code was entered, the server accepts the code, both
        /// passwords are present and equal, and account creation succeeds.
        /// </summary>
        async void btnRegister_Clicked(object sender, EventArgs e)
        {
            if (result == null)
            {
                SimpleDialogNoTitle em = new SimpleDialogNoTitle("请获取验证码！", "");
                await PopupNavigation.Instance.PushAsync(em, true);
                return;
            }
            // Any reply without the send-success text is reported as a wrong phone number.
            if (result.Contains("发送成功"))
            {
                if(Vcode.Text == null)
                {
                    SimpleDialogNoTitle em = new SimpleDialogNoTitle("请输入验证码！", "");
                    await PopupNavigation.Instance.PushAsync(em, true);
                    return;
                }
                // The number is read from the entry again, so editing it after requesting a code
                // checks the edited number.
                if (WebMethods.postMethod("{\r\n    \"postID\":\"CheckVcode\",\r\n    \"phoneNum\":\"" +
                        OtherMethods.JsonEscape(PhoneNumber.Text.ToString().Trim()) +
                        "\",\r\n    \"Vcode\":\"" + OtherMethods.JsonEscape(Vcode.Text.ToString().Trim()) + "\"\r\n}") == "验证码正确")
                {//服务器核对验证码无误

                    if (string.IsNullOrEmpty(passwordEntry.Text) || string.IsNullOrEmpty(passwordDoubleCheck.Text))
                    {
                         SimpleDialogNoTitle p = new SimpleDialogNoTitle("请输入密码！", "");
                        await PopupNavigation.Instance.PushAsync(p, true);
                    }
                   
                    else if(passwordEntry.Text.ToString().Trim() == passwordDoubleCheck.Text.ToString().Trim())
                    {
                        if(WebMethods.setPassWord("{\r\n    \"postID\":\"CreatePassWord\",\r\n    \"phoneNum\":\"" +
                                OtherMethods.JsonEscape(PhoneNumber.Text.ToString().Trim())  +
                                "\",\r\n    \"passWord\":\"" + OtherMethods.JsonEscape(passwordDoubleCheck.Text.ToString().Trim()) +
                                           "\",\r\n    \"ID\":\"\"\r\n}")=="注册成功！")
                        {
                            SimpleDialogNoTitle ret = new SimpleDialogNoTitle("您已注册成功！", "");
                            await PopupNavigation.Instance.PushAsync(ret, true);
                            // Removes this page from the modal stack right after the success popup
                            // is pushed.
                            await Navigation.PopModalAsync();

                        }
                        else
                        {
                            SimpleDialogNoTitle em = new SimpleDialogNoTitle("注册失败！", "");
                            await PopupNavigation.Instance.PushAsync(em, true);
                            return;
                        }
                    }
                    else {
                        SimpleDialogNoTitle apc = new SimpleDialogNoTitle("两次输入的密码不同！", "");
                        await PopupNavigation.Instance.PushAsync(apc, true);
                        return;
                    }
                }
                else {
                    SimpleDialogNoTitle apc = new SimpleDialogNoTitle("验证码错误！", "");
                    await PopupNavigation.Instance.PushAsync(apc, true);
                    return;
                }
            }
            else
            {
                SimpleDialogNoTitle apc = new SimpleDialogNoTitle("手机号不正确！", "");
                await PopupNavigation.Instance.PushAsync(apc, true);
                return;
            }
            
        }

      
    }
}
