// Stand-in for the Windows Phone platform: the System.Windows classes of Silverlight for Windows Phone that
// MyBlackBook uses, with the members it calls. Nothing is laid out or drawn: the phone (stubs/Phone) shows the
// element tree as text and raises the events that a user's input would.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class DependencyObject { }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonUp;

        internal bool Tappable { get { return MouseLeftButtonUp != null; } }

        internal void Tap()
        {
            MouseLeftButtonUp?.Invoke(this, new MouseButtonEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        // the names of the XAML this element was loaded from, set on its root by Application.LoadComponent
        internal Dictionary<string, object> NameScope;
        internal bool IsLoaded;

        public string Name { get; set; }

        public double Height { get; set; }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object found = null;
            NameScope?.TryGetValue(name, out found);
            return found;
        }

        internal void RaiseLoaded()
        {
            if (IsLoaded)
                return;
            IsLoaded = true;
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        internal bool RaiseUnhandledException(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public enum MessageBoxButton { OK, YesNo }

    public enum MessageBoxResult { None, OK, Yes, No }

    public static class MessageBox
    {
        // Prints the message; for YesNo the next input line is the answer.
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[" + caption + "] " + messageBoxText + (button == MessageBoxButton.YesNo ? " (yes/no)" : ""));
            if (button == MessageBoxButton.OK)
                return MessageBoxResult.OK;
            return string.Equals(PhoneInput.ReadLine(), "yes", StringComparison.OrdinalIgnoreCase) ? MessageBoxResult.Yes : MessageBoxResult.No;
        }
    }

    public static class VisualStateManager
    {
        // Records the state on the control when its XAML names a VisualState so; the phone shows it.
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            if (!(control.FindName(stateName) is VisualState))
                return false;
            control.CurrentState = stateName;
            return true;
        }
    }

    public class VisualStateGroup : DependencyObject { }

    public class VisualState : DependencyObject { }

    // The phone's keyboard: one line of standard input. Piped lines are echoed, so that a transcript reads as typed.
    internal static class PhoneInput
    {
        internal static string ReadLine()
        {
            string line = Console.ReadLine();
            if (line != null && Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            return line;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs { }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }

    public sealed class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame _frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            _frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return _frame.Navigate(source);
        }
    }
}

namespace System.Windows.Threading
{
    // Ticks come from the phone, one interval a round between inputs, not from a clock.
    public class DispatcherTimer
    {
        internal static readonly List<DispatcherTimer> Running = new List<DispatcherTimer>();

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            if (!Running.Contains(this))
                Running.Add(this);
        }

        public void Stop()
        {
            Running.Remove(this);
        }

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Ink
{
    // The namespace alone: pages of the app import it and use none of it.
    internal class Stroke { }
}
