// Stand-in for the Windows Phone platform: the Silverlight controls, shapes, storyboards and bitmaps that MyBlackBook
// and its XAML use, with the members they call. Nothing is drawn; images are decoded and JPEGs written for real
// through the StbImageSharp and StbImageWriteSharp packages.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using StbImageSharp;
using StbImageWriteSharp;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public class Control : FrameworkElement
    {
        // the visual state that VisualStateManager.GoToState went to last
        internal string CurrentState;

        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl { }

    public class Panel : FrameworkElement
    {
        /// <summary>
        /// A plain list: unlike Silverlight's UIElementCollection, which throws for an element that
        /// already has a parent, it takes one element twice or under two panels.
        /// </summary>
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel { }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Canvas : Panel { }

    public class ScrollViewer : ContentControl { }

    public class ProgressBar : Control { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = string.Empty;
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = string.Empty;
    }

    public class PasswordBox : Control
    {
        public string Password { get; set; } = string.Empty;
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class CheckBox : ContentControl
    {
        private bool? _isChecked = false;

        public event RoutedEventHandler Checked;

        public event RoutedEventHandler Unchecked;

        // A change raises Checked or Unchecked, as Silverlight does when code sets it.
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                // Setting null raises Unchecked here, where Silverlight raises Indeterminate.
                _isChecked = value;
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : Control
    {
        private IEnumerable _itemsSource;
        private object _selectedItem;

        public List<object> Items { get; } = new List<object>();

        public event SelectionChangedEventHandler SelectionChanged;

        // A new source replaces the items and clears the selection.
        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                _itemsSource = value;
                // Items is a copy taken now: unlike Silverlight, later changes to the source
                // collection, even an ObservableCollection, never reach Items.
                Items.Clear();
                if (value != null)
                    foreach (object item in value)
                        Items.Add(item);
                SelectedItem = null;
            }
        }

        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value)
                    return;
                _selectedItem = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }

    public class Image : FrameworkElement
    {
        private ImageSource _source;

        public event EventHandler<RoutedEventArgs> ImageOpened;

        // The bitmap is decoded already, so a new source opens at once.
        public ImageSource Source
        {
            get { return _source; }
            set
            {
                _source = value;
                if (value != null)
                    ImageOpened?.Invoke(this, new RoutedEventArgs());
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement { }

    public class Path : FrameworkElement { }
}

namespace System.Windows.Media.Animation
{
    // No animation runs: Begin leaves every value as it is.
    public class Storyboard : DependencyObject
    {
        public void Begin() { }
    }
}

namespace System.Windows.Media
{
    public class ImageSource : DependencyObject { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        // RGBA, four bytes a pixel
        internal byte[] Pixels;

        public int PixelWidth { get; protected set; }

        public int PixelHeight { get; protected set; }
    }

    public class BitmapImage : BitmapSource
    {
        public void SetSource(Stream streamSource)
        {
            ImageResult image = ImageResult.FromStream(streamSource, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            Pixels = image.Data;
            PixelWidth = image.Width;
            PixelHeight = image.Height;
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            // Shares the source's pixel array, where Silverlight's WriteableBitmap copies the
            // pixels into its own Pixels; a change to one shows in the other here.
            Pixels = source.Pixels;
            PixelWidth = source.PixelWidth;
            PixelHeight = source.PixelHeight;
        }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            // The orientation argument is ignored, and a target size other than the bitmap's
            // throws, where the platform's SaveJpeg scales the picture to it.
            if (targetWidth != bitmap.PixelWidth || targetHeight != bitmap.PixelHeight)
                throw new NotSupportedException("The stand-in writes a JPEG at the bitmap's own size only.");
            new ImageWriter().WriteJpg(bitmap.Pixels, targetWidth, targetHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, targetStream, quality);
        }
    }
}
