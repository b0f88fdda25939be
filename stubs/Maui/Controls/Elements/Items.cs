// Stand-in for the Microsoft.Maui.Controls item views: CollectionView, ListView, ViewCell, GridItemsLayout. One view per item
// of ItemsSource is made from ItemTemplate and kept as a logical child, so the device host and tests can see and tap it.
using System.Collections;
using System.Collections.Specialized;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls
{
    // Stand-in only: what the device host uses to see the item views and to select one as a tap on it would.
    public interface ICollectionHost
    {
        IReadOnlyList<Element> ItemViews { get; }
        bool TrySelect(Element itemView);
    }

    // Makes one view per item from the template (the item as its binding context) and keeps the views in step with an
    // INotifyCollectionChanged source: added and removed items where they are, anything else remakes them all.
    internal sealed class ItemsFeed
    {
        readonly BindableObject _owner;
        readonly Action<int, Element> _insert;
        readonly Action<int> _removeAt;
        readonly Action _clear;
        IEnumerable _source;
        DataTemplate _template;
        int _resetQueued;

        public ItemsFeed(BindableObject owner, Action<int, Element> insert, Action<int> removeAt, Action clear)
        {
            _owner = owner; _insert = insert; _removeAt = removeAt; _clear = clear;
        }

        public DataTemplate Template
        {
            get => _template;
            set { _template = value; if (_source != null) Reset(); }
        }

        public IEnumerable Source
        {
            get => _source;
            set
            {
                if (_source is INotifyCollectionChanged old) old.CollectionChanged -= Changed;
                _source = value;
                if (value is INotifyCollectionChanged now) now.CollectionChanged += Changed;
                Reset();
            }
        }

        void Reset()
        {
            _clear();
            var i = 0;
            if (_source != null)
                foreach (var item in _source.Cast<object>().ToList()) _insert(i++, Make(item));
        }

        void Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A change raised on another thread reaches the views on the main thread, as the source stands then.
            if (!MainThread.IsMainThread || _resetQueued == 1)
            {
                if (Interlocked.Exchange(ref _resetQueued, 1) == 0)
                    MainThread.BeginInvokeOnMainThread(() => { _resetQueued = 0; Reset(); });
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0)
                for (var i = 0; i < e.NewItems.Count; i++) _insert(e.NewStartingIndex + i, Make(e.NewItems[i]));
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0)
                for (var i = 0; i < e.OldItems.Count; i++) _removeAt(e.OldStartingIndex);
            else Reset();
        }

        Element Make(object item)
        {
            var t = _template is DataTemplateSelector s ? s.SelectTemplate(item, _owner) : _template;
            var view = t?.CreateContent() as Element ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            return view;
        }
    }

    public abstract class ItemsView : View, ICollectionHost
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView),
            propertyChanged: (b, o, n) => ((ItemsView)b)._feed.Source = (IEnumerable)n);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView),
            propertyChanged: (b, o, n) => ((ItemsView)b)._feed.Template = (DataTemplate)n);
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(ItemsView),
            propertyChanged: (b, o, n) => { ((ItemsView)b).RemoveLogicalChild(o as Element); ((ItemsView)b).UpdateEmpty(); });

        readonly ItemsFeed _feed;
        readonly List<Element> _items = new();

        protected ItemsView() => _feed = new ItemsFeed(this,
            (i, v) => { _items.Insert(i, v); UpdateEmpty(); InsertLogicalChild(i, v); },
            i => { var v = _items[i]; _items.RemoveAt(i); RemoveLogicalChild(v); UpdateEmpty(); },
            () => { foreach (var v in _items) RemoveLogicalChild(v); _items.Clear(); UpdateEmpty(); });

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
        public IReadOnlyList<Element> ItemViews => _items;

        public virtual bool TrySelect(Element itemView) => false;

        // The empty view is shown (a logical child) while there are no items.
        void UpdateEmpty()
        {
            // Only an Element EmptyView is shown here. MAUI also shows a string EmptyView as text,
            // which never appears in this stub.
            if (EmptyView is not Element e) return;
            if (_items.Count == 0) AddLogicalChild(e);
            else RemoveLogicalChild(e);
        }
    }

    /// <summary>
    /// Nothing in this CollectionView can be selected: TrySelect stays false, and there is no
    /// SelectionMode, SelectedItem or SelectionChanged, all of which the MAUI CollectionView has.
    /// </summary>
    public class CollectionView : ItemsView
    {
        /// <summary>
        /// The default here is null, where in MAUI it is a vertical LinearItemsLayout.
        /// </summary>
        public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(nameof(ItemsLayout), typeof(ItemsLayout), typeof(CollectionView));
        public ItemsLayout ItemsLayout { get => (ItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
    }

    public enum ListViewSelectionMode { None, Single }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ListView : ItemsView
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, ((ListView)b).ItemViews.ToList().FindIndex(v => v.BindingContext == n))));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView));

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }

        // A tap on a row selects its item (raising ItemSelected), unless selection is off.
        public override bool TrySelect(Element itemView)
        {
            // MAUI's ListView also raises ItemTapped on each tap of a row. This stub has no such
            // event, and a tap shows only through ItemSelected.
            if (SelectionMode == ListViewSelectionMode.None || !ItemViews.Contains(itemView)) return false;
            SelectedItem = itemView.BindingContext;
            return true;
        }
    }

    public abstract class Cell : Element { }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        public static readonly BindableProperty ViewProperty = BindableProperty.Create(nameof(View), typeof(View), typeof(ViewCell),
            propertyChanged: (b, o, n) => { ((Element)b).RemoveLogicalChild(o as Element); ((Element)b).AddLogicalChild(n as Element); });
        public View View { get => (View)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }
    }

    public abstract class ItemsLayout : BindableObject
    {
        protected ItemsLayout(ItemsLayoutOrientation orientation) => Orientation = orientation;
        public ItemsLayoutOrientation Orientation { get; }
    }

    public class GridItemsLayout : ItemsLayout
    {
        /// <summary>
        /// This stub accepts any Span, while MAUI rejects a Span below 1 with an ArgumentException.
        /// </summary>
        public static readonly BindableProperty SpanProperty = BindableProperty.Create(nameof(Span), typeof(int), typeof(GridItemsLayout), 1);
        public static readonly BindableProperty HorizontalItemSpacingProperty = BindableProperty.Create(nameof(HorizontalItemSpacing), typeof(double), typeof(GridItemsLayout));
        public GridItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
        public int Span { get => (int)GetValue(SpanProperty); set => SetValue(SpanProperty, value); }
        public double HorizontalItemSpacing { get => (double)GetValue(HorizontalItemSpacingProperty); set => SetValue(HorizontalItemSpacingProperty, value); }
    }
}
