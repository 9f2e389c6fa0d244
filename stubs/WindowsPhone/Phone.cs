// Stand-in for the phone's own parts: pages, the frame and its navigation, the pivot, the toolkit's
// context menu, the application service and app bar (Microsoft.Phone.*, System.Windows.Navigation),
// and the phone itself: its screen and the user's tap, hold, type and back.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// Models the phone around the application. A frame builds a page from the class that its XAML
    /// names and stacks it for Back, and a pivot and a context menu show only their selected or
    /// open parts. Phone lists the screen as labelled text and finds a shown item by its text. It
    /// runs that item's action as a step, which first clears the last message boxes and the open
    /// menu, and sends any exception to UnhandledException.
    /// </summary>
    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; } = new NavigationContext();
        public ApplicationBar ApplicationBar { get; set; }

        internal override void Show(Shown screen)
        {
            base.Show(screen);
            ApplicationBar?.Show(screen);
        }
    }

    // Shows one page at a time, and keeps the ones before it for GoBack
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> _Pages = new Stack<PhoneApplicationPage>();

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack
        {
            get { return _Pages.Count > 1; }
        }

        // "/Page.xaml?key=value&..." makes the class that Page.xaml names and fills its QueryString
        public void Navigate(Uri source)
        {
            // Navigates at once, inside the caller, where the library's navigation is asynchronous
            // and completes later.
            string[] parts = source.OriginalString.Split('?');
            StreamResourceInfo xaml = Application.GetResourceStream(new Uri(parts[0], UriKind.Relative));
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return;
            }
            string name = XDocument.Load(xaml.Stream).Root.Attributes().First(a => a.Name.LocalName == "Class").Value;
            var page = (PhoneApplicationPage)Activator.CreateInstance(Application.Current.GetType().Assembly.GetType(name));
            page.NavigationService = new NavigationService(this);
            foreach (string pair in parts.Skip(1).SelectMany(query => query.Split('&')))
            {
                string[] keyValue = pair.Split('=');
                page.NavigationContext.QueryString[Uri.UnescapeDataString(keyValue[0])] = Uri.UnescapeDataString(keyValue[1]);
            }
            _Pages.Push(page);
            Open(page);
            Navigated?.Invoke(this, new NavigationEventArgs());
        }

        /// <summary>
        /// Raises no Navigated, only the page's Loaded, where the library raises Navigated for back
        /// navigation too.
        /// </summary>
        public void GoBack()
        {
            _Pages.Pop();
            Open(_Pages.Peek());
        }

        private void Open(PhoneApplicationPage page)
        {
            Content = page;
            page.RaiseLoaded();
        }
    }

    // Shows the headers, the selected one marked, and only the selected item
    public class Pivot : ItemsControl
    {
        private int _SelectedIndex;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                if (value != _SelectedIndex)
                {
                    _SelectedIndex = value;
                    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
                }
            }
        }

        internal override void Show(Shown screen)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                int index = i;
                screen.Add((i == SelectedIndex ? "pivot (selected): " : "pivot: ", ((PivotItem)Items[i]).Header.ToString(), Items[i], () => SelectedIndex = index));
            }
            ((PivotItem)Items[SelectedIndex]).Show(screen);
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public static class ContextMenuService
    {
        public static void SetContextMenu(FrameworkElement element, ContextMenu value)
        {
            element.ContextMenu = value;
            value.Parent = element;
        }
    }

    // Opened by touch and hold on its owner; shows its items while open
    public class ContextMenu : ItemsControl
    {
        public bool IsOpen { get; set; }

        internal override void Show(Shown screen)
        {
            if (IsOpen)
            {
                base.Show(screen);
            }
        }
    }

    public class MenuItem : FrameworkElement
    {
        public object Header { get; set; }
        public event RoutedEventHandler Click;

        internal override void Show(Shown screen)
        {
            screen.Add(("  context menu: ", Header.ToString(), this, () => Click?.Invoke(this, new RoutedEventArgs())));
        }
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame _Frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            _Frame = frame;
        }

        public void Navigate(Uri source)
        {
            _Frame.Navigate(source);
        }
    }

    public sealed class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }
}

