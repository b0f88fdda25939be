// Stand-in for Microsoft.Maui.Controls bindable objects: values in a table, PropertyChanged raised, bindings applied.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Microsoft.Maui.Controls
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public static readonly object UnsetValue = new();
        public string PropertyName { get; private init; }
        public Type ReturnType { get; private init; }
        public Type DeclaringType { get; private init; }
        public object DefaultValue { get; private init; }
        public BindingMode DefaultBindingMode { get; private init; }
        public bool IsReadOnly { get; private init; }
        public bool IsAttached { get; private init; }
        internal ValidateValueDelegate Validate;
        internal BindingPropertyChangedDelegate Changed;
        internal BindingPropertyChangingDelegate Changing;
        internal CoerceValueDelegate Coerce;
        internal CreateDefaultValueDelegate DefaultCreator;

        static BindableProperty Make(string name, Type returnType, Type declaringType, object defaultValue, BindingMode mode,
            ValidateValueDelegate validate, BindingPropertyChangedDelegate changed, BindingPropertyChangingDelegate changing,
            CoerceValueDelegate coerce, CreateDefaultValueDelegate creator, bool readOnly, bool attached) => new()
        {
            PropertyName = name, ReturnType = returnType, DeclaringType = declaringType,
            DefaultValue = defaultValue ?? (returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null ? Activator.CreateInstance(returnType) : null),
            DefaultBindingMode = mode == BindingMode.Default ? BindingMode.OneWay : mode, Validate = validate, Changed = changed,
            Changing = changing, Coerce = coerce, DefaultCreator = creator, IsReadOnly = readOnly, IsAttached = attached
        };

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
            Make(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, false);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
            Make(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, true);

        public static BindablePropertyKey CreateReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
            new(Make(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, false));

        public static BindablePropertyKey CreateAttachedReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
            new(Make(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, true));

        // Converts a value to the property's type; false when it cannot.
        internal bool TryConvert(ref object value) => TryConvertTo(ReturnType, ref value);

        internal static bool TryConvertTo(Type type, ref object value)
        {
            if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value)) return true;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(value)) return true;
            try
            {
                var v = value;
                var op = t.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                    .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsInstanceOfType(v));
                if (op != null) { value = op.Invoke(null, new[] { value }); return true; }
                if (t.IsEnum) { value = value is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, value); return true; }
                if (t == typeof(string)) { value = Convert.ToString(value, CultureInfo.InvariantCulture); return true; }
                // Here any IConvertible turns into any IConvertible type, so the string "5" fits
                // an int property; MAUI converts only along a fixed set of numeric widenings and
                // rejects the rest.
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) { value = Convert.ChangeType(value, t, CultureInfo.InvariantCulture); return true; }
            }
            catch (Exception) { }
            return false;
        }

        public override string ToString() => PropertyName;
    }

    public sealed class BindablePropertyKey
    {
        internal BindablePropertyKey(BindableProperty property) => BindableProperty = property;
        public BindableProperty BindableProperty { get; }
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        internal sealed class Slot { public object Value; public bool IsSet; public bool Inherited; public bool Weak; public BindingExpression Binding; }

        readonly Dictionary<BindableProperty, Slot> _values = new();
        internal object InheritedContext;

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject),
            propertyChanged: (b, o, n) => b.BindingContextDidChange());

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        Slot GetSlot(BindableProperty p, bool create)
        {
            lock (_values)
            {
                if (_values.TryGetValue(p, out var s) || !create) return s;
                return _values[p] = new Slot();
            }
        }

        public object GetValue(BindableProperty property)
        {
            var s = GetSlot(property, false);
            if (s != null && s.IsSet) return s.Value;
            if (property.DefaultCreator == null) return property.DefaultValue;
            s = GetSlot(property, true);
            s.Value = property.DefaultCreator(this); s.IsSet = s.Weak = true;
            return s.Value;
        }

        public bool IsSet(BindableProperty property) => GetSlot(property, false)?.IsSet == true;

        public void SetValue(BindableProperty property, object value)
        {
            if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            var s = GetSlot(property, false);
            if (s?.Binding != null && s.Binding.Mode == BindingMode.OneWay) RemoveBinding(property);
            if (s != null) s.Inherited = s.Weak = false;
            SetValueCore(property, value, false);
        }

        // A style's value: below local values and bindings, so it sets only what nothing else did.
        internal void SetStyleValue(BindableProperty property, object value)
        {
            var s = GetSlot(property, false);
            if (s != null && ((s.IsSet && !s.Weak) || s.Binding != null)) return;
            SetValueCore(property, value, false);
            GetSlot(property, true).Weak = true;
        }

        public void SetValue(BindablePropertyKey propertyKey, object value) => SetValueCore(propertyKey.BindableProperty, value, false);

        // Sets the value; from a binding a value that does not fit is ignored, otherwise it throws.
        internal bool SetValueCore(BindableProperty p, object value, bool fromBinding)
        {
            // A direct SetValue with a value that does not convert throws here; MAUI logs a
            // warning and returns, leaving the old value in place.
            if (!p.TryConvert(ref value))
            {
                if (fromBinding) return false;
                throw new ArgumentException($"Value of type {value?.GetType().Name ?? "null"} does not fit {p.PropertyName} ({p.ReturnType.Name}).");
            }
            if (p.Validate != null && !p.Validate(this, value))
            {
                if (fromBinding) return false;
                throw new ArgumentException($"Value is not valid for {p.PropertyName}.");
            }
            if (p.Coerce != null) value = p.Coerce(this, value);
            var old = GetValue(p);
            var s = GetSlot(p, true);
            if (Equals(old, value)) { s.Value = value; s.IsSet = true; s.Weak = false; return true; }
            p.Changing?.Invoke(this, old, value);
            OnPropertyChanging(p.PropertyName);
            s.Value = value; s.IsSet = true; s.Weak = false;
            if (!fromBinding) s.Binding?.WriteBack();
            OnPropertyChanged(p.PropertyName);
            p.Changed?.Invoke(this, old, value);
            return true;
        }

        public void ClearValue(BindableProperty property)
        {
            if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            ClearValueCore(property);
        }

        public void ClearValue(BindablePropertyKey propertyKey) => ClearValueCore(propertyKey.BindableProperty);

        void ClearValueCore(BindableProperty p)
        {
            var s = GetSlot(p, false);
            if (s == null || !s.IsSet) return;
            var old = s.Value;
            var now = p == BindingContextProperty ? InheritedContext : p.DefaultValue;
            // Here PropertyChanging, PropertyChanged and the Changing callback are raised even
            // when the cleared value equals the old one; MAUI raises them only when the value
            // changes.
            p.Changing?.Invoke(this, old, now);
            OnPropertyChanging(p.PropertyName);
            s.IsSet = p == BindingContextProperty && now != null; s.Value = s.IsSet ? now : null; s.Inherited = s.IsSet;
            OnPropertyChanged(p.PropertyName);
            if (!Equals(old, now)) p.Changed?.Invoke(this, old, now);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            var s = GetSlot(targetProperty, true);
            s.Inherited = false;
            s.Binding = new BindingExpression(binding, this, targetProperty);
            s.Binding.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            var s = GetSlot(property, false);
            if (s?.Binding == null) return;
            s.Binding.Unapply();
            s.Binding = null;
        }

        public BindingBase GetBinding(BindableProperty property) => GetSlot(property, false)?.Binding?.Binding;

        internal IEnumerable<BindingExpression> Bindings
        {
            get { lock (_values) return _values.Values.Select(v => v.Binding).Where(b => b != null).ToList(); }
        }

        // Binding context that flows from the parent: taken unless this object's own context was set or bound.
        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            // The inherited context is held by a strong reference here; MAUI keeps it through a
            // WeakReference.
            bindable.InheritedContext = value;
            var s = bindable.GetSlot(BindingContextProperty, true);
            if (s.Binding != null) { s.Binding.Apply(); return; }
            if (s.IsSet && !s.Inherited) return;
            var old = bindable.GetValue(BindingContextProperty);
            s.Inherited = true;
            if (s.IsSet && ReferenceEquals(old, value)) return;
            bindable.OnPropertyChanging(nameof(BindingContext));
            s.Value = value; s.IsSet = true;
            bindable.OnPropertyChanged(nameof(BindingContext));
            bindable.BindingContextDidChange();
        }

        void BindingContextDidChange()
        {
            foreach (var b in Bindings)
                if (b.TargetProperty != BindingContextProperty) b.Apply();
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null) =>
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        protected void UnapplyBindings()
        {
            foreach (var b in Bindings) b.Unapply();
        }
    }
}
