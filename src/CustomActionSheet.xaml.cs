/*
 * Shows a popup page whose close handler animates the topmost popup off the popup navigation
 * stack.
 */
using System;





using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;

using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Services;


namespace WaterApp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomActionSheet : PopupPage
	{
		public CustomActionSheet ()
		{
			InitializeComponent ();
		}

        void OnClose(object sender, EventArgs e)
        {
            // Removes whichever popup is topmost, which is this sheet only if it was pushed last.
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
