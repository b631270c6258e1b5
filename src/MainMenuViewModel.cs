using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace WaterApp
{
    /// <summary>
    /// The main menu's entries; choosing one shows its page in a NavigationPage as the flyout's detail.
    /// </summary>
    public class MainMenuViewModel : INotifyPropertyChanged
    {
        public static string ID { get; set; }

        readonly Action<Page> _openPageAsRoot;

        public MainMenuViewModel(INavigation navigation, Action<Page> openPageAsRoot, string id)
        {
            ID = id;
            _openPageAsRoot = openPageAsRoot;
            MainMenuEntries = new List<MainMenuEntry>
            {
                new MainMenuEntry("\ue9ea", "首页", () => new WelcomeStarterPage()),
                new MainMenuEntry("\ue90f", "业务办理", () => new IconsDashboardPage(ID)),
                new MainMenuEntry("\ue8b8", "户号管理", () => new TabPage(ID)),
                new MainMenuEntry("\ue926", "在线缴费", () => new EmptyStatePage(ID)),
                new MainMenuEntry("\ue8f0", "通知公告", () => new ArticlesClassicViewPage(ID)),
                new MainMenuEntry("\ue8c0", "设置", () => new SettingsPage(ID)),
                new MainMenuEntry("\ue88e", "关于我们", () => new GenericAboutPage()),
                new MainMenuEntry("\ue8a6", "使用引导", () => new WalkthroughImagePage()),
                new MainMenuEntry("\ue8d3", "界面适配", () => new ResponsiveHelpersPage()),
            };
            // The first entry is shown from the start, so the flyout has a detail page.
            MainMenuSelectedItem = MainMenuEntries[0];
        }

        public List<MainMenuEntry> MainMenuEntries { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Choosing an entry opens its page; the selection is cleared again, so the same entry can
        /// be chosen once more.
        /// </summary>
        public MainMenuEntry MainMenuSelectedItem
        {
            get { return null; }
            set
            {
                if (value == null)
                    return;
                _openPageAsRoot(new NavigationPage(value.CreatePage()));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MainMenuSelectedItem)));
            }
        }
    }

    public class MainMenuEntry
    {
        public MainMenuEntry(string icon, string name, Func<Page> createPage)
        {
            Icon = icon;
            Name = name;
            CreatePage = createPage;
        }

        public string Icon { get; }
        public string Name { get; }
        public Func<Page> CreatePage { get; }
    }
}
