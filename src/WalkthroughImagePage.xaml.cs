/*
 * Builds a walkthrough page and binds it to a view model.
 */
using UXDivers.Grial;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
	public partial class WalkthroughImagePage : WalkthroughBasePage
	{
		public WalkthroughImagePage()
		{
			InitializeComponent();
			// The view model receives this page's Close and MoveNext methods as callbacks.
			this.BindingContext = new WalkthroughViewModel(Close, MoveNext);
		}
	}
}
