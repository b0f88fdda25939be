// Stand-in for MAUI hosting: the app builder (real Microsoft.Extensions.DependencyInjection services), fonts and handler registrations.
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui.Hosting
{
    public sealed class MauiApp
    {
        internal MauiApp(IServiceProvider services) => Services = services;
        public IServiceProvider Services { get; }
        /// <summary>
        /// useDefaults is ignored, so the builder starts with an empty service collection; MAUI
        /// instead registers its default services and handlers when it is true.
        /// </summary>
        public static MauiAppBuilder CreateBuilder(bool useDefaults = true) => new();
    }

    public sealed class MauiAppBuilder
    {
        public IServiceCollection Services { get; } = new ServiceCollection();
        public MauiApp Build() => new(Services.BuildServiceProvider());
    }

    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string alias = null);
    }

    public interface IMauiHandlersCollection
    {
        IMauiHandlersCollection AddHandler(Type virtualView, Type handler);
    }

    // What was registered, kept in the services: font alias -> file, view type -> handler type.
    public sealed class FontCollection : Dictionary<string, string>, IFontCollection
    {
        public IFontCollection AddFont(string filename, string alias = null) { this[alias ?? Path.GetFileNameWithoutExtension(filename)] = filename; return this; }
    }

    public sealed class MauiHandlersCollection : Dictionary<Type, Type>, IMauiHandlersCollection
    {
        public IMauiHandlersCollection AddHandler(Type virtualView, Type handler) { this[virtualView] = handler; return this; }
    }

    public static class MauiAppBuilderExtensions
    {
        static T Registered<T>(MauiAppBuilder builder) where T : class, new()
        {
            if (builder.Services.FirstOrDefault(d => d.ServiceType == typeof(T))?.ImplementationInstance is T found) return found;
            var made = new T();
            builder.Services.AddSingleton(made);
            return made;
        }

        public static MauiAppBuilder ConfigureFonts(this MauiAppBuilder builder, Action<IFontCollection> configureDelegate)
        {
            configureDelegate?.Invoke(Registered<FontCollection>(builder));
            return builder;
        }

        public static MauiAppBuilder ConfigureMauiHandlers(this MauiAppBuilder builder, Action<IMauiHandlersCollection> configureDelegate)
        {
            configureDelegate?.Invoke(Registered<MauiHandlersCollection>(builder));
            return builder;
        }
    }
}
