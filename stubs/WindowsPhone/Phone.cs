// Stand-in for the Windows Phone platform: the Microsoft.Phone classes (pages, frame, application service, app bar,
// launchers and choosers, licence), the ad control and IsolatedStorageSettings that MyBlackBook uses. Launchers print
// what the phone would open; the photo chooser asks the phone's user for a picture file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        public Shell.ApplicationBar ApplicationBar { get; set; }
    }

    // Navigates by a page's XAML path to a new instance of its x:Class; the pages before it wait on the back stack.
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<object> _backStack = new Stack<object>();

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool Navigate(Uri source)
        {
            System.Reflection.Assembly app = Application.Current.GetType().Assembly;
            var xaml = XamlLoader.Read(app, source.OriginalString);
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                throw new InvalidOperationException("No page at " + source);
            }

            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType(xaml.Attribute(XamlLoader.X + "Class").Value));
            page.NavigationService = new NavigationService(this);
            if (Content != null)
                _backStack.Push(Content);
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs());
            return true;
        }

        // The back key: false on the first page, where it ends the app.
        internal bool GoBack()
        {
            if (_backStack.Count == 0)
                return false;
            Content = _backStack.Pop();
            return true;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public class ApplicationBar
    {
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    // What a launcher would open, with every field that the app set.
    internal static class Launcher
    {
        internal static void Show(object task)
        {
            Console.WriteLine("[" + task.GetType().Name + "]");
            foreach (var property in task.GetType().GetProperties().Where(p => p.GetValue(task) != null))
                Console.WriteLine("  " + property.Name + ": " + property.GetValue(task));
        }
    }

    public class PhoneCallTask
    {
        public string PhoneNumber { get; set; }

        public string DisplayName { get; set; }

        public void Show() { Launcher.Show(this); }
    }

    public class SmsComposeTask
    {
        public string Body { get; set; }

        public void Show() { Launcher.Show(this); }
    }

    public class EmailComposeTask
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public void Show() { Launcher.Show(this); }
    }

    public class BingMapsTask
    {
        public string SearchTerm { get; set; }

        public void Show() { Launcher.Show(this); }
    }

    public enum MarketplaceContentType { Applications }

    public class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }

        public string ContentIdentifier { get; set; }

        public void Show() { Launcher.Show(this); }
    }

    public class MarketplaceReviewTask
    {
        public void Show() { Launcher.Show(this); }
    }

    public enum TaskResult { None, OK, Cancel }

    public class PhotoResult : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }

        public Stream ChosenPhoto { get; internal set; }
    }

    public class PhotoChooserTask
    {
        public event EventHandler<PhotoResult> Completed;

        // The next input line is the picture file's path; an empty one cancels.
        public void Show()
        {
            Console.WriteLine("[PhotoChooserTask] picture file:");
            string path = PhoneInput.ReadLine();
            PhotoResult result = new PhotoResult { TaskResult = TaskResult.Cancel };
            if (!string.IsNullOrEmpty(path))
            {
                result.TaskResult = TaskResult.OK;
                result.ChosenPhoto = new MemoryStream(File.ReadAllBytes(path));
            }
            Completed?.Invoke(this, result);
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    // There is no Marketplace to ask: the app is a trial, always.
    public class LicenseInformation
    {
        public bool IsTrial()
        {
            return true;
        }
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    // A placeholder where the ad shows; there is no ad service.
    public class AdControl : Control
    {
        public string ApplicationId { get; set; }

        public string AdUnitId { get; set; }
    }
}

namespace System.IO.IsolatedStorage
{
    // The app's settings, kept as JSON in a file of the app's real isolated store and read from it at first use.
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings _applicationSettings;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return _applicationSettings ?? (_applicationSettings = Read()); }
        }

        public object this[string key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        public bool Contains(string key)
        {
            return _values.ContainsKey(key);
        }

        // Each value is kept with its type's name, so that it is read back as that type.
        public void Save()
        {
            using (Stream file = IsolatedStorageFile.GetUserStoreForApplication().CreateFile(FileName))
                JsonSerializer.Serialize(file, _values.ToDictionary(p => p.Key, p => new[] { p.Value.GetType().AssemblyQualifiedName, JsonSerializer.Serialize(p.Value, p.Value.GetType()) }));
        }

        private static IsolatedStorageSettings Read()
        {
            IsolatedStorageSettings settings = new IsolatedStorageSettings();
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists(FileName))
                using (Stream file = store.OpenFile(FileName, FileMode.Open))
                    foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(file))
                        settings._values[pair.Key] = JsonSerializer.Deserialize(pair.Value[1], Type.GetType(pair.Value[0], true));
            return settings;
        }
    }
}
