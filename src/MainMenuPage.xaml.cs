/*
 * Builds the main menu page and binds it to a view model made from its navigation, the root-page
 * callback and the id.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WaterApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : ContentPage
    {
        /// <summary>
        /// Static, so each new page overwrites the id for all instances.
        /// </summary>
        public static string ID { get; set; }

        public MainMenuPage(Action<Page> openPageAsRoot, string id)
        {
            InitializeComponent();

            ID = id;

            BindingContext = new MainMenuViewModel(Navigation, openPageAsRoot, ID);
        }

        protected override bool OnBackButtonPressed()
        {
            DisplayAlert("e", "d", "d");
            // Returning true consumes the hardware back press, so the page is not popped.
            return true;
        }
    }
}
