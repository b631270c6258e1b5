/*
 * Routes taps on dashboard tiles to business pages. The constructor copies NavigationViewModel.ID
 * into a static property, and OnTapped compares the tapped tile's type against fixed names,
 * pushing the matching page with that ID.
 */
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    public partial class DashboardItemTemplate : DashboardItemTemplateBase
    {
        /// <summary>
        /// Static, so every tile shares it; each new template overwrites it, and taps pass the
        /// value copied by the most recently built template.
        /// </summary>
        public static string ID { get; set; }
        public DashboardItemTemplate()
        {
            InitializeComponent();

            // Captured at construction, so later changes to NavigationViewModel.ID reach taps only
            // after another template is created.
            ID = NavigationViewModel.ID;

        }

        /// <summary>
        /// Matching is exact string equality, and every branch passes the same static ID.
        /// </summary>
        protected override void OnTapped(string type)
        {
           
                    
            // Only these exact tile names (NavigationViewModel's) navigate; other taps do nothing.
            if (type == "立户报装")
            {
                Navigation.PushAsync(new Views.Business.NewAccPage(ID));
            }
            else if (type == "用户更名")
            {
                Navigation.PushAsync(new Views.Business.NameChangePage(ID));
            }
            else if (type == "用户过户")
            {
                Navigation.PushAsync(new Views.Business.AccChangePagexaml(ID));
            }
            else if (type == "用户销户")
            {
                Navigation.PushAsync(new Views.Business.AccDeletePage(ID));
            }
            else if (type == "水表报停")
            {
                Navigation.PushAsync(new Views.Business.AccStopPage(ID));
            }
            else if (type == "水表扩缩径")
            {
                Navigation.PushAsync(new Views.Business.BoreChangePage(ID));
            }
            else if (type == "阶梯水量核增")
            {
                Navigation.PushAsync(new Views.Business.LadderPage(ID));
            }
            else if (type == "低保减免")
            {
                Navigation.PushAsync(new Views.Business.AllowancePage(ID));
            }
            else if (type == "水表移位")
            {
                Navigation.PushAsync(new Views.Business.MeterMovePage(ID));
            }
        }
    }
}
