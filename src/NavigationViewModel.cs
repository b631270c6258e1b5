using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace WaterApp
{
    /// <summary>
    /// The dashboard's tiles: one per application page in Views/Business, named as
    /// DashboardItemTemplate.OnTapped routes them.
    /// </summary>
    public class NavigationViewModel
    {
        /// <summary>
        /// The user's ID, static: the tiles read it when they are built and pass it to the pages they open.
        /// </summary>
        public static string ID { get; set; }

        public List<NavigationItem> Items { get; } = new List<NavigationItem>();

        /// <summary>
        /// The grid's tile command. Each tile routes its own tap (DashboardItemTemplateBase), so
        /// this opens nothing and a tap opens its page once.
        /// </summary>
        public ICommand ItemCommand { get; } = new Command(() => { });

        /// <summary>
        /// pageName is the XAML file of the page showing the tiles; the dashboard is the only one.
        /// </summary>
        public NavigationViewModel(string id, string pageName)
        {
            ID = id;
            foreach (var name in new[] { "立户报装", "用户更名", "用户过户", "用户销户", "水表报停", "水表扩缩径", "阶梯水量核增", "低保减免", "水表移位" })
            {
                Items.Add(new NavigationItem { Name = name });
            }
        }
    }

    /// <summary>
    /// One dashboard tile. Missing art: no icon glyph or background image, a plain colour circle.
    /// </summary>
    public class NavigationItem
    {
        public string Name { get; set; }
        public string Icon { get; set; } = "";
        public Color BackgroundColor { get; set; } = Color.FromHex("#1aa6e6");
        public string BackgroundImage { get; set; }
        public string Badge { get; set; }
    }
}
