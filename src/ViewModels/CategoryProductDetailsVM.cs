/*
 * Lists suggestions for one category, filtered as brand, parent or keyword, fetched from the API a
 * page at a time and shown through bound collections. ManageFields starts a load, and
 * ManageSuggestions turns each response item into a CategorySuggestionModel, adds it to
 * ItemsSourcesBinderCopy, points ItemsSourcesBinder at that collection and then reapplies the
 * active name or score sort. The filter, sort, load-more and store-selection commands reset or
 * advance the shared paging and sort state, then call ManageSuggestions again. The add-to-list
 * commands record the tapped suggestion in the AddToList properties so SaveNewList can send it
 * with either a new list name or an existing list id. Voice search and the navigation commands
 * hand off to speech recognition and to other pages. Most commands share the IsBusyTask guard, so
 * only one of them runs at a time.
 */
using BarcodeScanner.Mobile;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SOLNERIO.Helper;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;
namespace SOLNERIO.ViewModels;

public partial class CategoryProductDetailsVM : BaseViewModel
{
    #region SwipeView

    /// <summary>
    /// Nothing in this class adds to this list. After every save on iOS, SaveNewList closes and
    /// removes the first entry, so entries are used oldest first.
    /// </summary>
    public List<SwipeView> swipeViews
    { get; set; }

    #endregion

    #region Properties

    /// <summary>
    /// Passed to Utility.GlobalError by CMDRegister and CommandHelp, so the errors they log carry
    /// this view model's name together with the command name.
    /// </summary>
    public const string PageName = nameof(CategoryProductDetailsVM);

    #region SoundWave

    /// <summary>
    /// Backing fields for the voice-search popup. While listening, ListenWithNavigate and
    /// ListenthatWithNavigate set RepeatCount to -1 and IsAnimate to true. They reset them to 0 and
    /// false once a recognition result or a failure comes back.
    /// </summary>
    private Boolean isSoundWaveStart;
    private Boolean isSoundWaveStop;
    private Int32 repeatCount;
    private Boolean isAnimate;
    private Boolean isVoiceToSearchPopup;

    /// <summary>
    /// Sound Wave Start
    /// </summary>
    public Boolean IsSoundWaveStart
    {
        get { return this.isSoundWaveStart; }

        set
        {
            this.isSoundWaveStart = value;
            OnPropertyChanged(nameof(IsSoundWaveStart));
        }
    }

    /// <summary>
    /// Sound Wave Stop
    /// </summary>
    public Boolean IsSoundWaveStop
    {
        get { return this.isSoundWaveStop; }

        set
        {
            this.isSoundWaveStop = value;
            OnPropertyChanged(nameof(IsSoundWaveStop));
        }
    }

    /// <summary>
    /// Repet vount number
    /// </summary>
    public Int32 RepeatCount
    {
        get { return this.repeatCount; }

        set
        {
            this.repeatCount = value;
            OnPropertyChanged(nameof(RepeatCount));
        }
    }

    /// <summary>
    /// Animation
    /// </summary>
    public Boolean IsAnimate
    {
        get { return this.isAnimate; }

        set
        {
            this.isAnimate = value;
            OnPropertyChanged(nameof(IsAnimate));
        }
    }

    /// <summary>
    /// Popup visilility
    /// </summary>
    public Boolean IsVoiceToSearchPopup { get { return isVoiceToSearchPopup; } set { isVoiceToSearchPopup = value; OnPropertyChanged(nameof(IsVoiceToSearchPopup)); } }

    #endregion SoundWave


    #region Binders

    private String category;
    private String listName;
    private Int32 categoryId;
    private String brandBorder;
    private String brandBackGround;
    private String parendBorder;
    private String parentBackGround;
    private String keywordBorder;
    private String keywordBackground;
    /// <summary>
    /// The collection the view binds to. After each successful load it points at the same instance
    /// as ItemsSourcesBinderCopy. Each name or score sort replaces it with a new
    /// ObservableCollection, so a sort never reorders the copy.
    /// </summary>
    private ObservableCollection<CategorySuggestionModel> itemsSourcesBinder;
    /// <summary>
    /// Holds every suggestion loaded for the current filter and store, in the order the pages
    /// arrived. Restoring the default order simply points ItemsSourcesBinder back at this
    /// collection. Filter and store changes clear it before page 1 is fetched again.
    /// </summary>
    private ObservableCollection<CategorySuggestionModel> itemsSourcesBinderCopy;
    /// <summary>
    /// Lowercased filter type sent with every suggestions request, either "brand" or the lowercased
    /// brand, parent or keyword resource text. Only the constructor and the three filter commands
    /// change it.
    /// </summary>
    private String flag;
    private Boolean isSuggestionsVisible;
    private Boolean isNoSuggestionVisble;
    private String suggestionHeading;
    /// <summary>
    /// Name-sort state cycled by SortData: 0 is the load order, 1 is ascending by CategoryName and
    /// 2 is descending. ManageSuggestions reads it to reapply the same order after a page is added.
    /// </summary>
    private Int32 isSorted;
    /// <summary>
    /// Score-sort state cycled by CMDSortingByScore: 0 is the load order, 1 puts the highest score
    /// first and 2 the lowest first. Each sort command resets the other sort's state to 0, so after
    /// any sort command at most one of the two is non-zero.
    /// </summary>
    private Int32 isVSorted;
    private String sortingName;
    private String sortIcon;
    private String sortVScoreIcon;
    /// <summary>
    /// Mark which filter button is active. A filter command reloads only when its own flag is
    /// false. It then sets that flag true and the other two false, so tapping the active filter
    /// again does nothing.
    /// </summary>
    public Boolean IsBrandActivated { get; set; }
    public Boolean IsParentActivated { get; set; }
    public Boolean IsKeywordActivated { get; set; }
    private Boolean isParentBrandVisible;
    private Boolean isKeywordVisible;
    private String selectStore;
    private Boolean isAddtoListVisible;
    private Boolean isExistingListVisible;
    private String newListName;
    private String backgroundColour;
    private String addToListName;
    private String addToListNameBrand;
    private String addToListType;
    private ObservableCollection<ExistingListModel> existingListSource;
    private Boolean isLoadMoreVisible;

    /// <summary>
    /// Category
    /// </summary>
    public String Category
    {
        get { return category; }
        set
        {
            category = value;
            OnPropertyChanged(nameof(Category));
        }
    }

    /// <summary>
    /// List Name
    /// </summary>
    public String ListName
    {
        get { return listName; }
        set
        {
            listName = value;
            OnPropertyChanged(nameof(ListName));
        }
    }

    /// <summary>
    /// CategoryId
    /// </summary>
    public Int32 CategoryId
    {
        get { return categoryId; }
        set
        {
            categoryId = value;
            OnPropertyChanged(nameof(CategoryId));
        }
    }

    /// <summary>
    /// BrandBorder
    /// </summary>
    public String BrandBorder
    {
        get { return brandBorder; }
        set
        {
            brandBorder = value;
            OnPropertyChanged(nameof(BrandBorder));
        }
    }

    /// <summary>
    /// BrandBackGround
    /// </summary>
    public String BrandBackGround
    {
        get { return brandBackGround; }
        set
        {
            brandBackGround = value;
            OnPropertyChanged(nameof(BrandBackGround));
        }
    }

    /// <summary>
    /// ParendBorder
    /// </summary>
    public String ParendBorder
    {
        get { return parendBorder; }
        set
        {
            parendBorder = value;
            OnPropertyChanged(nameof(ParendBorder));
        }
    }

    /// <summary>
    /// ParentBackGround
    /// </summary>
    public String ParentBackGround
    {
        get { return parentBackGround; }
        set
        {
            parentBackGround = value;
            OnPropertyChanged(nameof(ParentBackGround));
        }
    }

    /// <summary>
    /// KeywordBorder
    /// </summary>
    public String KeywordBorder
    {
        get { return keywordBorder; }
        set
        {
            keywordBorder = value;
            OnPropertyChanged(nameof(KeywordBorder));
        }
    }

    /// <summary>
    /// KeywordBackground
    /// </summary>
    public String KeywordBackground
    {
        get { return keywordBackground; }
        set
        {
            keywordBackground = value;
            OnPropertyChanged(nameof(KeywordBackground));
        }
    }

    /// <summary>
    /// ItemsSourcesBinder
    /// </summary>
    public ObservableCollection<CategorySuggestionModel> ItemsSourcesBinder
    {
        get { return itemsSourcesBinder; }
        set
        {
            itemsSourcesBinder = value;
            OnPropertyChanged(nameof(ItemsSourcesBinder));
        }
    }