namespace Microsoft.Phone.Shell
{
    // The one in App.xaml is Current; the phone raises Launching at the start and Closing at the end
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        /// <summary>
        /// Activated and Deactivated are never raised here, where the library raises them when the
        /// app is left and resumed.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void Launch()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void Close()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public enum IdleDetectionMode { Disabled }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class ApplicationBar
    {
        public IList Buttons { get; } = new List<ApplicationBarIconButton>();
        public IList MenuItems { get; } = new List<ApplicationBarMenuItem>();

        internal void Show(Shown screen)
        {
            foreach (ApplicationBarIconButton button in Buttons)
            {
                button.Show(screen, "app bar: ");
            }
            foreach (ApplicationBarMenuItem item in MenuItems)
            {
                item.Show(screen, "app bar menu: ");
            }
        }
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        internal void Show(Shown screen, string label)
        {
            screen.Add((label, Text, this, () => Click?.Invoke(this, EventArgs.Empty)));
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem { }
}

namespace Microsoft.Phone
{
    // The phone: starts the application, shows its screen as text and takes the user's steps;
    // an exception from a step goes to Application.UnhandledException, and if not handled the app closes
    public static class Phone
    {
        private static ContextMenu _Menu;

        public static bool IsClosed { get; private set; }

        private static PhoneApplicationFrame Frame
        {
            get { return (PhoneApplicationFrame)Application.Current.RootVisual; }
        }

        public static void Start(PhoneApplicationFrame frame)
        {
            Step(() =>
            {
                PhoneApplicationService.Current.Launch();
                frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            });
        }

        // The page, the things it shows, and the message boxes of the last step
        public static string Screen()
        {
            IEnumerable<string> lines = Things().Select(shown => shown.Label + shown.Text);
            return string.Join("\n", lines.Prepend("page: " + Frame.Content.GetType().Name).Concat(MessageBox.Texts.Select(text => "message box: " + text)));
        }

        // Each answers false when nothing is shown as text
        public static bool Tap(string text)
        {
            return Run(shown => shown.Text == text, shown => shown.Tap?.Invoke());
        }

        public static bool Hold(string text)
        {
            return Run(shown => shown.Text == text, shown =>
            {
                _Menu = (shown.Thing as FrameworkElement)?.ContextMenu;
                if (_Menu != null)
                {
                    // Holding opens the menu only through this flag; the toolkit's menu closes on
                    // a tap outside it, and here any next step closes it.
                    _Menu.IsOpen = true;
                }
            });
        }

        public static bool Type(string text)
        {
            return Run(shown => shown.Thing is TextBox, shown => ((TextBox)shown.Thing).Text = text);
        }

        // The Back key; on the first page it closes the app
        public static void Back()
        {
            Step(() =>
            {
                if (Frame.CanGoBack)
                {
                    Frame.GoBack();
                }
                else
                {
                    Close();
                }
            });
        }

        public static void Close()
        {
            PhoneApplicationService.Current.Close();
            IsClosed = true;
        }

        private static Shown Things()
        {
            var screen = new Shown();
            Frame.Show(screen);
            return screen;
        }

        private static bool Run(Func<ShownThing, bool> match, Action<ShownThing> action)
        {
            foreach (ShownThing shown in Things().Where(match))
            {
                Step(() => action(shown));
                return true;
            }
            return false;
        }

        // A step closes the open context menu and the message boxes of the step before
        private static void Step(Action action)
        {
            MessageBox.Texts.Clear();
            if (_Menu != null)
            {
                _Menu.IsOpen = false;
            }
            try
            {
                action();
            }
            catch (Exception) when (Application.Current.Handle())
            {
            }
        }
    }
}
