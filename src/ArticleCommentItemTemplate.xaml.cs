/*
 * A reusable Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ArticleCommentItemTemplate : ContentView
	{
		public ArticleCommentItemTemplate()
		{
			// Builds the XAML-declared children, which don't exist before this call.
			InitializeComponent();
		}
	}
}
