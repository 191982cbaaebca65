// Stands in for Xamarin.CommunityToolkit.Converters.InvertedBoolConverter (package Xamarin.CommunityToolkit).
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    // true <-> false in both directions; a value that is not true (false, null) gives true.
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => !(value is bool b && b);
    }
}
