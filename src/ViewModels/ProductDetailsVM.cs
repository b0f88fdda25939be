/*
 * Backs a product detail screen that shows one product's score, grade and Buy/Don't Buy state,
 * then lists related suggestions under Brand, Category or Keyword tabs loaded page by page from
 * the server. ManageFields receives the product, fills the score and preference display, and
 * starts CallSuggestions, which runs ManageSuggestions; that method appends new rows to
 * ItemsSourcesBinderCopy and points ItemsSourcesBinder at the same collection. Sort commands
 * replace ItemsSourcesBinder with ordered copies and restore the loaded order from
 * ItemsSourcesBinderCopy. ParentId, Flag, currentpagesize and IsSorted are shared by every reload,
 * and most commands share the IsBusyTask guard. Server calls retry once when
 * Utility.RefereshTokkenhit is set, and other commands handle add-to-list, store scope, voice
 * search and navigation.
 */
using BarcodeScanner.Mobile;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Globalization;
using SOLNERIO.Helper;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.ViewModels
{
    public partial class ProductDetailsVM : BaseViewModel
    {
        /// <summary>
        /// Passed to Utility.GlobalError by several handlers along with the method name, so logged
        /// errors show which screen and method failed.
        /// </summary>
        public const string PageName = "ProductDetailsVM";
        /// <summary>
        /// IsSoundWaveStart and IsSoundWaveStop are set as an opposite pair: start is true and stop
        /// is false while speech is being captured, and they swap once recognition ends, whether it
        /// succeeds or fails.
        /// </summary>
        bool isSoundWaveStart;

        public bool IsSoundWaveStart
        {
            get { return isSoundWaveStart; }
            set { isSoundWaveStart = value; OnPropertyChanged(); }
        }

        bool isSoundWaveStop;

        public bool IsSoundWaveStop
        {
            get { return isSoundWaveStop; }
            set { isSoundWaveStop = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Set to -1 when listening begins and back to 0 when recognition finishes, always together
        /// with IsAnimate, so the two together describe whether the listening animation runs.
        /// </summary>
        int repeatCount;

        public int RepeatCount
        {
            get { return repeatCount; }
            set { repeatCount = value; OnPropertyChanged(); }
        }
        bool isAnimate;

        public bool IsAnimate
        {
            get { return isAnimate; }
            set { isAnimate = value; OnPropertyChanged(); }
        }
        bool isVoiceToSearchPopup;

        public bool IsVoiceToSearchPopup
        {
            get { return isVoiceToSearchPopup; }
            set { isVoiceToSearchPopup = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Only the first entry is used: after a save attempt on iOS it is closed and removed from
        /// this list. Whatever adds entries must add them before SaveNewList finishes.
        /// </summary>
        public List<SwipeView> swipeViews { get; set; }

        /// <summary>
        /// Holds either the rounded score as text, such as "73", or AppResource.NotAvailable.
        /// RemoveProductFromPreferedorNot compares it with NotAvailable and parses it back to a
        /// decimal, so no other text should be stored here.
        /// </summary>
        string vScore;
        public string VScore
        {
            get { return vScore; }
            set
            {
                vScore = value; OnPropertyChanged();
            }
        }
        string listName;
        public string ListName
        {
            get { return listName; }
            set
            {
                listName = value; OnPropertyChanged();
            }
        }
        string grade;
        public string Grade
        {
            get { return grade; }
            set
            {
                grade = value; OnPropertyChanged();
            }
        }
        string parent;

        public string Parent
        {
            get { return parent; }
            set
            {
                parent = value; OnPropertyChanged();
            }
        }
        /// <summary>
        /// When true, an OK-only alert showing DisplayAlertOkMessage is visible; CommandOkPop sets
        /// it back to false and clears the message.
        /// </summary>
        bool isAlertOk;

        public bool IsAlertOk
        {
            get { return isAlertOk; }
            set { isAlertOk = value; OnPropertyChanged(); }
        }
        string checkImageSource;

        public string CheckImageSource
        {
            get { return checkImageSource; }
            set { checkImageSource = value; OnPropertyChanged(); }
        }
        string dontCheckImageSource;

        public string DontCheckImageSource
        {
            get { return dontCheckImageSource; }
            set { dontCheckImageSource = value; OnPropertyChanged(); }
        }
        string textColor;
        public string TextColor
        {
            get { return textColor; }
            set { textColor = value; OnPropertyChanged(); }
        }

        string gradeTextColor;
        public string GradeTextColor
        {
            get { return gradeTextColor; }
            set { gradeTextColor = value; OnPropertyChanged(); }
        }

        string parentTextColor;
        public string ParentTextColor
        {
            get { return parentTextColor; }
            set { parentTextColor = value; OnPropertyChanged(); }
        }


        /// <summary>
        /// The collection the suggestion list is bound to. After a load it is the same instance as
        /// ItemsSourcesBinderCopy; a sort replaces it with a new, separately ordered collection,
        /// and that link is broken until the next load or a return to the default order.
        /// </summary>
        ObservableCollection<ProductSuggestionsModel> itemsSourcesBinder;

        public ObservableCollection<ProductSuggestionsModel> ItemsSourcesBinder
        {
            get { return itemsSourcesBinder; }
            set { itemsSourcesBinder = value; OnPropertyChanged(); }
        }
        ObservableCollection<ProductSuggestionsModel> itemsSourcesBindertest;

        public ObservableCollection<ProductSuggestionsModel> ItemsSourcesBindertest
        {
            get { return itemsSourcesBindertest; }
            // Raises the change notification with the name "itemsSourcesBindertest", the field
            // name, instead of the property name.
            set { itemsSourcesBindertest = value; OnPropertyChanged("itemsSourcesBindertest"); }
        }

        /// <summary>
        /// Collects every row loaded since the last reset, in server order, across load-more pages.
        /// Tab switches, preference changes and store changes clear it before reloading page 1, and
        /// the sort commands copy it back to restore the default order.
        /// </summary>
        ObservableCollection<ProductSuggestionsModel> itemsSourcesBinderCopy;

        public ObservableCollection<ProductSuggestionsModel> ItemsSourcesBinderCopy
        {
            get { return itemsSourcesBinderCopy; }
            set { itemsSourcesBinderCopy = value; OnPropertyChanged(); }
        }
        bool isSuggestionsVisible;

        public bool IsSuggestionsVisible
        {
            get { return isSuggestionsVisible; }
            set { isSuggestionsVisible = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Shown only when a load returns nothing and ItemsSourcesBinder is still empty, so a later
        /// page that returns nothing keeps the rows already on screen.
        /// </summary>
        bool isNoSuggestionVisble;

        public bool IsNoSuggestionVisble
        {
            get { return isNoSuggestionVisble; }
            set { isNoSuggestionVisble = value; OnPropertyChanged(); }
        }

        string brandBackGround;

        public string BrandBackGround
        {
            get { return brandBackGround; }
            set { brandBackGround = value; OnPropertyChanged(); }
        }

        string categoryBackGround;

        public string CategoryBackGround
        {
            get { return categoryBackGround; }
            set { categoryBackGround = value; OnPropertyChanged(); }
        }

        string keywordBackground;
        public string KeywordBackground
        {
            get { return keywordBackground; }
            set { keywordBackground = value; OnPropertyChanged(); }
        }

        string keywordBorder;

        public string KeywordBorder
        {
            get { return keywordBorder; }
            set { keywordBorder = value; OnPropertyChanged(); }
        }
        string categoryBorder;

        public string CategoryBorder
        {
            get { return categoryBorder; }
            set { categoryBorder = value; OnPropertyChanged(); }
        }
        string brandBorder;

        public string BrandBorder
        {
            get { return brandBorder; }
            set { brandBorder = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Tracks which of the three tabs is selected. The tab commands switch only when their own
        /// flag is false, so tapping the active tab again does nothing, and SortingClicked reads
        /// IsBrandActivated.
        /// </summary>
        public bool IsBrandActivated { get; set; }
        public bool IsCategoryActivated { get; set; }
        public bool IsKeywordActivated { get; set; }

        #region Incoming Parameters

        /// <summary>
        /// The list type sent to the server with each suggestions request. It starts as "brand" and
        /// is replaced by the command parameter of the tab the user picks. ManageSuggestions
        /// compares it with "category", "keyword" and the lowered BrandFilter text.
        /// </summary>
        string flag;
        public string Flag
        {
            get { return flag; }
            set { flag = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Id of the product shown on this screen. ManageFields sets it, and every suggestions
        /// reload, preference save and preference removal sends it.
        /// </summary>
        int parentId;
        public int ParentId
        {
            get { return parentId; }
            set { parentId = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Sort state of the Brand-tab list: 0 is server order, 1 is ascending by name, 2 is
        /// descending. SortingClicked and CMDSortingByScore step it 0, 1, 2, 0, and
        /// ManageSuggestions reapplies a name sort after each load when it is not 0.
        /// </summary>
        int isSorted;
        public int IsSorted
        {
            get { return isSorted; }
            set { isSorted = value; OnPropertyChanged(); }
        }

        #endregion
        string frameBorderColor;

        public string FrameBorderColor
        {
            get { return frameBorderColor; }
            set
            {
                frameBorderColor = value; OnPropertyChanged();
            }
        }

        string suggestionsHeading;

        public string SuggestionsHeading
        {
            get { return suggestionsHeading; }
            set
            {
                suggestionsHeading = value; OnPropertyChanged();
            }
        }

        string sortNaming;
        public string SortNaming
        {
            get { return sortNaming; }
            set
            {
                sortNaming = value; OnPropertyChanged();
            }
        }

        string sortIcon;
        public string SortIcon
        {
            get { return sortIcon; }
            set
            {
                sortIcon = value; OnPropertyChanged();
            }
        }
        bool isKeywordVisible;

        public bool IsKeywordVisible
        {
            get { return isKeywordVisible; }
            set { isKeywordVisible = value; OnPropertyChanged(); }
        }
        bool isBrandVisible;

        public bool IsBrandVisible
        {
            get { return isBrandVisible; }
            set { isBrandVisible = value; OnPropertyChanged(); }
        }
        string scoreColour;
        public string ScoreColour
        {
            get { return scoreColour; }
            set { scoreColour = value; OnPropertyChanged(); }
        }
        string selectStore;
        public string SelectStore
        {
            get { return selectStore; }
            set { selectStore = value; OnPropertyChanged(); }
        }

        string sortText;
        public string SortText
        {
            get { return sortText; }
            set { sortText = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Separate sort state used only by SortData, which steps it 0 to 1 (ascending), 1 to 2
        /// (server order) and 2 to 0 (descending).
        /// </summary>
        int isSorteddata;
        public int IsSorteddata
        {
            get { return isSorteddata; }
            set { isSorteddata = value; OnPropertyChanged(); }
        }

        #region IsProducts Pfferedornot

        bool isSavedInPreferedorDont;

        public bool IsSavedInPreferedorDont
        {
            get { return isSavedInPreferedorDont; }
            set { isSavedInPreferedorDont = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Buy/Don't Buy state of the product: 0 is neither, 1 is preferred (check icon), 2 is not
        /// preferred (red cross). CMDCheckedClick and CMDDontPrefered read it to choose between
        /// saving a new state and removing the current one.
        /// </summary>
        int preferedOrDontPreferedFlag;
        public int PreferedOrDontPreferedFlag
        {
            get { return preferedOrDontPreferedFlag; }
            set { preferedOrDontPreferedFlag = value; OnPropertyChanged(); }
        }
        #endregion

        #region AddLists Razor Related

        bool isAddtoListVisible;

        public bool IsAddtoListVisible
        {
            get { return isAddtoListVisible; }
            set { isAddtoListVisible = value; OnPropertyChanged(); }
        }
        bool isExistingListVisible;

        public bool IsExistingListVisible
        {
            get { return isExistingListVisible; }
            set { isExistingListVisible = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// AddToListName holds the tapped suggestion's name and AddToListType holds the tab heading
        /// at that moment. CommandListTap and CommandSubmit lower the type and switch on it to
        /// decide which SaveNewList argument gets the name.
        /// </summary>
        string addToListName;

        public string AddToListName
        {
            get { return addToListName; }
            set { addToListName = value; OnPropertyChanged(); }
        }

        string addToListType;

        public string AddToListType
        {
            get { return addToListType; }
            set { addToListType = value; OnPropertyChanged(); }
        }

        ObservableCollection<ExistingListModel> existingListSource;
        public ObservableCollection<ExistingListModel> ExistingListSource
        {
            get { return existingListSource; }
            set { existingListSource = value; OnPropertyChanged(); }
        }

        string newListName;

        public string NewListName
        {
            get { return newListName; }
            set
            {
                // The field is set and the change is raised before the button colour is chosen, so
                // the colour follows the text on every assignment. Clearing the name after a
                // submit also resets the button to the plain colour.
                newListName = value;
                OnPropertyChanged();
                if (!string.IsNullOrEmpty(NewListName))
                {
                    BackgroundColour = AppResource.BtnSuccessBackground;
                }
                else
                {
                    BackgroundColour = AppResource.BtnBackgrund;
                }
            }
        }

        string backgroundColour;

        public string BackgroundColour
        {
            get { return backgroundColour; }
            set { backgroundColour = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 39 when the score is not available and 65 when a number is shown, as set by
        /// ManageFields.
        /// </summary>
        int fontSizeScore;

        public int FontSizeScore
        {
            get { return fontSizeScore; }
            set { fontSizeScore = value; OnPropertyChanged(); }
        }

        bool isSubscribed;
        public bool IsSubscribed
        {
            get { return isSubscribed; }
            set { isSubscribed = value; OnPropertyChanged(); }
        }
        bool isVScoreVisible;

        public bool IsVScoreVisible
        {
            get { return isVScoreVisible; }
            set
            {
                isVScoreVisible = value; OnPropertyChanged();
            }
        }
        bool isSubscriped;
        public bool IsSubscriped
        {
            get { return isSubscriped; }
            set { isSubscriped = value; OnPropertyChanged(); }
        }


        bool isRatingVisible;

        public bool IsRatingVisible
        {
            get { return isRatingVisible; }
            set { isRatingVisible = value; OnPropertyChanged(); }
        }

        #endregion
        /// <summary>
        /// Shown when the last page held more than 19 rows, that is a full page of 20, so there may
        /// be more to fetch; hidden on an empty page or a 204 answer.
        /// </summary>
        bool isLoadMoreVisible;

        public bool IsLoadMoreVisible
        {
            get
            {
                return isLoadMoreVisible;
            }
            set
            {
                isLoadMoreVisible = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// PageSize is the rows requested per page. currentpagesize is the 1-based page number: tab
        /// switches and preference or store changes reset it to 1, and CommandLoadMore adds 1
        /// before each fetch.
        /// </summary>
        public int PageSize = 20;
        public int currentpagesize = 1;

        public ProductDetailsVM()
        {
            try
            {
                // Both server calls run on a pool thread and are not awaited, so the constructor
                // returns before lists or subscription state arrive, and the second call starts
                // only after GetFavoriteLists completes. Failures inside that task are not passed
                // to the catch below.
                DisableMainGrid = true;
                _ = Task.Run(async () =>
                {
                    await GetFavoriteLists();
                    await CheckSubscriptionIsValidOrnot();
                });


                // Starts on the Brand tab: brand highlighted, the others gray, Flag set to "brand"
                // and no sort. ManageFields later loads suggestions using this Flag unless a tab
                // command has changed it.
                IsBrandActivated = true;
                IsCategoryActivated = false;
                IsKeywordActivated = false;
                IsKeywordVisible = false;
                IsBrandVisible = true;
                CheckImageSource = AppResource.NormalCheck;
                DontCheckImageSource = AppResource.WrongIcon;
                SortIcon = AppResource.DefaultSortIcon;
                IsSuggestionsVisible = false;
                IsNoSuggestionVisble = false;

                BrandBorder = AppResource.CompanyBorder;
                BrandBackGround = AppResource.CompanyBackground;
                CategoryBorder = AppResource.LightGray;
                CategoryBackGround = AppResource.Gray;
                KeywordBorder = AppResource.LightGray;
                KeywordBackground = AppResource.Gray;
                Flag = "brand";
                IsSorted = 0;

                SuggestionsHeading = "Brand";
                SortNaming = "Qty";
                // The collections are created here because later code calls Clear, Add, Count and
                // FirstOrDefault on them without null checks.
                ExistingListSource = new ObservableCollection<ExistingListModel>();
                ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>();
                ItemsSourcesBinderCopy = new ObservableCollection<ProductSuggestionsModel>();
                swipeViews = new List<SwipeView>();
                BackgroundColour = AppResource.BtnBackgrund;
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }

        /// <summary>
        /// Replaces the whole main page with a fresh NavigationPage holding the scanner view,
        /// instead of pushing onto the current stack, so the existing navigation history is
        /// dropped.
        /// </summary>
        [RelayCommand]
        public void NewfloatingScanner()
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }

        #region Voice Search Mehods

        [RelayCommand]
        public async Task ListenWithNavigate()
        {
            // Shows the voice popup and starts the wave animation before listening begins.
            // CancellationToken.None means listening ends only when the recognizer stops by
            // itself.
            RepeatCount = -1;
            IsAnimate = true;
            DisableMainGrid = false;
            IsVoiceToSearchPopup = true;
            IsSoundWaveStop = false;
            IsSoundWaveStart = true;
          await  ListenthatWithNavigate(CancellationToken.None);
        }

        public async Task ListenthatWithNavigate(CancellationToken cancellationToken)
        {
            try
            {
                // Vibrates as feedback, clears the popup text, then stops any listening session
                // that is still running before the permission check and the new ListenAsync call.
                Vibrate();
                RepeatCount = -1;
                IsAnimate = true;
                SearchPopText = string.Empty;
                SpeekIsOn = true;
                await SpeechToText.StopListenAsync();
                // Without microphone and speech permission a short toast is shown and the method
                // returns; the popup and animation flags set by the caller stay as they are.
                var isGranted = await SpeechToText.RequestPermissions(cancellationToken);
                if (!isGranted)
                {
                    await Toast.Make("Permission not granted", ToastDuration.Short).Show(cancellationToken);
                    return;
                }

                // Recognition uses the en-US culture. Each partial result is appended to
                // RecognitionTextSpeech with a trailing space, so partials "organic" and "milk"
                // give "organic milk ". The final text is read from recognitionResult instead.
                var recognitionResult = await SpeechToText.ListenAsync(
                                CultureInfo.GetCultureInfo("en-US"),
                                new Progress<string>(partialText =>
                                {
                                    RecognitionTextSpeech = RecognitionTextSpeech + partialText + " ";

                                }), cancellationToken);
                // On success the animation is stopped, the recognized text is shown in the popup,
                // and that text is passed to SpeechShowSuggestions with an empty second argument.
                if (recognitionResult.IsSuccessful)
                {
                    RepeatCount = 0;
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    IsAnimate = false;
                    SearchPopText = recognitionResult.Text;
                    await SpeechShowSuggestions(recognitionResult.Text, string.Empty);

                }
                else
                {

                    // On failure the animation is stopped and the recognizer's exception message
                    // is shown as a toast, or a generic message when it has no exception.
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    RepeatCount = 0;
                    IsAnimate = false;
                    await Toast.Make(recognitionResult.Exception?.Message ?? "Unable to recognize speech", ToastDuration.Short).Show(cancellationToken);
                }

            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
            finally
            {
                // The loader is hidden whatever the outcome, including the early return when
                // permission is refused.
                IsLoader = false;
            }
        }
        #endregion

        #region Manage Read And Sort By QTY

        /// <summary>
        /// Replaces ItemsSourcesBinder with a new collection ordered by Productname using the
        /// default, culture-aware string comparison. The new collection is no longer the same
        /// instance as ItemsSourcesBinderCopy, so later loads do not change it until the next
        /// assignment.
        /// </summary>
        public void AscendingSort()
        {
            List<ProductSuggestionsModel> tempProductFamilyList = new List<ProductSuggestionsModel>();
            try
            {
                // The rows are copied on the calling thread before the pool task starts, so the
                // task sorts that snapshot and does not read the live collection.
                tempProductFamilyList = new List<ProductSuggestionsModel>(ItemsSourcesBinder);

               // The calling thread blocks for up to 5000 ms waiting for the sort. If it takes
               // longer, the method returns and the task keeps running, and the finally block
               // hides the loader before the task does.
               Task.Run(new Action(() =>
                {
                    IsLoader = true;
                    ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(tempProductFamilyList.OrderBy(item => item.Productname));
                    IsLoader = false;
                })).Wait(5000);
            }
            catch (Exception ex)
            {
                IsLoader = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Sorts by Productname from Z to A: passing y before x to CompareTo reverses the usual
        /// order. The work is posted to the main thread, so the method returns, and its finally
        /// hides the loader, before the reorder happens.
        /// </summary>
        public void DescendingSort()
        {
            List<ProductSuggestionsModel> tempProductFamilyList = new List<ProductSuggestionsModel>();
            try
            {
                MainThread.BeginInvokeOnMainThread(new Action(() =>
                {
                    // The snapshot is taken inside the posted action, so it reflects the
                    // collection as it is when the main thread runs the action, not when the
                    // method was called.
                    tempProductFamilyList = new List<ProductSuggestionsModel>(ItemsSourcesBinder);
                    tempProductFamilyList.Sort((x, y) => y.Productname.CompareTo(x.Productname));
                    ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(tempProductFamilyList);
                }));

            }
            catch (Exception ex)
            {
                IsLoader = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion

        #region Manage Data On Page Load

        /// <summary>
        /// async void, so callers cannot await it or see its errors. ManageSuggestions catches its
        /// own exceptions, and ConfigureAwait(true) brings the continuation back to the caller's
        /// context. Flag.ToString() throws if Flag is null.
        /// </summary>
        public async void CallSuggestions()
        {
            await ManageSuggestions(ParentId, Flag.ToString(), currentpagesize, PageSize).ConfigureAwait(true);
        }
        #endregion


        #region Save To List Mehtod

        /// <summary>
        /// Adds a product to an existing list, or creates a new list with it, and shows the
        /// server's answer in a popup that hides itself after three seconds. Callers pass the name
        /// in the brand, keyword or category slot that matches the tab, and either a real list_id
        /// with an empty newlistname or "0" with the new name.
        /// </summary>
        public async Task SaveNewList(string brand, string parent, string keyword, string category, string newlistname, string list_id, string add_Screen, string upc)
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    // Most values are wrapped in literal double quotes before Utility.SaveNewList
                    // builds the request. The list name goes through JsonConvert instead, so its
                    // quotes and backslashes are escaped: My "best" list becomes "My \"best\"
                    // list", and null becomes "". Latitude and Longitude are sent as quoted text
                    // too. After ConfigureAwait(false) the rest may run on a pool thread.
                    var result = await amd.SaveNewList<SaveListResponseModel>(Utility.SaveNewList("\"" + brand + "\"", "\"" + parent + "\"", "\"" + keyword + "\"", "\"" + category + "\"", JsonConvert.SerializeObject(newlistname ?? string.Empty), "\"" + list_id + "\"", "\"" + add_Screen + "\"", "\"" + Latitude.ToString() + "\"", "\"" + Longitude.ToString() + "\"", "\"" + upc + "\"")).ConfigureAwait(false);
                    if (result != null)
                    {
                        Utility.HideKeyboard();
                        if (result.Data != null)
                        {
                            if (result.Data.SaveListItems != null)
                            {
                                // MasterListId is non-zero when the user picked an existing list
                                // (CommandListTap) and 0 for a new list (CommandSubmit), so the
                                // go-to-list option is offered only for an existing list.
                                if (MasterListId != 0)
                                {
                                    IsGotoListVisible = true;
                                }
                                else
                                {
                                    IsGotoListVisible = false;
                                }
                                IsAddListVisible = false;
                                IsAddtoListVisible = false;
                                IsExistingListVisible = false;
                                IsAddtoListOkPopupVisible = true;
                                // Known codes only choose the message: 200 means a list was
                                // created, so the saved lists are fetched again to include it; 201
                                // and 204 mean the item was added, 201 naming ListName; 206 and
                                // 208 mean the list or the item already exists.
                                switch (result.Data.SaveListItems.Code)
                                {
                                    case 200:
                                        await FetchExistingList().ConfigureAwait(true);
                                        ItemAddToListSavedMessage = AppResource.ListCreated;
                                        break;
                                    case 201:
                                        ItemAddToListSavedMessage = AppResource.ItemAdded + " " + ListName;
                                        break;
                                    case 204:
                                        ItemAddToListSavedMessage = AppResource.ItemAdded;
                                        break;
                                    case 206:
                                        ItemAddToListSavedMessage = AppResource.ListAlreadyExist;
                                        break;
                                    case 208:
                                        ItemAddToListSavedMessage = AppResource.ItemAlreadyExist;
                                        break;
                                    // Any other code reopens the add-to-list panel and the
                                    // existing-list panel and shows the server's Comment text in
                                    // the OK alert, so the user can try again.
                                    default:
                                        IsAddListVisible = false;
                                        IsAddtoListVisible = true;
                                        IsExistingListVisible = true;
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = result.Data.SaveListItems.Comment;
                                        break;
                                }
                                // ClosePopUp only schedules the popup to hide after three seconds
                                // and returns at once, so this method finishes while the message
                                // is still shown.
                                await ClosePopUp().ConfigureAwait(true); return;


                            }
                        }
                        else
                        {
                            // A response without Data may mean the session token was just
                            // refreshed. The flag is cleared before the single retry, so a second
                            // failure falls through to the server-issue alert rather than looping.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await SaveNewList(brand, parent, keyword, category, newlistname, list_id, add_Screen, upc);
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsLoader = false; ;
                Utility.GlobalError(ex);
            }
            finally
            {
                try
                {
                    // Runs even after an exception or an early return. On iOS the first swipe view
                    // in swipeViews is closed with animation and removed from the list on the main
                    // thread; on other platforms swipeViews is left untouched.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        MainThread.BeginInvokeOnMainThread(new Action(() =>
                        {
                            swipeViews[0].Close(true);
                            swipeViews.Remove(swipeViews[0]);
                        }));
                    }
                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex);
                }
                IsLoader = false; ;
            }
        }
        /// <summary>
        /// The one-shot timer hides the result popup and clears its message after three seconds;
        /// returning false from the callback stops the timer from repeating. The Task returned here
        /// is already complete and does not track the timer.
        /// </summary>
        public Task ClosePopUp()
        {
            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                IsAddtoListOkPopupVisible = false;
                ItemAddToListSavedMessage = string.Empty;
                return false;
            });

            return Task.CompletedTask;

        }
        #endregion

        #region Fetch Existing List From API
        /// <summary>
        /// Reloads the user's saved lists. Only a 200 answer with at least one entry changes
        /// ExistingListSource, so an empty answer keeps the previous lists on screen.
        /// </summary>
        public async Task FetchExistingList()
        {
            try
            {
                if (CheckInternet())
                {
                    var result = await amd.FetcheSavedList<FetchSavedListResponseModel>(Utility.FetchedSavedList()).ConfigureAwait(false);
                    if (result != null)
                    {
                        if (result.Data != null)
                        {
                            if (result.Data.CustomerList != null)
                            {
                                if (result.Data.CustomerList.Code == 200)
                                {
                                    if (result.Data.CustomerList.Details != null)
                                    {
                                        if (result.Data.CustomerList.Details.Count > 0)
                                        {

                                            // The new rows are built in a separate collection off
                                            // the UI thread and each gets CommandListTap, so
                                            // tapping a list in the picker calls back into this
                                            // view model with that list.
                                            var _ExistingListSource = new ObservableCollection<ExistingListModel>();

                                            if (ExistingListSource != null || ExistingListSource.Count > 0)
                                            {
                                                MainThread.BeginInvokeOnMainThread(new Action(() =>
                                                {
                                                    ExistingListSource.Clear();
                                                }));
                                            }

                                            foreach (var item in result.Data.CustomerList.Details)
                                            {
                                                ExistingListModel existingListModel = new ExistingListModel();
                                                existingListModel.Name = item.Name;
                                                existingListModel.Id = item.List_id;
                                                existingListModel.CommandListTap = CommandListTap;
                                                _ExistingListSource.Add(existingListModel);
                                            }
                                            // Two posts run in order on the main thread: the old
                                            // collection is cleared, then the property is pointed
                                            // at the new one, raising a change for the bound
                                            // picker.
                                            MainThread.BeginInvokeOnMainThread(new Action(() =>
                                            {
                                                ExistingListSource = _ExistingListSource;
                                            }));

                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // The same single refresh-token retry as in SaveNewList. When the flag
                            // is not set, nothing is shown.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await FetchExistingList();
                            }

                        }

                    }
                    else
                    {
                        IsAlertOk = true;
                        DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }

        }
        #endregion

        /// <summary>
        /// Fills the product header from navigation arguments and then starts loading suggestions.
        /// Score is text; "0" means not available. Prefereed is "0", "1" or "2", matching
        /// PreferedOrDontPreferedFlag; any other value leaves the preference display at its
        /// defaults.
        /// </summary>
        public void ManageFields(string Productname, string Score, int ParentIdd, int PrimaryId, string Prefereed)
        {
            try
            {
                // A zero score shows the not-available text in the smaller font, and the grade
                // says not available as well.
                if (Score == "0")
                {
                    VScore = AppResource.NotAvailable;
                    TextColor = AppResource.NotAvailableColour;
                    FontSizeScore = 39;
                    Grade = AppResource.NotAvailable;
                    GradeTextColor = AppResource.NotAvailableColour;
                }
                else
                {
                    // Grade and colour come from the unrounded score; VScore shows the rounded
                    // value. Score "72.6" becomes "73". Math.Round rounds halves to even, so
                    // "72.5" shows "72" and "73.5" shows "74". Convert parses using the current
                    // culture.
                    Grade = ManageGrading(Convert.ToDecimal(Score));
                    TextColor = GradeTextColor = Managesearchcolour(Convert.ToDecimal(Score));
                    VScore = Math.Round(Convert.ToDouble(Score)).ToString();
                    FontSizeScore = 65;
                }


                Parent = Productname;
                ParentId = ParentIdd;
                // A saved preference overrides the score colours chosen above: "1" turns the
                // frame, score, grade and name green-style PreferredColor with a check icon, "2"
                // uses DontPreferedColor with a red cross, and "0" keeps the score colours and
                // sets a white frame and name.
                switch (Prefereed)
                {
                    case "1":
                        IsSavedInPreferedorDont = true;
                        PreferedOrDontPreferedFlag = 1;
                        CheckImageSource = AppResource.CheckIcon;
                        DontCheckImageSource = AppResource.WrongIcon;
                        FrameBorderColor = AppResource.PreferredColor;
                        TextColor = AppResource.PreferredColor;
                        ParentTextColor = AppResource.PreferredColor;
                        GradeTextColor = AppResource.PreferredColor;
                        TextColor = AppResource.PreferredColor;

                        break;
                    case "2":
                        IsSavedInPreferedorDont = true;
                        PreferedOrDontPreferedFlag = 2;
                        CheckImageSource = AppResource.NormalCheck;
                        DontCheckImageSource = AppResource.RedCrossIcon;
                        FrameBorderColor = AppResource.DontPreferedColor;
                        TextColor = AppResource.DontPreferedColor;
                        ParentTextColor = AppResource.DontPreferedColor;
                        GradeTextColor = AppResource.DontPreferedColor;
                        TextColor = AppResource.DontPreferedColor;

                        break;
                    case "0":
                        PreferedOrDontPreferedFlag = 0;

                        IsSavedInPreferedorDont = false;
                        CheckImageSource = AppResource.NormalCheck;
                        DontCheckImageSource = AppResource.WrongIcon;
                        FrameBorderColor = AppResource.DontPreferedColor;
                        ParentTextColor = AppResource.WhiteColor;
                        FrameBorderColor = AppResource.WhiteColor;

                        break;
                }

                // ParentId was set just above, so the suggestions request is made for this product
                // with the current Flag and page values.
                CallSuggestions();
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, "ManageFields");
            }
        }

        /// <summary>
        /// Gates Brand-tab results on the "IsSubscribed" preference. Subscribers see the list, with
        /// load-more shown when count is over 19. Other users get the list and load-more hidden and
        /// IsSubscribed set to true, despite the preference being false.
        /// </summary>
        public void Subscriptionlock(double count)
        {
            if (Preferences.Get("IsSubscribed", false))
            {
                IsSuggestionsVisible = true;
                if(count > 19)
                {
                    IsLoadMoreVisible = true;
                }
                else
                {
                    IsLoadMoreVisible = false;
                }
                IsSubscribed = false;
            }
            else
            {
                IsLoadMoreVisible = false;
                IsSuggestionsVisible = false;
                IsSubscribed = true;
            }

        }
        /// <summary>
        /// Fetches one page of suggestions of the given Type for ParentId and appends rows not
        /// already listed. Callers that want a fresh list must clear both collections and pass page
        /// 1 first. Code 200 fills rows, 204 or a missing ParentDetail means no more rows, and a
        /// missing Data triggers one refresh-token retry or an alert.
        /// </summary>
        public async Task ManageSuggestions(int ParentId, string Type, int currentpage, int pagesize)
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    // The type is sent in literal quotes. After ConfigureAwait(false) the rest may
                    // run on a pool thread, which is why adds to the bound collection are posted
                    // to the main thread below.
                    var result = await amd.ParentSuggestions<ProductDetailsResponseModel>(Utility.ParentSuggestions(ParentId.ToString() ?? "", "\"" + Type + "\"", currentpage , pagesize)).ConfigureAwait(false);
                    if (result != null)
                    {
                        if (result.Data != null)
                        {
                            if (result.Data.ParentDetail != null)
                            {
                                switch (result.Data.ParentDetail.Code)
                                {
                                    case 200:
                                        // The Brand tab goes through Subscriptionlock, which can
                                        // hide the list for non-subscribers. Other tabs show the
                                        // list regardless of subscription.
                                        if (Type == AppResource.BrandFilter.ToLower())
                                        {
                                            Subscriptionlock(result.Data.ParentDetail.DetailsList.Count);
                                        }
                                        else
                                        {
                                            IsSuggestionsVisible = true;
                                            IsNoSuggestionVisble = false;
                                        }

                                        // Category and keyword pages show load-more only when they
                                        // came back full, more than 19 rows. The brand case
                                        // already set it inside Subscriptionlock.
                                        if (Type == "category" || Type == "keyword")
                                        {
                                            if (result.Data.ParentDetail.DetailsList.Count >19)
                                            {
                                                IsLoadMoreVisible = true;
                                            }
                                            else
                                            {
                                                IsLoadMoreVisible = false;
                                            }
                                        }

                                        foreach (var item in result.Data.ParentDetail.DetailsList)
                                        {
                                            ProductSuggestionsModel productSuggestionsModel = new();
                                            productSuggestionsModel.Productname = item.Value;
                                            productSuggestionsModel.ParentId = Convert.ToInt32(item.Parent_id);
                                            productSuggestionsModel.PrimaryId = item.Primary_id;
                                            productSuggestionsModel.Categoryid = item.Category_id;
                                            // A server score of "0" is shown as not available; any
                                            // other score is rounded to a whole number, with
                                            // halves to even, so "81.5" shows "82" and "80.5"
                                            // shows "80".
                                            if (item.Score == "0")
                                            {
                                                productSuggestionsModel.Score = AppResource.NotAvailable;
                                            }
                                            else
                                            {
                                                productSuggestionsModel.Score = Math.Round(Convert.ToDecimal(item.Score)).ToString();
                                            }

                                            // Rows without a score get the not-available colour;
                                            // the others get a colour from the rounded score. The
                                            // value ngg is computed but not used.
                                            if(productSuggestionsModel.Score == AppResource.NotAvailable)
                                            {
                                                string ngg = Managesearchcolour(0);
                                                productSuggestionsModel.ScoreColour = AppResource.NotAvailableColour;
                                            }
                                            else
                                            {
                                                string pp = Managesearchcolour(Convert.ToDecimal(productSuggestionsModel.Score));
                                                productSuggestionsModel.ScoreColour = pp;
                                            }
                                            productSuggestionsModel.IsSeperatorVisible = true;
                                            productSuggestionsModel.IsPreferred = item.Preferred;
                                            productSuggestionsModel.Parent = item.Parent;
                                            productSuggestionsModel.Category = item.Category;
                                            productSuggestionsModel.CommandSuggestionsTap = CommandSuggestionsTap;
                                            productSuggestionsModel.CommandAddtoList = CommandAddtoList;
                                            // Preferred "1" shows a check icon and "2" a red
                                            // cross; "0" hides the icon. Other values leave the
                                            // icon properties at their defaults.
                                            switch (item.Preferred)
                                            {
                                                case "0":
                                                    productSuggestionsModel.PreferedOrNotSource = string.Empty;
                                                    productSuggestionsModel.IsPreferedOrNotVisible = false;

                                                    break;
                                                case "1":

                                                    productSuggestionsModel.PreferedOrNotSource = AppResource.CheckIcon;
                                                    productSuggestionsModel.IsPreferedOrNotVisible = true;

                                                    break;
                                                case "2":
                                                    productSuggestionsModel.PreferedOrNotSource = AppResource.RedCrossIcon;
                                                    productSuggestionsModel.IsPreferedOrNotVisible = true;

                                                    break;
                                            }
                                            // Skips a row when ItemsSourcesBinder already holds
                                            // one with the same name, compared case-insensitively,
                                            // and the same parent id. This keeps rows from earlier
                                            // pages from repeating when load-more fetches again.
                                            var value = ItemsSourcesBinder.FirstOrDefault(x => x.Productname.ToLower() == item.Value.ToLower() && x.ParentId == Convert.ToInt32(item.Parent_id));
                                            if (value == null)
                                            {
                                                MainThread.BeginInvokeOnMainThread(new Action(() =>
                                                {
                                                    ItemsSourcesBinderCopy.Add(productSuggestionsModel);
                                                }));


                                            }


                                        }
                       
                                        // After this, ItemsSourcesBinder and
                                        // ItemsSourcesBinderCopy are the same collection, so rows
                                        // posted to the copy above appear in the list as the main
                                        // thread adds them, and a Clear on either empties both.
                                        ItemsSourcesBinder = ItemsSourcesBinderCopy;
                                        // Keeps the user's chosen name order after each load: 1
                                        // re-sorts ascending on the main thread and 2 descending.
                                        // Either way ItemsSourcesBinder becomes a new sorted
                                        // collection, separate from the copy again.
                                        if (IsSorted != 0)
                                        {
                                            switch (IsSorted)
                                            {
                                                case 1:
                                                    MainThread.BeginInvokeOnMainThread(AscendingSort);
                                                    break;
                                                case 2:
                                                    DescendingSort();
                                                    break;
                                            }
                                        }
                                        break;
                                    // 204 means nothing more to load. The empty-state message
                                    // appears only when no rows are on screen, so running past the
                                    // last page keeps the earlier pages visible.
                                    case 204:
                                        IsLoadMoreVisible = false;
                                        if (ItemsSourcesBinder.Count == 0)
                                        {
                                            IsSuggestionsVisible = false;
                                            IsNoSuggestionVisble = true;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                IsLoadMoreVisible = false;
                                if (ItemsSourcesBinder.Count == 0)
                                {
                                    IsSuggestionsVisible = false;
                                    IsNoSuggestionVisble = true;
                                }

                            }


                        }
                        else
                        {
                            // The list is hidden before the retry, so a retry that succeeds must
                            // show it again through the 200 branch.
                            IsSuggestionsVisible = false;
                            IsNoSuggestionVisble = true;
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await ManageSuggestions(ParentId, Type, currentpage, pagesize);
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsLoader = false; ;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsLoader = false; ;
            }
        }

        /// <summary>
        /// Saves the product as preferred, sending ParentId with the value 0 plus the location. On
        /// code 200 it switches to the check state (flag 1) and reloads suggestions from page 1,
        /// because the server's preferred markers may have changed.
        /// </summary>
        public async Task checkprefered()
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    var result = await amd.SavePreferedList<SavePreferedListModel>(Utility.SavePreferedData("\"" + ParentId.ToString() + "\"", 0.ToString() ?? "", "\"" + Latitude.ToString() + "\"", "\"" + Longitude.ToString() + "\"")).ConfigureAwait(false);
                    if (result != null)
                    {
                        if (result.Data != null)
                        {
                            // CreatePreference and Preference are read without null checks here,
                            // so an answer with Data but without them ends in the catch block.
                            if (result.Data.CreatePreference.Preference.Code == 200)
                            {
                                IsSavedInPreferedorDont = true;
                                PreferedOrDontPreferedFlag = 1;
                                CheckImageSource = AppResource.CheckIcon;
                                DontCheckImageSource = AppResource.WrongIcon;
                                FrameBorderColor = AppResource.PreferredColor;
                                TextColor = AppResource.PreferredColor;
                                ParentTextColor = AppResource.PreferredColor;
                                GradeTextColor = AppResource.PreferredColor;

                                // Both lists are cleared on the main thread before the reload.
                                // Since the clear is posted, the request below may be sent before
                                // it runs.
                                MainThread.BeginInvokeOnMainThread(new Action(() =>
                                {
                                    ItemsSourcesBinder.Clear();
                                    ItemsSourcesBinderCopy.Clear();
                                }));


                                // The assignment inside the call resets currentpagesize to 1, so a
                                // later load-more continues from page 2.
                                await ManageSuggestions(ParentId, Flag.ToString(), currentpagesize = 1, 20).ConfigureAwait(true);

                                // Records in app preferences that a Buy/Don't Buy status changed,
                                // for other code that reads the "IsPreferredStatusChange" key.
                                Preferences.Set("IsPreferredStatusChange", true);
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = result.Data.CreatePreference.Preference.Comment;
                            }
                        }
                        else
                        {
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await checkprefered();
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsLoader = false; ;
                Utility.GlobalError(ex, PageName, "checkprefered");
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Saves the product as not preferred, sending the value 1. On code 200 it switches to the
        /// red-cross state (flag 2), recolours the header with DontPreferedColor and reloads
        /// suggestions from page 1.
        /// </summary>
        public async Task DontCheckedClick()
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    var result = await amd.SavePreferedList<SavePreferedListModel>(Utility.SavePreferedData("\"" + ParentId.ToString() + "\"", 1.ToString() ?? "", "\"" + Latitude.ToString() + "\"", "\"" + Longitude.ToString() + "\"")).ConfigureAwait(false);
                    if (result != null)
                    {
                        if (result.Data != null && result.Data.CreatePreference != null)
                        {
                            if (result.Data.CreatePreference.Preference.Code == 200)
                            {
                                if (result.Data.CreatePreference.Preference != null)
                                {
                                    int code = result.Data.CreatePreference.Preference.Code;
                                    IsSavedInPreferedorDont = true;
                                    PreferedOrDontPreferedFlag = 2;
                                    // The branch is entered only when the code is 200, so case 200
                                    // is the one that runs here; both cases set the same pair of
                                    // icons.
                                    switch (code)
                                    {
                                        case 200:
                                            DontCheckImageSource = AppResource.RedCrossIcon;
                                            CheckImageSource = AppResource.NormalCheck;
                                            break;
                                        case 202:
                                            CheckImageSource = AppResource.NormalCheck;
                                            DontCheckImageSource = AppResource.RedCrossIcon;
                                            break;
                                    }
                                    FrameBorderColor = AppResource.DontPreferedColor;
                                    TextColor = AppResource.DontPreferedColor;
                                    ParentTextColor = AppResource.DontPreferedColor;
                                    GradeTextColor = AppResource.DontPreferedColor;
                                }
                                MainThread.BeginInvokeOnMainThread(new Action(() =>
                                {
                                    ItemsSourcesBinder.Clear();
                                    ItemsSourcesBinderCopy.Clear();
                                }));
                                await ManageSuggestions(ParentId, Flag.ToString(), currentpagesize = 1, 20).ConfigureAwait(true);

                                Preferences.Set("IsPreferredStatusChange", true);

                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = result.Data.CreatePreference.Preference.Comment;
                            }

                        }
                        else
                        {
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await DontCheckedClick();
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                IsLoader = false; ;
                Utility.GlobalError(ex, PageName, "DontCheckedClick");
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Removes a saved Buy/Don't Buy choice for Id. The code here is compared as the string
        /// "200", unlike the numeric codes in the other answers. On success the preference is reset
        /// to neutral, suggestions are reloaded from page 1, and the score colours return.
        /// </summary>
        public async Task RemoveProductFromPreferedorNot(int Id)
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    var result = await amd.RemoveProductsFromPreferedorNot<RemoveFromPreferedornotResponseModel>(Utility.RemoveProductsFromPreferedOrNot(Id)).ConfigureAwait(false);
                    if (result != null)
                    {
                        if (result.Data != null)
                        {
                            if (result.Data.RemovePreferredItem != null)
                            {
                                if (result.Data.RemovePreferredItem.Code == "200")
                                {

                                    IsSavedInPreferedorDont = false;
                                    PreferedOrDontPreferedFlag = 0;
                                    CheckImageSource = AppResource.NormalCheck;
                                    DontCheckImageSource = AppResource.WrongIcon;
                                    FrameBorderColor = AppResource.DontPreferedColor;
                                    ParentTextColor = AppResource.WhiteColor;
                                    // The frame ends up white, since this assignment replaces the
                                    // one just above.
                                    FrameBorderColor = AppResource.WhiteColor;
                                    // The page counter is reset before the lists are cleared, so
                                    // the reload below fetches page 1.
                                    currentpagesize = 1;
                                    MainThread.BeginInvokeOnMainThread(new Action(() =>
                                    {
                                        ItemsSourcesBinder.Clear();
                                        ItemsSourcesBinderCopy.Clear();
                                    }));
                                    await ManageSuggestions(ParentId, Flag.ToString(), currentpagesize, 20);


                                    // Brings back the score-based grade and colour that the
                                    // preferred or not-preferred colours had replaced. VScore
                                    // already holds the rounded score, so "73" is graded as 73;
                                    // not available restores the not-available text and colour.
                                    if (VScore != AppResource.NotAvailable)
                                    {
                                        Grade = ManageGrading(Convert.ToDecimal(VScore));
                                        TextColor = GradeTextColor = Managesearchcolour(Convert.ToDecimal(VScore));
                                    }
                                    else
                                    {
                                        Grade = AppResource.NotAvailable;
                                        TextColor = GradeTextColor = AppResource.NotAvailableColour;
                                    }
                                    Preferences.Set("IsPreferredStatusChange", true);
                                }
                                else
                                {
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = result.Data.RemovePreferredItem.Comment;
                                }
                            }
                        }
                        else
                        {
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await RemoveProductFromPreferedorNot(Id);
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsLoader = false; ;
                Utility.GlobalError(ex, PageName, "BuyItems");
            }
            finally
            {
                IsLoader = false;
            }
        }

        #region Comand Tapped

        /// <summary>
        /// Cycles the name sort: 0 to ascending, 1 to descending, 2 back to server order. It does
        /// nothing when the list is empty. The IsBusyTask flag stays set until the posted work
        /// finishes, so repeated taps are ignored meanwhile.
        /// </summary>
        [RelayCommand]
        public void SortingClicked()
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                IsLoader = true;
                // The short delay gives the UI a chance to draw the loader before the sort runs on
                // the main thread.
                await Task.Delay(10);
                try
                {
                    // The subscribed Brand-tab branch and the else branch run the same steps.
                    if (IsBrandActivated && Preferences.Get("IsSubscribed", false))
                    {
                        if (ItemsSourcesBinder != null && ItemsSourcesBinder.Count > 0)
                        {
                            switch (IsSorted)
                            {
                                // OrderBy and OrderByDescending use the default culture-aware
                                // comparison of Productname and build a new collection, so
                                // ItemsSourcesBinderCopy keeps server order.
                                case 0:
                                    IsSorted = 1;
                                    SortNaming = AppResource.AscendingOrderText;
                                    SortIcon = AppResource.UpSortIcon;


                                    var latestProduct = ItemsSourcesBinder.OrderBy(item => item.Productname);
                                    ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(latestProduct);

                                    break;
                                case 1:
                                    IsSorted = 2;
                                    SortNaming = AppResource.DescendingOrderText;
                                    SortIcon = AppResource.DownSortIcon;

                                    var firstProduct = ItemsSourcesBinder.OrderByDescending(item => item.Productname);
                                    ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(firstProduct);

                                    break;
                                case 2:

                                    // Clear empties only the sorted collection, which is a
                                    // separate instance at this point, and the property is then
                                    // pointed back at ItemsSourcesBinderCopy, restoring the loaded
                                    // order with all pages.
                                    IsSorted = 0;
                                    MainThread.BeginInvokeOnMainThread(new Action(() =>
                                    {
                                        SortIcon = AppResource.DefaultSortIcon;

                                        ItemsSourcesBinder.Clear();

                                        ItemsSourcesBinder = ItemsSourcesBinderCopy;
                                        SortNaming = AppResource.DefaultText;
                                    }));
                                    break;
                            }
                        }

                    }
                    else
                    {
                        if (ItemsSourcesBinder != null && ItemsSourcesBinder.Count > 0)
                        {
                            switch (IsSorted)
                            {
                                case 0:
                                    IsSorted = 1;
                                    SortNaming = AppResource.AscendingOrderText;
                                    SortIcon = AppResource.UpSortIcon;
                                    var latestProduct = ItemsSourcesBinder.OrderBy(item => item.Productname);
                                    ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(latestProduct);
                                    break;
                                case 1:
                                    IsSorted = 2;
                                    SortNaming = AppResource.DescendingOrderText;
                                    SortIcon = AppResource.DownSortIcon;
                                    var firstProduct = ItemsSourcesBinder.OrderByDescending(item => item.Productname);
                                    ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(firstProduct);
                                    break;
                                case 2:

                                    IsSorted = 0;
                                    MainThread.BeginInvokeOnMainThread(new Action(() =>
                                    {
                                        SortIcon = AppResource.DefaultSortIcon;
                                        ItemsSourcesBinder.Clear();
                                        ItemsSourcesBinder = ItemsSourcesBinderCopy;
                                        SortNaming = AppResource.DefaultText;

                                    }));

                                    break;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(ex);
                }
                finally
                {

                    IsLoader = false;
                    IsBusyTask = false;
                }
            });

        }

        #endregion

        #region Comands

        /// <summary>
        /// An expression-bodied property, so each read builds a new Command. Like the other guarded
        /// commands, it returns at once while IsBusyTask is set and clears the flag in finally.
        /// </summary>
        public Command FloatingScannerCommand => new Command((fs) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Hides the voice popup and sets DisableMainGrid back to true, reversing what
        /// ListenWithNavigate set. Listening itself is not stopped here.
        /// </summary>
        public Command CloseVoiceToSearch => new Command((cvs) =>
        {
            try
            {
                DisableMainGrid = true;
                IsVoiceToSearchPopup = false;
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        });
        /// <summary>
        /// Users whose "PageFlow" preference has reached Done go to the profile page; everyone else
        /// goes to sign-up.
        /// </summary>
        public Command CMDRegister => new Command(async (cmdR) =>
        {

            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (Preferences.Get("PageFlow", 0) == (int)Utility.PageFlow.Done)
                {
                    await PushAsync(new ProfileView()).ConfigureAwait(false);
                    return;
                }
                await PushAsync(new SignUpView());

            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex, PageName, "CMDRegister");
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Switches to the Brand tab: resets the sort, highlights the brand button, takes the
        /// non-empty string parameter as Flag, clears both lists and loads page 1 with 20 rows. If
        /// the parameter is empty, only the tab highlight changes.
        /// </summary>
        public Command BrandCompany => new Command(async (bc) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                if (!IsBrandActivated)
                {
                    IsBrandActivated = true;
                    IsCategoryActivated = false;
                    IsKeywordActivated = false;

                    IsKeywordVisible = false;
                    IsBrandVisible = true;
                    IsSorted = 0;
                    SortIcon = AppResource.DefaultSortIcon;

                    BrandBorder = AppResource.CompanyBorder;
                    BrandBackGround = AppResource.CompanyBackground;
                    CategoryBorder = AppResource.LightGray;
                    CategoryBackGround = AppResource.Gray;
                    KeywordBorder = AppResource.LightGray;
                    KeywordBackground = AppResource.Gray;
                    SortNaming = AppResource.DefaultText;

                    var param = bc as string;
                    if (!string.IsNullOrEmpty(param))
                    {
                        Flag = param;
                        SuggestionsHeading = AppResource.BrandFilter;
                        PageSize = 20;
                        currentpagesize = 1;

                        // The clear is posted to the main thread, so ManageSuggestions may start
                        // before it runs.
                        MainThread.BeginInvokeOnMainThread(new Action(() =>
                        {
                            ItemsSourcesBinder.Clear();
                            ItemsSourcesBinderCopy.Clear();
                        }));

                        await ManageSuggestions(ParentId, Flag, currentpagesize, PageSize);
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Same as BrandCompany for the Category tab, except that any non-null parameter is
        /// accepted; a non-string parameter makes Flag null through the as cast.
        /// </summary>
        public Command CategoryCompany => new Command(async (cc) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;


            try
            {
                if (!IsCategoryActivated)
                {
                    IsBrandActivated = false;
                    IsCategoryActivated = true;
                    IsKeywordActivated = false;

                    IsKeywordVisible = true;
                    IsBrandVisible = false;
                    IsSorted = 0;
                    SortIcon = AppResource.DefaultSortIcon;

                    BrandBorder = AppResource.LightGray;
                    BrandBackGround = AppResource.Gray;
                    CategoryBorder = AppResource.CompanyBorder;
                    CategoryBackGround = AppResource.CompanyBackground;
                    KeywordBorder = AppResource.LightGray;
                    KeywordBackground = AppResource.Gray;
                    SortNaming = AppResource.DefaultText;

                    var param = cc;

                    if (param != null)
                    {
                        Flag = param as string;
                        SuggestionsHeading = AppResource.CategoryText;
                        PageSize = 20;
                        currentpagesize = 1;
                        MainThread.BeginInvokeOnMainThread(new Action(() =>
                        {
                            ItemsSourcesBinder.Clear();
                            ItemsSourcesBinderCopy.Clear();
                        }));

                        await ManageSuggestions(ParentId, Flag, currentpagesize, PageSize);
                    }


                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Same as CategoryCompany for the Keyword tab, with the keyword heading. The category and
        /// keyword tabs both set IsKeywordVisible and clear IsBrandVisible.
        /// </summary>
        public Command KeywordKeyword => new Command(async (kk) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                if (!IsKeywordActivated)
                {
                    IsBrandActivated = false;
                    IsCategoryActivated = false;
                    IsKeywordActivated = true;

                    IsKeywordVisible = true;
                    IsBrandVisible = false;
                    IsSorted = 0;
                    SortIcon = AppResource.DefaultSortIcon;


                    BrandBorder = AppResource.LightGray;
                    BrandBackGround = AppResource.Gray;
                    CategoryBorder = AppResource.LightGray;
                    CategoryBackGround = AppResource.Gray;
                    KeywordBorder = AppResource.CompanyBorder;
                    KeywordBackground = AppResource.CompanyBackground;
                    SortNaming = AppResource.DefaultText;

                    var param = kk;
                    if (param != null)
                    {
                        Flag = param as string;
                        SuggestionsHeading = AppResource.KeywordText;
                        PageSize = 20;
                        currentpagesize = 1;

                        MainThread.BeginInvokeOnMainThread(new Action(() =>
                            {
                                ItemsSourcesBinder.Clear();
                                ItemsSourcesBinderCopy.Clear();
                            }));

                        await ManageSuggestions(ParentId, Flag, currentpagesize, PageSize);
                    }



                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// For subscribers, a check tap saves preferred when the state is 0 or 2 and removes the
        /// saved choice when it is already 1. Non-subscribers with the "ClientExistUser" preference
        /// are offered the upgrade page; anyone else gets no response.
        /// </summary>
        public Command CMDCheckedClick => new Command(async (click) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (Preferences.Get("IsSubscribed", false))
                {
                    if (PreferedOrDontPreferedFlag == 2 || PreferedOrDontPreferedFlag == 0)
                    {
                        await checkprefered();
                        return;
                    }
                    if (IsSavedInPreferedorDont)
                    {
                        await RemoveProductFromPreferedorNot(ParentId);
                        return;
                    }
                }

                else if (Preferences.Get("ClientExistUser", false))
                {
                    // Only a "Yes" answer opens the re-subscription page.
                    if (await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, "Would you like to upgrade to the Premium $0.99/mo. subscription and take advantage of visible Brand scores, customizable Buy/Don't Buy Lists, Replacement suggestions, and Advanced Search engine?", "Yes", "No"))
                    {
                        await PushAsync(new ReSubscriptionView());
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex, PageName, "CMDCheckedClick");
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        public Command CommandClosePopUp => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                IsExistingListVisible = false;
                IsAddtoListVisible = true;
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Mirror of CMDCheckedClick for the cross: saves not preferred when the state is 0 or 1
        /// and removes the saved choice when it is already 2.
        /// </summary>
        public Command CMDDontPrefered => new Command(async (PD) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (Preferences.Get("IsSubscribed", false))
                {
                    if (PreferedOrDontPreferedFlag == 1 || PreferedOrDontPreferedFlag == 0)
                    {
                        await DontCheckedClick();
                        return;
                    }
                    if (IsSavedInPreferedorDont)
                    {
                        await RemoveProductFromPreferedorNot(ParentId);
                        return;
                    }
                }

                else if (Preferences.Get("ClientExistUser", false))
                {
                    if (await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, "Would you like to upgrade to the Premium $0.99/mo. subscription and take advantage of visible Brand scores, customizable Buy/Don't Buy Lists, Replacement suggestions, and Advanced Search engine?", "Yes", "No"))
                    {
                        await PushAsync(new ReSubscriptionView());
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex, PageName, "CMDDontPrefered");
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Counts consecutive back taps from product detail pages. ManageNavigationStackCount opens
        /// the keyword search page when the count reaches 6 and otherwise pops one page;
        /// CommandSuggestionsTap resets it to 0.
        /// </summary>
        public Command CommandBackButton => new Command(async (bb) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                Constants.OnBackMasterNavigationStackCount = Constants.OnBackMasterNavigationStackCount + 1;
                await ManageNavigationStackCount();
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Opens the detail page for a tapped suggestion, chosen by the current heading. The cases
        /// compare against the literal texts "Brand", "Category" and "Keyword", so headings from
        /// AppResource must equal those strings or no page opens.
        /// </summary>
        public Command CommandSuggestionsTap => new Command(async (param) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                var _ProductItem = param as ProductSuggestionsModel;
                if (_ProductItem != null)
                {
                    switch (SuggestionsHeading)
                    {
                        case "Brand":
                            string score = string.Empty;
                            // The Brand detail page receives "0" for a not-available score, which
                            // ManageFields on that page reads as not available again.
                            if (_ProductItem.Score == AppResource.NotAvailable)
                            {
                                score = "0";
                            }
                            else
                            {
                                score = _ProductItem.Score;
                            }
                            // Each forward push increments MasterNavigationStackCount and resets
                            // the back-tap count, so the six-tap threshold counts only back taps
                            // in a row.
                            Constants.MasterNavigationStackCount = Constants.MasterNavigationStackCount + 1;
                            Constants.OnBackMasterNavigationStackCount = 0;
                            var brandDetailsPage = new BrandProductDetailsView(_ProductItem.Productname, score, _ProductItem.Parent, _ProductItem.ParentId, _ProductItem.PrimaryId, _ProductItem.IsPreferred);
                            await PushAsync(brandDetailsPage);
                            break;
                        case "Category":
                            Constants.MasterNavigationStackCount = Constants.MasterNavigationStackCount + 1;
                            Constants.OnBackMasterNavigationStackCount = 0;
                            var categoryDetailPage = new CategoryProductDetatilsView(_ProductItem.Productname, _ProductItem.PrimaryId);
                            await PushAsync(categoryDetailPage);
                            break;
                        case "Keyword":
                            Constants.MasterNavigationStackCount = Constants.MasterNavigationStackCount + 1;
                            Constants.OnBackMasterNavigationStackCount = 0;
                            var KeywordDetailsPage = new KeywordProductDetailsView(_ProductItem.Productname, _ProductItem.PrimaryId, _ProductItem.Category, _ProductItem.Categoryid);
                            await PushAsync(KeywordDetailsPage);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Dismisses the OK alert opened by IsAlertOk and clears its text.
        /// </summary>
        public Command CommandOkPop => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                IsAlertOk = false;
                DisplayAlertOkMessage = string.Empty;
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Cycles a numeric score sort: 0 to lowest first, 1 to highest first, 2 back to server
        /// order. It shares IsSorted with SortingClicked, so the next tap on either control
        /// continues the same cycle, and ManageSuggestions re-sorts by name when the state is 1 or
        /// 2.
        /// </summary>
        public Command CMDSortingByScore => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                if (ItemsSourcesBinder != null && ItemsSourcesBinder.Count > 0)
                {
                    switch (IsSorted)
                    {
                        case 0:
                            IsSorted = 1;
                            MainThread.BeginInvokeOnMainThread(new Action(() =>
                            {
                                // Not-available rows are set to "0" so that Convert.ToDecimal can
                                // parse every score. ManageSuggestions never stores a real "0", so
                                // any "0" afterwards marks an unscored row.
                                var unscoredProducts = ItemsSourcesBinder.Where(x => x.Score == AppResource.NotAvailable).ToList();
                                if (unscoredProducts.Count > 0)
                                {
                                    foreach (var item in unscoredProducts)
                                    {
                                        item.Score = "0";
                                    }
                                }

                                // The rows are the same objects in ItemsSourcesBinderCopy, so this
                                // score change also shows there. For scores 73, N/A and 40 the
                                // ascending result is N/A, 40, 73; descending puts N/A last.
                                ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(ItemsSourcesBinder.OrderBy(x => Convert.ToDecimal(x.Score)));

                                var zeroScoredProducts = ItemsSourcesBinder.Where(x => x.Score == "0").ToList();
                                if (zeroScoredProducts.Count > 0)
                                {
                                    foreach (var item in zeroScoredProducts)
                                    {
                                        item.Score = AppResource.NotAvailable;
                                    }
                                }
                            }));

                            break;
                        case 1:
                            IsSorted = 2;
                            MainThread.BeginInvokeOnMainThread(new Action(() =>
                            {
                                var unscoredProducts = ItemsSourcesBinder.Where(x => x.Score == AppResource.NotAvailable).ToList();
                                if (unscoredProducts.Count > 0)
                                {
                                    foreach (var item in unscoredProducts)
                                    {
                                        item.Score = "0";
                                    }
                                }

                                ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(ItemsSourcesBinder.OrderByDescending(x => Convert.ToDecimal(x.Score)));

                                var zeroScoredProducts = ItemsSourcesBinder.Where(x => x.Score == "0").ToList();
                                if (zeroScoredProducts.Count > 0)
                                {
                                    foreach (var item in zeroScoredProducts)
                                    {
                                        item.Score = AppResource.NotAvailable;
                                    }
                                }
                            }));

                            break;
                        // Clears the sorted collection, a separate instance after the sort above,
                        // and rebinds to ItemsSourcesBinderCopy to restore server order.
                        case 2:
                            IsSorted = 0;
                            MainThread.BeginInvokeOnMainThread(new Action(() =>
                            {
                                ItemsSourcesBinder.Clear();
                                ItemsSourcesBinder = ItemsSourcesBinderCopy;
                            }));

                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Opens the store picker and sets its three radio icons from the saved "StoreSelection"
        /// text: "My Favorite Stores", "All Stores", or any other text, which is read as the name
        /// of one chosen store.
        /// </summary>
        public Command OpenFavouriteStoreList => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                IsSelectFavouriteStores = true;

                // When the current label matches a store in StoreItemSource, that store is
                // preselected; the switch below can then replace the selection with the
                // placeholder.
                string CheckLable = SelectStore;
                if (StoreItemSource != null && StoreItemSource.Count > 0)
                {
                    FavouriteStoreListModel _CheckStore = StoreItemSource.FirstOrDefault(x => x.StoreName == CheckLable);
                    if (_CheckStore != null)
                    {
                        SelectedStoress = _CheckStore.StoreName.ToString();
                    }

                }

                switch (Preferences.Get("StoreSelection", string.Empty))
                {

                    case "My Favorite Stores":
                        FavNormalCircle = AppResource.GreenCheckIcon;
                        AllNormalCircle = AppResource.NormalCircle;
                        SelectNormalCircle = AppResource.NormalCircle;
                        SelectedStoress = AppResource.SelectOneStore;
                        break;
                    case "All Stores":
                        FavNormalCircle = AppResource.NormalCircle;
                        AllNormalCircle = AppResource.GreenCheckIcon;
                        SelectNormalCircle = AppResource.NormalCircle;
                        SelectedStoress = AppResource.SelectOneStore;
                        break;
                    default:
                        FavNormalCircle = AppResource.NormalCircle;
                        AllNormalCircle = AppResource.NormalCircle;
                        SelectNormalCircle = AppResource.GreenCheckIcon;
                        // A single store's name is copied from the preference unless SelectStore
                        // still shows one of the two group labels.
                        if (SelectStore != "All Stores" && SelectStore != "My Favorite Stores")
                        {
                            SelectedStoress = Preferences.Get("StoreSelection", string.Empty);
                        }
                        break;
                }
                // The label is synced with the preference each time the picker opens, including an
                // empty string when nothing is saved yet.
                SelectStore = Preferences.Get("StoreSelection", string.Empty);


            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Selects all stores. "UseAllStore" is the token that ManageStoreSelection maps to the
        /// "All Stores" label, and the store id is cleared.
        /// </summary>
        public Command NormalAllCircle => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                FavNormalCircle = AppResource.NormalCircle;
                SelectNormalCircle = AppResource.NormalCircle;
                AllNormalCircle = AppResource.GreenCheckIcon;
                SelectedStores = "UseAllStore";
                SelectedStoresId = string.Empty;
                SelectedStoress = AppResource.SelectOneStore;
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Selects the one-store option and opens the store list. SelectedStores is not changed
        /// here; CommandSaveSelection waits until a store name replaces the placeholder.
        /// </summary>
        public Command NormalSelectOneCircle => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                FavNormalCircle = AppResource.NormalCircle;
                AllNormalCircle = AppResource.NormalCircle;
                SelectNormalCircle = AppResource.GreenCheckIcon;
                IsPopupVisible = true;

            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Selects favorite stores with the "FavoriteStore" token, which ManageStoreSelection maps
        /// to "My Favorite Stores".
        /// </summary>
        public Command NormalFavCircle => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                FavNormalCircle = AppResource.GreenCheckIcon;
                AllNormalCircle = AppResource.NormalCircle;
                SelectNormalCircle = AppResource.NormalCircle;
                SelectedStores = "FavoriteStore";
                SelectedStoresId = string.Empty;
                SelectedStoress = AppResource.SelectOneStore;

            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Cycles its own state in the order ascending, server order, descending. Ascending blocks
        /// for up to five seconds in AscendingSort, while descending is posted and runs after this
        /// command returns.
        /// </summary>
        public Command SortData => new(() =>
            {
                if (IsBusyTask)
                    return;
                IsBusyTask = true;

                try
                {
                    switch (IsSorteddata)
                    {
                        case 0:
                            IsSorteddata = 1;
                            SortText = AppResource.DescendingOrderText;
                            AscendingSort();
                            break;
                        case 1:
                            IsSorteddata = 2;
                            SortText = AppResource.DefaultText;
                            ItemsSourcesBinder = ItemsSourcesBinderCopy;
                            break;
                        case 2:
                            IsSorteddata = 0;
                            SortText = AppResource.AscendingOrderText;
                            DescendingSort();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(ex);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Saves only when a choice is complete: the single-store option needs a store name other
        /// than the placeholder, while the all and favorite options save directly. With nothing
        /// selected the tap does nothing.
        /// </summary>
        public Command CommandSaveSelection => new Command(async () =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;

            try
            {
                if (SelectNormalCircle == AppResource.GreenCheckIcon && SelectedStoress != AppResource.SelectOneStore)
                {
                    await ManageStoreSelection();
                }
                else if (AllNormalCircle == AppResource.GreenCheckIcon)
                {
                    await ManageStoreSelection();
                }
                else if (FavNormalCircle == AppResource.GreenCheckIcon)
                {
                    await ManageStoreSelection();
                }

            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Prepares the add-to-list panel for the tapped suggestion. The existing-list option is
        /// shown only when ExistingListSource has entries, and the name and type are stored only
        /// when a heading is set.
        /// </summary>
        public Command CommandAddtoList => new Command((param) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                var _Product = param as ProductSuggestionsModel;
                if (_Product != null)
                {
                    if (ExistingListSource.Count > 0)
                    {
                        IsExistingDataListVisible = true;
                    }
                    else
                    {
                        IsExistingDataListVisible = false;
                    }
                    var type = SuggestionsHeading;
                    if (!string.IsNullOrEmpty(type))
                    {
                        AddToListName = _Product.Productname;
                        AddToListType = type;
                    }
                    IsAddtoListVisible = true;
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Closes the add-to-list panel and hides the keyboard without saving.
        /// </summary>
        public Command CloseAddtonewlistpopupCommand => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                IsAddtoListVisible = false;
                Utility.HideKeyboard();
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Moves from the add-to-list panel to the new-list name entry and dismisses any open OK
        /// alert.
        /// </summary>
        public Command CommandAddtoNewList => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                IsAddtoListVisible = false;
                IsAddListVisible = true;
                IsAlertOk = false;
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Opens the list picker in place of the add-to-list panel, but only when at least one
        /// saved list exists.
        /// </summary>
        public Command CommandExistingList => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (ExistingListSource.Count > 0 && ExistingListSource != null)
                {
                    IsExistingListVisible = true;
                    IsAddtoListVisible = false;
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Adds the stored product to the tapped saved list. The list's Id becomes MasterListId,
        /// which lets SaveNewList offer the go-to-list option. ListName, the list's name, is used
        /// in the "item added" message.
        /// </summary>
        public Command CommandListTap => new Command(async (param) =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                var _item = param as ExistingListModel;
                ListName = _item.Name;
                if (_item != null)
                {
                    MasterListId = _item.Id;
                    // The type decides which slot gets the product name: brand as brand, category
                    // as category, keyword as keyword. The current product's name goes in the
                    // parent slot and "search_parent" as the screen. Other types save nothing.
                    switch (AddToListType.ToLower())
                    {
                        case "brand":
                            await SaveNewList(AddToListName, Parent, string.Empty, string.Empty, string.Empty, _item.Id.ToString(), "search_parent", string.Empty).ConfigureAwait(false); return;
                        case "category":
                            await SaveNewList(string.Empty, Parent, string.Empty, AddToListName, string.Empty, _item.Id.ToString(), "search_parent", string.Empty).ConfigureAwait(false); return;
                        case "keyword":
                            await SaveNewList(string.Empty, Parent, AddToListName, string.Empty, string.Empty, _item.Id.ToString(), "search_parent", string.Empty).ConfigureAwait(false); return;
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Creates a new list with the stored product under the typed name. An empty name shows the
        /// list-name-empty alert instead.
        /// </summary>
        public Command CommandSubmit => new Command(async () =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (!string.IsNullOrEmpty(NewListName))
                {
                    // MasterListId 0 and list id "0" mark a new list, so the result popup hides
                    // the go-to-list option.
                    MasterListId = 0;
                    switch (AddToListType.ToLower())
                    {
                        case "brand":
                            await SaveNewList(AddToListName, Parent, string.Empty, string.Empty, NewListName, "0", "search_parent", string.Empty).ConfigureAwait(false); break;
                        case "category":
                            await SaveNewList(string.Empty, Parent, string.Empty, AddToListName, NewListName, "0", "search_parent", string.Empty).ConfigureAwait(false); break;
                        case "keyword":
                            await SaveNewList(string.Empty, Parent, AddToListName, string.Empty, NewListName, "0", "search_parent", string.Empty).ConfigureAwait(false); break;
                    }
                    // Clearing the name also resets the submit button colour through the
                    // NewListName setter.
                    NewListName = string.Empty;
                    Utility.HideKeyboard();

                }
                else
                {
                    Utility.HideKeyboard();
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.ListNameEmpty;
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Leaves the new-list entry and returns to the add-to-list panel without saving.
        /// </summary>
        public Command ListCloseCommand => new Command(() =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                IsAddtoListVisible = true;
                IsAddListVisible = false;
                Utility.HideKeyboard();
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Opens the last saved list from the "LastListId" and "LastSavedListText" preferences; an
        /// id of 0 means none has been saved, and the tap does nothing.
        /// </summary>
        public Command CommandCart => new Command(async () => {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (Preferences.Get("LastListId", 0) != 0)
                {
                    var kidsWeeklyList = new KidsWeeklyList(Preferences.Get("LastSavedListText", string.Empty), Preferences.Get("LastListId", 0));
                    await PushAsync(kidsWeeklyList);
                }


            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Asks before opening the re-subscription page; "No" leaves the user on this screen.
        /// </summary>
        public Command CommandBuySubscription => new Command(async () => {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, "Would you like to upgrade to the Premium $0.99/mo. subscription and take advantage of visible Brand scores, customizable Buy/Don't Buy Lists, Replacement suggestions, and Advanced Search engine?", "Yes", "No"))
                {
                    await PushAsync(new ReSubscriptionView());
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Fetches the next page for the current tab; ManageSuggestions skips rows already listed
        /// and appends the rest. The page number is raised even if the fetch fails, so the next tap
        /// asks for the page after it.
        /// </summary>
        public Command CommandLoadMore => new Command(async () => {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                currentpagesize = currentpagesize + 1;
                await ManageSuggestions(ParentId, Flag.ToString(), currentpagesize, 20).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Opens the help page in the browser only when online. OpenAsync is not awaited, so its
        /// failures do not reach the catch block.
        /// </summary>
        public Command CommandHelp => new Command(() => {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (CheckInternet())
                {
                    Browser.OpenAsync("https://www.app-help.example/Help-SearchParent");
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex, PageName, nameof(CommandHelp));
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        /// <summary>
        /// Called after CommandBackButton raises the back-tap count: on the sixth back tap in a row
        /// it pushes the keyword search page instead of going back, and otherwise pops with
        /// animation without awaiting the pop.
        /// </summary>
        public async Task ManageNavigationStackCount()
        {
            if (Constants.OnBackMasterNavigationStackCount == 6)
            {
                await PushAsync(new KeywordSearchView());
            }
            else
            {
                PopAsync(true);
            }
        }

        /// <summary>
        /// Saves the chosen store scope, then reloads suggestions for it. It needs SelectedStores
        /// to be one of the two tokens or a specific choice, with SelectedStoresId to match. Any
        /// answer other than code 200 shows the server-issue alert and keeps the picker open.
        /// </summary>
        public async Task ManageStoreSelection()
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    // Both values are sent in literal quotes; SelectedStoresId is empty for the
                    // all and favorite choices.
                    var result = await amd.SaveFavouriteStore<SaveFavouriteStoreResponseModel>(Utility.SaveFavoutireStore("\"" + SelectedStores + "\"", "\"" + SelectedStoresId + "\"")).ConfigureAwait(false);
                    if (result != null && result.Data != null && result.Data.SaveDefaultStore != null && result.Data.SaveDefaultStore.Code == 200)
                    {
                        // On success the list is reset to page 1 and reloaded, because the stores
                        // in scope may change which suggestions and scores come back.
                        currentpagesize = 1;
                        MainThread.BeginInvokeOnMainThread(new Action(() =>
                        {
                            ItemsSourcesBinder.Clear();
                            ItemsSourcesBinderCopy.Clear();
                        }));

                        await ManageSuggestions(ParentId, Flag.ToString(), currentpagesize, 20).ConfigureAwait(true);
                        IsSelectFavouriteStores = false;
                        // The token is turned into the label shown on screen and saved under
                        // "StoreSelection", which OpenFavouriteStoreList reads to restore the
                        // radio buttons. A specific store saves its display name.
                        switch (SelectedStores)
                        {
                            case "FavoriteStore":
                                SelectStore = "My Favorite Stores";
                                Preferences.Set("StoreSelection", SelectStore);

                                break;
                            case "UseAllStore":
                                SelectStore = "All Stores";
                                Preferences.Set("StoreSelection", SelectStore);
                                break;

                            default:
                                SelectStore = SelectedStoress;
                                Preferences.Set("StoreSelection", SelectStore);
                                break;
                        }
                    }
                    else
                    {
                        IsAlertOk = true;
                        DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                    }
                }
            }
            catch (Exception ex)
            {
                IsLoader = false; ;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsLoader = false; ;
            }
        }
        #endregion
    }
}
