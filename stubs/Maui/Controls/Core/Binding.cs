// Stand-in for Microsoft.Maui.Controls bindings: reads the source along a dotted path by reflection, follows
// INotifyPropertyChanged on every step (a change raised on another thread is applied on the main thread), applies
// converter/StringFormat, and writes back for two-way modes.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.ApplicationModel;

namespace Microsoft.Maui.Controls
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
    }

    public class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public Binding() { }
        /// <summary>
        /// A null or blank path is accepted here and binds to the source itself, where MAUI's
        /// Binding constructor throws.
        /// </summary>
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source;
        }
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
    }

    public enum RelativeBindingSourceMode { TemplatedParent, Self, FindAncestor, FindAncestorBindingContext }

    public sealed class RelativeBindingSource
    {
        /// <summary>
        /// The FindAncestor modes are accepted here with no ancestor type and then resolve to null,
        /// where MAUI's constructor throws ArgumentException.
        /// </summary>
        public RelativeBindingSource(RelativeBindingSourceMode mode, Type ancestorType = null, int ancestorLevel = 1)
        {
            Mode = mode; AncestorType = ancestorType; AncestorLevel = ancestorLevel;
        }
        public RelativeBindingSourceMode Mode { get; }
        public Type AncestorType { get; }
        public int AncestorLevel { get; }
        public static RelativeBindingSource Self { get; } = new(RelativeBindingSourceMode.Self);
        public static RelativeBindingSource TemplatedParent { get; } = new(RelativeBindingSourceMode.TemplatedParent);

        internal object Resolve(BindableObject target)
        {
            if (Mode == RelativeBindingSourceMode.Self) return target;
            int level = AncestorLevel;
            for (var e = (target as Element)?.Parent; e != null; e = e.Parent)
            {
                object candidate = Mode == RelativeBindingSourceMode.FindAncestorBindingContext ? e.BindingContext : e;
                // TemplatedParent here takes the parent at AncestorLevel (the direct parent by
                // default), not the control whose control template holds the target as in MAUI.
                if (Mode == RelativeBindingSourceMode.TemplatedParent || (AncestorType?.IsInstanceOfType(candidate) ?? false))
                    if (--level <= 0) return candidate;
            }
            return null;
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null) =>
            self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
    }

    // One binding applied to one target property.
    internal sealed class BindingExpression
    {
        readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions = new();
        object _leaf; PropertyInfo _leafProperty; bool _busy;

        public BindingExpression(BindingBase binding, BindableObject target, BindableProperty property)
        {
            Binding = binding; Target = target; TargetProperty = property;
        }

        public BindingBase Binding { get; }
        public BindableObject Target { get; }
        public BindableProperty TargetProperty { get; }
        public BindingMode Mode => Binding.Mode == BindingMode.Default ? TargetProperty.DefaultBindingMode : Binding.Mode;
        Binding B => Binding as Binding;

        object Source
        {
            get
            {
                var src = B?.Source;
                if (src is RelativeBindingSource r) return r.Resolve(Target);
                if (src != null) return src;
                return TargetProperty == BindableObject.BindingContextProperty ? Target.InheritedContext : Target.BindingContext;
            }
        }

        string[] Parts => (B?.Path ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        public void Unapply()
        {
            lock (_subscriptions)
            {
                foreach (var (s, h) in _subscriptions) s.PropertyChanged -= h;
                _subscriptions.Clear();
            }
        }

        // Walks the path from the source, subscribing to each step; pushes the value to the target unless one-way-to-source.
        public void Apply()
        {
            Unapply();
            object current = Source;
            bool ok = B?.Source is not RelativeBindingSource || current != null;
            _leaf = null; _leafProperty = null;
            var parts = Parts;
            for (int i = 0; i < parts.Length && ok; i++)
            {
                if (current == null) { ok = false; break; }
                var name = parts[i];
                if (Mode != BindingMode.OneTime && current is INotifyPropertyChanged npc)
                {
                    PropertyChangedEventHandler h = (_, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) MainThread.BeginInvokeOnMainThread(Apply); };
                    npc.PropertyChanged += h;
                    lock (_subscriptions) _subscriptions.Add((npc, h));
                }
                var prop = FindProperty(current.GetType(), name);
                if (prop == null) { ok = false; break; }
                if (i == parts.Length - 1) { _leaf = current; _leafProperty = prop; }
                current = prop.GetValue(current);
            }
            if (Mode == BindingMode.OneWayToSource) { WriteBack(); return; }
            object value;
            if (!ok) value = Binding.FallbackValue ?? TargetProperty.DefaultValue;
            else
            {
                value = current;
                if (B?.Converter != null) value = B.Converter.Convert(value, TargetProperty.ReturnType, B.ConverterParameter, CultureInfo.CurrentUICulture);
                if (value == null && Binding.TargetNullValue != null) value = Binding.TargetNullValue;
                if (Binding.StringFormat != null && value != null) value = string.Format(Binding.StringFormat, value);
            }
            if (value == BindableProperty.UnsetValue) value = TargetProperty.DefaultValue;
            _busy = true;
            try { Target.SetValueCore(TargetProperty, value, true); }
            finally { _busy = false; }
        }

        // Writes the target's value back to the source (two-way and one-way-to-source).
        public void WriteBack()
        {
            if (_busy || _leafProperty == null || !_leafProperty.CanWrite || (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource)) return;
            object value = Target.GetValue(TargetProperty);
            if (B?.Converter != null) value = B.Converter.ConvertBack(value, _leafProperty.PropertyType, B.ConverterParameter, CultureInfo.CurrentUICulture);
            if (!BindableProperty.TryConvertTo(_leafProperty.PropertyType, ref value)) return;
            _busy = true;
            try { _leafProperty.SetValue(_leaf, value); }
            finally { _busy = false; }
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                // Indexed properties are skipped and the path is split only on dots, so a step
                // such as Items[0] fails and gives the fallback value, while MAUI supports indexer
                // steps.
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }
    }
}
