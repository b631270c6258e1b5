using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPage : ContentPage
    {
        public PrivacyPage()
        {
            InitializeComponent();
        }

        // Shown modally over the login page, pushed from the settings page.
        async void btnClose_Clicked(object sender, EventArgs e)
        {
            await (Navigation.ModalStack.Contains(this) ? Navigation.PopModalAsync() : Navigation.PopAsync());
        }
    }
}
