/*
 * A resource dictionary whose entries come from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using UXDivers.Grial;

namespace WaterApp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DarkTheme : ResourceDictionary
	{
		public DarkTheme()
		{
			// Loads the resources defined in the XAML, and without this call the dictionary stays
			// empty.
			InitializeComponent ();
		}
	}
}
