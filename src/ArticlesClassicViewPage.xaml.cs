/*
 * Lists articles through a view model keyed by this page's XAML file name, and pushes a detail
 * page for whichever article is tapped.
 */
using System;

using Xamarin.Forms;

using UXDivers.Grial;

namespace WaterApp
{
    public partial class ArticlesClassicViewPage : ContentPage
    {
        public static string ID { get; set; }

        public ArticlesClassicViewPage(string id)
        {
            InitializeComponent();

            // ID is static, so constructing another page overwrites the value for every instance.
            ID = id;
            // The runtime type name gives "ArticlesClassicViewPage.xaml" here; a subclass would
            // pass its own name.
            BindingContext = new ArticlesListViewModel(GetType().Name + ".xaml");
        }

        async void OnItemTapped(object sender, EventArgs e)
        {
            var selectedArticle = ((ListView)sender).SelectedItem as ArticleData;
            var page = new ArticleDetailPage(selectedArticle);
            await Navigation.PushAsync(page);
        }
    }
}
