/*
 * Popup dialog layered over the current page, which the user can dismiss through its close
 * handler.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;
using System;

namespace WaterApp
{
	public partial class IrregularDialog : PopupPage
	{
		public IrregularDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Pops the topmost popup on the stack, with animation.
		/// </summary>
		void OnClose (object sender, System.EventArgs e) => PopupNavigation.Instance.PopAsync(true);
    }
}
