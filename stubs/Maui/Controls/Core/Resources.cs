// Stand-in for Microsoft.Maui.Controls resources, styles and templates.
using System.Collections;
using System.Collections.ObjectModel;

namespace Microsoft.Maui.Controls
{
    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> _items = new();

        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();
        /// <summary>
        /// In this stub Source is only stored; no dictionary is loaded from it, as MAUI does from
        /// XAML.
        /// </summary>
        public Uri Source { get; set; }

        public object this[string key]
        {
            get => TryGetValue(key, out var v) ? v : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            set => _items[key] = value;
        }

        public bool TryGetValue(string key, out object value)
        {
            if (_items.TryGetValue(key, out value)) return true;
            foreach (var d in MergedDictionaries.Reverse())
                if (d.TryGetValue(key, out value)) return true;
            return false;
        }

        public bool ContainsKey(string key) => TryGetValue(key, out _);
        public void Add(string key, object value) => _items.Add(key, value);
        /// <summary>
        /// Here a second style with the same key replaces the first, where MAUI's Add throws on a
        /// duplicate key.
        /// </summary>
        public void Add(Style style) => _items[style.Class ?? style.TargetType.FullName] = style;
        public void Add(ResourceDictionary merged) => MergedDictionaries.Add(merged);
        public bool Remove(string key) => _items.Remove(key);
        public void Clear() => _items.Clear();
        public ICollection<string> Keys => _items.Keys;
        public ICollection<object> Values => _items.Values;
        public int Count => _items.Count;
        public bool IsReadOnly => false;
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_items).Contains(item);
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int index) => ((ICollection<KeyValuePair<string, object>>)_items).CopyTo(array, index);
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => _items.Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style(Type targetType) => TargetType = targetType;
        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public string Class { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        internal void Apply(BindableObject target)
        {
            BasedOn?.Apply(target);
            foreach (var s in Setters)
                if (s.Property != null) target.SetStyleValue(s.Property, s.Value);
        }
    }

    public class ElementTemplate
    {
        readonly Func<object> _load;
        protected ElementTemplate() { }
        protected ElementTemplate(Func<object> loadTemplate) => _load = loadTemplate;
        protected ElementTemplate(Type type) => _load = () => Activator.CreateInstance(type);
        public virtual object CreateContent() => _load?.Invoke() ?? throw new InvalidOperationException("The template has no content.");
    }

    [ContentProperty("LoadTemplate")]
    public class DataTemplate : ElementTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }
        public DataTemplate(Type type) : base(type) { }
        public Func<object> LoadTemplate { get; set; }
        public override object CreateContent() => LoadTemplate != null ? LoadTemplate() : base.CreateContent();
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var t = OnSelectTemplate(item, container);
            // Here a selector returned by OnSelectTemplate is asked in turn. MAUI throws
            // NotSupportedException instead of accepting a nested selector.
            return t is DataTemplateSelector s ? s.SelectTemplate(item, container) : t;
        }
    }
}
