/*
 * Turns a list of strings into one slash-separated string for display bindings; converting back is
 * not supported and returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.Collections.Generic;

namespace DouBanSearch
{
    public class ListToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<string> list = (List<string>)value;
            string str = "";
            // Each item gets a trailing slash, which TrimEnd then strips: ["A","B"] gives "A/B/"
            // and then "A/B", and an empty list gives "".
            foreach (string item in list)
            {
                str += item + "/";
            }
            return str.TrimEnd('/');
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
