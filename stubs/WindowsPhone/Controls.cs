// Stand-in for the phone's System.Windows.Controls: the controls that the app's pages use, with
// their content, children, templates and the events that a tap or typing raises. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>Children that take their owner as parent when added.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Adding an item only sets its parent here. Silverlight throws when the element already
        /// has a parent, but here it is taken as it is. Removing an item also leaves its parent
        /// set.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            this.owner.Adopt(item);
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            this.Children = new UIElementCollection(this);
        }
        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return GetChildren(this.Children); }
        }

        internal static IEnumerable<FrameworkElement> GetChildren(IEnumerable items)
        {
            foreach (object item in items)
            {
                if (item is FrameworkElement)
                {
                    yield return (FrameworkElement)item;
                }
            }
        }
    }

    public enum Orientation { Vertical, Horizontal }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; }
    }

    public class Grid : Panel
    {
        public Grid()
        {
            this.RowDefinitions = new List<RowDefinition>();
            this.ColumnDefinitions = new List<ColumnDefinition>();
        }
        public List<RowDefinition> RowDefinitions { get; private set; }
        public List<ColumnDefinition> ColumnDefinitions { get; private set; }
    }

    public class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    public class Control : FrameworkElement
    {
        private ControlTemplate template;
        private FrameworkElement templateRoot;

        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public Brush Foreground { get; set; }
        public Brush Background { get; set; }

        /// <summary>Built at once, with the control's DataContext.</summary>
        public ControlTemplate Template
        {
            get { return this.template; }
            // The template is built as soon as it is set. Silverlight applies a control template
            // later, when the control is loaded or ApplyTemplate is called.
            set
            {
                this.template = value;
                this.templateRoot = value == null ? null : value.LoadContent();
                this.Adopt(this.templateRoot);
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Panel.GetChildren(new object[] { this.templateRoot }); }
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return this.content; }
            set
            {
                this.content = value;
                this.Adopt(value);
            }
        }
        public HorizontalAlignment HorizontalContentAlignment { get; set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return base.LogicalChildren.Concat(Panel.GetChildren(new object[] { this.content })); }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void Tap()
        {
            if (this.Click != null)
            {
                this.Click(this, new RoutedEventArgs());
            }
        }
    }

    /// <summary>A tap raises Click, then navigates its page's frame to NavigateUri when it has one.</summary>
    public class HyperlinkButton : Button
    {
        public Uri NavigateUri { get; set; }

        internal override void Tap()
        {
            base.Tap();
            FrameworkElement element = this;
            while (this.NavigateUri != null && element != null)
            {
                Microsoft.Phone.Controls.PhoneApplicationPage page = element as Microsoft.Phone.Controls.PhoneApplicationPage;
                if (page != null)
                {
                    page.NavigationService.Navigate(this.NavigateUri);
                    return;
                }
                element = element.Parent;
            }
        }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        private string text = "";

        public string Text
        {
            get { return this.text; }
            set
            {
                bool changed = this.text != value;
                this.text = value;
                if (changed && this.TextChanged != null)
                {
                    this.TextChanged(this, new TextChangedEventArgs());
                }
            }
        }
        public event TextChangedEventHandler TextChanged;
    }

    public class TextBlock : FrameworkElement
    {
        public TextBlock()
        {
            this.Text = "";
        }
        public string Text { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    /// <summary>Builds ItemTemplate for each item of ItemsSource and follows the collection's changes.</summary>
    public class ListBox : Control
    {
        private IEnumerable itemsSource;
        private DataTemplate itemTemplate;
        private readonly List<FrameworkElement> items = new List<FrameworkElement>();

        public IEnumerable ItemsSource
        {
            get { return this.itemsSource; }
            set
            {
                if (this.itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)this.itemsSource).CollectionChanged -= new NotifyCollectionChangedEventHandler(this.ItemsChanged);
                }
                this.itemsSource = value;
                if (value is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)value).CollectionChanged += new NotifyCollectionChangedEventHandler(this.ItemsChanged);
                }
                this.BuildItems();
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return this.itemTemplate; }
            set
            {
                this.itemTemplate = value;
                this.BuildItems();
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return this.items; }
        }

        private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.BuildItems();
        }

        /// <summary>
        /// Each built item is the template's root itself. A Silverlight ListBox wraps every item in
        /// a ListBoxItem container and tracks a selection, and neither exists here.
        /// </summary>
        private void BuildItems()
        {
            this.items.Clear();
            if (this.itemsSource == null)
            {
                return;
            }
            foreach (object item in this.itemsSource)
            {
                FrameworkElement element;
                if (this.itemTemplate != null)
                {
                    element = this.itemTemplate.LoadContent();
                }
                else
                {
                    TextBlock text = new TextBlock();
                    text.Text = item.ToString();
                    element = text;
                }
                element.DataContext = item;
                this.Adopt(element);
                this.items.Add(element);
            }
        }
    }

    /// <summary>Value stays within Minimum and Maximum; a user's change goes back through a TwoWay binding.</summary>
    public class Slider : Control
    {
        private double value;

        public Slider()
        {
            this.Maximum = 10;
        }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Value
        {
            get { return this.value; }
            // The value is clamped only against the Minimum and Maximum in force at this moment,
            // so raising Maximum later does not restore a value that was cut. Silverlight keeps
            // the requested value and coerces it again when the range changes.
            set { this.value = Math.Max(this.Minimum, Math.Min(this.Maximum, value)); }
        }

        internal void Slide(double newValue)
        {
            this.Value = newValue;
            this.WriteBack("Value", this.Value);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    [ContentProperty("Child")]
    public class Popup : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return this.child; }
            set
            {
                this.child = value;
                this.Adopt(value);
            }
        }
        public bool IsOpen { get; set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Panel.GetChildren(new object[] { this.child }); }
        }
    }
}
