// Stand-in for UXDivers.Grial's Effects: attached properties for platform looks (background
// gradient, rounded corners, iOS safe-area padding). This headless stand-in has no renderer, so
// it keeps the values for whoever reads them.
using System;
using Xamarin.Forms;

namespace UXDivers.Grial
{
    public static class Effects
    {
        public static readonly BindableProperty BackgroundGradientProperty = Create<LinearGradient>("BackgroundGradient");
        public static readonly BindableProperty CornerRadiusProperty = Create<double>("CornerRadius");
        public static readonly BindableProperty ApplyIOSSafeAreaAsPaddingProperty = Create<SafeAreaSides>("ApplyIOSSafeAreaAsPadding");
        public static readonly BindableProperty IOSSafeAreaBottomSizeProperty = Create<double>("IOSSafeAreaBottomSize");

        static BindableProperty Create<T>(string name) => BindableProperty.CreateAttached(name, typeof(T), typeof(Effects), default(T));

        public static LinearGradient GetBackgroundGradient(BindableObject view) => (LinearGradient)view.GetValue(BackgroundGradientProperty);
        public static double GetCornerRadius(BindableObject view) => (double)view.GetValue(CornerRadiusProperty);
        public static SafeAreaSides GetApplyIOSSafeAreaAsPadding(BindableObject view) => (SafeAreaSides)view.GetValue(ApplyIOSSafeAreaAsPaddingProperty);
        public static double GetIOSSafeAreaBottomSize(BindableObject view) => (double)view.GetValue(IOSSafeAreaBottomSizeProperty);
    }

    // XAML writes a combination as "Top,Bottom".
    [Flags]
    public enum SafeAreaSides
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8
    }
}
