// Stand-in for UXDivers.Grial's ToUpperConverter: shows a bound text in upper case.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace UXDivers.Grial
{
    public class ToUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString().ToUpperInvariant();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
