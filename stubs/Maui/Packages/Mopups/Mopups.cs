// Stand-in for Mopups: popup pages kept on their own stack over the app's pages (appearing/disappearing as they are pushed/popped), the XAML's scale animation, the hosting call.
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Interfaces;
using Mopups.Pages;

namespace Microsoft.Maui
{
    // MAUI's easing functions, by name (the Mopups XAML sets EasingIn="SinOut"); nothing is animated here.
    [TypeConverter(typeof(EasingTypeConverter))]
    public class Easing
    {
        public static readonly Easing SinIn = new(), SinOut = new();
    }

    public class EasingTypeConverter : TypeConverter
    {
        /// <summary>
        /// Only SinIn and SinOut resolve, since they are this class's only fields; other MAUI
        /// easing names, such as Linear, throw FormatException here.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
            typeof(Easing).GetField(((string)value).Trim().Replace("Easing.", ""))?.GetValue(null)
            ?? throw new FormatException($"Unknown easing: {value}");
    }
}

namespace Mopups.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Mopups.Animations
{
    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Microsoft.Maui.Easing EasingIn { get; set; }
        public Microsoft.Maui.Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; } = true;
    }
}

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; } = new();
    }
}

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Mopups.Services
{
    public class MopupService : IPopupNavigation
    {
        readonly List<PopupPage> _stack = new();

        public static IPopupNavigation Instance { get; } = new MopupService();

        public IReadOnlyList<PopupPage> PopupStack => _stack.ToList();

        /// <summary>
        /// animate is ignored and nothing is drawn, so the page only joins the stack and gets
        /// Appearing.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Contains(page)) throw new InvalidOperationException("The popup is already shown.");
            _stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (_stack.Count == 0) throw new InvalidOperationException("No popup to pop.");
            var page = _stack[^1];
            _stack.RemoveAt(_stack.Count - 1);
            page.SendDisappearing();
            return Task.CompletedTask;
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_stack.Remove(page)) throw new InvalidOperationException("The popup is not shown.");
            page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}

namespace Mopups.Hosting
{
    public static class MopupsHostingExtensions
    {
        /// <summary>
        /// This returns the builder untouched; Mopups registers its handlers and lifecycle hooks
        /// here.
        /// </summary>
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}
