using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    /// <summary>
    /// One notice in full, opened from the articles list.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleDetailPage : ContentPage
    {
        public ArticleDetailPage(ArticleData article)
        {
            InitializeComponent();
            BindingContext = article;
        }
    }
}
