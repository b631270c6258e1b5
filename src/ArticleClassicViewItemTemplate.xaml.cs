using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    /// <summary>
    /// The articles list's cell: picture, title and date of one notice.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleClassicViewItemTemplate : ContentView
    {
        public ArticleClassicViewItemTemplate()
        {
            InitializeComponent();
        }
    }
}
