// Stand-in for Microsoft.Maui.Controls visual elements, views, layouts and their value types: stores values, draws nothing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui
{
    public interface IView { }

    public readonly record struct Thickness(double Left, double Top, double Right, double Bottom)
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public static Thickness Zero => default;
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;
        public bool IsEmpty => this == default;
        public static implicit operator Thickness(double uniformSize) => new(uniformSize);
    }

    public enum GridUnitType { Absolute, Star, Auto }

    /// <summary>
    /// This stub accepts any value, where MAUI's GridLength throws ArgumentException for a negative
    /// or NaN value.
    /// </summary>
    public readonly record struct GridLength(double Value, GridUnitType GridUnitType)
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public static GridLength Auto => new(1, GridUnitType.Auto);
        public static GridLength Star => new(1, GridUnitType.Star);
        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;
        public static implicit operator GridLength(double absoluteValue) => new(absoluteValue);
    }
}

namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool IsDispatchRequired { get; }
        bool Dispatch(Action action);
        bool DispatchDelayed(TimeSpan delay, Action action);
    }

    // Stand-in dispatcher: the device has one thread for the app, so work runs at once (delayed work after the delay).
    internal sealed class ImmediateDispatcher : IDispatcher
    {
        public static readonly ImmediateDispatcher Instance = new();
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        /// <summary>
        /// The action runs on a thread-pool continuation after the delay, not on the dispatcher's
        /// own thread as in MAUI.
        /// </summary>
        public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => action()); return true; }
    }

    public static class DispatcherExtensions
    {
        /// <summary>
        /// These extensions ignore the dispatcher and run the work inline on the calling thread,
        /// where MAUI's versions post it through the dispatcher.
        /// </summary>
        public static Task DispatchAsync(this IDispatcher dispatcher, Action action)
        {
            try { action(); return Task.CompletedTask; } catch (Exception e) { return Task.FromException(e); }
        }
        public static Task<T> DispatchAsync<T>(this IDispatcher dispatcher, Func<T> func)
        {
            try { return Task.FromResult(func()); } catch (Exception e) { return Task.FromException<T>(e); }
        }
        public static Task DispatchAsync(this IDispatcher dispatcher, Func<Task> func) => func();
    }
}

namespace Microsoft.Maui.Controls
{
    public enum LayoutAlignment { Start, Center, End, Fill }

    public readonly record struct LayoutOptions(LayoutAlignment Alignment, bool Expands)
    {
        public static readonly LayoutOptions Start = new(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new(LayoutAlignment.Fill, true);
    }

    public interface IGestureRecognizer : System.ComponentModel.INotifyPropertyChanged { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public abstract class Behavior : BindableObject
    {
        protected Behavior(Type associatedType) => AssociatedType = associatedType;
        protected Type AssociatedType { get; }
        /// <summary>
        /// There is no check here that the target matches AssociatedType. A wrong target for
        /// Behavior&lt;T&gt; fails only at the cast, with InvalidCastException, where MAUI throws
        /// InvalidOperationException before calling OnAttachedTo.
        /// </summary>
        internal void Attach(BindableObject bindable) => OnAttachedTo(bindable);
        internal void Detach(BindableObject bindable) => OnDetachingFrom(bindable);
        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T)) { }
        protected override void OnAttachedTo(BindableObject bindable) => OnAttachedTo((T)bindable);
        protected override void OnDetachingFrom(BindableObject bindable) => OnDetachingFrom((T)bindable);
        protected virtual void OnAttachedTo(T bindable) { }
        protected virtual void OnDetachingFrom(T bindable) { }
    }

    public class Effect
    {
        public Element Element { get; internal set; }
        public bool IsAttached => Element != null;
        public string ResolveId { get; protected set; }
        protected virtual void OnAttached() { }
        protected virtual void OnDetached() { }
        internal void Attach(Element e) { Element = e; OnAttached(); }
        internal void Detach() { OnDetached(); Element = null; }
    }

    public class RoutingEffect : Effect
    {
        protected RoutingEffect() { }
        protected RoutingEffect(string effectId) => ResolveId = effectId;
    }

