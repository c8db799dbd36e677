// Stand-in for the phone's XAML reader: fills a component from the XAML that the app assembly embeds,
// as Application.LoadComponent does on the phone, and converts attribute strings to property values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    internal sealed class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media", "System.Windows.Media.Imaging", "System.Windows.Data" };
        private static readonly ResourceDictionary Theme = CreateTheme();

        private readonly object component;
        private readonly Dictionary<string, object> names;
        private readonly List<ResourceDictionary> scopes;

        private XamlLoader(object component, Dictionary<string, object> names, List<ResourceDictionary> scopes)
        {
            this.component = component;
            this.names = names;
            this.scopes = scopes;
        }

        /// <summary>Loads "/Assembly;component/Path.xaml" into the component.</summary>
        internal static void LoadComponent(object component, string uri)
        {
            string[] parts = uri.TrimStart('/').Split(new string[] { ";component/" }, StringSplitOptions.None);
            XElement root = ReadXaml(Assembly.Load(parts[0]), parts[1]);
            XamlLoader loader = new XamlLoader(component, new Dictionary<string, object>(), new List<ResourceDictionary>());
            if (component is FrameworkElement)
            {
                ((FrameworkElement)component).NameScope = loader.names;
            }
            loader.Fill(component, root);
        }

        /// <summary>Creates the x:Class of the XAML at the path in the app's assembly, or null when there is none.</summary>
        internal static object CreateComponent(Application application, string path)
        {
            Assembly assembly = application.GetType().Assembly;
            XElement root = ReadXaml(assembly, path.TrimStart('/'));
            return root == null ? null : Activator.CreateInstance(assembly.GetType(root.Attribute(X + "Class").Value));
        }

        private static XElement ReadXaml(Assembly assembly, string path)
        {
            using (Stream stream = assembly.GetManifestResourceStream(path))
            {
                return stream == null ? null : XElement.Load(stream);
            }
        }

        internal object Build(XElement element)
        {
            Type type = ResolveType(element.Name);
            object instance = Activator.CreateInstance(type);
            FrameworkTemplate template = instance as FrameworkTemplate;
            if (template != null)
            {
                // Built when used, against the resources in scope here.
                template.Xaml = element.Elements().First();
                template.Loader = new XamlLoader(this.component, new Dictionary<string, object>(), new List<ResourceDictionary>(this.scopes));
                foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None))
                {
                    this.SetMember(template, attribute.Name.LocalName, attribute.Value, element);
                }
                return template;
            }
            this.Fill(instance, element);
            return instance;
        }

        private void Fill(object instance, XElement element)
        {
            FrameworkElement frameworkElement = instance as FrameworkElement;
            if (frameworkElement != null)
            {
                this.scopes.Add(frameworkElement.Resources);
            }
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name == X + "Name")
                {
                    this.names[attribute.Value] = instance;
                    if (frameworkElement != null)
                    {
                        frameworkElement.Name = attribute.Value;
                    }
                }
                // Attached layout properties such as Grid.Row are not laid out here.
                else if (!attribute.IsNamespaceDeclaration && attribute.Name.Namespace != X && !attribute.Name.LocalName.Contains("."))
                {
                    this.SetMember(instance, attribute.Name.LocalName, attribute.Value, element);
                }
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains("."))
                {
                    PropertyInfo property = instance.GetType().GetProperty(name.Substring(name.IndexOf('.') + 1));
                    object current = property.GetValue(instance);
                    foreach (XElement item in child.Elements())
                    {
                        if (current is ResourceDictionary)
                        {
                            ((ResourceDictionary)current).Add(item.Attribute(X + "Key").Value, this.Build(item));
                        }
                        else if (current is IList)
                        {
                            ((IList)current).Add(this.Build(item));
                        }
                        else
                        {
                            property.SetValue(instance, this.Build(item));
                        }
                    }
                }
                else
                {
                    PropertyInfo property = instance.GetType().GetProperty(instance.GetType().GetCustomAttribute<ContentPropertyAttribute>(true).Name);
                    if (typeof(IList).IsAssignableFrom(property.PropertyType))
                    {
                        ((IList)property.GetValue(instance)).Add(this.Build(child));
                    }
                    else
                    {
                        property.SetValue(instance, this.Build(child));
                    }
                }
            }
            if (frameworkElement != null)
            {
                this.scopes.RemoveAt(this.scopes.Count - 1);
            }
        }

        /// <summary>An event joins the component's handler of that name; a property takes the converted value.</summary>
        private void SetMember(object instance, string name, string text, XElement element)
        {
            EventInfo eventInfo = instance.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                MethodInfo handler = this.component.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                eventInfo.AddEventHandler(instance, Delegate.CreateDelegate(eventInfo.EventHandlerType, this.component, handler));
                return;
            }
            PropertyInfo property = instance.GetType().GetProperty(name);
            object value = text.StartsWith("{") ? this.ParseExtension(text) : text;
            if (value is Binding)
            {
                ((FrameworkElement)instance).SetBinding(property, (Binding)value);
                return;
            }
            if (property.PropertyType == typeof(Type))
            {
                value = ResolveType(element.GetDefaultNamespace() + text);
            }
            property.SetValue(instance, ConvertTo(value, property.PropertyType));
        }

        /// <summary>{StaticResource key} or {Binding path, Converter=..., Mode=...}.</summary>
        private object ParseExtension(string text)
        {
            string body = text.Substring(1, text.Length - 2).Trim();
            int space = body.IndexOf(' ');
            string kind = space < 0 ? body : body.Substring(0, space);
            List<string> parts = new List<string>();
            int depth = 0;
            int start = space + 1;
            for (int i = start; space >= 0 && i <= body.Length; i++)
            {
                if (i == body.Length || (body[i] == ',' && depth == 0))
                {
                    parts.Add(body.Substring(start, i - start).Trim());
                    start = i + 1;
                }
                else if (body[i] == '{')
                {
                    depth++;
                }
                else if (body[i] == '}')
                {
                    depth--;
                }
            }
            if (kind == "StaticResource")
            {
                return this.FindResource(parts[0]);
            }
            // Any extension other than StaticResource, such as TemplateBinding or x:Null, is read
            // here as a Binding, and keys other than Path, Converter and Mode, such as
            // ConverterParameter or ElementName, are dropped; the phone's XAML parser handles each
            // of these.
            Binding binding = new Binding();
            foreach (string part in parts)
            {
                int equals = part.IndexOf('=');
                string key = equals < 0 ? "Path" : part.Substring(0, equals).Trim();
                string value = part.Substring(equals + 1).Trim();
                if (key == "Path")
                {
                    binding.Path = value;
                }
                else if (key == "Converter")
                {
                    binding.Converter = (IValueConverter)this.ParseExtension(value);
                }
                else if (key == "Mode")
                {
                    binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), value);
                }
            }
            return binding;
        }

        /// <summary>The element's and its ancestors' resources, the page's, the app's, then the theme; an unknown key fails.</summary>
        private object FindResource(string key)
        {
            for (int i = this.scopes.Count - 1; i >= 0; i--)
            {
                if (this.scopes[i].ContainsKey(key))
                {
                    return this.scopes[i][key];
                }
            }
            if (Application.Current != null && Application.Current.Resources.ContainsKey(key))
            {
                return Application.Current.Resources[key];
            }
            if (Theme.ContainsKey(key))
            {
                return Theme[key];
            }
            // The phone's parser reports an unknown key as a XamlParseException, not an
            // InvalidOperationException.
            throw new InvalidOperationException("Cannot find a Resource with the Name/Key " + key);
        }

        private static Type ResolveType(XName name)
        {
            IEnumerable<Type> found;
            if (name.NamespaceName == Presentation)
            {
                found = PresentationNamespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + name.LocalName));
            }
            else
            {
                // clr-namespace:Name;assembly=...: the assembly part is ignored.
                string clrNamespace = name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0];
                found = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clrNamespace + "." + name.LocalName));
            }
            Type type = found.FirstOrDefault(t => t != null);
            if (type == null)
            {
                throw new InvalidOperationException("Unknown XAML type " + name);
            }
            return type;
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            string text = value as string;
            if (text != null)
            {
                if (type.IsEnum)
                {
                    return Enum.Parse(type, text);
                }
                if (type == typeof(Uri))
                {
                    return new Uri(text, text.StartsWith("/") ? UriKind.Relative : UriKind.RelativeOrAbsolute);
                }
                if (type == typeof(ImageSource))
                {
                    return new BitmapImage((Uri)ConvertTo(text, typeof(Uri)));
                }
                if (type == typeof(Thickness))
                {
                    double[] n = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    return n.Length == 1 ? new Thickness(n[0], n[0], n[0], n[0]) : new Thickness(n[0], n[1], n[2], n[3]);
                }
                if (type == typeof(GridLength))
                {
                    if (text == "Auto")
                    {
                        return new GridLength(1, GridUnitType.Auto);
                    }
                    return text.EndsWith("*") ? new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star)
                        : new GridLength(double.Parse(text, CultureInfo.InvariantCulture), GridUnitType.Pixel);
                }
                if (type == typeof(Brush))
                {
                    // Any brush text gives a blank Brush, so a colour such as Red or #FF0000 is
                    // lost, where the phone builds a SolidColorBrush of that colour.
                    return new Brush();
                }
                if (type == typeof(FontFamily))
                {
                    return new FontFamily(text);
                }
            }
            return value is IConvertible ? Convert.ChangeType(value, type, CultureInfo.InvariantCulture) : value;
        }

        private static ResourceDictionary CreateTheme()
        {
            ResourceDictionary theme = new ResourceDictionary();
            // The theme holds only these few keys, and its text styles carry no setters; the
            // phone's theme has many more, such as PhoneAccentBrush, and here those keys end in
            // the unknown-key exception of FindResource.
            theme.Add("PhoneFontFamilyNormal", new FontFamily("Segoe WP"));
            theme.Add("PhoneFontSizeNormal", 20.0);
            theme.Add("PhoneForegroundBrush", new Brush());
            foreach (string style in new string[] { "PhoneTextNormalStyle", "PhoneTextTitle1Style", "PhoneTextTitle2Style", "PhoneTextLargeStyle", "PhoneTextSubtleStyle" })
            {
                theme.Add(style, new Style(typeof(TextBlock)));
            }
            return theme;
        }
    }
}