    /// <summary>
    /// ItemsSourcesBinderCopy
    /// </summary>
    public ObservableCollection<CategorySuggestionModel> ItemsSourcesBinderCopy
    {
        get { return itemsSourcesBinderCopy; }
        set
        {
            itemsSourcesBinderCopy = value;
            OnPropertyChanged(nameof(ItemsSourcesBinderCopy));
        }
    }

    /// <summary>
    /// Flag
    /// </summary>
    public String Flag
    {
        get { return flag; }
        set
        {
            flag = value;
            OnPropertyChanged(nameof(Flag));
        }
    }

    /// <summary>
    /// IsSuggestionsVisible
    /// </summary>
    public Boolean IsSuggestionsVisible
    {
        get { return isSuggestionsVisible; }
        set
        {
            isSuggestionsVisible = value;
            OnPropertyChanged(nameof(IsSuggestionsVisible));
        }
    }

    /// <summary>
    /// IsNoSuggestionVisble
    /// </summary>
    public Boolean IsNoSuggestionVisble
    {
        get { return isNoSuggestionVisble; }
        set
        {
            isNoSuggestionVisble = value;
            OnPropertyChanged(nameof(IsNoSuggestionVisble));
        }
    }

    /// <summary>
    /// SuggestionHeading
    /// </summary>
    public String SuggestionHeading
    {
        get { return suggestionHeading; }
        set
        {
            suggestionHeading = value;
            OnPropertyChanged(nameof(SuggestionHeading));
        }
    }

    /// <summary>
    /// IsSorted
    /// </summary>
    public Int32 IsSorted
    {
        get { return isSorted; }
        set
        {
            isSorted = value;
            OnPropertyChanged(nameof(IsSorted));
        }
    }

    /// <summary>
    /// IsVSorted
    /// </summary>
    public Int32 IsVSorted
    {
        get { return isVSorted; }
        set
        {
            isVSorted = value;
            OnPropertyChanged(nameof(IsVSorted));
        }
    }

    /// <summary>
    /// SortingName
    /// </summary>
    public String SortingName
    {
        get { return sortingName; }
        set
        {
            sortingName = value;
            OnPropertyChanged(nameof(SortingName));
        }
    }

    /// <summary>
    /// SortIcon
    /// </summary>
    public String SortIcon
    {
        get { return sortIcon; }
        set
        {
            sortIcon = value;
            OnPropertyChanged(nameof(SortIcon));
        }
    }

    /// <summary>
    /// SortVScoreIcon
    /// </summary>
    public String SortVScoreIcon
    {
        get { return sortVScoreIcon; }
        set
        {
            sortVScoreIcon = value;
            OnPropertyChanged(nameof(SortVScoreIcon));
        }
    }

    /// <summary>
    /// IsParentBrandVisible
    /// </summary>
    public Boolean IsParentBrandVisible
    {
        get { return isParentBrandVisible; }
        set
        {
            isParentBrandVisible = value;
            OnPropertyChanged(nameof(IsParentBrandVisible));
        }
    }

    /// <summary>
    /// IsKeywordVisible
    /// </summary>
    public Boolean IsKeywordVisible
    {
        get { return isKeywordVisible; }
        set
        {
            isKeywordVisible = value;
            OnPropertyChanged(nameof(IsKeywordVisible));
        }
    }

    /// <summary>
    /// Favourite Stores
    /// </summary>
    public String SelectStore
    {
        get { return selectStore; }
        set
        {
            selectStore = value;
            OnPropertyChanged(nameof(SelectStore));
        }
    }

    /// <summary>
    /// Add to listg
    /// </summary>
    public Boolean IsAddtoListVisible { get { return isAddtoListVisible; } set { isAddtoListVisible = value; OnPropertyChanged(nameof(IsAddtoListVisible)); } }

    /// <summary>
    /// Exist add to list
    /// </summary>
    public Boolean IsExistingListVisible
    {
        get { return isExistingListVisible; }
        set
        {
            isExistingListVisible = value;
            OnPropertyChanged(nameof(IsExistingListVisible));
        }
    }

