// Stand-in for MAUI handler mappers: AppendToMapping keeps the app's customizations (their bodies are Android-only, so nothing is drawn).
using Microsoft.Maui.Controls;

namespace Microsoft.Maui
{
    public class PropertyMapper<TVirtualView, TViewHandler>
    {
        public Dictionary<string, Action<TViewHandler, TVirtualView>> Mappings { get; } = new();

        public void AppendToMapping(string key, Action<TViewHandler, TVirtualView> method) =>
            Mappings[key] = Mappings.TryGetValue(key, out var before) ? before + method : method;
    }
}

namespace Microsoft.Maui.Handlers
{
    /// <summary>
    /// Mappers start empty; MAUI's hold built-in mappings.
    /// </summary>
    public class EditorHandler { public static PropertyMapper<Editor, EditorHandler> Mapper { get; } = new(); }
    public class EntryHandler { public static PropertyMapper<Entry, EntryHandler> Mapper { get; } = new(); }
    public class PickerHandler { public static PropertyMapper<Picker, PickerHandler> Mapper { get; } = new(); }
}
