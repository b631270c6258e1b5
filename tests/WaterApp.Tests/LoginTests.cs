/*
 * Checks start-up and login. The privacy-policy modal shows over the login screen, and the form
 * runs its own checks. A real login opens the menu, and a stored login skips the form on the next
 * start. Each test gets its own TestPhone and disposes it afterwards.
 */
using Xamarin.Forms;
using Xunit;

namespace WaterApp.Tests
{
    public class LoginTests : IDisposable
    {
        readonly TestPhone t = new TestPhone();

        public void Dispose() => t.Dispose();

        [Fact]
        public void StartShowsPrivacyPolicyThenLoginScreen()
        {
            var screen = t.Phone.Screen();
            // The [模态] marker in the screen text stands for the privacy policy shown as a modal
            // page.
            Assert.Contains("[模态]", screen);
            Assert.Contains("用户隐私政策", screen);

            screen = t.Do("tap btnClose");
            Assert.DoesNotContain("[模态]", screen);
            foreach (var control in new[] { "(phoneNumberEntry)", "(passwordEntry)", "(ifPrivacy): [ ]", "(btnRegister)", "(btnLogin)", "(btnForgetPassword)" })
                Assert.Contains(control, screen);
        }

        [Fact]
        public void LoginChecksItsFieldsBeforeAskingTheServer()
        {
            // The checks come in a fixed order, each alert answered with 确定 before the next field
            // is filled: empty account, then empty password, then the unticked privacy box.
            Assert.Contains("账号不能为空", t.Do("tap btnClose", "tap btnLogin"));
            Assert.Contains("密码不能为空", t.Do("answer 确定", "type phoneNumberEntry 13800000001", "tap btnLogin"));
            Assert.Contains("请阅读我们的用户隐私政策", t.Do("answer 确定", "type passwordEntry abc123", "tap btnLogin"));
            Assert.Contains("(ifPrivacy): [x]", t.Do("answer 确定", "tap ifPrivacy"));
            Assert.Empty(t.Store.Users);
        }

        [Fact]
        public void LoginOpensTheMenuWithTheWelcomePage()
        {
            var id = t.LogIn();

            // LogIn is expected to yield the ID the server stored for phone 13800000001.
            Assert.Equal(t.Store.Users["13800000001"].ID, id);
            Assert.Contains("(WelcomeStarterPage)", t.Phone.Screen());
            var menu = t.Do("menu");
            foreach (var entry in new[] { "首页", "业务办理", "户号管理", "在线缴费", "通知公告", "设置" })
                Assert.Contains("文字: " + entry, menu);
        }

        [Fact]
        public void WrongPasswordStaysOnTheLoginScreen()
        {
            t.Register("13800000001");

            Assert.Contains("密码错误", t.Do("tap btnClose", "type phoneNumberEntry 13800000001", "type passwordEntry wrong1", "tap ifPrivacy", "tap btnLogin"));
            Assert.Contains("(btnLogin)", t.Do("answer 确定"));
        }

        [Fact]
        public void StoredLoginOpensTheMenuOnTheNextStart()
        {
            t.Phone.Run(() =>
            {
                // Stored as the text "True", with ID 1001, which is what the store gives its first
                // user (1001 plus a user count of 0). After Restart the app is expected to open
                // the menu for that ID without the login form.
                Application.Current.Properties["IsLoggedIn"] = bool.TrueString;
                Application.Current.Properties["UserDetail"] = "1001";
            });

            t.Restart();

            Assert.Contains("(WelcomeStarterPage)", t.Phone.Screen());
            Assert.Equal("1001", MainMenuViewModel.ID);
        }
    }
}
