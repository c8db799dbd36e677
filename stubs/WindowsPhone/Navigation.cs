// Stand-in for the phone's System.Windows.Navigation: the page's access to its frame and its query.
using System;
using System.Collections.Generic;
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        /// <summary>
        /// This returns after the new page is shown, whereas the phone's Navigate only starts an
        /// asynchronous navigation.
        /// </summary>
        public bool Navigate(Uri source)
        {
            return this.frame.Navigate(source);
        }

        public void GoBack()
        {
            this.frame.GoBack();
        }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            this.QueryString = queryString;
        }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class NavigationEventArgs : EventArgs
    {
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}
