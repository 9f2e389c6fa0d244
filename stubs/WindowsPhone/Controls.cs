// Stand-in for Silverlight's controls on the phone (System.Windows.Controls, .Primitives, .Input,
// .Media, .Media.Imaging): what they hold, raise and show on the screen, with no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows.Controls
{
    // Makes its owner the parent of each element added
    public class ItemCollection : Collection<object>
    {
        /// <summary>
        /// Gives each control the parts the pages use and makes each added element a child, through
        /// ItemCollection or Content, so the DataContext flows down. Buttons, text and text boxes
        /// add themselves to the screen list with the action a tap runs. ListBox rebuilds one
        /// templated element per source item, and Popup shows its child only while open.
        /// </summary>
        private readonly FrameworkElement _Owner;

        internal ItemCollection(FrameworkElement owner)
        {
            _Owner = owner;
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            if (item is FrameworkElement element)
            {
                element.Parent = _Owner;
            }
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new ItemCollection(this);
        }

        public ItemCollection Children { get; }
        public Brush Background { get; set; }

        internal override IEnumerable<FrameworkElement> Kids()
        {
            return Children.OfType<FrameworkElement>();
        }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public enum Orientation { Horizontal }

    public class ContentControl : FrameworkElement
    {
        private object _Content;

        public object Content
        {
            get { return _Content; }
            set
            {
                _Content = value;
                if (value is FrameworkElement element)
                {
                    element.Parent = this;
                }
            }
        }

        internal override IEnumerable<FrameworkElement> Kids()
        {
            return new[] { Content }.OfType<FrameworkElement>();
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal override void Show(Shown screen)
        {
            string text = Content is Image image ? ((BitmapImage)image.Source).UriSource.OriginalString : Content?.ToString();
            screen.Add(("button: ", text, this, () => Click?.Invoke(this, new RoutedEventArgs())));
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public event EventHandler<MouseButtonEventArgs> MouseLeftButtonUp;

        internal override void Show(Shown screen)
        {
            screen.Add(("", Text, this, () => MouseLeftButtonUp?.Invoke(this, new MouseButtonEventArgs())));
            base.Show(screen);
        }
    }

    public class TextBox : FrameworkElement
    {
        private string _Text = "";

        public double FontSize { get; set; }
        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        internal override void Show(Shown screen)
        {
            screen.Add(("text box: ", Text, this, null));
        }
    }

    public class TextChangedEventArgs : RoutedEventArgs { }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class ItemsControl : FrameworkElement
    {
        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; }

        internal override IEnumerable<FrameworkElement> Kids()
        {
            return Items.OfType<FrameworkElement>();
        }
    }

    public class ListBox : ItemsControl
    {
        private IEnumerable _ItemsSource;
        private readonly List<FrameworkElement> _Elements = new List<FrameworkElement>();

        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return _ItemsSource; }
            set
            {
                if (_ItemsSource is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= ItemsSource_CollectionChanged;
                }
                _ItemsSource = value;
                if (value is INotifyCollectionChanged changing)
                {
                    changing.CollectionChanged += ItemsSource_CollectionChanged;
                }
                ItemsSource_CollectionChanged(null, null);
            }
        }

        // One element from the template for each item, with the item as its DataContext
        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change in the source rebuilds every element with a new DataContext, where the
            // library updates only the items that changed.
            Items.Clear();
            _Elements.Clear();
            foreach (object item in _ItemsSource ?? new object[0])
            {
                Items.Add(item);
                // A ListBox with no ItemTemplate throws here, where the library shows each item's
                // ToString.
                var element = (FrameworkElement)ItemTemplate.LoadContent();
                element.DataContext = item;
                element.Parent = this;
                _Elements.Add(element);
            }
        }

        internal override IEnumerable<FrameworkElement> Kids()
        {
            return _Elements;
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Controls.Primitives
{
    // Shows its child only while open
    public class Popup : ContentControl
    {
        public FrameworkElement Child
        {
            get { return (FrameworkElement)Content; }
            set { Content = value; }
        }

        public bool IsOpen { get; set; }

        internal override void Show(Shown screen)
        {
            if (IsOpen)
            {
                base.Show(screen);
            }
        }
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Media
{
    public class Brush { }

    public class SolidColorBrush : Brush
    {
        /// <summary>
        /// Ignores its color, unlike the library's brush.
        /// </summary>
        public SolidColorBrush(Color color) { }
    }

    public struct Color { }

    public static class Colors
    {
        public static Color Gray { get; }
    }

    public enum Stretch { Uniform }

    public class ImageSource { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; }
    }
}
