/*
 * Smoke tests for screens outside the business flow, each reached from a logged-in menu. They
 * cover the notice list and its detail page, the walkthrough's steps, the about and responsive
 * pages, every theme dictionary, two item templates, and four popups that must open and close.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace WaterApp.Tests
{
    public class ScreensTests : IDisposable
    {
        readonly TestPhone t = new TestPhone();

        public ScreensTests() => t.LogIn();

        public void Dispose() => t.Dispose();

        [Fact]
        public void ArticlesListOpensTheTappedNotice()
        {
            Assert.Contains("冬季水表防冻提示", t.Do("menu", "tap 通知公告"));

            // Tapping a notice title opens its detail page with that notice's body text.
            var detail = t.Do("tap 城东片区计划停水通知");
            Assert.Contains("(ArticleDetailPage)", detail);
            Assert.Contains("城东片区将暂停供水", detail);
        }

        [Fact]
        public void WalkthroughMovesStepByStepAndFinishOrSkipCloseIt()
        {
            Assert.Contains("欢迎", t.Do("menu", "tap 使用引导"));
            Assert.Contains("节省时间", t.Do("tap 下一步"));
            Assert.Contains("了解更多", t.Do("tap 下一步"));
            Assert.Contains("(WelcomeStarterPage)", t.Do("tap 完成"));

            Assert.Contains("(WelcomeStarterPage)", t.Do("menu", "tap 使用引导", "tap 跳过"));
        }

        [Fact]
        public void ThemesPagesAndDialogsLoadAndDialogsClose()
        {
            Assert.Contains("(GenericAboutPage)", t.Do("menu", "tap 关于我们"));
            Assert.Contains("(ResponsiveHelpersPage)", t.Do("menu", "tap 界面适配"));
            t.Phone.Run(() =>
            {
                // Every theme must define both AccentColor and BasePageColor, and the theme's type
                // name is the failure message.
                foreach (var theme in new ResourceDictionary[] { new BlackSunTheme(), new BlackboardTheme(), new CabernetLightTheme(), new DarkTheme(), new HazeTheme(), new LightTheme(), new MyAppTheme() })
                    Assert.True(theme.ContainsKey("AccentColor") && theme.ContainsKey("BasePageColor"), theme.GetType().Name);
                // Constructing the templates is the whole check; it fails only if loading them
                // throws.
                new ContactDetailItemTemplate();
                new ArticleCommentItemTemplate();
            });
            // Each entry gives how to build the popup, the text it must show and the step that
            // closes it. Two close by their Close button and two by back.
            var dialogs = new (Func<PopupPage> Create, string Content, string Close)[]
            {
                (() => new SimpleDialogNoTitleInverse("提示", "申请已提交"), "申请已提交", "tap Close"),
                (() => new IrregularDialog(), "★★★★☆", "tap Close"),
                (() => new NotificationPopup { Message = "缴费成功" }, "缴费成功", "back"),
                (() => new CustomActionSheet { BindingContext = new { Title = "上传照片", Actions = new[] { new { Icon = "", Label = "拍照" } } } }, "拍照", "back"),
            };
            foreach (var dialog in dialogs)
            {
                t.Phone.Run(() => PopupNavigation.Instance.PushAsync(dialog.Create()));
                // A call with no steps is used to read the screen once the popup is pushed.
                Assert.Contains(dialog.Content, t.Do());
                // No [弹窗] marker may remain once the popup is closed.
                Assert.DoesNotContain("[弹窗]", t.Do(dialog.Close));
            }
        }
    }
}