    // Keeps a list and calls back on add/remove, for GestureRecognizers, Behaviors and Effects.
    internal sealed class AttachedList<T> : Collection<T>
    {
        readonly Action<T> _added, _removed;
        public AttachedList(Action<T> added, Action<T> removed) { _added = added; _removed = removed; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); _added(item); }
        protected override void SetItem(int index, T item) { _removed(this[index]); base.SetItem(index, item); _added(item); }
        protected override void RemoveItem(int index) { var item = this[index]; base.RemoveItem(index); _removed(item); }
        protected override void ClearItems() { var items = this.ToList(); base.ClearItems(); items.ForEach(_removed); }
    }

    public abstract class NavigableElement : Element
    {
        public abstract INavigation Navigation { get; }
    }

    public partial class VisualElement : NavigableElement
    {
        static VisualElement _focused;
        ResourceDictionary _resources;

        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement));
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MaximumWidthRequestProperty = BindableProperty.Create(nameof(MaximumWidthRequest), typeof(double), typeof(VisualElement), double.PositiveInfinity);
        public static readonly BindableProperty MaximumHeightRequestProperty = BindableProperty.Create(nameof(MaximumHeightRequest), typeof(double), typeof(VisualElement), double.PositiveInfinity);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);
        /// <summary>
        /// Setting a style only runs the new style's setters over the current values. Nothing the
        /// old style set is undone, and setting null changes nothing. MAUI removes the old style's
        /// values when the style changes.
        /// </summary>
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement),
            propertyChanged: (b, o, n) => ((Style)n)?.Apply(b));
        static readonly BindablePropertyKey IsFocusedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty IsFocusedProperty = IsFocusedPropertyKey.BindableProperty;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MaximumWidthRequest { get => (double)GetValue(MaximumWidthRequestProperty); set => SetValue(MaximumWidthRequestProperty, value); }
        public double MaximumHeightRequest { get => (double)GetValue(MaximumHeightRequestProperty); set => SetValue(MaximumHeightRequestProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);

        // Nothing is laid out on this device.
        public double Width => -1;
        public double Height => -1;

        public ResourceDictionary Resources
        {
            get => _resources ??= new ResourceDictionary();
            set { _resources = value; ApplyDynamicResources(); }
        }
        internal override ResourceDictionary OwnResources => _resources;

        /// <summary>
        /// Every element returns the one shared immediate dispatcher, so work sent through it runs
        /// synchronously on the caller's thread. In MAUI an element gets the dispatcher of its UI
        /// thread.
        /// </summary>
        public IDispatcher Dispatcher => ImmediateDispatcher.Instance;

        // The navigation of the page this element is on.
        public override INavigation Navigation
        {
            // This walks up the parents to the nearest Page and gives null for an element that is
            // on no page. MAUI gives every element a navigation object.
            get
            {
                for (Element e = Parent; e != null; e = e.Parent)
                    if (e is VisualElement v && v is Page) return v.Navigation;
                return null;
            }
        }

        public event EventHandler<FocusEventArgs> Focused, Unfocused;
        public event EventHandler Loaded, Unloaded;
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Focus exists only within this stub. The static _focused holds at most one element, a new
        /// Focus first unfocuses it, and no platform view is asked, as it would be in MAUI.
        /// </summary>
        public bool Focus()
        {
            if (!IsEnabled || !IsVisible) return false;
            if (IsFocused) return true;
            if (_focused != null && _focused != this) _focused.Unfocus();
            _focused = this;
            SetValue(IsFocusedPropertyKey, true);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            if (!IsFocused) return;
            if (_focused == this) _focused = null;
            SetValue(IsFocusedPropertyKey, false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent is VisualElement v && v.IsLoaded != IsLoaded) SendLoaded(v.IsLoaded);
        }

        // Called by the page when it comes on screen / goes off it: raises Loaded / Unloaded through the tree.
        internal void SendLoaded(bool loaded)
        {
            if (IsLoaded != loaded)
            {
                IsLoaded = loaded;
                (loaded ? Loaded : Unloaded)?.Invoke(this, EventArgs.Empty);
            }
            foreach (var c in LogicalChildren.OfType<VisualElement>().ToList()) c.SendLoaded(loaded);
        }
    }

    public partial class View : VisualElement, IView
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        public View()
        {
            GestureRecognizers = new AttachedList<IGestureRecognizer>(g => AddLogicalChild(g as Element), g => RemoveLogicalChild(g as Element));
            Behaviors = new AttachedList<Behavior>(b => b.Attach(this), b => b.Detach(this));
            Effects = new AttachedList<Effect>(e => e.Attach(this), e => e.Detach());
        }

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
        public IList<Behavior> Behaviors { get; }
        public IList<Effect> Effects { get; }
    }

    [ContentProperty(nameof(Children))]
    public abstract class Layout : View, IList<IView>
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        readonly List<IView> _children = new();

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public IList<IView> Children => this;

        public IView this[int index]
        {
            get => _children[index];
            set { RemoveAt(index); Insert(index, value); }
        }
        public int Count => _children.Count;
        public bool IsReadOnly => false;
        public void Add(IView child) => Insert(_children.Count, child);
        public void Insert(int index, IView child)
        {
            _children.Insert(index, child);
            if (child is Element e) InsertLogicalChild(index, e);
            OnChildrenChanged();
        }
        public bool Remove(IView child)
        {
            if (!_children.Remove(child)) return false;
            RemoveLogicalChild(child as Element);
            OnChildrenChanged();
            return true;
        }
        public void RemoveAt(int index) => Remove(_children[index]);
        public void Clear()
        {
            foreach (var c in _children.ToList()) { _children.Remove(c); RemoveLogicalChild(c as Element); }
            OnChildrenChanged();
        }
        public bool Contains(IView child) => _children.Contains(child);
        public int IndexOf(IView child) => _children.IndexOf(child);
        public void CopyTo(IView[] array, int arrayIndex) => _children.CopyTo(array, arrayIndex);
        public IEnumerator<IView> GetEnumerator() => _children.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        protected virtual void OnChildrenChanged() { }
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : View
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
            propertyChanged: (b, o, n) => { ((Element)b).RemoveLogicalChild(o as Element); ((Element)b).AddLogicalChild(n as Element); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }
}
