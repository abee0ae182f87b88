// Stand-in for the Windows Phone device: a console program that does the host's part. It launches MyBlackBook,
// navigates to the start page that the app's manifest names, raises Loaded and delivers timer ticks between inputs,
// shows the current page as text after each input and reads one input a line (see README.md):
//   tap NAME | tap N NAME | type NAME TEXT | select N | menu TEXT | back
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyBlackBook;

namespace Phone
{
    internal static class Program
    {
        private static object _shown;

        private static int Main()
        {
            App app = new App();
            foreach (PhoneApplicationService service in app.ApplicationLifetimeObjects.OfType<PhoneApplicationService>())
                service.RaiseLaunching();

            string line = null;
            do
            {
                try
                {
                    if (line == null)
                        app.RootFrame.Navigate(new Uri("/" + StartPage(app), UriKind.Relative));
                    else if (!Input(app.RootFrame, line))
                        break;
                    Settle(app.RootFrame);
                }
                catch (Exception ex)
                {
                    if (!app.RaiseUnhandledException(ex))
                    {
                        Console.WriteLine("The app has ended: " + ex.Message);
                        return 1;
                    }
                }
                Show(app.RootFrame);
            }
            while ((line = PhoneInput.ReadLine()) != null);

            foreach (PhoneApplicationService service in app.ApplicationLifetimeObjects.OfType<PhoneApplicationService>())
                service.RaiseClosing();
            return 0;
        }

        private static string StartPage(App app)
        {
            using (Stream manifest = app.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"))
                return XDocument.Load(manifest).Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
        }

        // Carries out one input; false for back on the first page, which ends the app.
        private static bool Input(PhoneApplicationFrame frame, string line)
        {
            string[] words = line.Split(' ', 3);
            UIElement page = (UIElement)frame.Content;
            if (words[0] == "back")
                return frame.GoBack();
            ApplicationBarMenuItem item = ((PhoneApplicationPage)page).ApplicationBar?.MenuItems.Cast<ApplicationBarMenuItem>().FirstOrDefault(m => words[0] == "menu" && m.Text == words.Last());
            if (item != null)
            {
                item.RaiseClick();
                return true;
            }

            ListBox list = All(page, true).OfType<ListBox>().FirstOrDefault();
            int number = 0;
            bool numbered = words.Length > 1 && int.TryParse(words[1], out number) && list != null && number >= 1 && number <= list.Items.Count;
            object listItem = numbered ? list.Items[number - 1] : null;
            if (words[0] == "select" && numbered)
            {
                list.SelectedItem = listItem;
                return true;
            }

            string name = words.Length < 2 ? null : words[0] == "tap" && numbered && words.Length == 3 ? words[2] : words[1];
            UIElement target = All(listItem as UIElement ?? page, true).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name);
            if (words[0] == "tap" && target is Button button)
            {
                if (button.IsEnabled)
                    button.RaiseClick();
            }
            else if (words[0] == "tap" && target is CheckBox box)
                box.IsChecked = box.IsChecked != true;
            else if (words[0] == "tap" && target != null)
                target.Tap();
            else if (words[0] == "type" && target is TextBox text)
                text.Text = words.Length > 2 ? words[2] : string.Empty;
            else if (words[0] == "type" && target is PasswordBox password)
                password.Password = words.Length > 2 ? words[2] : string.Empty;
            else
                Console.WriteLine("Nothing to " + line);
            return true;
        }

        // Raises Loaded on what is newly shown, then delivers one tick to each running timer, until none runs.
        private static void Settle(PhoneApplicationFrame frame)
        {
            // Ticks come in rounds, not by time: unlike a real DispatcherTimer, whose Tick follows
            // its Interval on a clock, each round here ticks every running timer once whatever its
            // Interval. After ten rounds the phone reads the next input even if timers still run.
            for (int round = 0; round < 10; round++)
            {
                if (frame.Content != _shown)
                {
                    // a page shown again is loaded again
                    _shown = frame.Content;
                    foreach (FrameworkElement element in All((UIElement)_shown, false).OfType<FrameworkElement>())
                        element.IsLoaded = false;
                }
                foreach (FrameworkElement element in All((UIElement)_shown, false).OfType<FrameworkElement>().ToList())
                    element.RaiseLoaded();
                if (DispatcherTimer.Running.Count == 0)
                    return;
                foreach (DispatcherTimer timer in DispatcherTimer.Running.ToList())
                    timer.RaiseTick();
            }
        }

