/*
 * Converts a boolean to the string form of a color, forest green for true and indian red for
 * false, and can be used straight from XAML as a markup extension that hands out one shared
 * instance.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Converters
{
    public class BrushColorConverter : MarkupExtension, IValueConverter
    {
        private static BrushColorConverter _converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new BrushColorConverter();
            }
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a bool, including null, makes this cast throw.
            if ((bool)value)
            {
                return Colors.ForestGreen.ToString();
            }

            return Colors.IndianRed.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
