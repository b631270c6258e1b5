/*
 * Holds the look switches that a dashboard tile exposes to XAML and styles. It turns any tap on
 * the tile into a call to the virtual OnTapped with the Name of the NavigationItem bound to it,
 * which subclasses override to open a page.
 */
using Xamarin.Forms;

namespace WaterApp
{
    /// <summary>
    /// A dashboard tile: what it shows, and its tap, which goes to OnTapped with the tile's name.
    /// </summary>
    public class DashboardItemTemplateBase : ContentView
    {
        /// <summary>
        /// All three show switches default to true, so a tile shows its background image,
        /// background colour and icon circle until a style or binding turns them off.
        /// </summary>
        public static readonly BindableProperty ShowBackgroundImageProperty = BindableProperty.Create(nameof(ShowBackgroundImage), typeof(bool), typeof(DashboardItemTemplateBase), true);
        public static readonly BindableProperty ShowBackgroundColorProperty = BindableProperty.Create(nameof(ShowBackgroundColor), typeof(bool), typeof(DashboardItemTemplateBase), true);
        public static readonly BindableProperty ShowiconColoredCircleBackgroundProperty = BindableProperty.Create(nameof(ShowiconColoredCircleBackground), typeof(bool), typeof(DashboardItemTemplateBase), true);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DashboardItemTemplateBase), Color.Default);

        public bool ShowBackgroundImage { get => (bool)GetValue(ShowBackgroundImageProperty); set => SetValue(ShowBackgroundImageProperty, value); }
        public bool ShowBackgroundColor { get => (bool)GetValue(ShowBackgroundColorProperty); set => SetValue(ShowBackgroundColorProperty, value); }
        public bool ShowiconColoredCircleBackground { get => (bool)GetValue(ShowiconColoredCircleBackgroundProperty); set => SetValue(ShowiconColoredCircleBackgroundProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        public DashboardItemTemplateBase()
        {
            // BindingContext is read when the tap happens, not when the tile is built, so a
            // context set later still passes its name. A context that is not a NavigationItem
            // passes null.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnTapped((BindingContext as NavigationItem)?.Name)) });
        }

        /// <summary>
        /// Empty here, so a tile type that does not override this ignores taps.
        /// </summary>
        protected virtual void OnTapped(string type)
        {
        }
    }
}
