// Stand-in for the rest of Microsoft.Maui.Controls the app uses: commands, Device, DependencyService, image sources, enums.
using System.Windows.Input;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.ApplicationModel
{
    public enum AppTheme { Unspecified, Light, Dark }
}

namespace Microsoft.Maui
{
    public enum TextAlignment { Start, Center, End, Justify }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum ReturnType { Default, Done, Go, Next, Search, Send }
    public enum Aspect { AspectFit, AspectFill, Fill, Center }
    public enum ScrollBarVisibility { Default, Always, Never }
    public enum TextTransform { None, Default, Lowercase, Uppercase }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }

    public readonly record struct CornerRadius(double TopLeft, double TopRight, double BottomLeft, double BottomRight)
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
        public static implicit operator CornerRadius(double uniformRadius) => new(uniformRadius);
    }
}

namespace Microsoft.Maui.Controls
{
    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ItemsLayoutOrientation { Vertical, Horizontal }
    public enum SelectionMode { None, Single, Multiple }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }

    public abstract class Brush : Element
    {
        public static Brush Default => null;
        public virtual bool IsEmpty => false;
        public static implicit operator Brush(Color color) => color == null ? null : new SolidColorBrush(color);
    }

    public class SolidColorBrush : Brush
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SolidColorBrush));
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) => Color = color;
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public override bool IsEmpty => Color == null;
        public override string ToString() => Color?.ToArgbHex();
    }

    public class Keyboard
    {
        readonly string _name;
        Keyboard(string name) => _name = name;
        public static Keyboard Default { get; } = new(nameof(Default));
        public static Keyboard Plain { get; } = new(nameof(Plain));
        public static Keyboard Text { get; } = new(nameof(Text));
        public static Keyboard Chat { get; } = new(nameof(Chat));
        public static Keyboard Email { get; } = new(nameof(Email));
        public static Keyboard Numeric { get; } = new(nameof(Numeric));
        public static Keyboard Telephone { get; } = new(nameof(Telephone));
        public static Keyboard Url { get; } = new(nameof(Url));
        public override string ToString() => _name;
    }

    public abstract class ImageSource : Element
    {
        public virtual bool IsEmpty => false;
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };
        public static ImageSource FromStream(Func<CancellationToken, Task<Stream>> stream) => new StreamImageSource { Stream = stream };
        public static implicit operator ImageSource(string source) =>
            source == null ? null : Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") ? FromUri(uri) : FromFile(source);
        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
    }

    public class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource));
        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public override string ToString() => File;
        public static implicit operator FileImageSource(string file) => file == null ? null : new FileImageSource { File = file };
        public static implicit operator string(FileImageSource file) => file?.File;
    }

    public class UriImageSource : ImageSource
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(UriImageSource));
        public Uri Uri { get => (Uri)GetValue(UriProperty); set => SetValue(UriProperty, value); }
        public override bool IsEmpty => Uri == null;
        public override string ToString() => Uri?.ToString();
    }

    public class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }
        public override bool IsEmpty => Stream == null;
        public override string ToString() => "(stream)";
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        public Command(Action<object> execute) => _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        public Command(Action execute) : this(execute == null ? null : _ => execute()) { }
        /// <summary>
        /// A null canExecute is accepted here and means the command can always execute, where
        /// MAUI's Command throws ArgumentNullException.
        /// </summary>
        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute) => _canExecute = canExecute;
        public Command(Action execute, Func<bool> canExecute) : this(execute) => _canExecute = canExecute == null ? null : _ => canExecute();

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;
        public void Execute(object parameter) => _execute(parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public sealed class Command<T> : Command
    {
        /// <summary>
        /// A null execute is not rejected here, and a parameter that is not a T makes Execute throw
        /// InvalidCastException, where MAUI's Command&lt;T&gt; throws ArgumentNullException at
        /// construction and skips parameters of the wrong type.
        /// </summary>
        public Command(Action<T> execute) : base(o => execute((T)o)) { }
        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute((T)o), o => (o is T || o == null) && canExecute((T)o)) { }
    }

    // The obsolete static API: this device is an Android phone; main-thread work goes to MainThread.
    public static class Device
    {
        public const string Android = "Android", iOS = "iOS", WinUI = "WinUI", MacCatalyst = "MacCatalyst", Tizen = "Tizen";
        public static string RuntimePlatform => Android;

        public static void BeginInvokeOnMainThread(Action action) => ApplicationModel.MainThread.BeginInvokeOnMainThread(action);

        public static Task InvokeOnMainThreadAsync(Action action) => ApplicationModel.MainThread.InvokeOnMainThreadAsync(action);

        // A real timer: the callback runs on a background thread after each interval, again while it returns true.
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // In MAUI the timer callback runs on the main thread, not on a background thread as
            // here.
            Task.Run(async () =>
            {
                do await Task.Delay(interval);
                while (Run(callback));
            });
        }

        static bool Run(Func<bool> callback)
        {
            // An exception from the callback is logged and stops the timer here, where MAUI does
            // not catch it.
            try { return callback(); }
            catch (Exception e) { DeviceHost.Log("[error] timer: " + e); return false; }
        }

        // Android's sizes for the named font sizes.
        public static double GetNamedSize(NamedSize size, Type targetElementType) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16, NamedSize.Header => 96,
            NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 14
        };

        public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Func<object>> _types = new();
        static readonly Dictionary<Type, object> _instances = new();

        public static void Register<T>() where T : class => Register<T, T>();
        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (_types) _types[typeof(T)] = () => Activator.CreateInstance<TImpl>();
        }
        public static void RegisterSingleton<T>(T instance) where T : class
        {
            lock (_types) _instances[typeof(T)] = instance;
        }

        /// <summary>
        /// Only types given to Register or RegisterSingleton are found, so an unregistered type
        /// gives null; unlike MAUI, assemblies are not scanned for Dependency attributes.
        /// </summary>
        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (_types)
            {
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && _instances.TryGetValue(typeof(T), out var o)) return (T)o;
                if (!_types.TryGetValue(typeof(T), out var make)) return null;
                var made = (T)make();
                if (fetchTarget == DependencyFetchTarget.GlobalInstance) _instances[typeof(T)] = made;
                return made;
            }
        }
    }
}
