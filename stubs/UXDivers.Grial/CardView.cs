// Stand-in for UXDivers.Grial's CardView: a layout holding a card's content, with a corner radius.
using Xamarin.Forms;

namespace UXDivers.Grial
{
    public class CardView : Grid
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(CardView), 0d);

        public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }
}