    /// <summary>
    /// New List name
    /// </summary>
    public String NewListName
    {
        get { return newListName; }
        set
        {
            newListName = value;
            OnPropertyChanged(nameof(NewListName));
            // Keeps the submit button's colour in step with the text: any non-empty name gives the
            // success background, and a null or empty one gives the default. CommandSubmit clears
            // the name after saving, which sets the colour back.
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

    /// <summary>
    /// Button Background Colour
    /// </summary>
    public String BackgroundColour { get { return backgroundColour; } set { backgroundColour = value; OnPropertyChanged(nameof(BackgroundColour)); } }

    /// <summary>
    /// Name of Suggestion item which going to add list
    /// </summary>
    public String AddToListName
    {
        get { return addToListName; }
        set
        {
            addToListName = value;
            OnPropertyChanged(nameof(AddToListName));
        }
    }

    /// <summary>
    /// AddToListNameBrand
    /// </summary>
    public String AddToListNameBrand
    {
        get { return addToListNameBrand; }
        set
        {
            addToListNameBrand = value;
            OnPropertyChanged(nameof(AddToListNameBrand));
        }
    }

    /// <summary>
    /// To know whether add to list clicked for a suggestion item is Brand,Parent,or Keyword
    /// </summary>
    public String AddToListType
    {
        get { return addToListType; }
        set
        {
            addToListType = value;
            OnPropertyChanged(nameof(AddToListType));
        }
    }

    /// <summary>
    /// Exiting List items
    /// </summary>
    public ObservableCollection<ExistingListModel> ExistingListSource
    {
        get { return existingListSource; }
        set
        {
            existingListSource = value;
            OnPropertyChanged(nameof(ExistingListSource));
        }
    }

    /// <summary>
    /// Set true only after a successful page that returned more than 19 items. A 204 code or a null
    /// detail list sets it false.
    /// </summary>
    public Boolean IsLoadMoreVisible
    {
        get { return isLoadMoreVisible; }
        set { isLoadMoreVisible = value; OnPropertyChanged(nameof(IsLoadMoreVisible)); }
    }

    /// <summary>
    /// Page size used by CallSuggestion and by the parent and keyword commands. BrandCompany,
    /// ManageStoreSelection and CommandLoadMore pass a literal 20, so changing this value alone
    /// leaves their requests unchanged.
    /// </summary>
    public Int32 PageSize = 20;

    /// <summary>
    /// Page number sent as the current page, starting at 1. CommandLoadMore increments it before
    /// fetching. The filter commands and a saved store selection reset it to 1 and clear the loaded
    /// lists, so numbering starts again.
    /// </summary>
    public Int32 currentpagesize = 1;

    #endregion Binders


    #endregion Properties

    #region Constructor

    /// <summary>
    /// Main Constructor
    /// </summary>
    public CategoryProductDetailsVM()
    {
        // Set false only while the voice-search popup is open, by ListenWithNavigate, and set back
        // to true by CloseVoiceToSearch.
        DisableMainGrid = true;
        IsBrandActivated = false;
        IsParentActivated = false;
        IsKeywordActivated = true;
        // The subscription check and the favourite-list fetch run on a thread-pool task that is
        // not awaited. The constructor therefore returns, and sets up the fields below, before
        // either call finishes.
        Task.Run(async () =>
        {
            await CheckSubscriptionIsValidOrnot();
            await GetFavoriteLists();
        });

        // Utility.CategoriesViewBrand picks the starting filter. It is either brand (brand button
        // highlighted, Flag "brand", heading "Brand") or keyword (keyword button highlighted,
        // heading "Keyword"). Both branches create empty collections and reset both sorts. The
        // heading strings must match the cases in CommandSuggestionsTap, or tapping a row
        // navigates nowhere.
        if (Utility.CategoriesViewBrand)
        {
            SortingName = AppResource.DefaultText;
            BrandBorder = AppResource.CompanyBorder;
            BrandBackGround = AppResource.CompanyBackground;
            ParendBorder = AppResource.LightGray;
            ParentBackGround = AppResource.Gray;
            KeywordBorder = AppResource.LightGray;
            KeywordBackground = AppResource.Gray;
            Flag = "brand";
            IsSuggestionsVisible = false;
            IsNoSuggestionVisble = true;
            ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>();
            ItemsSourcesBinderCopy = new ObservableCollection<CategorySuggestionModel>();
            ExistingListSource = new ObservableCollection<ExistingListModel>();
            swipeViews = new List<SwipeView>();
            IsSorted = 0;
            IsVSorted = 0;
            SortIcon = AppResource.DefaultSortIcon;
            SortingName = AppResource.DefaultText;
            SortVScoreIcon = AppResource.DefaultSortIcon;
            Int32 stackCount = Constants.MasterNavigationStackCount;
            IsParentBrandVisible = false;
            IsKeywordVisible = true;
            SuggestionHeading = "Brand";
            BackgroundColour = AppResource.BtnBackgrund;
        }
        else
        {
            SortingName = AppResource.DefaultText;
            BrandBorder = AppResource.LightGray;
            BrandBackGround = AppResource.Gray;
            ParendBorder = AppResource.LightGray;
            ParentBackGround = AppResource.Gray;
            KeywordBorder = AppResource.CompanyBorder;
            KeywordBackground = AppResource.CompanyBackground;
            Flag = AppResource.KeywordText.ToLower();
            IsSuggestionsVisible = false;
            IsNoSuggestionVisble = true;
            ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>();
            ItemsSourcesBinderCopy = new ObservableCollection<CategorySuggestionModel>();
            ExistingListSource = new ObservableCollection<ExistingListModel>();
            swipeViews = new List<SwipeView>();
            IsSorted = 0;
            IsVSorted = 0;
            SortIcon = AppResource.DefaultSortIcon;
            SortingName = AppResource.DefaultText;
            SortVScoreIcon = AppResource.DefaultSortIcon;
            Int32 stackCount = Constants.MasterNavigationStackCount;
            IsParentBrandVisible = false;
            IsKeywordVisible = true;
            SuggestionHeading = "Keyword";
            BackgroundColour = AppResource.BtnBackgrund;
        }
    }


    /// <summary>
    /// Voice Recognition popup
    /// </summary>
    /// <returns></returns>
    [RelayCommand]
    public async Task ListenWithNavigate()
    {
        // Opens the voice-search popup, turns DisableMainGrid off and sets the wave flags, then
        // calls ListenthatWithNavigate with no cancellation token. The listen therefore ends only
        // through a result, a failure or an exception. The RelayCommand attribute also exposes
        // this method as ListenWithNavigateCommand.
        RepeatCount = -1;
        IsAnimate = true;
        DisableMainGrid = false;
        IsVoiceToSearchPopup = true;
        IsSoundWaveStop = false;
        IsSoundWaveStart = true;

        IsSoundWaveStop = true;
        IsSoundWaveStart = false;
        await ListenthatWithNavigate(CancellationToken.None);
    }

    /// <summary>
    /// Runs one speech-to-text session and feeds the recognised text into the suggestion search.
    /// Any listen still running is stopped first, then permissions are requested. If they are
    /// refused, a toast is shown and the method returns before listening. Recognition is fixed to
    /// the en-US culture whatever the device language is.
    /// </summary>
    public async Task ListenthatWithNavigate(CancellationToken cancellationToken)
    {
        try
        {
            Vibrate();

            RepeatCount = -1;
            IsAnimate = true;
            SearchPopText = string.Empty;
            await SpeechToText.StopListenAsync(CancellationToken.None);
            Boolean isGranted = await SpeechToText.RequestPermissions(cancellationToken);

            if (!isGranted)
            {
                await Toast.Make("Permission not granted", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show(cancellationToken);
                return;
            }


            var recognitionResult = await SpeechToText.ListenAsync(
                CultureInfo.GetCultureInfo("en-US"),
                new Progress<string>(partialText =>
                {
                    // Each partial result is appended to RecognitionTextSpeech with a trailing
                    // space, so that text grows through the session. Only SearchPopText is cleared
                    // at the start of a session, not RecognitionTextSpeech.
                    RecognitionTextSpeech += partialText + " ";
                }), cancellationToken);

            // On success the final text replaces SearchPopText and is passed to
            // SpeechShowSuggestions with an empty second argument. On failure the wave stops and
            // the toast shows the recognition exception's message, or a fixed fallback when there
            // is no exception.
            if (recognitionResult.IsSuccessful)
            {
                RepeatCount = 0;
                IsAnimate = false;
                SearchPopText = recognitionResult.Text;
                await SpeechShowSuggestions(recognitionResult.Text, string.Empty);
            }
            else
            {
                IsSoundWaveStop = true;
                IsSoundWaveStart = false;
                RepeatCount = 0;
                IsAnimate = false;
                await Toast.Make(recognitionResult.Exception?.Message ?? "Unable to recognize speech", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show(cancellationToken);
            }
        }
        catch (Exception ex)
        {
            // Any exception, including permission or platform errors, is logged through
            // Utility.GlobalError. The finally clears IsLoader on every path, including the early
            // return after a refused permission.
            Utility.GlobalError(ex);
        }
        finally
        {
            IsLoader = false;
        }
    }

    #endregion Constructor

    #region Methods
    /// <summary>
    /// Entry point for a category. It stores the name and id, then starts the first page load with
    /// the current Flag, page number and page size.
    /// </summary>
    public void ManageFields(String productname, Int32 id)
    {
        Category = productname;
        CategoryId = id;
        CallSuggestion();
    }

    /// <summary>
    /// Method to call suggestions
    /// </summary>
    public async void CallSuggestion()
    {
        // CallSuggestion is async void, so callers cannot await it or see when loading ends.
        // ManageSuggestions wraps its own body in try/catch, so its errors are logged rather than
        // raised here.
        await ManageSuggestions(CategoryId, Flag, currentpagesize, PageSize).ConfigureAwait(true);
    }

    /// <summary>
    /// Suggestions
    /// </summary>
    /// <returns></returns>
    public async Task ManageSuggestions(Int32 CategoryId, String Type, Int32 currentpage, Int32 pagesize)
    {
        try
        {
            // Runs only when CheckInternet reports a connection. Offline, nothing is fetched, no
            // message is shown and the current rows stay.
            if (CheckInternet())
            {
                IsLoader = true;
                // The category id and paging numbers are passed bare, and the type is wrapped in
                // double quotes. ConfigureAwait(false) lets the rest of the method run off the
                // main thread. The collection changes below are therefore queued with
                // BeginInvokeOnMainThread, while plain property setters run directly.
                CategorySuggestionsResponseModel? responseModel = await _apiManager.CategorySuggestions<CategorySuggestionsResponseModel>(Utility.CategorySuggestions(CategoryId.ToString() ?? "", "\"" + Type + "\"", currentpage, pagesize)).ConfigureAwait(false);
                if (responseModel != null)
                {
                    if (responseModel.Data != null)
                    {
                        if (responseModel.Data.CategoryDetail.DetailsList != null)
                        {
                            if (responseModel.Data.CategoryDetail.Code == 200)
                            {
                                IsSuggestionsVisible = true;
                                IsNoSuggestionVisble = false;
                                // More than 19 items is treated as a full page. With page size 20,
                                // a page of 20 items shows Load more, and a page of 13 hides it.
                                if(responseModel.Data.CategoryDetail.DetailsList.Count>19)
                                {
                                    IsLoadMoreVisible = true;
                                }
                                else
                                {
                                    IsLoadMoreVisible = false;
                                }

                                foreach (DetailsListSuggestion item in responseModel.Data.CategoryDetail.DetailsList)
                                {
                                    // Each response item becomes a CategorySuggestionModel wired
                                    // to CommandAddtoList, so the row's add-to-list action runs in
                                    // this view model and captures that row.
                                    CategorySuggestionModel productSuggestionsModel = new()
                                    {
                                        CategoryName = item.Value,
                                        Categoryid = item.Primary_id,
                                        Upc_Count = item.Upc_count,
                                        ParentId = item.Parent_id,
                                        Score = item.Score,
                                        CommandAddtoList = CommandAddtoList

                                    };
                                    // The saved IsSubscribed preference decides whether the score
                                    // is shown. The model's own IsSubscribed is set to the
                                    // opposite value, so it is true only when the preference is
                                    // false or missing.
                                    if (Preferences.Get("IsSubscribed", false))
                                    {
                                        productSuggestionsModel.IsVScoreVisible = true;
                                        productSuggestionsModel.IsSubscribed = false;
                                    }
                                    else
                                    {
                                        productSuggestionsModel.IsVScoreVisible = false;
                                        productSuggestionsModel.IsSubscribed = true;
                                    }
                                    productSuggestionsModel.Preferred = item.Preferred;
                                    productSuggestionsModel.Parent = item.Parent;
                                    productSuggestionsModel.Category = item.Category;
                                    productSuggestionsModel.IsSeperatorVisible = true;
                                    // A score of exactly "0" becomes the NotAvailable text. Any
                                    // other score is parsed as a decimal in the current culture
                                    // and rounded to a whole number, so "72.6" gives "73".
                                    // Math.Round uses banker's rounding by default, so "72.5"
                                    // gives "72" and "73.5" gives "74".
                                    if (productSuggestionsModel.Score == "0")
                                    {
                                        productSuggestionsModel.Score = AppResource.NotAvailable;
                                    }
                                    else
                                    {
                                        productSuggestionsModel.Score = Math.Round(Convert.ToDecimal(item.Score)).ToString();
                                    }

                                    String SearchScoreget = String.Empty;

                                    // A NotAvailable score gets the fixed NotAvailableColour.
                                    // Every other score takes the colour string that
                                    // Managesearchcolour returns for the rounded value, so two
                                    // rows with equal rounded scores share a colour.
                                    if (productSuggestionsModel.Score == AppResource.NotAvailable)
                                    {
                                        SearchScoreget = Managesearchcolour(decimal.Zero);
                                        productSuggestionsModel.ScoreColour = AppResource.NotAvailableColour;
                                    }
                                    else
                                    {
                                        SearchScoreget = Managesearchcolour(Convert.ToDecimal(productSuggestionsModel.Score));
                                        productSuggestionsModel.ScoreColour = SearchScoreget;
                                    }

                                   

                                    // Preferred "1" shows the check icon, "2" shows the red cross
                                    // and "0" hides the marker. Any other value leaves the model's
                                    // default icon and visibility.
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
                                    // The add is queued on the main thread. A row is skipped when
                                    // ItemsSourcesBinder already holds one with the same name,
                                    // compared case-insensitively through ToLower, and the same
                                    // id. This stops a repeated page from duplicating rows.
                                    MainThread.BeginInvokeOnMainThread(() =>
                                     {
                                         if (ItemsSourcesBinder.Where(x => x.CategoryName.ToLower() == item.Value.ToLower() && x.Categoryid == item.Primary_id).FirstOrDefault() == null)
                                         {
                                             ItemsSourcesBinderCopy.Add(productSuggestionsModel);
                                         }
                                     });
                                }
                                // Points the bound collection at the copy being filled, so both
                                // properties refer to one instance until a sort replaces
                                // ItemsSourcesBinder.
                                ItemsSourcesBinder = ItemsSourcesBinderCopy;
                                // Reapplies the name sort that was active before this page, on the
                                // main thread, by building a new ordered collection from the
                                // current rows.
                                if (IsSorted != 0)
                                {
                                    switch (IsSorted)
                                    {
                                        case 1:
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>(ItemsSourcesBinder.OrderBy(x => x.CategoryName));
                                            });
                                            break;

                                        case 2:
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>(ItemsSourcesBinder.OrderByDescending(x => x.CategoryName));
                                            });
                                            break;
                                    }
                                }
                                // Reapplies the score sort. NotAvailable scores become "0" so that
                                // Convert.ToInt32 can parse every score, the rows are ordered, and
                                // every "0" then becomes NotAvailable again. Descending example:
                                // 73, N/A, 45 sorts as 73, 45, 0 and is shown as 73, 45, N/A.
                                if (IsVSorted != 0)
                                {
                                    switch (IsVSorted)
                                    {
                                        case 1:
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                List<CategorySuggestionModel> ListTry = ItemsSourcesBinder.Where(x => x.Score == AppResource.NotAvailable).ToList();
                                                if (ListTry != null && ListTry.Count() > 0)
                                                {
                                                    foreach (CategorySuggestionModel item in ListTry)
                                                    {
                                                        item.Score = "0";
                                                    }
                                                }
                                                ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>(ItemsSourcesBinder.OrderByDescending(x => Convert.ToInt32(x.Score)));
                                                List<CategorySuggestionModel> Listsou = ItemsSourcesBinder.Where(x => x.Score == "0").ToList();
                                                if (Listsou.Count > 0 && Listsou != null)
                                                {
                                                    foreach (CategorySuggestionModel item in Listsou)
                                                    {
                                                        item.Score = AppResource.NotAvailable;
                                                    }
                                                }
                                            });
                                            break;

                                        // Same conversion as case 1 but ascending, so NotAvailable
                                        // rows come first. Example: 73, N/A, 45 is shown as N/A,
                                        // 45, 73.
                                        case 2:
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                List<CategorySuggestionModel> List = ItemsSourcesBinder.Where(x => x.Score == AppResource.NotAvailable).ToList();
                                                if (List != null && List.Count() > 0)
                                                {
                                                    foreach (CategorySuggestionModel item in List)
                                                    {
                                                        item.Score = "0";
                                                    }
                                                }
                                                ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>(ItemsSourcesBinder.OrderBy(x => Convert.ToInt32(x.Score)));
                                                List<CategorySuggestionModel> ListTo = ItemsSourcesBinder.Where(x => x.Score == "0").ToList();
                                                if (ListTo.Count > 0 && ListTo != null)
                                                {
                                                    foreach (CategorySuggestionModel ILem in ListTo)
                                                    {
                                                        ILem.Score = AppResource.NotAvailable;
                                                    }
                                                }
                                            });
                                            break;
                                    }
                                }

                                // Every successful load ends by calling SortData. When
                                // Utility.CategoriesViewShorting is set, the method waits two
                                // seconds and sets IsSorted to 0, so SortData switches to
                                // ascending name order, then clears the flag so later loads skip
                                // this step. Otherwise IsSorted is set to 2, so SortData's cycle
                                // lands on 0 and restores the load order. SortData acts only when
                                // the list is non-empty.
                                if (Utility.CategoriesViewShorting)
                                {
                                    await Task.Delay(2000);
                                    MainThread.BeginInvokeOnMainThread(() => { IsSorted = 0; SortData(); });
                                    Utility.CategoriesViewShorting = false;
                                }
                                else
                                {
                                    MainThread.BeginInvokeOnMainThread(() => { IsSorted = 2; SortData(); });
                                }
                            }
                            else if (responseModel.Data.CategoryDetail.Code == 204)
                            {
                                // Code 204 means this request had no suggestions. Load more is
                                // hidden, and the empty state replaces the list only if nothing
                                // was loaded before, so an empty last page keeps the earlier rows.
                                IsLoadMoreVisible= false;
                                if (ItemsSourcesBinder.Count == 0 || ItemsSourcesBinder == null)
                                {
                                    IsNoSuggestionVisble = true;
                                    IsSuggestionsVisible = false;
                                }
                            }
                        }
                        else
                        {
                            // A null detail list is handled like 204: Load more is hidden, and the
                            // empty state is shown only if no rows are loaded.
                            IsLoadMoreVisible = false;
                            if (ItemsSourcesBinder.Count == 0 || ItemsSourcesBinder == null)
                            {
                                IsNoSuggestionVisble = true;
                                IsSuggestionsVisible = false;
                            }
                        }
                    }
                    else
                    {
                        // A response without Data shows the empty state. If
                        // Utility.RefereshTokkenhit is set, it is cleared and the same request is
                        // repeated. Clearing it first limits this to one retry, unless the flag is
                        // set again during the repeated request. Without the flag, a
                        // server-side-issue alert is shown instead.
                        IsSuggestionsVisible = false;
                        IsNoSuggestionVisble = true;
                        if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await ManageSuggestions(CategoryId, Type, currentpage, pagesize);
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
            Utility.GlobalError(ex);
        }
        finally
        {
            // IsLoader is cleared on every path, including the offline path that never set it.
            IsLoader = false;
        }
    }

    /// <summary>
    /// Method to navigate page depending upon page stack count
    /// </summary>
    public async void ManageNavigationStackCount()
    {
        // OnBackMasterNavigationStackCount is a counter shared through Constants:
        // CommandBackButton increments it and CommandSuggestionsTap resets it to 0. Only the exact
        // value 6 pushes KeywordSearchView, and every other value pops the current page. Example:
        // a counter of 5 becomes 6 on the next back press and pushes; a counter of 0 becomes 1 and
        // pops.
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
    /// Fetch List data
    /// </summary>
    /// <returns></returns>
    public async Task FetchExistingList()
    {
        try
        {
            if (CheckInternet())
            {
                // Loads the user's saved lists for the existing-list popup. No loader is shown,
                // and the code after the call may run off the main thread, so every change to the
                // list is queued on the main thread.
                FetchSavedListResponseModel? responseModel = await _apiManager.FetcheSavedList<FetchSavedListResponseModel>(Utility.FetchedSavedList()).ConfigureAwait(false);
                if (responseModel != null)
                {
                    if (responseModel.Data != null)
                    {
                        // The popup list is replaced only for code 200 with at least one list. Any
                        // other result keeps the entries already there.
                        if (responseModel.Data.CustomerList != null && responseModel.Data.CustomerList.Code == 200 && responseModel.Data.CustomerList.Details != null && responseModel.Data.CustomerList.Details.Count > 0)
                        {
                            // The clear is queued ahead of the adds below, so the popup is rebuilt
                            // from the response rather than appended to.
                            if (ExistingListSource.Count > 0)
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    ExistingListSource.Clear();
                                });
                            }
                            foreach (DetailSavelist item in responseModel.Data.CustomerList.Details)
                            {
                                // Each list row carries CommandListTap, so tapping it saves the
                                // pending suggestion into that list.
                                ExistingListModel existingListModel = new()
                                {
                                    Name = item.Name,
                                    Id = item.List_id,
                                    CommandListTap = CommandListTap
                                };
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    ExistingListSource.Add(existingListModel);
                                });
                            }
                        }
                    }
                    else
                    {
                        // Missing Data causes one retry when the refresh flag is set, as in
                        // ManageSuggestions. Without the flag, nothing is shown to the user.
                        if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await FetchExistingList();
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }

    /// <summary>
    /// Save New/Existing Added List
    /// </summary>
    /// <param name="brand"></param>
    /// <param name="parent"></param>
    /// <param name="keyword"></param>
    /// <param name="category"></param>
    /// <param name="newlistname"></param>
    /// <param name="list_id"></param>
    /// <param name="add_Screen"></param>
    /// <param name="upc"></param>
    /// <returns></returns>
    public async Task SaveNewList(String brand, String parent, String keyword, String category, String newlistname, String list_id, String add_Screen, String upc)
    {
        try
        {
            if (CheckInternet())
            {
                IsLoader = true;
                // Every argument is wrapped in double quotes except the new list name. That name
                // goes through JsonConvert.SerializeObject, so embedded quotes and backslashes are
                // escaped and a null name becomes an empty quoted string. Latitude and Longitude
                // are turned into text with ToString in the current culture.
                SaveListResponseModel? responseModel = await _apiManager.SaveNewList<SaveListResponseModel>(Utility.SaveNewList("\"" + brand + "\"", "\"" + parent + "\"", "\"" + keyword + "\"", "\"" + category + "\"", JsonConvert.SerializeObject(newlistname ?? string.Empty), "\"" + list_id + "\"", "\"" + add_Screen + "\"", "\"" + Latitude.ToString() + "\"", "\"" + Longitude.ToString() + "\"", "\"" + upc + "\"")).ConfigureAwait(false);
            if (responseModel != null)
                {
                    // The keyboard is hidden as soon as any response arrives, before the result is
                    // looked at.
                    Utility.HideKeyboard();
                    if (responseModel.Data != null)
                    {
                        if (responseModel.Data.SaveListItems != null)
                        {
                            // Callers set MasterListId before saving: the list id when adding to
                            // an existing list, and 0 when creating a new one. The go-to-list
                            // option is therefore offered only for existing lists.
                            if (MasterListId != 0)
                            {
                                IsGotoListVisible = true;
                            }
                            else
                            {
                                IsGotoListVisible = false;
                            }
                            // All add-to-list popups close and the result popup opens before the
                            // code is checked. Only the default case reopens the chooser and the
                            // existing-list popup.
                            IsAddListVisible = false;
                            IsAddtoListVisible = false;
                            IsExistingListVisible = false;
                            IsAddtoListOkPopupVisible = true;
                            // Codes map to messages. 200 means a new list was created, and the
                            // saved lists are fetched again so it appears. 201 means the item was
                            // added, naming ListName, which is set only by CommandListTap. 204
                            // means added, 206 means the list already exists and 208 means the
                            // item is already in the list. Other codes leave the message
                            // unchanged.
                            switch (responseModel.Data.SaveListItems.Code)
                            {
                                case 200:
                                    await FetchExistingList().ConfigureAwait(false);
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

                                default:
                                    IsAddListVisible = false;
                                    IsAddtoListVisible = true;
                                    IsExistingListVisible = true;
                                    break;
                            }

                            // ClosePopUp only schedules the result popup to hide after three
                            // seconds and returns at once, so this await does not wait for the
                            // popup to close.
                            await ClosePopUp().ConfigureAwait(true);
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = responseModel.Data.SaveListItems.Comment;
                        }
                    }
                    else
                    {
                        if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await SaveNewList(brand, parent, keyword, category, newlistname, list_id, add_Screen, upc);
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
            Utility.GlobalError(ex);
        }
        finally
        {
            try
            {
                // On iOS the first entry in swipeViews is closed with animation and removed, on
                // the main thread. This runs after every save attempt, successful or not, before
                // IsLoader is cleared.
                if (Device.RuntimePlatform == "iOS")
                {


                    MainThread.BeginInvokeOnMainThread(() =>
                      {
                          swipeViews[0].Close(true);
                          swipeViews.Remove(swipeViews[0]);
                      });

                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
            this.IsLoader = false;
        }
    }

    /// <summary>
    /// ClosePopUp
    /// </summary>
    /// <returns></returns>
    public Task ClosePopUp()
    {
        // Device.StartTimer runs the callback once after three seconds, because the callback
        // returns false. It hides the result popup and clears its message. The returned task is
        // already complete, so callers do not wait for the timer.
        Device.StartTimer(TimeSpan.FromSeconds(3), new Func<bool>(() =>
          {
              IsAddtoListOkPopupVisible = false;
              ItemAddToListSavedMessage = string.Empty;
              return false;
          }));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Manage Store Selection
    /// </summary>
    /// <returns></returns>
    public async Task ManageStoreSelection()
    {
        try
        {
            if (CheckInternet())
            {
                IsLoader = true;
                // Sends the chosen store mode, SelectedStores, and the store id, each wrapped in
                // double quotes. NormalAllCircle and NormalFavCircle set the mode to UseAllStore
                // or FavoriteStore with an empty id.
                SaveFavouriteStoreResponseModel? responseModel = await _apiManager.SaveFavouriteStore<SaveFavouriteStoreResponseModel>(Utility.SaveFavoutireStore("\"" + SelectedStores + "\"", "\"" + SelectedStoresId + "\"")).ConfigureAwait(false);
                if (responseModel != null)
                {
                    if (responseModel.Data != null)
                    {
                        if (responseModel.Data.SaveDefaultStore != null && responseModel.Data.SaveDefaultStore.Code == 200)
                        {
                            // On success paging restarts at page 1, both lists are cleared on the
                            // main thread, and page 1 is fetched again with page size 20, so the
                            // suggestions reflect the new store choice.
                            currentpagesize = 1;
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                ItemsSourcesBinder.Clear();
                                ItemsSourcesBinderCopy.Clear();
                            });
                            await ManageSuggestions(CategoryId, Flag, currentpagesize, 20).ConfigureAwait(true);

                            IsSelectFavouriteStores = false;
                            // The mode token is turned into the label shown on screen and saved
                            // under the StoreSelection preference. Any mode other than the two
                            // fixed tokens uses the single store's name from SelectedStoress.
                            // OpenFavouriteStoreList later reads this preference to restore the
                            // option icons.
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
                            // A response whose store result is not code 200 shows the server's
                            // comment in an alert, and the store choice and suggestions stay as
                            // they were.
                            IsAlertOk = true;
                            DisplayAlertOkMessage = responseModel.Data.SaveDefaultStore.Comment;
                        }
                    }
                    else
                    {
                        // Same one-retry rule on the refresh flag as the other API calls. Without
                        // the flag, a server-side-issue alert is shown.
                        if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await ManageStoreSelection();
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
            Utility.GlobalError(ex);
        }
        finally
        {
            IsLoader = false;
        }
    }
    #endregion Methods

    #region Commands

    #region FloatingScanner
    /// <summary>
    /// Each command property below builds a new Command on every get and stores it in its field.
    /// All of them except CloseVoiceToSearch share IsBusyTask: a tap while another command runs is
    /// ignored, and the flag is cleared in finally. For async lambdas the finally runs after the
    /// awaited work. This one replaces the application's main page with a new navigation page
    /// rooted at the scanner view, which discards the current navigation stack.
    /// </summary>
    public Command FloatingScannerCommand
    {
        get
        {
            return floatingScannerCommand = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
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
                }
            });

        }
    }
    Command floatingScannerCommand;
    #endregion

    #region Close Popup VtoS
    public Command CloseVoiceToSearch
    {
        get
        {
            // Turns DisableMainGrid back on and hides the voice popup. It does not stop a listen
            // that is still running, and it ignores IsBusyTask.
            return closeVoiceToSearch = new Command(() =>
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
        }
    }
    Command closeVoiceToSearch;

    #endregion

    #region BrandCompany

    public Command BrandCompany
    {
        get
        {
            // Switches to the brand filter only when brand is not already active. It sets the
            // flags and button colours, shows the parent/brand layout, resets both sorts, paging
            // and sort icons, and clears both lists. It then fetches page 1 with page size 20 and
            // heading AppResource.BrandFilter.
            return brandCompany = new Command(async () =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        if (!IsBrandActivated)
                        {
                            IsBrandActivated = true;
                            IsParentActivated = false;
                            IsKeywordActivated = false;
                            IsKeywordVisible = false;
                            IsParentBrandVisible = true;
                            SuggestionHeading = AppResource.BrandFilter;
                            Flag = AppResource.BrandFilter.ToLower();
                            BrandBorder = AppResource.CompanyBorder;
                            BrandBackGround = AppResource.CompanyBackground;
                            ParendBorder = AppResource.LightGray;
                            ParentBackGround = AppResource.Gray;
                            KeywordBorder = AppResource.LightGray;
                            KeywordBackground = AppResource.Gray;
                            IsSorted = 0;
                            IsVSorted = 0;
                            PageSize = 20;
                            currentpagesize = 1;
                            SortingName = AppResource.DefaultText;
                            SortIcon = AppResource.DefaultSortIcon;
                            SortVScoreIcon = AppResource.DefaultSortIcon;
                            // Clearing is queued on the main thread before the fetch. The new
                            // page's duplicate check, which runs later on the same queue, then
                            // sees empty lists and keeps every row from the new filter.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                ItemsSourcesBinderCopy.Clear();
                                ItemsSourcesBinder.Clear();
                            });
                            await ManageSuggestions(CategoryId, Flag, currentpagesize = 1, 20);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command brandCompany;
    #endregion

    #region ParentCompany

    public Command ParentCompany
    {
        get
        {
            // Same sequence as BrandCompany for the parent filter. The heading and Flag come from
            // AppResource.ParentText, and CommandSuggestionsTap navigates for parent rows only
            // when that heading reads exactly "Parent".
            return parentCompany = new Command(async () =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        if (!IsParentActivated)
                        {
                            IsBrandActivated = false;
                            IsParentActivated = true;
                            IsKeywordActivated = false;
                            IsKeywordVisible = false;
                            IsParentBrandVisible = true;
                            SuggestionHeading = AppResource.ParentText;
                            Flag = AppResource.ParentText.ToLower();
                            BrandBorder = AppResource.LightGray;
                            BrandBackGround = AppResource.Gray;
                            ParendBorder = AppResource.CompanyBorder;
                            ParentBackGround = AppResource.CompanyBackground;
                            KeywordBorder = AppResource.LightGray;
                            KeywordBackground = AppResource.Gray;
                            IsSorted = 0;
                            IsVSorted = 0;
                            PageSize = 20;
                            currentpagesize = 1;
                            SortingName = AppResource.DefaultText;
                            SortIcon = AppResource.DefaultSortIcon;
                            SortVScoreIcon = AppResource.DefaultSortIcon;
                            MainThread.BeginInvokeOnMainThread(() =>
                             {
                                 ItemsSourcesBinderCopy.Clear();
                                 ItemsSourcesBinder.Clear();
                             });
                            await ManageSuggestions(CategoryId, Flag, currentpagesize = 1, PageSize);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command parentCompany;
    #endregion

    #region KeywordKeyword

    public Command KeywordKeyword
    {
        get
        {
            // Same sequence for the keyword filter: it shows the keyword layout and hides the
            // parent/brand one. It sets the literal heading "Keyword", which CommandSuggestionsTap
            // matches.
            return keywordKeyword = new Command(async () =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        if (!IsKeywordActivated)
                        {
                            IsBrandActivated = false;
                            IsParentActivated = false;
                            IsKeywordActivated = true;
                            IsKeywordVisible = true;
                            IsParentBrandVisible = false;
                            Flag = AppResource.KeywordText.ToLower();
                            BrandBorder = AppResource.LightGray;
                            BrandBackGround = AppResource.Gray;
                            ParendBorder = AppResource.LightGray;
                            ParentBackGround = AppResource.Gray;
                            KeywordBorder = AppResource.CompanyBorder;
                            SuggestionHeading = "Keyword";
                            KeywordBackground = AppResource.CompanyBackground;
                            PageSize = 20;
                            currentpagesize = 1;
                            IsSorted = 0;
                            IsVSorted = 0;
                            SortingName = AppResource.DefaultText;
                            SortIcon = AppResource.DefaultSortIcon;
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                ItemsSourcesBinderCopy.Clear();
                                ItemsSourcesBinder.Clear();
                            });
                            await ManageSuggestions(CategoryId, Flag, currentpagesize = 1, PageSize);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command keywordKeyword;
    #endregion


    #region CommandListTap
    /// <summary>
    /// CommandListTap
    /// </summary>
    public Command CommandListTap
    {
        get
        {
            // Adds the suggestion captured by CommandAddtoList to the tapped existing list. The
            // list's name goes into ListName for the 201 message, and its id goes into
            // MasterListId so the go-to-list option appears. AddToListType, lowercased, picks the
            // argument layout: parent sends the row name as parent, brand sends the name as brand
            // and the row's Parent as parent, and keyword sends it as keyword. The category name
            // and screen tag search_category are always sent.
            return commandListTap = new Command(async (object param) =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        ExistingListModel? existingListModel = param as ExistingListModel;
                        // ListName is set before the null check, so a parameter that is not an
                        // ExistingListModel sets it to null and saves nothing.
                        ListName = existingListModel?.Name;
                        if (existingListModel != null)
                        {
                            MasterListId = existingListModel.Id;
                            // An AddToListType other than parent, brand or keyword, in any letter
                            // case, sends nothing.
                            switch (AddToListType.ToLower())
                            {
                                case "parent":
                                    await SaveNewList(string.Empty, AddToListName, string.Empty, Category, string.Empty, existingListModel.Id.ToString(), "search_category", string.Empty).ConfigureAwait(false);
                                    break;

                                case "brand":
                                    await SaveNewList(AddToListName, AddToListNameBrand, string.Empty, Category, string.Empty, existingListModel.Id.ToString(), "search_category", string.Empty).ConfigureAwait(false);
                                    break;

                                case "keyword":
                                    await SaveNewList(string.Empty, string.Empty, AddToListName, Category, string.Empty, existingListModel.Id.ToString(), "search_category", string.Empty).ConfigureAwait(false);
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandListTap;
    #endregion

    #region CMDRegister
    /// <summary>
    /// Register Or Login Tap
    /// </summary>
    public Command CMDRegister
    {
        get
        {
            // Users whose PageFlow preference equals Utility.PageFlow.Done go to their profile.
            // Everyone else, including users with no saved value, goes to sign-up.
            return cMDRegister = new Command(async () =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        if (Preferences.Get("PageFlow", 0) == (int)Utility.PageFlow.Done)
                        {
                            await PushAsync(new ProfileView()).ConfigureAwait(false);
                        }
                        else
                        {
                            await PushAsync(new SignUpView());
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, "CMDRegister");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command cMDRegister;
    #endregion

    #region SortData

    /// <summary>
    /// SortData
    /// </summary>
    [RelayCommand]
    public void SortData()
    {
        try
        {
            // Cycles the name sort on each call. 0 becomes 1, ascending with the up icon; 1
            // becomes 2, descending with the down icon; 2 becomes 0, restoring
            // ItemsSourcesBinderCopy's load order. Any score sort is cancelled first. A null or
            // empty list leaves every value unchanged. The RelayCommand attribute also exposes
            // this as SortDataCommand, and ManageSuggestions calls it directly after each load.
            if (ItemsSourcesBinder != null && ItemsSourcesBinder.Count > 0)
            {
                IsVSorted = 0;
                SortVScoreIcon = AppResource.DefaultSortIcon;
                SortingName = AppResource.DefaultText;
                switch (IsSorted)
                {
                    // The ascending case runs on the caller's thread, while the other two cases
                    // are queued on the main thread. IsSorted therefore changes at once, but the
                    // list may update a moment later.
                    case 0:
                        IsSorted = 1;
                        SortIcon = AppResource.UpSortIcon;
                        SortingName = AppResource.AscendingOrderText;
                        ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>(ItemsSourcesBinder.OrderBy(x => x.CategoryName));
                        break;

                    case 1:
                        IsSorted = 2;
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            SortIcon = AppResource.DownSortIcon;
                            SortingName = AppResource.DescendingOrderText;
                            ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>(ItemsSourcesBinder.OrderByDescending(x => x.CategoryName));
                        });
                        break;

                    case 2:
                        IsSorted = 0;
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            SortIcon = AppResource.DefaultSortIcon;
                            ItemsSourcesBinder = ItemsSourcesBinderCopy;
                            SortingName = AppResource.DefaultText;
                        });
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
        finally
        {
            IsBusyTask = false;
        }
    }
    #endregion

    #region Sorting By Score
    public Command CMDSortingByScore
    {
        get
        {
            // Cycles the score sort for subscribed users with a non-empty list. 0 becomes 1,
            // highest first with the down icon; 1 becomes 2, lowest first with the up icon; 2
            // becomes 0, restoring the load order. The name sort is reset first. NotAvailable
            // scores are set to "0" for parsing, then restored, so they end last when descending
            // and first when ascending. For users who are not subscribed, taps do nothing.
            return cMDSortingByScore = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        if (Preferences.Get("IsSubscribed", false) && ItemsSourcesBinder != null && ItemsSourcesBinder.Count > 0)
                        {
                            IsSorted = 0;
                            SortIcon = AppResource.DefaultSortIcon;
                            SortingName = AppResource.DefaultText;
                            switch (IsVSorted)
                            {
                                case 0:
                                    IsVSorted = 1;
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        SortVScoreIcon = AppResource.DownSortIcon;
                                        List<CategorySuggestionModel> List = ItemsSourcesBinder.Where(x => x.Score == AppResource.NotAvailable).ToList();
                                        if (List.Count() > 0)
                                        {
                                            foreach (CategorySuggestionModel item in List)
                                            {
                                                item.Score = "0";
                                            }
                                        }
                                        ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>(ItemsSourcesBinder.OrderByDescending(x => Convert.ToInt32(x.Score)));
                                        List<CategorySuggestionModel> ListTo = ItemsSourcesBinder.Where(x => x.Score == "0").ToList();
                                        if (ListTo.Count > 0)
                                        {
                                            foreach (CategorySuggestionModel ILem in ListTo)
                                            {
                                                ILem.Score = AppResource.NotAvailable;
                                            }
                                        }
                                    });
                                    break;

                                case 1:
                                    IsVSorted = 2;
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        SortVScoreIcon = AppResource.UpSortIcon;
                                        List<CategorySuggestionModel> List = ItemsSourcesBinder.Where(x => x.Score == AppResource.NotAvailable).ToList();
                                        if (List.Count() > 0)
                                        {
                                            foreach (CategorySuggestionModel item in List)
                                            {
                                                item.Score = "0";
                                            }
                                        }
                                        ItemsSourcesBinder = new ObservableCollection<CategorySuggestionModel>(ItemsSourcesBinder.OrderBy(x => Convert.ToInt32(x.Score)));
                                        List<CategorySuggestionModel> ListTo = ItemsSourcesBinder.Where(x => x.Score == "0").ToList();
                                        if (ListTo.Count > 0)
                                        {
                                            foreach (CategorySuggestionModel ILem in ListTo)
                                            {
                                                ILem.Score = AppResource.NotAvailable;
                                            }
                                        }
                                    });
                                    break;

                                case 2:
                                    IsVSorted = 0;
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        SortVScoreIcon = AppResource.DefaultSortIcon;
                                        ItemsSourcesBinder = ItemsSourcesBinderCopy;
                                    });
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command cMDSortingByScore;
    #endregion

    #region CommandBackButton
    /// <summary>
    /// CommandBackButton
    /// </summary>
    public Command CommandBackButton
    {
        get
        {
            // Increments the shared back counter, then lets ManageNavigationStackCount choose
            // between pushing KeywordSearchView and popping. ManageNavigationStackCount is async
            // void, so IsBusyTask is released before that navigation finishes.
            return commandBackButton = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        Constants.OnBackMasterNavigationStackCount = Constants.OnBackMasterNavigationStackCount + 1;
                        ManageNavigationStackCount();
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandBackButton;
    #endregion

    #region CommandSuggestionsTap

    /// <summary>
    /// CommandSuggestionsTap
    /// </summary>
    public Command CommandSuggestionsTap
    {
        get
        {
            // Opens the detail page for a tapped row, chosen by the exact text of
            // SuggestionHeading: Keyword, Brand or Parent. Any other heading does nothing. Each
            // path increments the shared page counter and resets the back counter to 0 before
            // pushing.
            return commandSuggestionsTap = new Command(async (object Param) =>
             {
                 if (IsBusyTask)
                 {
                     return;
                 }
                 else
                 {
                     IsBusyTask = true;
                     try
                     {
                         CategorySuggestionModel? model = Param as CategorySuggestionModel;
                         if (model != null)
                         {
                             // A NotAvailable score is passed to the brand and parent pages as
                             // "0". The keyword page instead receives the row's name, id and
                             // category together with this screen's category id, and no score.
                             String SearchScoreget = model.Score;
                             if (model.Score == AppResource.NotAvailable)
                             {
                                 SearchScoreget = "0";
                             }
                             switch (SuggestionHeading)
                             {
                                 case "Keyword":
                                     {
                                         Constants.MasterNavigationStackCount = Constants.MasterNavigationStackCount + 1;
                                         Constants.OnBackMasterNavigationStackCount = 0;
                                         KeywordProductDetailsView? keywordProductDetailsView = new KeywordProductDetailsView(model.CategoryName, model.Categoryid, model.Category, CategoryId.ToString());
                                         await PushAsync(keywordProductDetailsView);
                                     }
                                     break;

                                 case "Brand":
                                     {
                                         Constants.MasterNavigationStackCount = Constants.MasterNavigationStackCount + 1;
                                         Constants.OnBackMasterNavigationStackCount = 0;
                                         BrandProductDetailsView? brandProductDetailsView = new BrandProductDetailsView(model.CategoryName, SearchScoreget, model.Parent, model.ParentId, model.Categoryid, model.Preferred);
                                         await PushAsync(brandProductDetailsView);
                                     }
                                     break;

                                 case "Parent":
                                     {
                                         Constants.MasterNavigationStackCount = Constants.MasterNavigationStackCount + 1;
                                         Constants.OnBackMasterNavigationStackCount = 0;
                                         ProductDetails? productDetails = new ProductDetails(model.CategoryName, SearchScoreget, model.ParentId, model.Categoryid,model.Preferred);
                                         await PushAsync(productDetails);
                                     }
                                     break;
                             }
                         }
                     }
                     catch (Exception ex)
                     {
                         Utility.GlobalError(ex);
                     }
                     finally
                     {
                         IsBusyTask = false;
                     }
                 }
             });
        }
    }
    Command commandSuggestionsTap;

    #endregion

    #region CommandOkPop
    /// <summary>
    /// CommandOkPop
    /// </summary>
    public Command CommandOkPop
    {
        get
        {
            // Dismisses the shared OK alert and clears its text, so the next alert starts empty.
            return commandOkPop = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        IsAlertOk = false;
                        DisplayAlertOkMessage = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandOkPop;
    #endregion

    #region NormalAllCircle
    public Command NormalAllCircle
    {
        get
        {
            // Marks the all-stores option: its icon gets the green check and the other two get the
            // normal circle. The mode becomes UseAllStore with an empty store id, and the
            // single-store label goes back to the placeholder. Nothing is saved until
            // CommandSaveSelection runs.
            return normalAllCircle = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        FavNormalCircle = AppResource.NormalCircle;
                        SelectNormalCircle = AppResource.NormalCircle;
                        AllNormalCircle = AppResource.GreenCheckIcon;
                        SelectedStores = "UseAllStore";
                        SelectedStoresId = "";
                        SelectedStoress = AppResource.SelectOneStore;
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command normalAllCircle;
    #endregion

    #region NormalSelectOneCircle
    public Command NormalSelectOneCircle
    {
        get
        {
            // Marks the single-store option and opens the store picker popup. Unlike the other two
            // options, it leaves SelectedStores and SelectedStoresId as they were.
            return normalSelectOneCircle = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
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
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command normalSelectOneCircle;
    #endregion

    #region NormalFavCircle
    public Command NormalFavCircle
    {
        get
        {
            // Marks the favourite-stores option the same way as NormalAllCircle, with mode
            // FavoriteStore, an empty id and the placeholder single-store label.
            return normalFavCircle = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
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
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command normalFavCircle;
    #endregion

    #region OpenFavouriteStoreList
    public Command OpenFavouriteStoreList
    {
        get
        {
            // Opens the store chooser and restores its state from the saved StoreSelection
            // preference. If the current label matches a store name in StoreItemSource, that name
            // first becomes the single-store label. The two fixed labels check their own option
            // and reset the single-store label. Any other saved value checks the single-store
            // option and becomes the single-store name.
            return openFavouriteStoreList = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        IsSelectFavouriteStores = true;
                        String? storenames = SelectStore;
                        if (StoreItemSource != null && StoreItemSource.Count > 0)
                        {
                            FavouriteStoreListModel? storeName = StoreItemSource.FirstOrDefault(x => x.StoreName == storenames);
                            if (storeName != null)
                            {
                                SelectedStoress = storeName.StoreName.ToString();
                            }
                        }

                        String StoreSelection = Preferences.Get("StoreSelection", string.Empty);
                        switch (StoreSelection)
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
                                if (SelectStore != "All Stores" && SelectStore != "My Favorite Stores")
                                {
                                    SelectedStoress = Preferences.Get("StoreSelection", string.Empty);
                                }
                                break;
                        }
                        // SelectStore is reloaded from the preference, so it becomes empty if no
                        // selection was ever saved.
                        SelectStore = Preferences.Get("StoreSelection", string.Empty);
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command openFavouriteStoreList;
    #endregion

    #region CommandSaveSelection
    /// <summary>
    /// Command Save Selection of Favourite Store
    /// </summary>
    public Command CommandSaveSelection
    {
        get
        {
            // Saves only when an option is checked, trying single, then all, then favourite. The
            // single-store option also needs a store other than the placeholder. With nothing
            // checked, or with single checked and no store picked, the tap does nothing.
            return commandSaveSelection = new Command(async () =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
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
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandSaveSelection;
    #endregion

    #region CommandSubmit
    /// <summary>
    /// CommandSubmit
    /// </summary>
    public Command CommandSubmit
    {
        get
        {
            // Creates a new list holding the pending suggestion. MasterListId 0 and list id "0"
            // mark the list as new, so the result popup offers no go-to-list option. The arguments
            // follow the same parent, brand and keyword layout as CommandListTap, plus
            // NewListName. The name is cleared once SaveNewList returns, whatever its result. An
            // empty name shows an alert instead and sends nothing.
            return commandSubmit = new Command(async () =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        if (!String.IsNullOrEmpty(NewListName))
                        {
                            MasterListId = 0;
                            switch (AddToListType.ToLower())
                            {
                                case "parent":
                                    await SaveNewList("", AddToListName, "", Category, NewListName, "0", "search_category", "").ConfigureAwait(false);
                                    break;

                                case "brand":
                                    await SaveNewList(AddToListName, AddToListNameBrand, "", Category, NewListName, "0", "search_category", "").ConfigureAwait(false);
                                    break;

                                case "keyword":
                                    await SaveNewList("", "", AddToListName, Category, NewListName, "0", "search_category", "").ConfigureAwait(false);
                                    break;
                            }
                            NewListName = string.Empty;
                            Utility.HideKeyboard();
                        }
                        else
                        {
                            Utility.HideKeyboard();
                            IsAlertOk = true;
                            DisplayAlertOkMessage = "Please enter list name.";
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandSubmit;
    #endregion

    #region CommandAddtoNewList

    /// <summary>
    /// CommandAddtoNewList
    /// </summary>
    public Command CommandAddtoNewList
    {
        get
        {
            // Moves from the add-to-list chooser to the new-list name entry and dismisses any OK
            // alert still showing.
            return commandAddtoNewList = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        IsAddtoListVisible = false;
                        IsAddListVisible = true;
                        IsAlertOk = false;
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandAddtoNewList;

    #endregion

    #region CommandExistingList

    /// <summary>
    /// CommandExistingList
    /// </summary>
    public Command CommandExistingList
    {
        get
        {
            // Opens the existing-list popup only when at least one saved list has been fetched.
            // With none, the chooser stays open.
            return commandExistingList = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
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
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandExistingList;
    #endregion

    #region CommandClosePopUp

    /// <summary>
    /// CommandClosePopUp
    /// </summary>
    public Command CommandClosePopUp
    {
        get
        {
            // Goes back from the existing-list popup to the add-to-list chooser.
            return commandClosePopUp = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        IsExistingListVisible = false;
                        IsAddtoListVisible = true;
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandClosePopUp;

    #endregion

    #region CloseAddtonewlistpopupCommand

    /// <summary>
    /// CloseAddtonewlistpopupCommand
    /// </summary>
    public Command CloseAddtonewlistpopupCommand
    {
        get
        {
            // Closes the add-to-list chooser and hides the keyboard. The captured suggestion stays
            // stored until the next row is tapped.
            return closeAddtonewlistpopupCommand = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        IsAddtoListVisible = false;
                        Utility.HideKeyboard();
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command closeAddtonewlistpopupCommand;

    #endregion

    #region ListCloseCommand

    /// <summary>
    /// ListCloseCommand
    /// </summary>
    public Command ListCloseCommand
    {
        get
        {
            // Goes back from the new-list name entry to the add-to-list chooser and hides the
            // keyboard. Any text typed stays in NewListName.
            return listCloseCommand = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        IsAddtoListVisible = true;
                        IsAddListVisible = false;
                        Utility.HideKeyboard();
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command listCloseCommand;

    #endregion

    #region CommandAddtoList
    /// <summary>
    /// CommandAddtoList
    /// </summary>
    public Command CommandAddtoList
    {
        get
        {
            // Bound to every suggestion row, and captures that row for the later save. The row
            // name goes to AddToListName, its Parent to AddToListNameBrand, and the current
            // heading to AddToListType. The existing-list option is offered only if saved lists
            // were fetched. The chooser opens even when the parameter is not a suggestion, and the
            // previous capture then stays.
            return commandAddtoList = new Command(((object param) =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        CategorySuggestionModel? model = param as CategorySuggestionModel;
                        if (model != null)
                        {
                            if (ExistingListSource.Count > 0)
                            {
                                IsExistingDataListVisible = true;
                            }
                            else
                            {
                                IsExistingDataListVisible = false;
                            }
                            String? HeadingSuggestion = SuggestionHeading;
                            if (!String.IsNullOrEmpty(HeadingSuggestion))
                            {
                                AddToListName = model.CategoryName;
                                AddToListNameBrand = model.Parent;
                                AddToListType = HeadingSuggestion;
                            }
                            else
                            {
                                AddToListName = string.Empty;
                                AddToListType = string.Empty;
                            }
                        }
                        IsAddtoListVisible = true;
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            }));
        }
    }
    Command commandAddtoList;
    #endregion


    #region CommandCart
    public Command CommandCart
    {
        get
        {
            // Opens the last saved list when the LastListId preference is non-zero, passing the
            // saved list text and the id. With no saved id the tap does nothing.
            return commandCart = new Command(async () =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                       
                        Int32 lastlist = Preferences.Get("LastListId", 0);
                        if (lastlist != 0)
                        {
                            await PushAsync(new KidsWeeklyList(Preferences.Get("LastSavedListText",string.Empty), Preferences.Get("LastListId", 0)));
                        }

                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandCart;
    #endregion


    #region Page Load Commands
   

    #region CommandLoadMore
    public Command CommandLoadMore
    {
        get
        {
            // Requests the next page of the current filter with page size 20. ManageSuggestions
            // appends the new rows, skips any already shown, and then reapplies the sort logic as
            // it does after the first page.
            return commandLoadMore = new Command(async () =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        currentpagesize = currentpagesize+1;
                        await ManageSuggestions(CategoryId, Flag.ToString(), currentpagesize, 20).ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandLoadMore;

    #endregion

    #region CommandHelp

    /// <summary>
    /// CommandHelp
    /// </summary>
    public Command CommandHelp
    {
        get
        {
            // Opens the search-category help page in the browser, but only when online. The
            // OpenAsync task is not awaited, so IsBusyTask is released immediately.
            return commandHelp = new Command(() =>
            {
                if (IsBusyTask)
                {
                    return;
                }
                else
                {
                    IsBusyTask = true;
                    try
                    {
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://help.example/Help-SearchCategory");
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, "CommandHelp");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                }
            });
        }
    }
    Command commandHelp;

    #endregion

    #endregion

    #endregion


}
