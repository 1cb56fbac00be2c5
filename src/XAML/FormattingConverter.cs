/*
 * Formats a bound value as text for display. A string parameter of the form "SD:n" requests
 * significant-digit formatting; any other string parameter is used as a composite format string
 * with the value as {0}, for example "{0:F2}". Without a string parameter, the value is converted
 * to text. Conversion back is not provided.
 */
using System;
using System.Windows.Data;

namespace Jalrerel.ReportUI.XAML
{
    [ValueConversion(typeof(object), typeof(string))]
    public class FormattingConverter : IValueConverter
    {
        public FormattingConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, 
                              System.Globalization.CultureInfo culture)
        {
            if (parameter is string)
            {
                if(((string)parameter).StartsWith("SD:"))
                {
                    // Only the single character after "SD:" is read, so "SD:3" gives 3 digits and
                    // "SD:12" gives 1.
                    int sd = int.Parse(((string)parameter)[3] + "");
                    return NETXPF.Library.Format.FormatSigDigits(System.Convert.ToDouble(value), sd);
                }
                return string.Format(culture, (string)parameter, value);
            }
            return (System.Convert.ToString(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
                                  System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
