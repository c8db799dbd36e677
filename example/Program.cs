// Starts DouBanSearch as the phone does, on the phone's stand-in: the console is the touch screen.
using System;
using System.Linq;
using System.Xml.Linq;
using DouBanSearch;
using Microsoft.Phone.Shell;
using WindowsPhone;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            App app = new App();
            PhoneApplicationService.Current.RaiseLaunching();
            XElement manifest = XElement.Load(typeof(App).Assembly.GetManifestResourceStream("WMAppManifest.xml"));
            string page = manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            app.RootFrame.Navigate(new Uri("/" + page, UriKind.Relative));
            new TouchConsole().Run();
            PhoneApplicationService.Current.RaiseClosing();
        }
    }
}
