// Stand-in for SkiaSharp.Views.Maui: its hosting call only (the app draws no Skia views).
using Microsoft.Maui.Hosting;

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    public static class SkiaSharpHostingExtensions
    {
        /// <summary>
        /// Registers no Skia handlers, unlike the library's call.
        /// </summary>
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
    }
}