        private static void Show(PhoneApplicationFrame frame)
        {
            PhoneApplicationPage page = (PhoneApplicationPage)frame.Content;
            Console.WriteLine("== " + page.GetType().Name);
            List<string> lines = new List<string>();
            Lines(page, lines);
            lines.ForEach(Console.WriteLine);
            if (page.ApplicationBar != null)
                Console.WriteLine("menu: " + string.Join(" | ", page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>().Select(m => m.Text)));
            Console.WriteLine();
        }

        // A line for each element that shows something; a horizontal row, a canvas and a list item each on one line.
        private static void Lines(UIElement element, List<string> lines)
        {
            if (element.Visibility == Visibility.Collapsed)
                return;
            if (element is ListBox list)
            {
                for (int i = 0; i < list.Items.Count; i++)
                    lines.Add((i + 1) + ". " + Line((UIElement)list.Items[i]));
                if (list.Items.Count == 0)
                    lines.Add("(empty list)");
                return;
            }
            bool row = element is Canvas || (element is StackPanel stack && stack.Orientation == Orientation.Horizontal);
            string own = row ? Line(element) : Token(element);
            if (own.Length > 0)
                lines.Add(own);
            if (!row)
                foreach (UIElement child in Children(element))
                    Lines(child, lines);
        }

        private static string Line(UIElement element)
        {
            if (element.Visibility == Visibility.Collapsed)
                return string.Empty;
            return string.Join(" ", new[] { Token(element) }.Concat(Children(element).Select(Line)).Where(s => s.Length > 0));
        }

        private static string Token(UIElement element)
        {
            switch (element)
            {
                case TextBlock block:
                    return block.Text;
                case TextBox box:
                    return box.Name + " [" + box.Text + "]";
                case PasswordBox box:
                    return box.Name + " [" + new string('*', box.Password.Length) + "]";
                case CheckBox box:
                    return box.Name + (box.IsChecked == true ? " [x] " : " [ ] ") + box.Content;
                case Button button:
                    return button.IsEnabled ? button.Name + " (" + button.Content + ")" : string.Empty;
                case Image image:
                    return image.Source is BitmapSource bitmap ? "[photo " + bitmap.PixelWidth + "x" + bitmap.PixelHeight + "]" : string.Empty;
                case ProgressBar _:
                    return "[loading]";
                case AdControl _:
                    return "[ad]";
                case Control control when control.CurrentState != null:
                    // a control drawn by its states alone (a star) shows * or .; one with content shows > when selected
                    bool selected = control.CurrentState == "Selected";
                    if (Children(control).Any(c => Line(c).Length > 0))
                        return selected ? ">" : string.Empty;
                    return (control.Tappable ? control.Name + " " : string.Empty) + (selected ? "*" : ".");
            }
            return string.Empty;
        }

        private static IEnumerable<UIElement> Children(UIElement element)
        {
            if (element is Panel panel)
                return panel.Children;
            if (element is ContentControl control && control.Content is UIElement content)
                return new[] { content };
            if (element is ListBox list)
                return list.Items.OfType<UIElement>();
            return Enumerable.Empty<UIElement>();
        }

        private static IEnumerable<UIElement> All(UIElement element, bool visibleOnly)
        {
            if (visibleOnly && element.Visibility == Visibility.Collapsed)
                yield break;
            yield return element;
            foreach (UIElement child in Children(element))
                foreach (UIElement descendant in All(child, visibleOnly))
                    yield return descendant;
        }
    }
}
