// Stand-in for Rg.Plugins.Popup's PopupPage: a page shown over the current screen through
// PopupNavigation.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        // Played on push and pop when they animate; none: the popup just appears.
        public MoveAnimation Animation { get; set; }

        // Whether the content keeps clear of the system bars.
        public bool HasSystemPadding { get; set; } = true;

        // Whether a tap on the shaded background closes the popup.
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}
