// Stand-in for Silverlight's System.Windows on the phone: the application, its resources, elements
// with their DataContext and bindings, the reading of XAML, and message boxes.
global using Shown = System.Collections.Generic.List<(string Label, string Text, object Thing, System.Action Tap)>;
global using ShownThing = (string Label, string Text, object Thing, System.Action Tap);
using System.Collections;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    /// <summary>
    /// Application keeps the current instance, reads embedded XAML through GetResourceStream and
    /// LoadComponent, and raises UnhandledException on request. Xaml builds elements from that XAML
    /// by reflection, wiring names, events and bindings. FrameworkElement passes its DataContext
    /// down the tree and sets its bindings again when its context or parent changes, and Show lists
    /// what the screen holds.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public FrameworkElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // Raises UnhandledException; true when a handler handled it
        internal bool Handle()
        {
            var args = new ApplicationUnhandledExceptionEventArgs();
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        // "/Assembly;component/Name" is the embedded resource Name of Assembly, "/Name" one of the application's
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string[] parts = uriResource.OriginalString.TrimStart('/').Split(";component/");
            Assembly assembly = parts.Length == 1 ? Current.GetType().Assembly : Assembly.Load(parts[0]);
            Stream stream = assembly.GetManifestResourceStream(parts[^1]);
            return stream == null ? null : new StreamResourceInfo { Stream = stream };
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            new Xaml(component).Fill(component, XDocument.Load(GetResourceStream(resourceLocator).Stream).Root);
        }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class StreamResourceInfo
    {
        public Stream Stream { get; internal set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public struct Thickness
    {
        /// <summary>
        /// Drops its four values, where the library's Thickness keeps them as Left, Top, Right and
        /// Bottom.
        /// </summary>
        public Thickness(double left, double top, double right, double bottom) { }
    }

    public enum HorizontalAlignment { Stretch }

    public enum VerticalAlignment { Top, Bottom }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { OK }

    // Shows on the phone's screen until the next step, and answers OK
    public static class MessageBox
    {
        internal static readonly List<string> Texts = new List<string>();

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        /// <summary>
        /// Never displays or waits: the text is kept for the phone's screen and OK is returned even
        /// for OKCancel, where the library's message box returns the user's choice.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Texts.Add(caption == "" ? messageBoxText : caption + ": " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }

    public class FrameworkElement
    {
        private object _DataContext;
        private FrameworkElement _Parent;
        private readonly Dictionary<PropertyInfo, string> _Bindings = new Dictionary<PropertyInfo, string>();
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        internal ContextMenu ContextMenu;

        public object Tag { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Opacity { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public event RoutedEventHandler Loaded;

        // Inherited from the parent unless set here
        public object DataContext
        {
            get { return _DataContext ?? Parent?.DataContext; }
            set { _DataContext = value; Update(); }
        }

        public FrameworkElement Parent
        {
            get { return _Parent; }
            internal set { _Parent = value; Update(); }
        }

        public object FindName(string name)
        {
            return Names.GetValueOrDefault(name);
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        // {Binding} when path is "", else {Binding path}
        internal void Bind(PropertyInfo property, string path)
        {
            _Bindings[property] = path;
        }

        // Sets the bindings again from the DataContext, here and below
        internal void Update()
        {
            object context = DataContext;
            foreach (var binding in _Bindings)
            {
                // Set only when Update runs and never on PropertyChanged, unlike a library
                // binding; a path the context lacks throws here, where the library's binding fails
                // silently.
                binding.Key.SetValue(this, binding.Value == "" || context == null ? context : context.GetType().GetProperty(binding.Value).GetValue(context));
            }
            foreach (FrameworkElement kid in Kids())
            {
                kid.Update();
            }
            ContextMenu?.Update();
        }

        internal virtual IEnumerable<FrameworkElement> Kids()
        {
            return Enumerable.Empty<FrameworkElement>();
        }

        // Adds what this element shows to the phone's screen
        internal virtual void Show(Shown screen)
        {
            foreach (FrameworkElement kid in Kids())
            {
                kid.Show(screen);
            }
            ContextMenu?.Show(screen);
        }
    }

    // Keeps its XAML, and makes an element of it for each item of a ListBox
    public class DataTemplate
    {
        internal XElement Content;
        internal Xaml Xaml;

        public object LoadContent()
        {
            return Xaml.Create(Content);
        }
    }

    // Reads XAML onto a component: elements, x:Name, events, bindings, property elements and content
    internal class Xaml
    {
        private static readonly string[] ContentProperties = { "Children", "Items", "Content", "Buttons" };
        private readonly object _Component;

        internal Xaml(object component)
        {
            _Component = component;
        }

        private static Type TypeOf(string name)
        {
            return typeof(Xaml).Assembly.GetTypes().First(t => t.Name == name);
        }

        internal object Create(XElement element)
        {
            object created = Activator.CreateInstance(TypeOf(element.Name.LocalName));
            if (created is DataTemplate template)
            {
                template.Content = element.Elements().First();
                template.Xaml = this;
            }
            else
            {
                Fill(created, element);
            }
            return created;
        }

        internal void Fill(object target, XElement element)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                PropertyInfo property = type.GetProperty(name);
                if (name == "Name")
                {
                    ((FrameworkElement)_Component).Names[value] = target;
                }
                else if (type.GetEvent(name) is EventInfo handler)
                {
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, _Component, value));
                }
                else if (value.StartsWith("{Binding"))
                {
                    ((FrameworkElement)target).Bind(property, value.Substring(8).TrimEnd('}').Trim());
                }
                else if (property != null)
                {
                    // Converts only what Convert.ChangeType handles from a string, where the XAML
                    // parser also converts enums and thicknesses; an attribute naming no property
                    // or event is skipped here, where the parser throws.
                    property.SetValue(target, Convert.ChangeType(value, property.PropertyType));
                }
            }
            foreach (XElement child in element.Elements())
            {
                string[] owner = child.Name.LocalName.Split('.');
                if (owner.Length == 1)
                {
                    Add(target, ContentProperties.Select(type.GetProperty).First(p => p != null), Create(child));
                }
                else if (TypeOf(owner[0]).GetMethod("Set" + owner[1]) is MethodInfo attached)
                {
                    attached.Invoke(null, new[] { target, Create(child.Elements().First()) });
                }
                else
                {
                    foreach (XElement value in child.Elements())
                    {
                        Add(target, type.GetProperty(owner[1]), Create(value));
                    }
                }
            }
        }

        private static void Add(object target, PropertyInfo property, object value)
        {
            if (property.GetValue(target) is IList list)
            {
                list.Add(value);
            }
            else
            {
                property.SetValue(target, value);
            }
        }
    }
}
