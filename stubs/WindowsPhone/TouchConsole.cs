// Stand-in for the phone's touch screen: commands come from the console (type, tap, slide, back,
// quit), and after each the screen's texts, list items, sliders, pivot headers and app bar are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public sealed class TouchConsole
    {
        private static readonly TimeSpan NetworkTimeout = TimeSpan.FromSeconds(10);
        private readonly List<string> lines = new List<string>();
        private readonly List<KeyValuePair<string, Action>> taps = new List<KeyValuePair<string, Action>>();
        private TextBox textBox;

        /// <summary>Runs until quit, the end of the input, or back on the first page.</summary>
        public void Run()
        {
            this.Settle();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                bool goesOn;
                try
                {
                    goesOn = this.Execute(line);
                }
                catch (Exception exception)
                {
                    Application.Current.RaiseUnhandledException(exception);
                    goesOn = true;
                }
                if (!goesOn)
                {
                    return;
                }
                this.Settle();
            }
        }

        private bool Execute(string line)
        {
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            PhoneApplicationFrame frame = (PhoneApplicationFrame)Application.Current.RootVisual;
            PhoneApplicationPage page = (PhoneApplicationPage)frame.Content;
            string[] words = argument.Split(' ');
            Slider slider = page.FindName(words[0]) as Slider;
            if (command == "quit")
            {
                return false;
            }
            if (command == "back")
            {
                if (!frame.CanGoBack)
                {
                    return false;
                }
                // The back command calls GoBack on the frame directly, so unlike the phone's
                // hardware Back key, no BackKeyPress event or OnBackKeyPress override runs first,
                // and a page has no chance to cancel the step back.
                frame.GoBack();
            }
            else if (command == "type" && this.textBox != null)
            {
                this.textBox.Text = argument;
            }
            else if (command == "tap")
            {
                Action tap = this.taps.Where(t => t.Key == argument).Select(t => t.Value).FirstOrDefault();
                object named = page.FindName(argument);
                if (tap == null && named is Button)
                {
                    tap = new Action(((Button)named).Tap);
                }
                else if (tap == null && named is ApplicationBarMenuItem)
                {
                    tap = new Action(((ApplicationBarMenuItem)named).Tap);
                }
                if (tap == null)
                {
                    Console.WriteLine("nothing to tap: " + argument);
                    return true;
                }
                tap();
            }
            else if (command == "slide" && slider != null)
            {
                slider.Slide(double.Parse(words.Last(), CultureInfo.InvariantCulture));
            }
            else
            {
                Console.WriteLine("cannot do: " + line);
            }
            return true;
        }

        /// <summary>Runs the posted work that the action left, then prints the screen.</summary>
        private void Settle()
        {
            if (!UiThread.Instance.RunPending(NetworkTimeout))
            {
                Console.WriteLine("(no answer from the network yet)");
            }
            this.lines.Clear();
            this.taps.Clear();
            this.textBox = null;
            PhoneApplicationFrame frame = Application.Current.RootVisual as PhoneApplicationFrame;
            PhoneApplicationPage page = frame == null ? null : frame.Content as PhoneApplicationPage;
            if (page == null)
            {
                return;
            }
            this.lines.Add("== " + page.GetType().Name + " ==");
            this.Scan(page);
            if (page.ApplicationBar != null && page.ApplicationBar.IsVisible)
            {
                this.ScanBar("app bar:", page.ApplicationBar.Buttons);
                if (page.ApplicationBar.IsMenuEnabled)
                {
                    this.ScanBar("menu:", page.ApplicationBar.MenuItems);
                }
            }
            foreach (string shown in this.lines)
            {
                Console.WriteLine(shown);
            }
        }

        private void Scan(FrameworkElement element)
        {
            if (element is Popup && !((Popup)element).IsOpen)
            {
                return;
            }
            if (element is Pivot)
            {
                Pivot pivot = (Pivot)element;
                List<string> headers = new List<string>();
                for (int i = 0; i < pivot.Items.Count; i++)
                {
                    int index = i;
                    string header = Convert.ToString(((PivotItem)pivot.Items[i]).Header);
                    headers.Add(i == pivot.SelectedIndex ? header + "*" : header);
                    this.taps.Add(new KeyValuePair<string, Action>(header, () => pivot.SelectedIndex = index));
                }
                this.lines.Add("pivot: " + string.Join(" | ", headers));
                this.Scan((PivotItem)pivot.Items[pivot.SelectedIndex]);
                return;
            }
            if (element is TextBlock && ((TextBlock)element).Text != "")
            {
                this.lines.Add(((TextBlock)element).Text);
            }
            else if (element is TextBox)
            {
                this.textBox = this.textBox ?? (TextBox)element;
                this.lines.Add("text box: " + ((TextBox)element).Text);
            }
            else if (element is Button && ((Button)element).Content is string)
            {
                string label = (string)((Button)element).Content;
                this.lines.Add("[" + label + "]");
                this.taps.Add(new KeyValuePair<string, Action>(label, new Action(((Button)element).Tap)));
            }
            else if (element is Slider)
            {
                this.lines.Add(element.Name + ": " + ((Slider)element).Value.ToString(CultureInfo.InvariantCulture));
            }
            foreach (FrameworkElement child in element.LogicalChildren)
            {
                this.Scan(child);
            }
        }

        private void ScanBar(string title, IList items)
        {
            List<string> labels = new List<string>();
            foreach (ApplicationBarMenuItem item in items)
            {
                labels.Add("[" + item.Text + "]");
                this.taps.Add(new KeyValuePair<string, Action>(item.Text, new Action(item.Tap)));
            }
            if (labels.Count > 0)
            {
                this.lines.Add(title + " " + string.Join(" ", labels));
            }
        }
    }
}
