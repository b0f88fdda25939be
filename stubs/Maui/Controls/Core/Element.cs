// Stand-in for Microsoft.Maui.Controls.Element: parent/children, binding context flowing down, name scopes, resources lookup.
namespace Microsoft.Maui.Controls
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;
        public string Name { get; }
    }

    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) => Element = element;
        public Element Element { get; }
    }

    public abstract class Element : BindableObject
    {
        public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element));
        public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element));

        readonly List<Element> _children = new();
        Dictionary<string, object> _names;
        Dictionary<BindableProperty, string> _dynamicResources;
        Element _parent;

        public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
        public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
        public string StyleId { get; set; }

        public event EventHandler<ElementEventArgs> ChildAdded, ChildRemoved;
        public event EventHandler ParentChanged;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value) return;
                OnPropertyChanging();
                _parent = value;
                SetInheritedBindingContext(this, value?.BindingContext);
                foreach (var b in Bindings) if ((b.Binding as Binding)?.Source is RelativeBindingSource) b.Apply();
                ApplyDynamicResources();
                OnParentSet();
                OnPropertyChanged();
                ParentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnParentSet() { }

        public IReadOnlyList<Element> LogicalChildren => _children;

        public void AddLogicalChild(Element element)
        {
            if (element == null || _children.Contains(element)) return;
            _children.Add(element);
            element.Parent = this;
            OnChildAdded(element);
        }

        public void InsertLogicalChild(int index, Element element)
        {
            if (element == null || _children.Contains(element)) return;
            _children.Insert(Math.Min(index, _children.Count), element);
            element.Parent = this;
            OnChildAdded(element);
        }

        public bool RemoveLogicalChild(Element element)
        {
            if (element == null || !_children.Remove(element)) return false;
            if (element.Parent == this) element.Parent = null;
            OnChildRemoved(element);
            return true;
        }

        public void ClearLogicalChildren()
        {
            foreach (var c in _children.ToList()) RemoveLogicalChild(c);
        }

        protected virtual void OnChildAdded(Element child) => ChildAdded?.Invoke(this, new ElementEventArgs(child));
        protected virtual void OnChildRemoved(Element child) => ChildRemoved?.Invoke(this, new ElementEventArgs(child));

        protected override void OnBindingContextChanged()
        {
            foreach (var c in _children.ToList()) SetInheritedBindingContext(c, BindingContext);
            base.OnBindingContextChanged();
        }

        // Name scope: the table lives on the element loaded from XAML; lookups go to the nearest scope upward.
        public void RegisterName(string name, object element) => (_names ??= new())[name] = element;
        public void UnregisterName(string name) => _names?.Remove(name);

        public object FindByName(string name)
        {
            for (var e = this; e != null; e = e.Parent)
                if (e._names != null) return e._names.TryGetValue(name, out var v) ? v : null;
            return null;
        }

        // Resource lookup: own resources, then the parents', then the application's.
        internal virtual ResourceDictionary OwnResources => null;

        public bool TryGetResource(string key, out object value)
        {
            for (var e = this; e != null; e = e.Parent)
                if (e.OwnResources != null && e.OwnResources.TryGetValue(key, out value)) return true;
            value = null;
            return Application.Current?.OwnResources?.TryGetValue(key, out value) == true;
        }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            (_dynamicResources ??= new())[property] = key;
            if (TryGetResource(key, out var v)) SetValue(property, v);
        }

        public void RemoveDynamicResource(BindableProperty property) => _dynamicResources?.Remove(property);

        /// <summary>
        /// Dynamic resources are re-read here only when the parent changes or Application.Resources
        /// is replaced, not when an entry is added to or changed in a resource dictionary as in
        /// MAUI.
        /// </summary>
        internal void ApplyDynamicResources()
        {
            if (_dynamicResources != null)
                foreach (var (p, key) in _dynamicResources.ToList())
                    if (TryGetResource(key, out var v)) SetValue(p, v);
            foreach (var c in _children.ToList()) c.ApplyDynamicResources();
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => element.FindByName(name) is T t ? t : default;
    }
}
