// Stand-in for Microsoft.Maui.Controls pages, navigation and the application: a real page stack, Appearing/Disappearing
// sent as MAUI sends them, dialogs recorded through DeviceHost and answered by the host or a test.
using Microsoft.Maui.ApplicationModel;

namespace Microsoft.Maui.Controls
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        void InsertPageBefore(Page page, Page before);
        void RemovePage(Page page);
    }

    // A page's navigation: the stack of the NavigationPage it is in, and the application's modal stack.
    internal sealed class PageNavigation : INavigation
    {
        readonly Page _owner;
        public PageNavigation(Page owner) => _owner = owner;

        NavigationPage Stack
        {
            get
            {
                for (Element e = _owner; e != null; e = e.Parent)
                    if (e is NavigationPage n) return n;
                return null;
            }
        }
        NavigationPage Required => Stack ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        static Application App => Application.Current ?? throw new InvalidOperationException("There is no application.");

        public IReadOnlyList<Page> NavigationStack => Stack?.Pages ?? (IReadOnlyList<Page>)Array.Empty<Page>();
        public IReadOnlyList<Page> ModalStack => Application.Current?.Modals ?? (IReadOnlyList<Page>)Array.Empty<Page>();
        public Task PushAsync(Page page) => Required.PushAsync(page);
        public Task PushAsync(Page page, bool animated) => Required.PushAsync(page, animated);
        public Task<Page> PopAsync() => Required.PopAsync();
        public Task<Page> PopAsync(bool animated) => Required.PopAsync(animated);
        public Task PopToRootAsync() => Required.PopToRootAsync();
        public Task PopToRootAsync(bool animated) => Required.PopToRootAsync(animated);
        public Task PushModalAsync(Page page) => App.PushModal(page);
        public Task PushModalAsync(Page page, bool animated) => App.PushModal(page);
        public Task<Page> PopModalAsync() => App.PopModal();
        public Task<Page> PopModalAsync(bool animated) => App.PopModal();
        public void InsertPageBefore(Page page, Page before) => Required.InsertPageBefore(page, before);
        public void RemovePage(Page page) => Required.RemovePage(page);
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));

        INavigation _navigation;

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public override INavigation Navigation => _navigation ??= new PageNavigation(this);

        // Whether the page is on screen now.
        public bool HasAppeared { get; private set; }
        public event EventHandler Appearing, Disappearing;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }

        public virtual void SendAppearing()
        {
            if (HasAppeared) return;
            HasAppeared = true;
            SendLoaded(true);
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        public virtual void SendDisappearing()
        {
            if (!HasAppeared) return;
            HasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        // The Android back key: a modal page pops itself unless OnBackButtonPressed handled it.
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        protected virtual bool OnBackButtonPressed()
        {
            var app = Application.Current;
            if (app == null || app.Modals.LastOrDefault() != this) return false;
            _ = app.PopModal();
            return true;
        }

        public async Task DisplayAlert(string title, string message, string cancel) =>
            await DeviceHost.ShowDialog("alert", title, message, cancel);

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
            await DeviceHost.ShowDialog("alert", title, message, accept, cancel) == accept;

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) =>
            DeviceHost.ShowDialog("actionsheet", title, null, new[] { cancel, destruction }.Concat(buttons ?? Array.Empty<string>()).ToArray());

        /// <summary>
        /// Placeholder, maxLength, keyboard and initialValue are ignored and do not reach the
        /// recorded dialog, while MAUI applies them to the prompt.
        /// </summary>
        public Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel",
            string placeholder = null, int maxLength = -1, Keyboard keyboard = null, string initialValue = "") =>
            DeviceHost.ShowDialog("prompt", title, message, accept, cancel);
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
            propertyChanged: (b, o, n) => { ((Element)b).RemoveLogicalChild(o as Element); ((Element)b).AddLogicalChild(n as Element); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(BindableObject page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(BindableObject page, bool value) => page.SetValue(HasBackButtonProperty, value);

        readonly List<Page> _pages = new();
        internal IReadOnlyList<Page> Pages => _pages;

        public NavigationPage() { }
        public NavigationPage(Page root) => PushCore(root);

        public Page RootPage => _pages.FirstOrDefault();
        public Page CurrentPage => _pages.LastOrDefault();
        public event EventHandler<NavigationEventArgs> Pushed, Popped, PoppedToRoot;

        void PushCore(Page page)
        {
            if (page == null || _pages.Contains(page)) throw new InvalidOperationException("The page is null or already in the navigation stack.");
            _pages.Add(page);
            AddLogicalChild(page);
            OnPropertyChanged(nameof(CurrentPage));
        }

        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated)
        {
            var covered = CurrentPage;
            PushCore(page);
            if (HasAppeared) { covered?.SendDisappearing(); page.SendAppearing(); }
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated)
        {
            if (_pages.Count < 2) return Task.FromResult<Page>(null);
            var page = CurrentPage;
            Remove(page);
            if (HasAppeared) CurrentPage.SendAppearing();
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return Task.FromResult(page);
        }

        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated)
        {
            if (_pages.Count < 2) return Task.CompletedTask;
            var top = CurrentPage;
            foreach (var p in _pages.Skip(1).Reverse().ToList()) Remove(p);
            if (HasAppeared) RootPage.SendAppearing();
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(top));
            return Task.CompletedTask;
        }

        public void InsertPageBefore(Page page, Page before)
        {
            int i = _pages.IndexOf(before);
            if (i < 0 || _pages.Contains(page)) throw new ArgumentException("The page to insert before is not in the stack, or the page is already there.");
            _pages.Insert(i, page);
            AddLogicalChild(page);
        }

        public void RemovePage(Page page)
        {
            if (page == CurrentPage && _pages.Count > 1) { _ = PopAsync(); return; }
            if (_pages.Count < 2 || !_pages.Contains(page)) throw new ArgumentException("Cannot remove the root page or a page not in the stack.");
            Remove(page);
        }

        void Remove(Page page)
        {
            page.SendDisappearing();
            _pages.Remove(page);
            RemoveLogicalChild(page);
            page.SendLoaded(false);
            OnPropertyChanged(nameof(CurrentPage));
        }

        public override void SendAppearing()
        {
            base.SendAppearing();
            CurrentPage?.SendAppearing();
        }

        public override void SendDisappearing()
        {
            CurrentPage?.SendDisappearing();
            base.SendDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage?.SendBackButtonPressed() == true) return true;
            if (_pages.Count > 1) { _ = PopAsync(); return true; }
            return base.OnBackButtonPressed();
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) => Page = page;
        public Page Page { get; }
    }

    /// <summary>
    /// Shell here is a plain page with no items, routes or GoToAsync.
    /// </summary>
    public class Shell : Page
    {
        public static Shell Current => Application.Current?.MainPage as Shell;
    }

    public class Application : Element
    {
        Page _mainPage;
        ResourceDictionary _resources;
        readonly List<Page> _modals = new();
        internal IReadOnlyList<Page> Modals => _modals;

        public Application() => Current = this;

        public static Application Current { get; set; }
        public bool IsStarted { get; private set; }
        public AppTheme UserAppTheme { get; set; }
        /// <summary>
        /// MAUI reports the system theme when UserAppTheme is unspecified; this stub gives Light
        /// then.
        /// </summary>
        public AppTheme RequestedTheme => UserAppTheme == AppTheme.Unspecified ? AppTheme.Light : UserAppTheme;

        public ResourceDictionary Resources
        {
            get => _resources ??= new ResourceDictionary();
            set { _resources = value; ApplyDynamicResources(); }
        }
        internal override ResourceDictionary OwnResources => _resources;

        // The page on screen under the modal pages; the old one disappears and the new one appears once the app started.
        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (_mainPage == value) return;
                OnPropertyChanging();
                while (_modals.Count > 0) RemoveModal();
                var old = _mainPage;
                if (old != null) { old.SendDisappearing(); RemoveLogicalChild(old); old.SendLoaded(false); }
                _mainPage = value;
                if (value != null) { AddLogicalChild(value); if (IsStarted) value.SendAppearing(); }
                OnPropertyChanged();
            }
        }

        Page Top => _modals.LastOrDefault() ?? _mainPage;

        internal Task PushModal(Page page)
        {
            if (page == null || _modals.Contains(page)) throw new InvalidOperationException("The page is null or already shown modally.");
            var covered = Top;
            _modals.Add(page);
            AddLogicalChild(page);
            if (IsStarted) { covered?.SendDisappearing(); page.SendAppearing(); }
            ModalPushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        internal Task<Page> PopModal()
        {
            if (_modals.Count == 0) throw new InvalidOperationException("There is no modal page to pop.");
            var page = RemoveModal();
            if (IsStarted) Top?.SendAppearing();
            ModalPopped?.Invoke(this, new NavigationEventArgs(page));
            return Task.FromResult(page);
        }

        Page RemoveModal()
        {
            var page = _modals[^1];
            page.SendDisappearing();
            _modals.RemoveAt(_modals.Count - 1);
            RemoveLogicalChild(page);
            page.SendLoaded(false);
            return page;
        }

        public event EventHandler<NavigationEventArgs> ModalPushed, ModalPopped;

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        // For the device host: the app starts (OnStart, then the page on screen appears), sleeps and resumes.
        public void SendStart()
        {
            IsStarted = true;
            OnStart();
            Top?.SendAppearing();
        }

        public void SendSleep()
        {
            Top?.SendDisappearing();
            OnSleep();
        }

        public void SendResume()
        {
            OnResume();
            Top?.SendAppearing();
        }
    }
}
