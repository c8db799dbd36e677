// Stand-in for the phone's System.Windows (Silverlight for Windows Phone 7.1): the application, the
// element tree with its inherited DataContext and bindings, resources and templates. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Data;
using System.Xml.Linq;
using System.Windows.Markup;

namespace System.Windows
{
    public class Application
    {
        private readonly List<object> lifetimeObjects = new List<object>();

        public Application()
        {
            Current = this;
            // The app's thread is the phone's UI thread from the start.
            SynchronizationContext.SetSynchronizationContext(UiThread.Instance);
            this.Resources = new ResourceDictionary();
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; set; }
        public System.Collections.IList ApplicationLifetimeObjects
        {
            get { return this.lifetimeObjects; }
        }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.LoadComponent(component, resourceLocator.OriginalString);
        }

        /// <summary>Raises UnhandledException; the app ends when the exception stays unhandled.</summary>
        internal void RaiseUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception, false);
            if (this.UnhandledException != null)
            {
                this.UnhandledException(this, e);
            }
            if (!e.Handled)
            {
                Console.WriteLine("the app ended: " + exception.Message);
                throw new ApplicationException("The app ended on an unhandled exception.", exception);
            }
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            this.ExceptionObject = ex;
            this.Handled = handled;
        }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    public static class MessageBox
    {
        /// <summary>
        /// Prints the text and returns OK at once, while the phone shows a modal box and waits
        /// until the user dismisses it.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.WriteLine("message: " + messageBoxText);
            return MessageBoxResult.OK;
        }

        /// <summary>Prints caption and text and reads the user's answer line: ok is OK, anything else Cancel.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("message: " + caption + " " + messageBoxText + (button == MessageBoxButton.OKCancel ? " [ok/cancel]" : ""));
            // With only an OK button no answer line is read, so this box does not wait for the
            // user as the phone's does.
            if (button == MessageBoxButton.OK)
            {
                return MessageBoxResult.OK;
            }
            string answer = Console.ReadLine();
            Console.WriteLine("> " + answer);
            return answer != null && answer.Trim().Equals("ok", StringComparison.OrdinalIgnoreCase) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }
        public double Left, Top, Right, Bottom;
    }

    public enum GridUnitType { Auto, Pixel, Star }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type)
        {
            this.Value = value;
            this.GridUnitType = type;
        }
        public double Value;
        public GridUnitType GridUnitType;
    }

    public enum TextWrapping { NoWrap, Wrap }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    /// <summary>
    /// Only the target type is kept: this Style has no Setters, so giving an element a style
    /// changes none of its properties, unlike the phone, where the style's Setters apply.
    /// </summary>
    public class Style
    {
        public Style(Type targetType)
        {
            this.TargetType = targetType;
        }
        public Type TargetType { get; set; }
    }

    /// <summary>Keeps its XAML and builds a new element tree from it each time it is used.</summary>
    public abstract class FrameworkTemplate
    {
        internal XElement Xaml;
        internal XamlLoader Loader;

        internal FrameworkElement LoadContent()
        {
            return (FrameworkElement)this.Loader.Build(this.Xaml);
        }
    }

    public class DataTemplate : FrameworkTemplate
    {
    }

    public class UIElement
    {
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private bool hasDataContext;
        private readonly List<KeyValuePair<PropertyInfo, Binding>> bindings = new List<KeyValuePair<PropertyInfo, Binding>>();
        internal Dictionary<string, object> NameScope;

        public FrameworkElement()
        {
            this.Resources = new ResourceDictionary();
        }

        public string Name { get; set; }
        /// <summary>
        /// Width and Height start at 0 here, while on the phone an unset Width or Height is
        /// Double.NaN, which means the element is sized automatically.
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public ResourceDictionary Resources { get; set; }
        public Style Style { get; set; }
        public FrameworkElement Parent { get; private set; }
        public event RoutedEventHandler Loaded;

        /// <summary>Its own value when set, else its parent's; setting it re-evaluates the bindings below.</summary>
        public object DataContext
        {
            get
            {
                if (this.hasDataContext)
                {
                    return this.dataContext;
                }
                return this.Parent == null ? null : this.Parent.DataContext;
            }
            set
            {
                this.dataContext = value;
                this.hasDataContext = true;
                this.Refresh();
            }
        }

        public object FindName(string name)
        {
            for (FrameworkElement element = this; element != null; element = element.Parent)
            {
                if (element.NameScope != null)
                {
                    object found;
                    return element.NameScope.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { yield break; }
        }

        /// <summary>
        /// Loaded is raised only when this method is called, while on the phone it is raised when
        /// the element joins the live tree.
        /// </summary>
        internal void RaiseLoaded()
        {
            if (this.Loaded != null)
            {
                this.Loaded(this, new RoutedEventArgs());
            }
        }

        /// <summary>Makes the element a child of this one, so that it inherits the DataContext.</summary>
        internal void Adopt(object child)
        {
            FrameworkElement element = child as FrameworkElement;
            if (element != null)
            {
                element.Parent = this;
                element.Refresh();
            }
        }

        internal void SetBinding(PropertyInfo property, Binding binding)
        {
            this.bindings.Add(new KeyValuePair<PropertyInfo, Binding>(property, binding));
            this.Refresh();
        }

        internal void Refresh()
        {
            object source = this.DataContext;
            if (source != null)
            {
                foreach (KeyValuePair<PropertyInfo, Binding> pair in this.bindings)
                {
                    Binding binding = pair.Value;
                    object value;
                    if (!binding.TryEvaluate(source, out value))
                    {
                        continue;
                    }
                    if (binding.Converter != null)
                    {
                        value = binding.Converter.Convert(value, pair.Key.PropertyType, null, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    // A value of another type fails quietly, as a binding does on the phone.
                    value = XamlLoader.ConvertTo(value, pair.Key.PropertyType);
                    if (value == null || pair.Key.PropertyType.IsInstanceOfType(value))
                    {
                        pair.Key.SetValue(this, value);
                    }
                }
            }
            foreach (FrameworkElement child in this.LogicalChildren)
            {
                child.Refresh();
            }
        }

        /// <summary>Writes a user's change of the property back through its TwoWay binding.</summary>
        internal void WriteBack(string property, object value)
        {
            object source = this.DataContext;
            foreach (KeyValuePair<PropertyInfo, Binding> pair in this.bindings)
            {
                if (source != null && pair.Key.Name == property && pair.Value.Mode == BindingMode.TwoWay)
                {
                    pair.Value.Update(source, value);
                }
            }
        }
    }
}

namespace System.Windows.Markup
{
    /// <summary>Names the property that a XAML element's child elements go to.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            this.Name = name;
        }
        public string Name { get; private set; }
    }
}
