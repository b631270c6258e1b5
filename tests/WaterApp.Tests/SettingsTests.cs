/*
 * Exercises the settings page after logging in as 13800000001. It covers a password change with a
 * server code, the real-name video upload, owner verification, unbinding, the privacy page and
 * logout. Server-side effects are read from t.Store, such as the code last sent to a phone in
 * Codes and the uploaded videos in Videos.
 */
using Xunit;

namespace WaterApp.Tests
{
    public class SettingsTests : IDisposable
    {
        const string Phone = "13800000001";
        readonly TestPhone t = new TestPhone();
        readonly string id;

        public SettingsTests()
        {
            id = t.LogIn(Phone);
            t.Do("menu", "tap 设置");
        }

        public void Dispose() => t.Dispose();

        [Fact]
        public void ChangedPasswordLogsIn()
        {
            t.Do("tap 更改密码", "type PhoneNumber " + Phone, "tap btnResetPassword");
            // The code is read straight from the store's Codes. The new password holds a double
            // quote, so logging in with it later checks that it was sent and matched unchanged.
            var screen = t.Do("type Vcode " + t.Store.Codes[Phone], "type passwordEntry new\"123", "type passwordDoubleCheck new\"123", "tap 更改密码");
            Assert.Contains("您已修改成功！", screen);

            // Two backs return to the settings list. Logging out then shows the privacy modal,
            // which is closed before logging in with the new password.
            t.Do("back", "back", "tap 退出登录", "tap btnClose");
            Assert.Contains("(WelcomeStarterPage)", t.Do("type phoneNumberEntry " + Phone, "type passwordEntry new\"123", "tap ifPrivacy", "tap btnLogin"));
        }

        [Fact]
        public void PasswordChangeRefusesACodeSentToAnotherPhone()
        {
            const string Other = "13800000003";
            t.Register(Other);
            // Codes keeps one code per phone, so after these two requests each phone holds its own
            // code.
            t.Do("tap 更改密码", "type PhoneNumber " + Other, "tap btnResetPassword", "type PhoneNumber " + Phone, "tap btnResetPassword");

            // Phone's code is typed, but the number is switched to Other. The server checks the
            // code against Other's own entry, so it is expected to refuse.
            var screen = t.Do("type Vcode " + t.Store.Codes[Phone], "type PhoneNumber " + Other, "type passwordEntry new123", "type passwordDoubleCheck new123", "tap 更改密码");

            Assert.Contains("验证码错误！", screen);
            // The expected abc123 means Other's password was left as registered.
            Assert.Equal("abc123", t.Store.Users[Other].Password);
        }

        [Fact]
        public void RealNameVideoReachesTheServer()
        {
            var video = Path.GetTempFileName();
            File.WriteAllText(video, "face video");
            Environment.SetEnvironmentVariable("WATERAPP_CAMERA", video);
            try
            {
                // Without IdCard and Name filled in, shooting is refused.
                Assert.Contains("请完善资料！", t.Do("tap 实名认证", "tap shot"));
                t.Do("back", "type IdCard 110101198501011234", "type Name 张伟", "tap shot");
                // The upload can land after t.Do returns, so the test polls up to 50 times at 100
                // ms, about five seconds in all.
                for (int i = 0; i < 50 && t.Store.Videos.Count == 0; i++)
                    Thread.Sleep(100);

                // The store decodes the upload from base64, so the stored bytes must equal the
                // file's UTF-8 text.
                Assert.Equal("face video", System.Text.Encoding.UTF8.GetString(Assert.Single(t.Store.Videos).Data));
            }
            finally
            {
                // The variable is process-wide, so it is cleared in finally, even when an assert
                // fails.
                Environment.SetEnvironmentVariable("WATERAPP_CAMERA", null);
                File.Delete(video);
            }
        }

        [Fact]
        public void OwnerVerificationShowsTheServersVerdict()
        {
            t.Bind(id, "100001");
            var owner = t.Store.Accounts["100001"];
            // Only the name is typed, so the form counts as incomplete.
            Assert.Contains("请完善资料！", t.Do("tap 户主认证", "type Name " + owner.Name, "tap btnVerify"));

            // The four values are copied from account 100001's record. They match what the store
            // compares against the owner: name, phone, address and ID card.
            t.Do("back", "pick CIDpicker 100001", "type Phone " + owner.Phone, "type Address " + owner.Address, "type IDcard " + owner.IDCard);
            Assert.Contains("户主认证成功", t.Do("tap btnVerify"));
            // Changing the ID card alone makes the store report a mismatch.
            Assert.Contains("户主认证失败", t.Do("back", "type IDcard 110101199912310000", "tap btnVerify"));
        }

        [Fact]
        public void UnbindRemovesTheAccountFromTheLists()
        {
            t.Bind(id, "100001", "100002");
            // Unbinding with no account picked gives this prompt.
            Assert.Contains("请选择需解绑的户号！", t.Do("tap 解绑户号", "tap btnDisbind"));

            Assert.Contains("解绑成功", t.Do("back", "pick pickerCID 100001", "tap btnDisbind"));
            // After reopening, the page's picker text is expected to list only 100002.
            Assert.Contains("{100002 | }", t.Do("back", "back", "tap 解绑户号"));
        }

        [Fact]
        public void PrivacyPolicyOpens()
        {
            Assert.Contains("(PrivacyPage)", t.Do("tap 隐私政策"));
        }

        [Fact]
        public void LogoutShowsTheLoginScreenNowAndOnTheNextStart()
        {
            Assert.Contains("(btnLogin)", t.Do("tap 退出登录", "tap btnClose"));

            // After logout a Restart still shows the login form, unlike the stored login in
            // StoredLoginOpensTheMenuOnTheNextStart.
            t.Restart();
            Assert.Contains("(btnLogin)", t.Do("tap btnClose"));
        }
    }
}
