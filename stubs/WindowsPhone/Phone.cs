// Stand-in for the phone's Microsoft.Phone assemblies: pages and the root frame with its back stack,
// the pivot, the application service, the application bar and the SMS and browser tasks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation { Portrait, Landscape, PortraitOrLandscape }
    public enum PageOrientation { None, Portrait, Landscape, PortraitUp, LandscapeLeft, LandscapeRight }

    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public Microsoft.Phone.Shell.ApplicationBar ApplicationBar { get; set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }
        public PageOrientation Orientation { get; set; }
    }

    /// <summary>
    /// Creates the page whose XAML is at the path, keeps a back stack, and raises Navigated and then
    /// the page's Loaded on each navigation, going back included.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack
        {
            get { return this.backStack.Count > 0; }
        }

        public bool Navigate(Uri source)
        {
            string text = source.OriginalString;
            int queryStart = text.IndexOf('?');
            Dictionary<string, string> query = new Dictionary<string, string>();
            if (queryStart >= 0)
            {
                foreach (string pair in text.Substring(queryStart + 1).Split('&'))
                {
                    int equals = pair.IndexOf('=');
                    if (equals > 0)
                    {
                        query[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
                    }
                }
                text = text.Substring(0, queryStart);
            }
            PhoneApplicationPage page = XamlLoader.CreateComponent(Application.Current, text) as PhoneApplicationPage;
            if (page == null)
            {
                if (this.NavigationFailed != null)
                {
                    this.NavigationFailed(this, new NavigationFailedEventArgs());
                }
                return false;
            }
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(query);
            if (this.Content != null)
            {
                this.backStack.Push((PhoneApplicationPage)this.Content);
            }
            this.Show(page);
            return true;
        }

        public void GoBack()
        {
            this.Show(this.backStack.Pop());
        }

        /// <summary>
        /// Only Navigated and Loaded are raised. The page's OnNavigatedTo and OnNavigatedFrom,
        /// which the phone calls on each navigation, have no counterpart here.
        /// </summary>
        private void Show(PhoneApplicationPage page)
        {
            this.Content = page;
            if (this.Navigated != null)
            {
                this.Navigated(this, new NavigationEventArgs());
            }
            page.RaiseLoaded();
        }
    }

    [ContentProperty("Items")]
    public class Pivot : Control
    {
        public Pivot()
        {
            this.Items = new UIElementCollection(this);
        }
        public UIElementCollection Items { get; private set; }
        public int SelectedIndex { get; set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Panel.GetChildren(this.Items); }
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        /// <summary>
        /// Activated and Deactivated are declared but never raised here. The phone raises them when
        /// the user leaves the app without closing it and when the app is resumed.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        /// <summary>The phone's part: raised by the host when it starts the app.</summary>
        public void RaiseLaunching()
        {
            if (this.Launching != null)
            {
                this.Launching(this, new LaunchingEventArgs());
            }
        }

        /// <summary>The phone's part: raised by the host when the app ends.</summary>
        public void RaiseClosing()
        {
            if (this.Closing != null)
            {
                this.Closing(this, new ClosingEventArgs());
            }
        }
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        internal void Tap()
        {
            if (this.Click != null)
            {
                this.Click(this, EventArgs.Empty);
            }
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar
    {
        public ApplicationBar()
        {
            this.Buttons = new ArrayList();
            this.MenuItems = new ArrayList();
            this.IsVisible = true;
            this.IsMenuEnabled = true;
        }
        /// <summary>
        /// Buttons accepts any number of entries here, whereas the phone's application bar allows
        /// at most four icon buttons.
        /// </summary>
        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
    }

    /// <summary>Only named as an attached property in the pages' XAML, which the stand-in ignores.</summary>
    public static class SystemTray
    {
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>Prints the message that the phone's SMS composer would open with.</summary>
    public class SmsComposeTask
    {
        public string Body { get; set; }

        public void Show()
        {
            Console.WriteLine("sms: " + this.Body);
        }
    }

    /// <summary>Prints the address that the phone's browser would open.</summary>
    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            Console.WriteLine("browser: " + this.URL);
        }
    }
}
