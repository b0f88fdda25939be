/*
 * Shared base for view-models: setters with backing fields raise PropertyChanged under the
 * caller's name, and every instance starts a location lookup from its constructor without waiting
 * for it. One GraphClient per instance serves all backend calls. Two of those calls, on a null
 * Data with Utility.RefereshTokkenhit set, clear the flag and call themselves again. Subscription
 * state lives in Preferences keys (SubExpirationDate, IsSubscribed, HasPurchasedSub,
 * CheckSubStatus) written by purchase, restore and the admin check and turned into IsSubscribed by
 * CheckSubscriptionIsValidOrnot.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Plugin.InAppBilling;
using SOLNERIO.Database;
using SOLNERIO.Helper;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Services;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.ViewModels
{
    // What the view-models (and a few models) share: change notification, the API client, busy/alert state,
    // location, navigation, the store picker, the add-to-list popups, voice-search suggestions and the subscription.
    public class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Passed to Utility.GlobalError as the page name by every handler in this class.
        /// </summary>
        public const string PageName = nameof(BaseViewModel);
        /// <summary>
        /// One layout for every date this class stores in Preferences or sends to the backend, so
        /// CheckSubscriptionIsValidOrnot reads back the same text that Subscribed and
        /// CheckSubscriptionFromAdmin write.
        /// </summary>
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        // Values of the "PageFlow" preference: how far sign-up went (MyProfile = done).
        public enum PageFlow { OptionIn, Registration, ValuesPack, FavouriteStores, Subscription, MyProfile }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Fires on every set, even when the value is unchanged, because none of the setters below
        /// compare old and new values.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// apiClient and _apiManager return this same object; they are not separate clients.
        /// </summary>
        protected readonly GraphClient amd = new GraphClient();
        protected GraphClient apiClient => amd;
        protected GraphClient _apiManager => amd;

        /// <summary>
        /// The returned Task is discarded, so construction does not wait: Latitude and Longitude
        /// stay 0 until the lookup finishes, and any error is handled inside GetGeoLocation.
        /// </summary>
        public BaseViewModel() => _ = GetGeoLocation();

        #region State
        /// <summary>
        /// The plain auto-properties in this region raise no change notification; only the members
        /// with backing fields do.
        /// </summary>
        public bool IsBusy { get; set; }
        public bool IsBusyTask { get; set; }
        public bool IsRegistered { get; set; }
        public int Permissionflag { get; set; }
        public int MasterListId { get; set; }
        public int IsSorteddata { get; set; }
        public int SelectedBrandNameId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        bool isLoader;
        public bool IsLoader { get => isLoader; set { isLoader = value; OnPropertyChanged(); } }
        bool disableMainGrid = true; // bound to IsEnabled: true while no popup covers the page
        public bool DisableMainGrid { get => disableMainGrid; set { disableMainGrid = value; OnPropertyChanged(); } }
        bool isAlertOk;
        public bool IsAlertOk { get => isAlertOk; set { isAlertOk = value; OnPropertyChanged(); } }
        string displayAlertOkMessage;
        public string DisplayAlertOkMessage { get => displayAlertOkMessage; set { displayAlertOkMessage = value; OnPropertyChanged(); } }
        bool isScanning;
        public bool IsScanning { get => isScanning; set { isScanning = value; OnPropertyChanged(); } }
        string selectedBrandName;
        public string SelectedBrandName { get => selectedBrandName; set { selectedBrandName = value; OnPropertyChanged(); } }
        string sortText;
        public string SortText { get => sortText; set { sortText = value; OnPropertyChanged(); } }
        string frameBorderColor;
        public string FrameBorderColor { get => frameBorderColor; set { frameBorderColor = value; OnPropertyChanged(); } }
        View lodeScanner;
        public View LodeScanner { get => lodeScanner; set { lodeScanner = value; OnPropertyChanged(); } }
        #endregion

        #region Add to list
        bool isAddListVisible, isAddtoListOkPopupVisible, isExistingDataListVisible, isGotoListVisible;
        public bool IsAddListVisible { get => isAddListVisible; set { isAddListVisible = value; OnPropertyChanged(); } }
        public bool IsAddtoListOkPopupVisible { get => isAddtoListOkPopupVisible; set { isAddtoListOkPopupVisible = value; OnPropertyChanged(); } }
        public bool IsExistingDataListVisible { get => isExistingDataListVisible; set { isExistingDataListVisible = value; OnPropertyChanged(); } }
        public bool IsGotoListVisible { get => isGotoListVisible; set { isGotoListVisible = value; OnPropertyChanged(); } }
        string itemAddToListSavedMessage;
        public string ItemAddToListSavedMessage { get => itemAddToListSavedMessage; set { itemAddToListSavedMessage = value; OnPropertyChanged(); } }
        #endregion

        #region Store picker
        // SelectedStores: "FavoriteStore", "UseAllStore" or the chosen store's type; SelectedStoresId: that store's id.
        public string SelectedStores { get; set; }
        string selectedStoresId, selectedStoress, allNormalCircle, favNormalCircle, selectNormalCircle;
        public string SelectedStoresId { get => selectedStoresId; set { selectedStoresId = value; OnPropertyChanged(); } }
        public string SelectedStoress { get => selectedStoress; set { selectedStoress = value; OnPropertyChanged(); } }
        public string AllNormalCircle { get => allNormalCircle; set { allNormalCircle = value; OnPropertyChanged(); } }
        public string FavNormalCircle { get => favNormalCircle; set { favNormalCircle = value; OnPropertyChanged(); } }
        public string SelectNormalCircle { get => selectNormalCircle; set { selectNormalCircle = value; OnPropertyChanged(); } }
        bool isSelectFavouriteStores, isPopupVisible;
        public bool IsSelectFavouriteStores { get => isSelectFavouriteStores; set { isSelectFavouriteStores = value; OnPropertyChanged(); } }
        public bool IsPopupVisible { get => isPopupVisible; set { isPopupVisible = value; OnPropertyChanged(); } }
        ObservableCollection<FavouriteStoreListModel> storeItemSource;
        public ObservableCollection<FavouriteStoreListModel> StoreItemSource { get => storeItemSource; set { storeItemSource = value; OnPropertyChanged(); } }
        /// <summary>
        /// Built from the same list as StoreItemSource but as a separate collection, so adding to
        /// or removing from one does not change the other; the store items themselves are shared.
        /// </summary>
        public ObservableCollection<FavouriteStoreListModel> OriginalStoreItemSource { get; set; }

        /// <summary>
        /// A new Command on every read; the chained assignment sets IsPopupVisible first, then
        /// IsSelectFavouriteStores.
        /// </summary>
        public Command CloseCommand => new Command(() => IsSelectFavouriteStores = IsPopupVisible = false);

        // The customer's favourite stores (storeList), for the "select one store" list.
        public async Task GetFavoriteLists()
        {
            try
            {
                if (!CheckInternet()) return;
                // Because of ConfigureAwait(false), the rest of the method, including the
                // collection setters and their PropertyChanged events, may run off the UI thread.
                var result = await amd.GetFavouriteLists<FavouriteStoresListResponseModel>(Utility.GetFavoriteList()).ConfigureAwait(false);
                // A null Data is treated as a failed call; only when the token-refresh flag is set
                // is it cleared and the call made again, otherwise the method just returns.
                if (result?.Data == null)
                {
                    if (Utility.RefereshTokkenhit)
                    {
                        Utility.RefereshTokkenhit = false;
                        await GetFavoriteLists();
                    }
                    return;
                }
                // Any code other than 200 leaves both store collections as they were.
                if (result.Data.StoreList?.Code != 200) return;
                // A null Details gives two empty collections instead of keeping the old ones.
                var stores = (result.Data.StoreList.Details ?? new()).Select(d => new FavouriteStoreListModel { Id = d.Primary_id, StoreName = d.Store_name }).ToList();
                OriginalStoreItemSource = new ObservableCollection<FavouriteStoreListModel>(stores);
                StoreItemSource = new ObservableCollection<FavouriteStoreListModel>(stores);
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(GetFavoriteLists));
            }
        }
        #endregion

        #region Voice search
        public string Filterflag { get; set; }
        public bool SpeekIsOn { get; set; }
        string searchPopText, recognitionTextSpeech;
        public string SearchPopText { get => searchPopText; set { searchPopText = value; OnPropertyChanged(); } }
        public string RecognitionTextSpeech { get => recognitionTextSpeech; set { recognitionTextSpeech = value; OnPropertyChanged(); } }
        bool isSpeechTotext, isVoiceToSearchPopup, isSuggestionPopVisible;
        public bool IsSpeechTotext { get => isSpeechTotext; set { isSpeechTotext = value; OnPropertyChanged(); } }
        public bool IsVoiceToSearchPopup { get => isVoiceToSearchPopup; set { isVoiceToSearchPopup = value; OnPropertyChanged(); } }
        public bool IsSuggestionPopVisible { get => isSuggestionPopVisible; set { isSuggestionPopVisible = value; OnPropertyChanged(); } }
        double newRowHeight;
        public double NewRowHeight { get => newRowHeight; set { newRowHeight = value; OnPropertyChanged(); } }
        ObservableCollection<SuggestionsModel> suggestionsTextSource, suggestionsPopupTextSource;
        public ObservableCollection<SuggestionsModel> SuggestionsTextSource { get => suggestionsTextSource; set { suggestionsTextSource = value; OnPropertyChanged(); } }
        public ObservableCollection<SuggestionsModel> SuggestionsPopupTextSource { get => suggestionsPopupTextSource; set { suggestionsPopupTextSource = value; OnPropertyChanged(); } }

        // Suggestions from the local store for what was said (type: brand, parent, category, keyword; empty for all), 40 per row up to 450.
        public Task SpeechShowSuggestions(string text, string type)
        {
            try
            {
                // Blank or whitespace text skips the database and yields an empty list, which
                // hides the popup; other text is trimmed before the search.
                var found = string.IsNullOrWhiteSpace(text) ? new List<LatestSuggestion>() : DataBaseMethods.Instance.LatestSuggetion(text.Trim(), type);
                var suggestions = new ObservableCollection<SuggestionsModel>(found.Select(s => new SuggestionsModel
                { Id = s.Primary_id, SuggestionText = s.Value, Type = s.Type, Upc_count = s.Upc_count, Parent_name = s.parent_name }));
                // Both properties get the same collection instance, so a change made through one
                // shows in the other.
                SuggestionsTextSource = suggestions;
                SuggestionsPopupTextSource = suggestions;
                IsSuggestionPopVisible = suggestions.Count > 0;
                // 40 per row, capped: 5 results give 200, while 12 results give 450 because 12 ×
                // 40 = 480.
                NewRowHeight = Math.Min(suggestions.Count * 40, 450);
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(SpeechShowSuggestions));
            }
            // All work is synchronous; the completed Task only lets callers await it.
            return Task.CompletedTask;
        }
        #endregion

        #region Device
        // Where the device is, rounded to 6 places; stays as it was when no location is known.
        public async Task GetGeoLocation()
        {
            try
            {
                // The cached location is tried first, and a fresh lookup runs only when none is
                // cached; errors such as denied permission end in GlobalError and keep the old
                // values.
                var location = await Geolocation.GetLastKnownLocationAsync() ?? await Geolocation.GetLocationAsync();
                if (location == null) return;
                // For example, 40.7127753 becomes 40.712775.
                Latitude = Math.Round(location.Latitude, 6);
                Longitude = Math.Round(location.Longitude, 6);
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(GetGeoLocation));
            }
        }

        // True when online; otherwise tells the person to connect.
        public bool CheckInternet()
        {
            // Only full internet access counts; constrained, local-only or unknown access also
            // shows the alert.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet) return true;
            Alert(AppResource.InternetError);
            return false;
        }

        /// <summary>
        /// Run on the main thread so background callers can use it; the DisplayAlert Task is not
        /// awaited, so callers carry on at once, and nothing shows while there is no MainPage.
        /// </summary>
        static void Alert(string message) => MainThread.BeginInvokeOnMainThread(() =>
            Application.Current?.MainPage?.DisplayAlert(AppResource.AlertText, message, AppResource.ok));

        /// <summary>
        /// A 100 ms pulse; any failure goes to GlobalError instead of the caller.
        /// </summary>
        public void Vibrate()
        {
            try { Vibration.Default.Vibrate(TimeSpan.FromMilliseconds(100)); }
            catch (Exception ex) { Utility.GlobalError(ex, PageName, nameof(Vibrate)); }
        }

        public static void HideKeyboard() => Utility.HideKeyboard();

        // Notes travel inside a quoted GraphQL string, so they are sent escaped.
        public string EncodeNote(string note) => Uri.EscapeDataString(note ?? string.Empty);
        /// <summary>
        /// Reverses EncodeNote: "a b" is sent as "a%20b" and read back as "a b"; null becomes an
        /// empty string either way.
        /// </summary>
        public string DecodeNote(string note) => Uri.UnescapeDataString(note ?? string.Empty);

        /// <summary>
        /// Here disposing only forces a garbage collection, so calling it again simply collects
        /// again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Called around heavy loads to give memory back; the view-model stays usable.
        protected virtual void Dispose(bool disposing)
        {
            if (disposing) GC.Collect();
        }
        #endregion

        #region Navigation
        /// <summary>
        /// All three act on the navigation stack of whatever page is Application.Current.MainPage
        /// at the time, such as the NavigationPage that CMDHome installs.
        /// </summary>
        public Task PushAsync(Page page) => Application.Current.MainPage.Navigation.PushAsync(page);
        public Task PopAsync(bool animated) => Application.Current.MainPage.Navigation.PopAsync(animated);
        public Task PopToRootAsync() => Application.Current.MainPage.Navigation.PopToRootAsync();

        // After the code is checked: on to the first unfinished sign-up step (as Utility.ManageFlowData), or home.
        public async Task ManageFlowAsync(bool isSubscribed)
        {
            try
            {
                // A subscribed user counts as finished. For example, a stored 2 (ValuesPack) runs
                // Utility.ManageFlowData, while a stored 0 (OptionIn) or 5 (MyProfile) sets
                // FreshInstallApplication and returns to the root page.
                var flow = isSubscribed ? PageFlow.MyProfile : (PageFlow)Preferences.Get("PageFlow", 0);
                if (flow is >= PageFlow.Registration and <= PageFlow.Subscription) Utility.ManageFlowData();
                else
                {
                    Utility.FreshInstallApplication = true;
                    await PopToRootAsync();
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(ManageFlowAsync));
            }
        }

        /// <summary>
        /// Replaces the whole root with a new navigation stack, so earlier pages can no longer be
        /// reached with back; offline, only the alert shows.
        /// </summary>
        public Command CMDHome => new Command(() =>
        {
            if (CheckInternet()) Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
        });

        public Command CMDRegister => new Command(async () =>
        {
            // IsBusyTask blocks double taps and is cleared in finally even when navigation throws;
            // CommandBuySubscription uses the same flag, so neither command runs while the other
            // is busy.
            if (IsBusyTask || !CheckInternet()) return;
            IsBusyTask = true;
            try
            {
                // Only a finished sign-up (stored 5) opens the profile; any other stored stage
                // opens sign-up.
                await PushAsync(Preferences.Get("PageFlow", 0) == (int)PageFlow.MyProfile ? new ProfileView() : new SignUpView());
            }
            catch (Exception ex) { Utility.GlobalError(ex, PageName, nameof(CMDRegister)); }
            finally { IsBusyTask = false; }
        });

        // The help/contact page (screens with their own help page declare their own CommandHelp).
        public Command CommandHelp => new Command(async () => await Browser.OpenAsync(Constants.OTPScreenHelp));
        /// <summary>
        /// Like the other commands in this class, each read of these getters builds a new Command.
        /// </summary>
        public Command CommandBannerTap => new Command(async () => await Browser.OpenAsync(Constants.Blog));
        public Command HideKeyboardCommand => new Command(HideKeyboard);
        #endregion

        #region Grades
        // Scores run 0-100; 0 means not scored.
        public string ManageGrading(decimal score) =>
            score <= 0 ? AppResource.NotAvailable : score >= 80 ? "A" : score >= 70 ? "B" : score >= 60 ? "C" : score >= 50 ? "D" : "F";

        // Green for A/B, amber for C/D, red for F, grey when not scored.
        public string Managesearchcolour(decimal score) =>
            score <= 0 ? AppResource.NotAvailableColour : score >= 70 ? AppResource.PreferredColor : score >= 50 ? "#E8A317" : AppResource.DontPreferedColor;
        #endregion

        #region Subscription
        // Subscribed while the stored expiry (UTC) is still ahead.
        public Task CheckSubscriptionIsValidOrnot()
        {
            // An empty, missing or unreadable date counts as not subscribed; the parsed value is
            // compared with UtcNow as is, which fits the UTC text that the writers below store.
            var subscribed = DateTime.TryParse(Preferences.Get("SubExpirationDate", string.Empty), out var end) && end > DateTime.UtcNow;
            Preferences.Set("IsSubscribed", subscribed);
            return Task.CompletedTask;
        }

        // The app-start check (Utility.CheckSubscriptionFromAdmin): the backend's end date (New York time) is kept, then checked as above.
        public async Task CheckSubscriptionFromAdmin()
        {
            try
            {
                // Q wraps the coordinates in quotes for the query; a null result, Data or
                // FreeSubscriptionStatus leaves status null, so neither write below happens.
                var status = (await amd.GetSubscriptionFromAdmin<SubscriptionAvailFromAdmin>(Utility.GetSubscriptionFromAdmin(Q(Latitude), Q(Longitude))).ConfigureAwait(false))?.Data?.FreeSubscriptionStatus;
                // Code 200 with a readable end stores it converted from New York time to UTC, code
                // 204 clears the stored date, and any other outcome keeps the previous one; unless
                // something throws, the validity check runs next.
                if (status?.Code == 200 && DateTime.TryParse(status.Details?.EndDatetime, out var end))
                    Preferences.Set("SubExpirationDate", TimeZoneInfo.ConvertTimeToUtc(end, TimeZoneInfo.FindSystemTimeZoneById("America/New_York")).ToString(DateFormat));
                else if (status?.Code == 204) Preferences.Set("SubExpirationDate", string.Empty);
                await CheckSubscriptionIsValidOrnot();
            }
            catch (Exception ex) { Utility.GlobalError(ex, PageName, nameof(CheckSubscriptionFromAdmin)); }
        }

        /// <summary>
        /// Asks first, and only Yes opens the resubscription page; IsBusyTask stops a second tap
        /// from stacking another alert or page.
        /// </summary>
        public Command CommandBuySubscription => new Command(async () =>
        {
            if (IsBusyTask) return;
            IsBusyTask = true;
            try
            {
                if (await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, Constants.SubscriptionAlertText, "Yes", "No"))
                    await PushAsync(new ReSubscriptionView());
            }
            catch (Exception ex) { Utility.GlobalError(ex, PageName, nameof(CommandBuySubscription)); }
            finally { IsBusyTask = false; }
        });

        /// <summary>
        /// Any platform other than Android gets the iOS product id.
        /// </summary>
        static string ProductId => DeviceInfo.Platform == DevicePlatform.Android ? Constants.ProductIdAndroidPlatform : Constants.ProductIdiOSPlatform;
        /// <summary>
        /// Uses the invariant culture, so 12.5 becomes "12.5" with a dot on any device locale, and
        /// null becomes an empty quoted string.
        /// </summary>
        static string Q(object value) => "\"" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) + "\"";

        // Buys the monthly subscription; only a completed purchase is reported to the backend and unlocks it here.
        // A refused purchase (InAppBillingPurchaseException) goes to the caller.
        public async Task PurchaseSubscription()
        {
            if (!CheckInternet()) return;
            try
            {
                // If connecting fails, the method returns quietly, and finally still disconnects.
                if (!await CrossInAppBilling.Current.ConnectAsync(true)) return;
                var purchase = await CrossInAppBilling.Current.PurchaseAsync(ProductId, ItemType.Subscription, string.Empty, string.Empty);
                // A null purchase returns with nothing stored or sent.
                if (purchase == null) return;
                // Any state other than Purchased or Restored is raised as a purchase error; the
                // catch below lets this and every other InAppBillingPurchaseException reach the
                // caller, while other errors are only logged.
                if (purchase.State != PurchaseState.Purchased && purchase.State != PurchaseState.Restored)
                    throw new InAppBillingPurchaseException(PurchaseError.GeneralError);
                // The end date is worked out here, one month from now in UTC; AddMonths clamps to
                // the month's last day, so a purchase on the 31st ends on the last day of the next
                // month when that month is shorter.
                var end = DateTime.UtcNow.AddMonths(1).ToString(DateFormat);
                // On Android, a purchase not yet acknowledged is finalized before anything is
                // stored; other platforms skip this step.
                if (DeviceInfo.Platform == DevicePlatform.Android && purchase.IsAcknowledged != true)
                    await CrossInAppBilling.Current.FinalizePurchaseAsync(purchase.PurchaseToken);
                // The subscription is unlocked on this device before the backend is told, so a
                // failed save below only shows the server's comment and leaves it active here.
                Subscribed(end);
                // Quantity goes as a bare number and the two booleans as unquoted lowercase true
                // or false; every other value is quoted with Q.
                var saved = await amd.BuySubscription<SubscriptionStatusResponseModel>(Utility.BuySubscription(Q(purchase.Id), Q(purchase.ProductId),
                    Q(purchase.TransactionDateUtc.ToString(DateFormat)), Q("Active"), Q(purchase.PurchaseToken), purchase.Quantity,
                    purchase.AutoRenewing.ToString().ToLower(), (purchase.IsAcknowledged ?? false).ToString().ToLower(), Q(Latitude), Q(Longitude), Q(end))).ConfigureAwait(false);
                if (saved?.Data?.SavePurchase?.Code != 200)
                    Alert(saved?.Data?.SavePurchase?.Comment ?? Utility.ServerSideIssueMessage);
                // Marshalled to the main thread because ConfigureAwait(false) above may have left
                // the UI thread.
                await MainThread.InvokeOnMainThreadAsync(PopToRootAsync);
            }
            catch (InAppBillingPurchaseException) { throw; }
            catch (Exception ex) { Utility.GlobalError(ex, PageName, nameof(PurchaseSubscription)); }
            finally { await CrossInAppBilling.Current.DisconnectAsync(); }
        }

        // Finds this account's subscription in the store again; renewing ones run on month by month.
        public async Task RestorePurchases()
        {
            try
            {
                // Offline, or when the store cannot be reached, the method returns with no change,
                // still disconnecting in finally.
                if (!CheckInternet() || !await CrossInAppBilling.Current.ConnectAsync(true)) return;
                // Only this app's product counts, and the newest transaction is used.
                var purchase = (await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription))?
                    .Where(p => p.ProductId == ProductId).OrderByDescending(p => p.TransactionDateUtc).FirstOrDefault();
                // For example, a transaction 40 days ago gives an end about 10 days ago; if it
                // auto-renews, the loop moves the end a month on to about 20 days ahead and it
                // counts as active, but without renewal it stays in the past. With no purchase the
                // end is DateTime.MinValue, which also fails.
                var end = purchase?.TransactionDateUtc.AddMonths(1) ?? DateTime.MinValue;
                while (purchase?.AutoRenewing == true && end < DateTime.UtcNow) end = end.AddMonths(1);
                if (end <= DateTime.UtcNow)
                {
                    Preferences.Set("IsSubscribed", false);
                    Alert("No active subscription was found to restore.");
                    return;
                }
                // Stored locally first, then reported to the backend as Active with the same end
                // text.
                Subscribed(end.ToString(DateFormat));
                await UpdateSubscriberStatus("Active", end.ToString(DateFormat));
                Alert("Your subscription has been restored.");
            }
            catch (Exception ex) { Utility.GlobalError(ex, PageName, nameof(RestorePurchases)); }
            finally { await CrossInAppBilling.Current.DisconnectAsync(); }
        }

        /// <summary>
        /// Purchase and restore both set all four keys through here, so the keys stay in step.
        /// </summary>
        static void Subscribed(string end)
        {
            Preferences.Set("SubExpirationDate", end);
            Preferences.Set("HasPurchasedSub", true);
            Preferences.Set("CheckSubStatus", true);
            Preferences.Set("IsSubscribed", true);
        }

        // Tells the backend the subscription's status and end date (UTC, yyyy-MM-dd HH:mm:ss).
        public async Task UpdateSubscriberStatus(string status, string endDate)
        {
            try
            {
                var result = await amd.UpdateSubscriber<UpdateSubscriberResponseModel>(Utility.UpdateSubscriber(Q(status), Q(Latitude), Q(Longitude), Q(endDate))).ConfigureAwait(false);
                // Only a null Data with the refresh flag set leads to the repeat call; other
                // failures end without any message.
                if (result?.Data == null && Utility.RefereshTokkenhit)
                {
                    Utility.RefereshTokkenhit = false;
                    await UpdateSubscriberStatus(status, endDate);
                }
            }
            catch (Exception ex) { Utility.GlobalError(ex, PageName, nameof(UpdateSubscriberStatus)); }
        }
        #endregion
    }
}
