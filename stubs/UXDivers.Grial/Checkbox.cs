// Stand-in for UXDivers.Grial's Checkbox: a templated view (the look is the app's ControlTemplate
// with parts "Checked" and "Unchecked") that toggles IsChecked when tapped.
using System;
using Xamarin.Forms;

namespace UXDivers.Grial
{
    public class Checkbox : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(Checkbox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Checkbox)b).OnIsCheckedChanged());
        public static readonly BindableProperty UncheckedBackgroundColorProperty = Create<Color>(nameof(UncheckedBackgroundColor));
        public static readonly BindableProperty UncheckedBorderColorProperty = Create<Color>(nameof(UncheckedBorderColor));
        public static readonly BindableProperty CheckedBackgroundColorProperty = Create<Color>(nameof(CheckedBackgroundColor));
        public static readonly BindableProperty CheckedBorderColorProperty = Create<Color>(nameof(CheckedBorderColor));
        public static readonly BindableProperty IconColorProperty = Create<Color>(nameof(IconColor));
        public static readonly BindableProperty IconFontSizeProperty = Create<double>(nameof(IconFontSize));

        VisualElement checkedPart, uncheckedPart;

        public Checkbox()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsChecked = !IsChecked;
            GestureRecognizers.Add(tap);
        }

        public event EventHandler<IsCheckedChangedEventArgs> IsCheckedChanged;

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color UncheckedBackgroundColor { get => (Color)GetValue(UncheckedBackgroundColorProperty); set => SetValue(UncheckedBackgroundColorProperty, value); }
        public Color UncheckedBorderColor { get => (Color)GetValue(UncheckedBorderColorProperty); set => SetValue(UncheckedBorderColorProperty, value); }
        public Color CheckedBackgroundColor { get => (Color)GetValue(CheckedBackgroundColorProperty); set => SetValue(CheckedBackgroundColorProperty, value); }
        public Color CheckedBorderColor { get => (Color)GetValue(CheckedBorderColorProperty); set => SetValue(CheckedBorderColorProperty, value); }
        public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
        public double IconFontSize { get => (double)GetValue(IconFontSizeProperty); set => SetValue(IconFontSizeProperty, value); }

        static BindableProperty Create<T>(string name) => BindableProperty.Create(name, typeof(T), typeof(Checkbox), default(T));

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            checkedPart = GetTemplateChild("Checked") as VisualElement;
            uncheckedPart = GetTemplateChild("Unchecked") as VisualElement;
            ShowParts();
        }

        void OnIsCheckedChanged()
        {
            ShowParts();
            IsCheckedChanged?.Invoke(this, new IsCheckedChangedEventArgs());
        }

        void ShowParts()
        {
            if (checkedPart != null)
                checkedPart.IsVisible = IsChecked;
            if (uncheckedPart != null)
                uncheckedPart.IsVisible = !IsChecked;
        }
    }

    public class IsCheckedChangedEventArgs : EventArgs
    {
    }
}
