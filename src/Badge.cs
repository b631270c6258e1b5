using Xamarin.Forms;

namespace WaterApp
{
    /// <summary>
    /// A count shown on a dashboard tile; with AutoHide it is hidden while it has no text.
    /// </summary>
    public class Badge : Label
    {
        public static readonly BindableProperty AutoHideProperty = BindableProperty.Create(nameof(AutoHide), typeof(bool), typeof(Badge), false);

        public bool AutoHide { get => (bool)GetValue(AutoHideProperty); set => SetValue(AutoHideProperty, value); }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == TextProperty.PropertyName || propertyName == AutoHideProperty.PropertyName)
            {
                IsVisible = !AutoHide || !string.IsNullOrEmpty(Text);
            }
        }
    }
}
