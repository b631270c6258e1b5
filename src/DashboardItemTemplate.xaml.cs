using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    public partial class DashboardItemTemplate : DashboardItemTemplateBase
    {
        public static string ID { get; set; }
        public DashboardItemTemplate()
        {
            InitializeComponent();

            // ID is static, so all tiles share the value set by the latest construction.
            ID = NavigationViewModel.ID;

        }

        protected override void OnTapped(string type)
        {
           
                    
            // Only this exact type string navigates; other taps do nothing.
            if (type == "立户报装")
            {
                Navigation.PushAsync(new Views.Business.NewAccPage(ID));
            }
        }
    }
}
