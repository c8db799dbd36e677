/*
 * A one-way binding converter that turns a subject id into a relative navigation URI for the
 * detail page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Data;

namespace DouBanSearch
{
    public class SubjectIdToDetailUri : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value ,Type targetType ,object parameter,System.Globalization.CultureInfo culture)
        {
            // For example, a value of 1234 yields "/DetailPage.xaml?id=1234". A null value throws,
            // because ToString is called on it.
            return "/DetailPage.xaml?id=" + value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
