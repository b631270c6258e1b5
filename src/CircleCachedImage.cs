/*
 * Clips the cached image to an ellipse that fills its allocated size, which is a circle whenever
 * width and height are equal. BorderSize and BorderColor are held as bindable properties, so XAML,
 * styles or bindings can set them.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace WaterApp
{
    /// <summary>
    /// A cached image cut to a circle (avatars); BorderSize and BorderColor describe the ring around it.
    /// </summary>
    public class CircleCachedImage : CachedImage
    {
        public static readonly BindableProperty BorderSizeProperty = BindableProperty.Create(nameof(BorderSize), typeof(double), typeof(CircleCachedImage), 0.0);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleCachedImage), Color.Default);

        public double BorderSize
        {
            get { return (double)GetValue(BorderSizeProperty); }
            set { SetValue(BorderSizeProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The clip is rebuilt on each size allocation, centred at half the width and half the
            // height with those halves as radii. An 80 by 60 image gets radii of 40 and 30, an
            // ellipse rather than a circle.
            Clip = new EllipseGeometry(new Point(width / 2, height / 2), width / 2, height / 2);
        }
    }
}
