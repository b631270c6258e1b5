// Stand-in for UXDivers.Grial's LinearGradient, GradientColor and BorderStyle: theme values
// (gradients by angle with colour stops; the border style of entries and editors).
using System.Collections.Generic;
using Xamarin.Forms;

namespace UXDivers.Grial
{
    [ContentProperty(nameof(Colors))]
    public class LinearGradient
    {
        public double Angle { get; set; }

        public IList<GradientColor> Colors { get; } = new List<GradientColor>();
    }

    public class GradientColor
    {
        public Color Color { get; set; }

        public double Position { get; set; }

        public double Opacity { get; set; } = 1;
    }

    public enum BorderStyle
    {
        Rounded,
        RoundRect,
        Framed
    }
}
