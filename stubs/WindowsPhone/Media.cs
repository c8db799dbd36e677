// Stand-in for the phone's System.Windows.Media and System.Windows.Data, and empty placeholders for
// the namespaces that the app only names in a using. Nothing is drawn or decoded.
using System;
using System.Reflection;

namespace System.Windows.Media
{
    public class Brush
    {
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            this.Source = familyName;
        }
        public string Source { get; private set; }
    }

    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            this.UriSource = uriSource;
        }
        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Documents
{
    public class Run
    {
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }

    public enum BindingMode { OneWay, OneTime, TwoWay }

    public class Binding
    {
        /// <summary>A dotted property path from the DataContext; empty binds the DataContext itself.</summary>
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public BindingMode Mode { get; set; }

        /// <summary>False when the path does not resolve on the source: the target is then left as it is.</summary>
        internal bool TryEvaluate(object source, out object value)
        {
            value = source;
            if (!string.IsNullOrEmpty(this.Path))
            {
                foreach (string name in this.Path.Split('.'))
                {
                    PropertyInfo property = value == null ? null : value.GetType().GetProperty(name);
                    if (property == null)
                    {
                        return false;
                    }
                    value = property.GetValue(value);
                }
            }
            return true;
        }

        internal void Update(object source, object value)
        {
            string[] names = this.Path.Split('.');
            for (int i = 0; i < names.Length - 1; i++)
            {
                source = source.GetType().GetProperty(names[i]).GetValue(source);
            }
            PropertyInfo property = source.GetType().GetProperty(names[names.Length - 1]);
            property.SetValue(source, XamlLoader.ConvertTo(value, property.PropertyType));
        }
    }
}
