/*
 * A popup page that shows a title and content string bound to its own properties, and closes
 * itself from a XAML-wired handler.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SimpleDialogNoTitle : Rg.Plugins.Popup.Pages.PopupPage
	{
		string _content;
		string _title;

		public string popupContent
		{
			get { return _content; }
			set
			{
				_content = value;
				OnPropertyChanged(nameof(popupContent));
			}
		}

		public string popupTitle
		{
			get { return _title; }
			set
			{
				_title = value;
				OnPropertyChanged(nameof(popupTitle));
			}
		}


		public SimpleDialogNoTitle(string title, string content)
		{
			InitializeComponent();
			// Setting itself as binding context first means the property-changed events raised
			// below reach the XAML bindings.
			BindingContext = this;
			popupContent = content;
			popupTitle = title;
		}

		void OnClose(object sender, EventArgs e)
		{
			// Pops the topmost page from the popup plugin's stack.
			PopupNavigation.Instance.PopAsync();
		}
	}
}
