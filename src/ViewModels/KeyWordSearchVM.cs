/*
 * Drives a product search screen. Typed text longer than two characters pulls suggestions from a
 * local database. The search commands send the query through ManageSearchCommand to one of three
 * remote searches picked by FType: 1 company, 3 keyword, anything else the open search. Each
 * search builds its rows and hands them to the bound collections through MainThread. Every row it
 * builds carries this view model's commands, so taps open detail pages or the add-to-list popups,
 * which share AddToListName and AddToListType and end in SaveNewList. Most commands guard re-entry
 * with IsBusyTask or IsBusy, cleared in finally.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using SOLNERIO.Database;
using SOLNERIO.Helper;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Services;
using SOLNERIO.Utilities;
using SOLNERIO.Views;
using SOLNERIO.Views.PartialViews;

namespace SOLNERIO.ViewModels
{
    public partial class KeyWordSearchVM : BaseViewModel
    {
        /// <summary>
        /// Every write in this class sets IsSoundWaveStart and IsSoundWaveStop as opposites.
        /// ListenWithNavigate sets start true and stop false, and Listenthat sets the reverse when
        /// recognition returns. Both stay false until the first voice search.
        /// </summary>
        private bool isSoundWaveStart;
        public bool IsSoundWaveStart
        {
            get { return isSoundWaveStart; }
            set { isSoundWaveStart = value; OnPropertyChanged("IsSoundWaveStart"); }
        }
        private bool isSoundWaveStop;
        public bool IsSoundWaveStop
        {
            get { return isSoundWaveStop; }
            set { isSoundWaveStop = value; OnPropertyChanged("IsSoundWaveStop"); }
        }
        private CancellationTokenSource tokenSource = new CancellationTokenSource();
        /// <summary>
        /// Set to -1 while a voice search is listening and back to 0 once ListenAsync returns, in
        /// both the success and the failure branch.
        /// </summary>
        private int repeatCount;
        public int RepeatCount
        {
            get
            {
                return repeatCount;
            }

            set
            {
                repeatCount = value;
                OnPropertyChanged("RepeatCount");
            }
        }
        /// <summary>
        /// True from the moment a voice search starts until ListenAsync returns, in both result
        /// branches of Listenthat.
        /// </summary>
        private bool isAnimate;
        public bool IsAnimate
        {
            get { return isAnimate; }
            set { isAnimate = value; OnPropertyChanged("IsAnimate"); }
        }

        /// <summary>
        /// Picks the remote search in ManageSearchCommand: 1 runs the company search, 3 the keyword
        /// search, and any other value the open search. It is a plain field with no change
        /// notification. ManageCompanyFilters and ManageKeywordFilters set it from their command
        /// parameter or reset it to 0, and ManageFilterKeywordSearchAPI sets it to 3.
        /// </summary>
        public int FType;

        public string RecognitionResult { get; set; }

        public string Recognition { get; set; }

        /// <summary>
        /// Grows with every partial result the recognizer reports in Listenthat, with each piece
        /// followed by a space.
        /// </summary>
        public string RecognitionText { get; set; }
        /// <summary>
        /// On iOS, the finally block of SaveNewList closes the first SwipeView here and removes it
        /// from the list, so entries are consumed in the order they were added.
        /// </summary>
        public List<SwipeView> swipeViews { get; set; }

        /// <summary>
        /// Starts the screen in the open-search state: all three filter chips gray, default sort
        /// icons, an empty filter flag, and ManageViews choosing the open-search panel.
        /// ExistingListSource and SuggestionsTextSource start as empty collections, so later Count
        /// checks have an object to read. The saved lists are requested in the background, and
        /// ExistingListSource stays empty until that request completes.
        /// </summary>
        public KeyWordSearchVM()
        {
            try
            {
                IsVoiceToSearchEnabled = true;
                DisableMainGrid = true;
                IsSearchVScroreVisible = true;
                DisableMainGrid = true;
                // Filterflag is lower-cased and passed to the suggestion lookup; empty means no
                // type filter until a chip command sets it to "keyword" or "parent".
                Filterflag = string.Empty;
                IsSuggestionFlag = false;
                IsSorteddata = 0;
                // The assignment chains right to left: SortIcon gets AppResource.DefaultSortIcon
                // and SortIconVScore gets the same value from it.
                SortIconVScore = SortIcon = AppResource.DefaultSortIcon;
                SortText = AppResource.AscendingOrderText;
                IsSeperatorScrollVisible = false;
                // The border values double as state. ManageCompanyFilters and ManageKeywordFilters
                // compare them with AppResource.LightGray to decide whether a tap turns a chip on
                // or off, so starting at LightGray makes the first tap turn a chip on.
                CompanyBorder = AppResource.LightGray;
                CompanyBackGround = AppResource.Gray;
                CategoryBorder = AppResource.LightGray;
                CategoryBackGround = AppResource.Gray;
                KeywordBorder = AppResource.LightGray;
                KeywordBackground = AppResource.Gray;
                SearchTextKeyword = string.Empty;
                IsSearchVisible = true;
                IsKeywordSearchVisible = false;
                IsCategorySearchVisible = false;
                IsCompanySearchVisible = false;
                IsDataFetched = true;
                IsNonPerfectDataFetched = true;
                IsSorted = 0;
                FType = 0;
                IsSelectFavouriteStores = false;
                IsPopupVisible = false;
                // isKnownTapped starts true and the other three tapped flags false, so this call
                // takes the last branch of ManageViews and shows the open-search panel with
                // scores.
                ManageViews();
                // Every navigation to a detail page from this screen increments this shared
                // counter; creating the screen resets it to 0.
                Constants.MasterNavigationStackCount = 0;
                ExistingListSource = new ObservableCollection<ExistingListModel>();
                SuggestionsTextSource = new ObservableCollection<SuggestionsModel>();
                swipeViews = new List<SwipeView>();
                // Runs FetchExistingList on the main thread without awaiting it, so the
                // constructor returns before the saved lists arrive; FetchExistingList catches its
                // own exceptions.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await FetchExistingList().ConfigureAwait(false);
                });
                AddToListName = "";
                AddToListType = "";
                BackgroundColour = AppResource.BtnBackgrund;
            }
            catch (Exception ex)
            {
                // Any exception during setup goes to Utility.GlobalError with the class and member
                // name, and the assignments after the failing one are skipped.
                Utility.GlobalError(ex, "KeyWordSearchVM", "Constructor");
            }
        }

        /// <summary>
        /// Turned off while the voice popup is open and back on by CloseVoiceToSearch,
        /// SearchCommand or ManageFilterCompanySearchAPI.
        /// </summary>
        private bool isVoiceToSearchEnabled;

        public bool IsVoiceToSearchEnabled
        {
            get { return isVoiceToSearchEnabled; }
            set { isVoiceToSearchEnabled = value; OnPropertyChanged("IsVoiceToSearchEnabled"); }
        }

        /// <summary>
        /// The RelayCommand attribute has the MVVM toolkit generate a ListenWithNavigateCommand
        /// property that calls this method. The method opens the voice popup, puts the wave
        /// animation into its listening state and disables the main grid. It then awaits Listenthat
        /// with CancellationToken.None, so neither the permission request nor the listening can be
        /// ended through a token.
        /// </summary>
        [RelayCommand]
        public async Task ListenWithNavigate()
        {
            RepeatCount = -1;
            IsAnimate = true;
            IsVoiceToSearchEnabled = false;
            DisableMainGrid = false;
            IsSuggestionPopVisible = false;
            IsVoiceToSearchPopup = true;
            IsSoundWaveStop = false;
            IsSoundWaveStart = true;
            await Listenthat(CancellationToken.None);
        }

        /// <summary>
        /// Runs one speech recognition pass in US English. It stops any earlier session, asks for
        /// permission, and then listens while collecting partial text in RecognitionText. On
        /// success the final text goes to SearchPopText and SpeechShowSuggestions; on failure a
        /// toast shows the recognizer's exception message. The finally block clears IsSpeechTotext
        /// and IsLoader on every exit, including the early return when permission is refused.
        /// </summary>
        public async Task Listenthat(CancellationToken cancellationToken)
        {
            try
            {
                RepeatCount = -1;
                IsAnimate = true;
                SearchPopText = string.Empty;
                // Ends any session still running from an earlier call before this call starts its
                // own ListenAsync.
                await CommunityToolkit.Maui.Media.SpeechToText.StopListenAsync();
                IsSpeechTotext = true;
                var isGranted = await SpeechToText.RequestPermissions(cancellationToken);
                if (!isGranted)
                {
                    await Toast.Make("Permission not granted", ToastDuration.Short, 14).Show(cancellationToken);
                    return;
                }

                // While SpeekIsOn is set, ShowSuggestions hides the inline suggestion list and
                // leaves the popup suggestions on, so results of a spoken query show only in the
                // voice popup.
                SpeekIsOn = true;
                // The Progress callback fires for each partial result; for example, partials "red"
                // then "apple" leave RecognitionText ending in "red apple ". The awaited result
                // carries the final text separately.
                var recognitionResult = await SpeechToText.ListenAsync(CultureInfo.GetCultureInfo("en-US"), new Progress<string>(partialText =>
                {
                    RecognitionText += partialText + " ";

                }), cancellationToken);
                // On success, the wave and animation flags return to their idle values before the
                // suggestions are shown, so the popup switches from listening to results.
                if (recognitionResult.IsSuccessful)
                {
                    RepeatCount = 0;
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    IsAnimate = false;
                    SearchPopText = recognitionResult.Text;
                    IsSuggestionPopVisible = true;
                    await SpeechShowSuggestions(recognitionResult.Text, string.Empty);

                }
                else
                {
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    RepeatCount = 0;
                    IsAnimate = false;
                    // Uses the recognizer's exception message when there is one, otherwise a fixed
                    // fallback text.
                    await Toast.Make(recognitionResult.Exception?.Message ?? "Unable to recognize speech", ToastDuration.Short, 14).Show(cancellationToken);
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
            finally
            {
                // Runs after success, failure, refusal or an exception, so the speech indicator
                // and the loader are off whenever this method ends.
                IsSpeechTotext = false;
                IsLoader = false;
            }
        }

        #region UI Property
        /// <summary>
        /// The SearchText setter, ShowSuggestions and the search commands set this opposite to
        /// IsSuggestionVisible. ManageViews also hides it for the keyword and company panels.
        /// </summary>
        public bool IsSearchVScroreVisible
        {
            get { return isSearchVScroreVisible; }
            set { isSearchVScroreVisible = value; OnPropertyChanged("IsSearchVScroreVisible"); }
        }
        /// <summary>
        /// Holds the best-match rows from the open search. ManageOpenSearchAPI builds the new rows
        /// first and then replaces the whole collection on the main thread.
        /// </summary>
        private ObservableCollection<OpenSearchModel> openSearchSource;
        public ObservableCollection<OpenSearchModel> OpenSearchSource
        {
            get { return openSearchSource; }
            set { openSearchSource = value; OnPropertyChanged("OpenSearchSource"); }
        }
        /// <summary>
        /// Holds the non-best-match rows from the open search. They are built the same way as
        /// OpenSearchSource but fill the Name, NameId and N-prefixed fields of OpenSearchModel.
        /// </summary>
        private ObservableCollection<OpenSearchModel> openSearchLSource;
        public ObservableCollection<OpenSearchModel> OpenSearchLSource
        {
            get { return openSearchLSource; }
            set { openSearchLSource = value; OnPropertyChanged("OpenSearchLSource"); }
        }
        private ObservableCollection<CategoryListModel> categoryListSource;
        public ObservableCollection<CategoryListModel> CategoryListSource
        {
            get { return categoryListSource; }
            set { categoryListSource = value; OnPropertyChanged("CategoryListSource"); }
        }
        /// <summary>
        /// Holds the company search results. Best matches replace the collection, then non-best
        /// matches are appended one at a time, with every change made on the main thread.
        /// </summary>
        private ObservableCollection<CompanyListModel> companyListSource;
        public ObservableCollection<CompanyListModel> CompanyListSource
        {
            get { return companyListSource; }
            set { companyListSource = value; OnPropertyChanged("CompanyListSource"); }
        }
        /// <summary>
        /// Holds the keyword results as shown, possibly sorted. CMDSorting assigns new sorted
        /// collections here rather than reordering the current one.
        /// </summary>
        private ObservableCollection<KeywordListModel> keywordListSource;
        public ObservableCollection<KeywordListModel> KeywordListSource
        {
            get { return keywordListSource; }
            set { keywordListSource = value; OnPropertyChanged("KeywordListSource"); }
        }
        /// <summary>
        /// Keeps the unsorted keyword results. ManageFilterKeywordSearchAPI points it at the same
        /// instance as KeywordListSource. Sorting assigns new collections to KeywordListSource
        /// only, so this instance keeps the server order, and CMDSorting's third state restores it.
        /// </summary>
        private ObservableCollection<KeywordListModel> keywordListSourcemaster;
        public ObservableCollection<KeywordListModel> KeywordListSourceMaster
        {
            get { return keywordListSourcemaster; }
            set { keywordListSourcemaster = value; OnPropertyChanged("KeywordListSourceMaster"); }
        }

        /// <summary>
        /// ManageOpenSearchAPI sets this true on code "200". It sets it false when no best matches
        /// arrive, on code "204", when the response carries no usable data, or when the text is too
        /// short.
        /// </summary>
        private bool isSeperatorScrollVisible;
        public bool IsSeperatorScrollVisible
        {
            get { return isSeperatorScrollVisible; }
            set { isSeperatorScrollVisible = value; OnPropertyChanged("IsSeperatorScrollVisible"); }
        }

        /// <summary>
        /// Holds a color resource, which ManageCompanyFilters also reads as the company chip's
        /// on/off state: AppResource.LightGray means off and AppResource.CompanyBorder means on.
        /// </summary>
        private string companyBorder;
        public string CompanyBorder
        {
            get { return companyBorder; }
            set { companyBorder = value; OnPropertyChanged("CompanyBorder"); }
        }
        private string companyBackGround;
        public string CompanyBackGround
        {
            get { return companyBackGround; }
            set { companyBackGround = value; OnPropertyChanged("CompanyBackGround"); }
        }
        /// <summary>
        /// Every write to the category chip colors in this class resets them to gray; no command
        /// here turns the category chip on.
        /// </summary>
        private string categoryBorder;
        public string CategoryBorder
        {
            get { return categoryBorder; }
            set { categoryBorder = value; OnPropertyChanged("CategoryBorder"); }
        }
        private string categoryBackGround;
        public string CategoryBackGround
        {
            get { return categoryBackGround; }
            set { categoryBackGround = value; OnPropertyChanged("CategoryBackGround"); }
        }
        /// <summary>
        /// Keyword chip state, read by ManageKeywordFilters the same way: LightGray means off and
        /// AppResource.CompanyBorder means on.
        /// </summary>
        private string keywordBorder;
        public string KeywordBorder
        {
            get { return keywordBorder; }
            set { keywordBorder = value; OnPropertyChanged("KeywordBorder"); }
        }
        private string keywordBackground;
        public string KeywordBackground
        {
            get { return keywordBackground; }
            set { keywordBackground = value; OnPropertyChanged("KeywordBackground"); }
        }

        /// <summary>
        /// Setting the text drives the suggestion list. With more than two characters, a suggestion
        /// lookup starts in the background unless IsSuggestionFlag is set. One or two characters
        /// hide the list, and empty text hides it and clears IsSuggestionFlag. For example, "ap"
        /// hides the suggestions while "app" starts a lookup for "app".
        /// </summary>
        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged("SearchText");
                if (!string.IsNullOrEmpty(SearchText))
                {
                    // Length is measured before trimming, so "ab " (three characters) passes this
                    // check and then looks up "ab".
                    if (SearchText.Length > 2)
                    {
                        // SuggestionsTapCommand sets IsSuggestionFlag while it writes the chosen
                        // suggestion here, which keeps that write from starting another lookup for
                        // text the user has just picked.
                        if (!IsSuggestionFlag)
                        {
                            // Started on the thread pool and not awaited, so the setter returns at
                            // once. The lambda reads SearchText when it runs, not when it was
                            // queued.
                            _ = Task.Run(async () =>
                            {
                                var suggestiontext = SearchText.Trim();
                                // Filterflag narrows the lookup by type. It is empty at start,
                                // becomes "keyword" after the keyword chip command and "parent"
                                // after the company chip command, and is lower-cased before use.
                                await ShowSuggestions(suggestiontext, Filterflag.ToLower());
                            });
                        }
                    }
                    else
                    {
                        IsSuggestionVisible = false;
                        IsSearchVScroreVisible = true;
                    }

                }
                else
                {
                    // Clearing the box also clears IsSuggestionFlag, so text typed after a clear
                    // gets suggestions once it exceeds two characters.
                    IsSuggestionFlag = false;
                    IsSuggestionVisible = false;
                    IsSearchVScroreVisible = true;
                }
            }
        }

        private bool isSuggestionVisible;
        public bool IsSuggestionVisible
        {
            get { return isSuggestionVisible; }
            set { isSuggestionVisible = value; OnPropertyChanged("IsSuggestionVisible"); }
        }

        /// <summary>
        /// Label text for the active filter: AppResource.CompanyText or AppResource.KeywordText
        /// while a chip is on, and empty when both are off.
        /// </summary>
        private string searchTextKeyword;
        public string SearchTextKeyword
        {
            get { return searchTextKeyword; }
            set { searchTextKeyword = value; OnPropertyChanged("SearchTextKeyword"); }
        }

        private bool isSearchVisible;
        public bool IsSearchVisible
        {
            get { return isSearchVisible; }
            set { isSearchVisible = value; OnPropertyChanged("IsSearchVisible"); }
        }

        private bool isKeywordSearchVisible;
        public bool IsKeywordSearchVisible
        {
            get { return isKeywordSearchVisible; }
            set { isKeywordSearchVisible = value; OnPropertyChanged("IsKeywordSearchVisible"); }
        }
        private bool isCategorySearchVisible;
        public bool IsCategorySearchVisible
        {
            get { return isCategorySearchVisible; }
            set { isCategorySearchVisible = value; OnPropertyChanged("IsCategorySearchVisible"); }
        }
        private bool isCompanySearchVisible;
        public bool IsCompanySearchVisible
        {
            get { return isCompanySearchVisible; }
            set { isCompanySearchVisible = value; OnPropertyChanged("IsCompanySearchVisible"); }
        }
        private bool isAlertOk;
        public bool IsAlertOk
        {
            get { return isAlertOk; }
            set { isAlertOk = value; OnPropertyChanged("IsAlertOk"); }
        }

        /// <summary>
        /// Sort state of the keyword list, used by CMDSorting: 0 is server order, 1 ascending by
        /// Value and 2 descending. Each tap moves to the next state, and 2 wraps to 0.
        /// </summary>
        int isSorted = 0;
        public int IsSorted
        {
            get
            {
                return isSorted;
            }
            set
            {
                isSorted = value; OnPropertyChanged("IsSorted");
            }
        }

        /// <summary>
        /// Tell whether the last open search returned best matches and non-best matches. The
        /// constructor starts both true, and ManageOpenSearchAPI sets each false when its list
        /// comes back empty or on code "204".
        /// </summary>
        bool isDataFetched;
        public bool IsDataFetched
        {
            get { return isDataFetched; }
            set { isDataFetched = value; OnPropertyChanged("IsDataFetched"); }
        }
        bool isNonPerfectDataFetched;
        public bool IsNonPerfectDataFetched
        {
            get { return isNonPerfectDataFetched; }
            set { isNonPerfectDataFetched = value; OnPropertyChanged("IsNonPerfectDataFetched"); }
        }


        private bool dataFetchFlag;

        public bool DataFetchFlag
        {
            get { return dataFetchFlag; }
            set { dataFetchFlag = value; OnPropertyChanged("DataFetchFlag"); }
        }

        string selectedStoresId;
        /// <summary>
        /// Text of the current store choice. ManageStoreSelection writes it to the "StoreSelection"
        /// preference after a successful save, and OpenFavouriteStoreList reloads it from there.
        /// </summary>
        string selectStore = string.Empty;
        public string SelectStore
        {
            get { return selectStore; }
            set { selectStore = value; OnPropertyChanged("SelectStore"); }
        }

        private string sortText;
        /// <summary>
        /// Direction of the company score sort: false means the next CommandSortCompany tap sorts
        /// descending, and true means ascending.
        /// </summary>
        public bool IsSortedCompany
        {
            get { return isSortedCompany; }
            set { isSortedCompany = value; OnPropertyChanged("IsSortedCompany"); }
        }

        public int DataFLag { get; set; }

        /// <summary>
        /// First add-to-list popup. From it the user moves to IsExistingListVisible to pick a saved
        /// list or to IsAddListVisible to name a new list. SaveNewList hides all three on a handled
        /// response code.
        /// </summary>
        private bool isAddtoListVisible;
        public bool IsAddtoListVisible
        {
            get { return isAddtoListVisible; }
            set { isAddtoListVisible = value; OnPropertyChanged("IsAddtoListVisible"); }
        }

        private bool isExistingListVisible;
        public bool IsExistingListVisible
        {
            get { return isExistingListVisible; }
            set { isExistingListVisible = value; OnPropertyChanged("IsExistingListVisible"); }
        }

        /// <summary>
        /// Saved lists offered in the existing-list popup. FetchExistingList replaces it, and
        /// CommandAddtoList and CommandExistingList read its Count.
        /// </summary>
        private ObservableCollection<ExistingListModel> existingListSource;
        public ObservableCollection<ExistingListModel> ExistingListSource
        {
            get { return existingListSource; }
            set { existingListSource = value; OnPropertyChanged("ExistingListSource"); }
        }

        private string addToListName;

        /// <summary>
        /// Name of the row chosen in CommandAddtoList. CommandListTap and CommandSubmit pass it to
        /// SaveNewList in the parameter slot picked by AddToListType.
        /// </summary>
        public string AddToListName
        {
            get { return addToListName; }
            set { addToListName = value; OnPropertyChanged("AddToListName"); }
        }

        private string listName;

        /// <summary>
        /// Name of the saved list tapped in CommandListTap, appended to the item-added message when
        /// the save returns code 201.
        /// </summary>
        public string ListName
        {
            get { return listName; }
            set { listName = value; OnPropertyChanged("ListName"); }
        }

        /// <summary>
        /// Type copied from the tapped row. It is compared lower-cased against parent, brand,
        /// category and keyword to decide which SaveNewList parameter receives AddToListName.
        /// </summary>
        private string addToListType;
        public string AddToListType
        {
            get { return addToListType; }
            set { addToListType = value; OnPropertyChanged("AddToListType"); }
        }
        private bool isAddListVisible;
        public bool IsAddListVisible
        {
            get { return isAddListVisible; }
            set { isAddListVisible = value; OnPropertyChanged("IsAddListVisible"); }
        }
        private string newListName;

        /// <summary>
        /// Any non-empty name switches the submit button to AppResource.BtnSuccessBackground, and
        /// empty text switches it back, so CommandSubmit clearing the name also resets the button.
        /// </summary>
        public string NewListName
        {
            get { return newListName; }
            set
            {
                newListName = value;
                OnPropertyChanged("NewListName");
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
        private string backgroundColour;
        public string BackgroundColour
        {
            get { return backgroundColour; }
            set { backgroundColour = value; OnPropertyChanged("BackgroundColour"); }
        }
        private bool isAlertOkPop;

        public bool IsAlertOkPop
        {
            get { return isAlertOkPop; }
            set { isAlertOkPop = value; OnPropertyChanged("IsAlertOkPop"); }
        }


        /// <summary>
        /// The four tapped flags select the panel in ManageViews, which acts only when exactly one
        /// of them is true. The filter methods always set exactly one, and this initializer makes
        /// the open search the starting panel.
        /// </summary>
        bool isKnownTapped = true;
        public bool IsKnownTapped
        {
            get { return isKnownTapped; }
            set { isKnownTapped = value; OnPropertyChanged("IsKnownTapped"); }
        }
        bool isCompanyTapped;
        public bool IsCompanyTapped
        {
            get { return isCompanyTapped; }
            set { isCompanyTapped = value; OnPropertyChanged("IsCompanyTapped"); }
        }
        bool isCategoryTapped;
        public bool IsCategoryTapped
        {
            get { return isCategoryTapped; }
            set { isCategoryTapped = value; OnPropertyChanged("IsCategoryTapped"); }
        }
        bool isKeywordTapped;
        public bool IsKeywordTapped
        {
            get { return isKeywordTapped; }
            set { isKeywordTapped = value; OnPropertyChanged("IsKeywordTapped"); }
        }
        /// <summary>
        /// Raises no change notification, so it only serves as a guard read by the SearchText
        /// setter.
        /// </summary>
        public bool IsSuggestionFlag { get => isSuggestionFlag; set => isSuggestionFlag = value; }

        /// <summary>
        /// Shown by ManageOpenSearchAPI when both match lists come back empty with code "200",
        /// while IsOpenSearchVisible is hidden.
        /// </summary>
        bool isSuggestionsVisible;
        public bool IsSuggestionsVisible
        {
            get { return isSuggestionsVisible; }
            set { isSuggestionsVisible = value; OnPropertyChanged("IsSuggestionsVisible"); }
        }

        bool isOpenSearchVisible;
        public bool IsOpenSearchVisible
        {
            get { return isOpenSearchVisible; }
            set { isOpenSearchVisible = value; OnPropertyChanged("IsOpenSearchVisible"); }
        }

        /// <summary>
        /// Showing keyword suggestions turns IsScrollEnabledKeyword off and hiding them turns it
        /// back on, so each write here leaves the two opposite.
        /// </summary>
        bool isKeySuggestionsVisible;
        public bool IsKeySuggestionsVisible
        {
            get { return isKeySuggestionsVisible; }
            set
            {
                isKeySuggestionsVisible = value;
                OnPropertyChanged("IsKeySuggestionsVisible");
                if (IsKeySuggestionsVisible)
                {
                    IsScrollEnabledKeyword = false;
                }
                else
                {
                    IsScrollEnabledKeyword = true;
                }
            }
        }
        private bool isScrollEnabledKeyword;
        public bool IsScrollEnabledKeyword
        {
            get { return isScrollEnabledKeyword; }
            set { isScrollEnabledKeyword = value; OnPropertyChanged("IsScrollEnabledKeyword"); }
        }

        bool isKeyWordSuggestionVisible;
        public bool IsKeyWordSuggestionVisible
        {
            get { return isKeyWordSuggestionVisible; }
            set { isKeyWordSuggestionVisible = value; OnPropertyChanged("IsKeyWordSuggestionVisible"); }
        }
        bool isCategorySuggestionVisible;
        public bool IsCategorySuggestionVisible
        {
            get { return isCategorySuggestionVisible; }
            set { isCategorySuggestionVisible = value; OnPropertyChanged("IsCategorySuggestionVisible"); }
        }
        /// <summary>
        /// Same pairing for the company panel: each write here sets IsScrollEnabled to the opposite
        /// value.
        /// </summary>
        bool isCatSuggestionsVisible;
        public bool IsCatSuggestionsVisible
        {
            get { return isCatSuggestionsVisible; }
            set
            {
                isCatSuggestionsVisible = value;
                OnPropertyChanged("IsCatSuggestionsVisible");
                if (isCatSuggestionsVisible)
                {
                    IsScrollEnabled = false;
                }
                else
                {
                    IsScrollEnabled = true;
                }
            }
        }
        private bool isScrollEnabled;
        public bool IsScrollEnabled
        {
            get { return isScrollEnabled; }
            set { isScrollEnabled = value; OnPropertyChanged("IsScrollEnabled"); }
        }



        /// <summary>
        /// Icon for the keyword sort state. CMDSorting switches it together with IsSorted, and
        /// CommandKeyword resets it.
        /// </summary>
        public string SortIcon
        {
            get { return sortIcon; }
            set { sortIcon = value; OnPropertyChanged("SortIcon"); }
        }
        /// <summary>
        /// Icon for the company score sort. CommandSortCompany sets it, and CommandKeyword and
        /// turning the company chip off reset it.
        /// </summary>
        public string SortIconVScore
        {
            get { return sortIconVScore; }
            set { sortIconVScore = value; OnPropertyChanged("SortIconVScore"); }
        }
        #endregion
        #region commands
        /// <summary>
        /// Like the other command properties here, the getter builds a new Command on every read
        /// and stores it in the backing field. This command replaces the app's main page with a new
        /// navigation root on the scanner view, which drops the whole current navigation stack.
        /// </summary>
        Microsoft.Maui.Controls.Command floatingScannerCommand;
        public Microsoft.Maui.Controls.Command FloatingScannerCommand
        {
            get
            {
                return floatingScannerCommand = new Microsoft.Maui.Controls.Command(() =>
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
            }
        }
        /// <summary>
        /// Reverses the popup flags set by ListenWithNavigate: the voice button and main grid are
        /// enabled again and the popup is hidden.
        /// </summary>
        Command closeVoiceToSearch;
        public Command CloseVoiceToSearch
        {
            get
            {
                return closeVoiceToSearch = new Command(() =>
                {
                    try
                    {
                        IsVoiceToSearchEnabled = true;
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

        /// <summary>
        /// Handles the keyword chip. The parameter goes through Convert.ToInt32 and becomes FType
        /// when the chip turns on. For example, a parameter of "3" sets FType 3, so the search that
        /// follows goes to ManageFilterKeywordSearchAPI. Turning the chip off sets FType 0 and
        /// reruns the text as an open search.
        /// </summary>
        Microsoft.Maui.Controls.Command commandKeyword;
        public Microsoft.Maui.Controls.Command CommandKeyword
        {
            get
            {
                return commandKeyword = new Microsoft.Maui.Controls.Command(async (param) =>
                {
                    try
                    {
                        Utility.HideKeyboard();
                        SortIcon = AppResource.DefaultSortIcon;
                        SortIconVScore = AppResource.DefaultSortIcon;
                        var keywordFlag = Convert.ToInt32(param);
                        // Must run before the search below, because it sets the FType that
                        // ManageSearchCommand switches on.
                        ManageKeywordFilters(keywordFlag);
                        await ManageSearchCommand(SearchText, string.Empty);
                        // Set after the search has finished, so it only affects later suggestion
                        // lookups from the SearchText setter.
                        Filterflag = "keyword";
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                });
            }
        }

        /// <summary>
        /// Company chip counterpart of CommandKeyword. ManageCompanyFilters sets FType from the
        /// parameter (1 routes to the company search) or back to 0. The current text is then
        /// searched again, and Filterflag becomes "parent".
        /// </summary>
        Microsoft.Maui.Controls.Command commandCompany;
        public Microsoft.Maui.Controls.Command CommandCompany
        {
            get
            {
                return commandCompany = new Microsoft.Maui.Controls.Command(async (param) =>
                {
                    try
                    {
                        Utility.HideKeyboard();
                        var companyFlag = Convert.ToInt32(param);
                        ManageCompanyFilters(companyFlag);
                        await ManageSearchCommand(SearchText, string.Empty);
                        Filterflag = "parent";
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                });
            }
        }

        /// <summary>
        /// Acts only when online; otherwise it shows the internet alert. Like
        /// FloatingScannerCommand, it replaces the main page and drops the navigation stack.
        /// </summary>
        Microsoft.Maui.Controls.Command cMDBackButton;
        public Microsoft.Maui.Controls.Command CMDBackButton
        {
            get
            {
                return cMDBackButton = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            if (IsBusyTask)
                                return;

                            IsBusyTask = true;
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                            });
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = AppResource.InternetError;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "KeyWordSearchVM", "CMDBackButton");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Unlike CMDBackButton, this pushes the scanner view onto the current navigation stack
        /// instead of replacing the main page. It first stores a new ScannerWithAppTray in
        /// LodeScanner.
        /// </summary>
        Microsoft.Maui.Controls.Command cMDHome;
        public Microsoft.Maui.Controls.Command CMDHome
        {
            get
            {
                return cMDHome = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            if (IsBusyTask)
                                return;

                            IsBusyTask = true;

                            LodeScanner = new ScannerWithAppTray();

                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new DashboatdScannerView()).ConfigureAwait(false);
                            });
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = AppResource.InternetError;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "KeyWordSearchVM", "CMDHome");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Runs only for non-empty text. Before searching, it also closes the voice popup and
        /// re-enables the main grid, so a search started from the popup ends on the main screen.
        /// </summary>
        Microsoft.Maui.Controls.Command searchCommand;

        public Microsoft.Maui.Controls.Command SearchCommand
        {
            get
            {
                return searchCommand = new Microsoft.Maui.Controls.Command(async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {

                        if (!string.IsNullOrEmpty(SearchText))
                        {
                            IsVoiceToSearchEnabled = true;
                            DisableMainGrid = true;
                            IsVoiceToSearchPopup = false;
                            await ManageSearchCommand(SearchText, string.Empty);
                            IsSuggestionVisible = false;
                            IsSearchVScroreVisible = true;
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
            }
        }

        /// <summary>
        /// Dismisses the alert by clearing both its flag and its message.
        /// </summary>
        Microsoft.Maui.Controls.Command commandOk;
        public Microsoft.Maui.Controls.Command CommandOk
        {
            get
            {
                return commandOk = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;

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
            }
        }

        Microsoft.Maui.Controls.Command cMDSorting;
        private string sortIcon;
        private string sortIconVScore;
        private bool isSearchVScroreVisible;
        private Command commandOpenSearch;
        private Command commandNonOpenSearch;
        private Command cMDRegister;
        private Command openFavouriteStoreList;
        private Command commandSaveSelection;
        private Command normalAllCircle;
        private Command normalSelectOneCircle;
        private Command normalFavCircle;
        private Command commandOkPop;
        private Command commandSortCompany;
        private Command commandKeywordSearch;
        private Command commandCompanySearch;
        private Command suggestionsTapCommand;
        private bool isSuggestionFlag;
        private Command commandAddtoList;
        private Command closeAddtonewlistpopupCommand;
        private Command commandAddtoNewList;
        private Command commandExistingList;
        private Command commandClosePopUp;
        private Command commandListTap;
        private Command listCloseCommand;
        private Command commandSubmit;
        private Command commandCart;
        private Command commandHelp;
        bool isSortedCompany;

        /// <summary>
        /// While online and with a non-empty keyword list, each tap cycles the list through three
        /// orders. For example, with values b, a, c, the first tap gives a, b, c (IsSorted 1) and
        /// the second c, b, a (IsSorted 2). The third restores b, a, c from KeywordListSourceMaster
        /// (IsSorted 0).
        /// </summary>
        public Microsoft.Maui.Controls.Command CMDSorting
        {
            get
            {
                return cMDSorting = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            if (IsBusyTask)
                                return;

                            IsBusyTask = true;

                            if (KeywordListSource != null && KeywordListSource.Count > 0)
                            {
                                switch (IsSorted)
                                {
                                    case 0:
                                        SortIcon = AppResource.UpSortIcon;
                                        IsSorted = 1;
                                        // The sorted rows go into a new collection, so the
                                        // instance shared with KeywordListSourceMaster keeps the
                                        // server order.
                                        KeywordListSource = new ObservableCollection<KeywordListModel>(KeywordListSource.OrderBy(x => x.Value).ToList());
                                        break;
                                    case 1:
                                        SortIcon = AppResource.DownSortIcon;
                                        IsSorted = 2;
                                        KeywordListSource = new ObservableCollection<KeywordListModel>(KeywordListSource.OrderByDescending(x => x.Value).ToList());
                                        break;
                                    case 2:
                                        SortIcon = AppResource.DefaultSortIcon;
                                        IsSorted = 0;
                                        KeywordListSource = KeywordListSourceMaster;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = AppResource.InternetError;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "KeyWordSearchVM", "CMDSorting");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Chooses the next page from the "PageFlow" preference: when it equals
        /// Utility.PageFlow.Done the profile page is pushed, otherwise the sign-up page. A
        /// preference that was never stored reads as 0.
        /// </summary>
        public Microsoft.Maui.Controls.Command CMDRegister
        {
            get
            {
                return cMDRegister = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            if (IsBusyTask)
                                return;

                            IsBusyTask = true;
                            if (Preferences.Get("PageFlow", 0) == (int)Utility.PageFlow.Done)
                            {
                                MainThread.BeginInvokeOnMainThread(async () =>
                                {
                                    await PushAsync(new ProfileView()).ConfigureAwait(false);
                                });
                            }
                            else
                            {
                                MainThread.BeginInvokeOnMainThread(async () =>
                                {
                                    await PushAsync(new SignUpView());
                                });
                            }
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = AppResource.InternetError;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "SuccessfulScanResultVM", "CMDRegister");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Opens the store selection popup and marks the stored choice. After GetFavoriteLists, a
        /// store in StoreItemSource whose name matches SelectStore fills SelectedStoress. The
        /// "StoreSelection" preference then sets exactly one of the three radio icons to the green
        /// check. SelectStore is reloaded from the preference at the end, so it matches what was
        /// last saved.
        /// </summary>
        public Microsoft.Maui.Controls.Command OpenFavouriteStoreList
        {
            get
            {
                return openFavouriteStoreList = new Microsoft.Maui.Controls.Command(async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {

                        await GetFavoriteLists().ConfigureAwait(false);
                        IsSelectFavouriteStores = true;
                        string storenames = SelectStore;
                        if (StoreItemSource != null && StoreItemSource.Count > 0)
                        {
                            // Matches by exact store name; when nothing matches, SelectedStoress
                            // keeps its value.
                            var data = StoreItemSource.FirstOrDefault(x => x.StoreName == storenames);
                            if (data != null)
                            {
                                SelectedStoress = data.StoreName.ToString();
                            }
                        }
                        // The stored text decides the radio. "My Favorite Stores" checks favorites
                        // and "All Stores" checks all stores, while any other value, including
                        // empty, checks the single-store option.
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
                                // Copies the stored name into SelectedStoress only when
                                // SelectStore is neither of the two group choices.
                                if (SelectStore != AppResource.AllStores && SelectStore != "My Favorite Stores")
                                {
                                    SelectedStoress = Preferences.Get("StoreSelection", string.Empty);
                                }
                                break;
                        }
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
            }
        }
        /// <summary>
        /// Handles a tap on a best-match row. The row's FType picks the detail page, and an unknown
        /// FType opens nothing. The parent and brand pages receive the score, with
        /// AppResource.NotAvailable passed as "0" and a value such as "72" passed unchanged. Each
        /// branch increments MasterNavigationStackCount and resets OnBackMasterNavigationStackCount
        /// before pushing.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandOpenSearch
        {
            get
            {
                return commandOpenSearch = new Microsoft.Maui.Controls.Command(async (param) =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        // The loader stays on until the finally block, which comes after the
                        // awaited pushes. The parent branch starts its push through MainThread
                        // without waiting for it.
                        IsLoader = true;

                        var details = param as OpenSearchModel;
                        if (details != null)
                        {
                            DataFLag = 1;
                            var score = string.Empty;
                            switch (details.FType)
                            {
                                case "Parent":
                                    if (details.FVScore == AppResource.NotAvailable)
                                    {
                                        score = "0";
                                    }
                                    else
                                    {
                                        score = details.FVScore;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    var parentdetails = new ProductDetails(details.FName, score, details.FNameId, details.FNameId, details.IsPreferredorNot);
                                    MainThread.BeginInvokeOnMainThread(async () =>
                                    {
                                        await PushAsync(parentdetails).ConfigureAwait(false);
                                    });
                                    break;
                                case "Brand":
                                    if (details.FVScore == AppResource.NotAvailable)
                                    {
                                        score = "0";
                                    }
                                    else
                                    {
                                        score = details.FVScore;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    var branddetails = new BrandProductDetailsView(details.FName, score, details.FParent, details.FParentid, details.FNameId, details.IsPreferredorNot);
                                    await PushAsync(branddetails);
                                    break;
                                case "Category":
                                    if (details.FVScore == AppResource.NotAvailable)
                                    {
                                        score = "0";
                                    }
                                    else
                                    {
                                        score = details.FVScore;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    var categorydetails = new CategoryProductDetatilsView(details.FName, details.FNameId);
                                    await PushAsync(categorydetails);
                                    break;
                                case "Keyword":
                                    if (details.FVScore == AppResource.NotAvailable)
                                    {
                                        score = "0";
                                    }
                                    else
                                    {
                                        score = details.FVScore;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    var keyworddetails = new KeywordProductDetailsView(details.FName, details.FNameId, details.FCategory, details.FCategoryId);
                                    await PushAsync(keyworddetails);
                                    break;
                                default:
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
                        IsLoader = false;
                    }
                });
            }
        }

        /// <summary>
        /// Non-best-match counterpart of CommandOpenSearch, reading Type, VScore and the N-prefixed
        /// fields. Every branch starts its push through MainThread without waiting, so finally
        /// clears IsBusyTask without waiting for the new page.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandNonOpenSearch
        {
            get
            {
                return commandNonOpenSearch = new Microsoft.Maui.Controls.Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;

                        IsBusyTask = true;

                        var data = param as OpenSearchModel;
                        if (data != null)
                        {
                            string score = string.Empty;
                            switch (data.Type)
                            {
                                case "Parent":
                                    if (data.VScore == AppResource.NotAvailable)
                                    {
                                        score = "0";
                                    }
                                    else
                                    {
                                        score = data.VScore;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    MainThread.BeginInvokeOnMainThread(async () =>
                                    {
                                        var Parentscore = new ProductDetails(data.Name, score, data.NParentId, data.NameId, data.IsNonPreferredorNot);
                                        await PushAsync(Parentscore);
                                    });
                                    break;
                                case "Brand":
                                    if (data.VScore == AppResource.NotAvailable)
                                    {
                                        score = "0";
                                    }
                                    else
                                    {
                                        score = data.VScore;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    MainThread.BeginInvokeOnMainThread(async () =>
                                    {
                                        var branddetails = new BrandProductDetailsView(data.Name, score, data.NParent, data.NParentId, data.NameId, data.IsNonPreferredorNot);
                                        await PushAsync(branddetails);
                                    });
                                    break;
                                case "Category":
                                    if (data.VScore == AppResource.NotAvailable)
                                    {
                                        score = "0";
                                    }
                                    else
                                    {
                                        score = data.VScore;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    MainThread.BeginInvokeOnMainThread(async () =>
                                    {
                                        var categorydetails = new CategoryProductDetatilsView(data.Name, data.NameId);
                                        await PushAsync(categorydetails);
                                    });
                                    break;
                                case "Keyword":
                                    if (data.VScore == AppResource.NotAvailable)
                                    {
                                        score = "0";
                                    }
                                    else
                                    {
                                        score = data.VScore;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    MainThread.BeginInvokeOnMainThread(async () =>
                                    {
                                        var keywordetails = new KeywordProductDetailsView(data.Name, data.NameId, data.NCategory, data.NCategoryId);
                                        await PushAsync(keywordetails);
                                    });
                                    break;
                                default:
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
            }
        }

        /// <summary>
        /// Saves the store choice marked by the radios. The single-store option saves only once a
        /// store has been picked, that is, once SelectedStoress differs from the placeholder. The
        /// all-stores option sets SelectedStores to "UseAllStore" first, and favorites use the
        /// "FavoriteStore" value set by NormalFavCircle. With the single-store radio on but no
        /// store picked, the other two radios are unchecked as well, so nothing is saved.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandSaveSelection
        {
            get
            {
                return commandSaveSelection = new Microsoft.Maui.Controls.Command(async () =>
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
                            // Set here as well as in NormalAllCircle, so the save also carries
                            // "UseAllStore" when OpenFavouriteStoreList checked this radio from
                            // the stored preference rather than from a tap.
                            SelectedStores = "UseAllStore";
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
            }
        }

        /// <summary>
        /// Marks all stores: checks that radio, clears the other two, sets SelectedStores to
        /// "UseAllStore", empties SelectedStoresId and shows the placeholder store text. Nothing is
        /// sent to the server until CommandSaveSelection runs.
        /// </summary>
        public Microsoft.Maui.Controls.Command NormalAllCircle
        {
            get
            {
                return normalAllCircle = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;

                        IsBusyTask = true;
                        FavNormalCircle = AppResource.NormalCircle;
                        SelectNormalCircle = AppResource.NormalCircle;
                        AllNormalCircle = AppResource.GreenCheckIcon;
                        SelectedStores = "UseAllStore";
                        SelectedStoresId = "";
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
            }
        }

        /// <summary>
        /// Marks the single-store radio and opens the store picker through IsPopupVisible.
        /// SelectedStores and SelectedStoresId are not changed here.
        /// </summary>
        public Microsoft.Maui.Controls.Command NormalSelectOneCircle
        {
            get
            {
                return normalSelectOneCircle = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;

                        IsBusyTask = true;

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
            }
        }

        /// <summary>
        /// Marks favorites and sets SelectedStores to "FavoriteStore", which ManageStoreSelection
        /// later maps to the "My Favorite Stores" text.
        /// </summary>
        public Microsoft.Maui.Controls.Command NormalFavCircle
        {
            get
            {
                return normalFavCircle = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;

                        IsBusyTask = true;
                        FavNormalCircle = AppResource.GreenCheckIcon;
                        AllNormalCircle = AppResource.NormalCircle;
                        SelectNormalCircle = AppResource.NormalCircle;
                        SelectedStores = "FavoriteStore";
                        SelectedStoresId = "";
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
            }
        }
        /// <summary>
        /// Same effect as CommandOk: hides the alert and clears its message.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandOkPop
        {
            get
            {
                return commandOkPop = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;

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
            }
        }

        /// <summary>
        /// Toggles the company list between descending and ascending Score order, starting with
        /// descending on the first tap. Each tap assigns the sorted rows as a new collection.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandSortCompany
        {
            get
            {
                return commandSortCompany = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;

                        IsBusyTask = true;

                        if (!IsSortedCompany)
                        {
                            SortIconVScore = AppResource.DownSortIcon;
                            IsSortedCompany = true;
                            CompanyListSource = new ObservableCollection<CompanyListModel>(CompanyListSource.OrderByDescending(x => x.Score));
                        }
                        else
                        {
                            SortIconVScore = AppResource.UpSortIcon;
                            IsSortedCompany = false;
                            CompanyListSource = new ObservableCollection<CompanyListModel>(CompanyListSource.OrderBy(x => x.Score));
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
            }
        }

        /// <summary>
        /// Opens the keyword detail page for a tapped keyword row, with CategoryId converted to
        /// text for the view's constructor. The navigation counters are updated before the push is
        /// started through MainThread.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandKeywordSearch
        {
            get
            {
                return commandKeywordSearch = new Microsoft.Maui.Controls.Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;

                        IsBusyTask = true;

                        var data = param as KeywordListModel;
                        if (data != null)
                        {
                            Constants.MasterNavigationStackCount++;
                            Constants.OnBackMasterNavigationStackCount = 0;
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                var categorydetails = new KeywordProductDetailsView(data.Value, data.Primary_id, data.Category, data.CategoryId.ToString());
                                await PushAsync(categorydetails);
                            });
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
            }
        }

        /// <summary>
        /// Opens the detail page for a company row. Type "parent" gives the product page and
        /// "brand" the brand page, compared lower-cased, and other types open nothing. A Score of
        /// "N/A" is passed as "0".
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandCompanySearch
        {
            get
            {
                return commandCompanySearch = new Microsoft.Maui.Controls.Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;

                        IsBusyTask = true;

                        var data = param as CompanyListModel;
                        if (data != null)
                        {
                            var score = string.Empty;
                            if (data.Score == "N/A")
                            {
                                score = "0";
                            }
                            else
                            {
                                score = data.Score;
                            }
                            switch (data.Type.ToLower())
                            {
                                case "parent":
                                    MainThread.BeginInvokeOnMainThread(async () =>
                                    {
                                        var Parentscore = new ProductDetails(data.Value, score, data.ParentId, data.Primary_id, data.IsPreferredOrNot);
                                        await PushAsync(Parentscore);
                                    });
                                    break;
                                case "brand":
                                    MainThread.BeginInvokeOnMainThread(async () =>
                                    {
                                        var branddetails = new BrandProductDetailsView(data.Value, score, data.Parent, data.ParentId, data.Primary_id, data.IsPreferredOrNot);
                                        await PushAsync(branddetails);
                                    });
                                    break;
                                default:
                                    break;
                            }
                        }
                        Constants.MasterNavigationStackCount++;
                        Constants.OnBackMasterNavigationStackCount = 0;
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
            }
        }
        /// <summary>
        /// Runs a search for a tapped suggestion. IsSuggestionFlag is raised before SearchText is
        /// written, so the setter starts no new lookup. The suggestion's Type is passed on, but
        /// only the open search uses it. The flag is lowered once the search has finished.
        /// </summary>
        public Microsoft.Maui.Controls.Command SuggestionsTapCommand
        {
            get
            {
                return suggestionsTapCommand = new Microsoft.Maui.Controls.Command(async (param) =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {

                        var textdata = param as SuggestionsModel;
                        if (textdata != null)
                        {
                            IsSuggestionFlag = true;
                            IsSearchVScroreVisible = true;
                            SearchText = textdata.SuggestionText;
                            // Reset before the search; ManageOpenSearchAPI sets it true again on
                            // code "200" and false again when no best matches come back.
                            IsDataFetched = false;
                            Utility.HideKeyboard();
                            await ManageSearchCommand(SearchText, textdata.Type);
                            IsSuggestionFlag = false;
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
            }
        }

        /// <summary>
        /// Opens the add-to-list chooser for whichever row model was tapped. Each of the three
        /// casts is tried, and a match records the row's name and type in AddToListName and
        /// AddToListType. An OpenSearchModel uses its best-match fields when FType is set,
        /// otherwise its non-best fields. The chooser opens even when the parameter matches none of
        /// the models, and the previous name and type then stay in place.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandAddtoList
        {
            get
            {
                return commandAddtoList = new Microsoft.Maui.Controls.Command((param) =>
                {
                    if (IsBusy)
                        return;

                    // This command and the list commands below guard with IsBusy, a different flag
                    // from the IsBusyTask used by the search commands.
                    IsBusy = true;

                    try
                    {
                        var ps = param as OpenSearchModel;
                        if (ps != null)
                        {
                            // IsExistingDataListVisible follows whether any saved lists are
                            // loaded. It is checked on each tap, because FetchExistingList can
                            // replace the collection at any time.
                            if (ExistingListSource.Count > 0)
                            {
                                IsExistingDataListVisible = true;
                            }
                            else
                            {
                                IsExistingDataListVisible = false;
                            }
                            if (ps.FType != null && !string.IsNullOrEmpty(ps.FType))
                            {
                                AddToListName = ps.FName;
                                AddToListType = ps.FType;
                            }
                            else if (ps.Type != null && !string.IsNullOrEmpty(ps.Type))
                            {
                                AddToListName = ps.Name;
                                AddToListType = ps.Type;
                            }
                            else
                            {
                                AddToListName = "";
                                AddToListType = "";
                            }
                        }
                        var cm = param as CompanyListModel;
                        if (cm != null)
                        {
                            if (ExistingListSource.Count > 0)
                            {
                                IsExistingDataListVisible = true;
                            }
                            else
                            {
                                IsExistingDataListVisible = false;
                            }
                            if (cm.Type != null && !string.IsNullOrEmpty(cm.Type))
                            {
                                AddToListName = cm.Value;
                                AddToListType = cm.Type;
                            }
                            else
                            {
                                AddToListName = "";
                                AddToListType = "";
                            }
                        }
                        var km = param as KeywordListModel;
                        if (km != null)
                        {
                            if (ExistingListSource.Count > 0)
                            {
                                IsExistingDataListVisible = true;
                            }
                            else
                            {
                                IsExistingDataListVisible = false;
                            }
                            if (km.Type != null && !string.IsNullOrEmpty(km.Type))
                            {
                                AddToListName = km.Value;
                                AddToListType = km.Type;
                            }
                            else
                            {
                                AddToListName = "";
                                AddToListType = "";
                            }
                        }
                        IsAddtoListVisible = true;
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Closes the chooser and hides the keyboard.
        /// </summary>
        public Microsoft.Maui.Controls.Command CloseAddtonewlistpopupCommand
        {
            get
            {
                return closeAddtonewlistpopupCommand = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;

                        IsBusyTask = true;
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
            }
        }

        /// <summary>
        /// Swaps the chooser for the new-list name popup and sets IsAlertOkPop to false.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandAddtoNewList
        {
            get
            {
                return commandAddtoNewList = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;

                        IsAddtoListVisible = false;
                        IsAddListVisible = true;
                        IsAlertOkPop = false;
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
            }
        }

        /// <summary>
        /// Opens the existing-list popup only when ExistingListSource has entries; otherwise the
        /// chooser stays open.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandExistingList
        {
            get
            {
                return commandExistingList = new Microsoft.Maui.Controls.Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;

                        IsBusyTask = true;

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
            }
        }

        /// <summary>
        /// Goes back from the existing-list popup to the chooser.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandClosePopUp
        {
            get
            {
                return commandClosePopUp = new Microsoft.Maui.Controls.Command(() =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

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
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// FetchExistingList binds this command to each saved-list row; a tap saves the chosen row
        /// into that list. MasterListId becomes the list id, and a non-zero id makes SaveNewList
        /// show IsGotoListVisible. AddToListType picks the slot: "Brand" fills brand, "Parent"
        /// parent, "Keyword" keyword and "Category" category. No new list name is sent, and an
        /// unrecognised type saves nothing.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandListTap
        {
            get
            {
                return commandListTap = new Microsoft.Maui.Controls.Command(async (param) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    try
                    {
                        var data = param as ExistingListModel;
                        ListName = data.Name;
                        if (data != null)
                        {
                            MasterListId = data.Id;
                            switch (AddToListType.ToLower())
                            {
                                case "parent":
                                    // Arguments are brand, parent, keyword, category, new list
                                    // name, list id, screen tag and UPC, so here only the parent
                                    // slot carries the row name.
                                    await SaveNewList(string.Empty, AddToListName, string.Empty, string.Empty, string.Empty, data.Id.ToString(), "search_main", string.Empty).ConfigureAwait(false);
                                    break;
                                case "brand":
                                    await SaveNewList(AddToListName, string.Empty, string.Empty, string.Empty, string.Empty, data.Id.ToString(), "search_main", string.Empty).ConfigureAwait(false);
                                    break;
                                case "category":
                                    await SaveNewList(string.Empty, string.Empty, string.Empty, AddToListName, string.Empty, data.Id.ToString(), "search_main", string.Empty).ConfigureAwait(false);
                                    break;
                                case "keyword":
                                    await SaveNewList(string.Empty, string.Empty, AddToListName, string.Empty, string.Empty, data.Id.ToString(), "search_main", string.Empty).ConfigureAwait(false);
                                    break;
                                default:
                                    break;
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Goes back from the new-list popup to the chooser and hides the keyboard.
        /// </summary>
        public Microsoft.Maui.Controls.Command ListCloseCommand
        {
            get
            {
                return listCloseCommand = new Microsoft.Maui.Controls.Command(() =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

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
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Creates a new list that holds the chosen row. MasterListId 0 and list id "0" are sent
        /// with the typed name, and MasterListId 0 makes SaveNewList hide IsGotoListVisible. An
        /// empty name shows an alert instead. The name is cleared after the save attempt, which
        /// also resets the button color through the NewListName setter.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandSubmit
        {
            get
            {
                return commandSubmit = new Microsoft.Maui.Controls.Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    try
                    {
                        if (!string.IsNullOrEmpty(NewListName))
                        {
                            MasterListId = 0;
                            switch (AddToListType.ToLower())
                            {
                                case "parent":
                                    await SaveNewList("", AddToListName, "", "", NewListName, "0", "search_main", "").ConfigureAwait(false);
                                    break;
                                case "brand":
                                    await SaveNewList(AddToListName, "", "", "", NewListName, "0", "search_main", "").ConfigureAwait(false);
                                    break;
                                case "category":
                                    await SaveNewList("", "", "", AddToListName, NewListName, "0", "search_main", "").ConfigureAwait(false);
                                    break;
                                case "keyword":
                                    await SaveNewList("", "", AddToListName, "", NewListName, "0", "search_main", "").ConfigureAwait(false);
                                    break;
                                default:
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
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Opens the last saved list when the "LastListId" preference is non-zero, passing the
        /// "LastSavedListText" preference with it. When no id is stored, the tap does nothing.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandCart
        {
            get
            {
                return commandCart = new Microsoft.Maui.Controls.Command(() =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    try
                    {
                        if (Preferences.Get("LastListId", 0) != 0)
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await PushAsync(new KidsWeeklyList(Preferences.Get("LastSavedListText", string.Empty), Preferences.Get("LastListId", 0)));
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusy = false;

                    }
                });
            }
        }

        /// <summary>
        /// When CheckInternet succeeds, opens the help page in the system browser. OpenAsync is not
        /// awaited, so the busy flag is cleared straight away.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandHelp
        {
            get
            {
                return commandHelp = new Microsoft.Maui.Controls.Command(() =>
                {
                    if (IsBusyTask)
                        return;

                    IsBusyTask = true;

                    try
                    {
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://www.help.example/Help-SearchBestmatch");
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, "ListsViewModel", "CommandHelp");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        #endregion
        #region functionalities
        /// <summary>
        /// Loads the user's saved lists. Only a response whose CustomerList has code 200 and at
        /// least one entry replaces ExistingListSource, and each entry gets its name, List_id and
        /// CommandListTap. When Data is null and Utility.RefereshTokkenhit is set, the flag is
        /// cleared and the call repeats. Any other response leaves the collection as it was.
        /// </summary>
        internal async Task FetchExistingList()
        {
            try
            {
                // ConfigureAwait(false) lets the code after the request continue off the UI
                // thread.
                FetchSavedListResponseModel fetchListResponseModel = await apiClient.FetcheSavedList<FetchSavedListResponseModel>(Utility.FetchedSavedList()).ConfigureAwait(false);
                if (fetchListResponseModel != null)
                {
                    if (fetchListResponseModel.Data != null)
                    {
                        if (fetchListResponseModel.Data.CustomerList != null && fetchListResponseModel.Data.CustomerList.Code == 200 &&
                        fetchListResponseModel.Data.CustomerList.Details != null && fetchListResponseModel.Data.CustomerList.Details.Count > 0)
                        {
                            // Rows are collected in a separate collection and assigned once after
                            // the loop, so bindings receive the full list in a single change.
                            var NewObserableItem = new ObservableCollection<ExistingListModel>();
                            ExistingListSource = new ObservableCollection<ExistingListModel>();
                            foreach (var item in fetchListResponseModel.Data.CustomerList.Details)
                            {
                                var Items = new ExistingListModel();
                                Items.Name = item.Name;
                                Items.Id = item.List_id;
                                // Each row carries CommandListTap, so tapping a saved list in the
                                // popup saves the current row into it.
                                Items.CommandListTap = CommandListTap;
                                NewObserableItem.Add(Items);
                            }
                            ExistingListSource = NewObserableItem;
                        }
                    }
                    else if (Utility.RefereshTokkenhit)
                    {
                        // The flag is cleared before the recursive call, so another null Data
                        // repeats the call only if the flag has been set again.
                        Utility.RefereshTokkenhit = false;
                        await FetchExistingList();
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
        /// Fills both suggestion collections from the local database. When there are no hits, the
        /// empty collection hides the inline list and shows the scores again. With hits, the row
        /// height follows the count: 6 hits give NewRowHeight 240, more than 15 give 450, and 10 to
        /// 15 keep the previous height. During a voice search the inline list stays hidden while
        /// the popup list shows.
        /// </summary>
        private async Task<Task> ShowSuggestions(string suggestiontext, string type)
        {
            try
            {
                if (!string.IsNullOrEmpty(suggestiontext))
                {
                    ObservableCollection<SuggestionsModel> NewSuggestionsModel = new ObservableCollection<SuggestionsModel>();
                    // The null-conditional calls turn a null DataBaseMethods instance or a null
                    // result into null, which is handled below the same way as no hits.
                    var sugessions = DataBaseMethods.Instance?.LatestSuggetion(suggestiontext, type)?.ToList();
                    if (sugessions != null && sugessions.Count > 0)
                    {
                        foreach (var item in sugessions)
                        {
                            SuggestionsModel Items = new SuggestionsModel();
                            Items.Id = item.Primary_id;
                            Items.SuggestionText = item.Value;
                            Items.Type = item.Type;
                            Items.Upc_count = item.Upc_count;
                            NewSuggestionsModel.Add(Items);
                        }
                    }
                    // The inline list and the voice popup list receive the same collection
                    // instance.
                    SuggestionsTextSource = NewSuggestionsModel;
                    SuggestionsPopupTextSource = NewSuggestionsModel;
                    if (SuggestionsTextSource != null && SuggestionsTextSource.Count > 0)
                    {
                        IsSuggestionVisible = true;
                        IsSuggestionPopVisible = true;
                        IsSearchVScroreVisible = false;
                        // Below 10 hits each row gets 40, so 9 hits give 360; the fixed 450
                        // applies only above 15.
                        if (sugessions.Count < 10)
                        {
                            NewRowHeight = sugessions.Count * 40;
                        }
                        else if (sugessions.Count > 15)
                        {
                            NewRowHeight = 450;
                        }
                    }
                    else
                    {
                        IsSuggestionVisible = false;
                        IsSearchVScroreVisible = true;
                    }
                    // Listenthat sets SpeekIsOn before recognition; while it is set, only
                    // IsSuggestionPopVisible stays on.
                    if (SpeekIsOn)
                    {
                        IsSuggestionVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the panel that matches the single tapped flag: keyword, company, category or the
        /// open search. Any other combination, such as two flags true at once, changes nothing. The
        /// category branch leaves IsSearchVScroreVisible as it was, unlike the other three.
        /// </summary>
        public void ManageViews()
        {
            try
            {
                if (IsKeywordTapped == true && IsCompanyTapped == false && IsCategoryTapped == false && IsKnownTapped == false)
                {
                    IsSearchVisible = false;
                    IsKeywordSearchVisible = true;
                    IsCategorySearchVisible = false;
                    IsCompanySearchVisible = false;
                    IsSearchVScroreVisible = false;
                }
                else if (IsKeywordTapped == false && IsCompanyTapped == true && IsCategoryTapped == false && IsKnownTapped == false)
                {
                    IsSearchVisible = false;
                    IsKeywordSearchVisible = false;
                    IsCategorySearchVisible = false;
                    IsCompanySearchVisible = true;
                    IsSearchVScroreVisible = false;
                }
                else if (IsKeywordTapped == false && IsCompanyTapped == false && IsCategoryTapped == true && IsKnownTapped == false)
                {
                    IsSearchVisible = false;
                    IsKeywordSearchVisible = false;
                    IsCategorySearchVisible = true;
                    IsCompanySearchVisible = false;
                }
                else if (IsKeywordTapped == false && IsCompanyTapped == false && IsCategoryTapped == false && IsKnownTapped == true)
                {
                    IsSearchVisible = true;
                    IsKeywordSearchVisible = false;
                    IsCategorySearchVisible = false;
                    IsCompanySearchVisible = false;
                    IsSearchVScroreVisible = true;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "KeyWordSearchVM", "ManageViews");
            }
        }
        /// <summary>
        /// Runs the open search and turns its two result lists into OpenSearchModel rows. The
        /// length check reads SearchText, not datasearch, so with SearchText "ab" the method clears
        /// both lists even when datasearch is longer. Code "200" rebuilds both lists, "204" marks
        /// both as empty, and other codes show the server comment. A null SearchTopProducts either
        /// retries after clearing Utility.RefereshTokkenhit or shows the server-issue message.
        /// </summary>
        public async Task ManageOpenSearchAPI(string datasearch, string type)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    if (!string.IsNullOrEmpty(SearchText) && SearchText.Count() > 2)
                    {
                        IsSuggestionVisible = false;
                        IsSearchVScroreVisible = true;
                        // The query is JSON-serialized, which adds its quotes and escapes any
                        // quotes inside it; type, latitude and longitude are wrapped in quotes as
                        // given. ConfigureAwait(false) lets the code below continue off the UI
                        // thread, and the collection assignments below go through MainThread.
                        var Searchdata = await apiClient.SearchQuery<SearchRespnseModel>(Utility.SearchQuery(JsonConvert.SerializeObject(datasearch ?? string.Empty), "\"" + type + "\"", "\"" + Latitude.ToString() + "\"", "\"" + Longitude.ToString() + "\"")).ConfigureAwait(false);
                        if (Searchdata != null)
                        {
                            if (Searchdata.Data != null)
                            {
                                if (Searchdata.Data.SearchTopProducts != null)
                                {
                                    // The code is compared as text here, while the company and
                                    // keyword searches compare numeric codes.
                                    if (Searchdata.Data.SearchTopProducts.Code == "200")
                                    {
                                        Utility.HideKeyboard();
                                        IsDataFetched = true;
                                        IsNonPerfectDataFetched = true;
                                        IsSeperatorScrollVisible = true;
                                        // The suggestions panel replaces the results panel only
                                        // when both lists are empty; for example, 0 best and 3
                                        // non-best matches still show the results panel.
                                        if (Searchdata.Data.SearchTopProducts.Best_matches.Count == 0 && Searchdata.Data.SearchTopProducts.Non_best_matches.Count == 0)
                                        {
                                            IsOpenSearchVisible = false;
                                            IsSuggestionsVisible = true;
                                        }
                                        else
                                        {
                                            IsOpenSearchVisible = true;
                                            IsSuggestionsVisible = false;
                                        }
                                        // Each list is handled separately, so best matches can be
                                        // shown while non-best matches are marked empty, and the
                                        // other way round.
                                        if (Searchdata.Data.SearchTopProducts.Best_matches != null && Searchdata.Data.SearchTopProducts.Best_matches.Count > 0)
                                        {
                                            IsDataFetched = true;
                                            var cont = 0;
                                            OpenSearchSource = new ObservableCollection<OpenSearchModel>();
                                            ObservableCollection<OpenSearchModel> NewOpenSearchSource = new ObservableCollection<OpenSearchModel>();
                                            if (OpenSearchSource.Count > 0 && OpenSearchSource != null)
                                            {
                                                NewOpenSearchSource.Clear();
                                                MainThread.BeginInvokeOnMainThread(() =>
                                                {
                                                    OpenSearchSource.Clear();
                                                });
                                            }
                                            var bestMatchitem = Searchdata.Data.SearchTopProducts.Best_matches;
                                            foreach (var item in bestMatchitem)
                                            {
                                                // Math.Round without a mode rounds halves to even,
                                                // so 72.5 becomes 72 and 73.5 becomes 74. The color
                                                // comes from Managesearchcolour applied to that
                                                // rounded value.
                                                var ddd = Convert.ToDecimal(Math.Round(item.Score));
                                                var colour = Managesearchcolour(ddd);
                                                cont++;
                                                OpenSearchModel items = new OpenSearchModel();
                                                // The row's IsSubscribed is the inverse of the
                                                // stored preference: a subscribed user gets
                                                // IsSubscribed false and IsVScoreVisible true, and
                                                // anyone else gets the opposite.
                                                if (Preferences.Get("IsSubscribed", false))
                                                {
                                                    items.IsSubscribed = false;
                                                    items.IsVScoreVisible = true;
                                                }
                                                else
                                                {
                                                    items.IsSubscribed = true;
                                                    items.IsVScoreVisible = false;
                                                }
                                                items.FName = item.Value;
                                                items.CommandOpenSearch = CommandOpenSearch;
                                                items.IsPreferredorNot = item.Preferred;
                                                items.FNameId = item.Primary_id;
                                                items.FParent = item.Parent;
                                                items.FParentid = item.Parent_id;
                                                items.FCategory = item.Category;
                                                items.CommandBuySubscription = CommandBuySubscription;
                                                items.FCategoryId = item.Category_id;
                                                items.CommandAddtoList = CommandAddtoList;
                                                // A zero score shows AppResource.NotAvailable for
                                                // brand and parent rows but empty text for keyword
                                                // and category rows. For example, 0 on a Brand row
                                                // shows NotAvailable in NotAvailableColour, 0 on a
                                                // Keyword row shows nothing, and 41.6 shows "42".
                                                if (Convert.ToDecimal(item.Score) == 0.00m && (item.Type == "Brand" || item.Type == "Parent"))
                                                {
                                                    items.FVScore = AppResource.NotAvailable;
                                                }
                                                else if (Convert.ToDecimal(item.Score) == 0.00m && (item.Type == "Keyword" || item.Type == "Category"))
                                                {
                                                    items.FVScore = "";
                                                }
                                                else
                                                {
                                                    items.FVScore = Math.Round(item.Score).ToString();
                                                }
                                                items.FType = item.Type;
                                                // Only the NotAvailable text gets the fixed color;
                                                // empty and numeric scores use the color computed
                                                // from the rounded score.
                                                if (items.FVScore == AppResource.NotAvailable)
                                                {
                                                    items.FVScoreColor = AppResource.NotAvailableColour;
                                                }
                                                else
                                                {
                                                    items.FVScoreColor = colour;
                                                }
                                                // cont counts the rows built so far, so only the
                                                // last row hides its separator; with 3 best matches,
                                                // the third row gets IsSeperatorVisible false.
                                                if (Searchdata.Data.SearchTopProducts.Best_matches.Count() == cont)
                                                {
                                                    items.IsSeperatorVisible = false;
                                                }
                                                else
                                                {
                                                    items.IsSeperatorVisible = true;
                                                }
                                                // Preferred "1" shows the check icon and "2" the red
                                                // cross, while "NONE" and any other value hide the
                                                // icon.
                                                switch (item.Preferred)
                                                {
                                                    case "1":
                                                        items.PreferredorDontIconSource = AppResource.CheckIcon;
                                                        items.IsPreferredSourceVisible = true;
                                                        break;
                                                    case "2":
                                                        items.PreferredorDontIconSource = AppResource.RedCrossIcon;
                                                        items.IsPreferredSourceVisible = true;
                                                        break;
                                                    case "NONE":
                                                        items.PreferredorDontIconSource = string.Empty;
                                                        items.IsPreferredSourceVisible = false;
                                                        break;
                                                    default:
                                                        items.PreferredorDontIconSource = string.Empty;
                                                        items.IsPreferredSourceVisible = false;
                                                        break;
                                                }
                                                NewOpenSearchSource.Add(items);
                                            }
                                            // The finished rows are assigned in one step on the
                                            // main thread.
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                OpenSearchSource = NewOpenSearchSource;
                                            });
                                        }
                                        else
                                        {
                                            IsSeperatorScrollVisible = false;
                                            IsDataFetched = false;
                                        }
                                        if (Searchdata.Data.SearchTopProducts.Non_best_matches != null && Searchdata.Data.SearchTopProducts.Non_best_matches.Count > 0)
                                        {
                                            IsNonPerfectDataFetched = true;
                                            OpenSearchLSource = new ObservableCollection<OpenSearchModel>();
                                            ObservableCollection<OpenSearchModel> NewOpenSearchLSource = new ObservableCollection<OpenSearchModel>();
                                            if (OpenSearchLSource.Count() > 0 && OpenSearchLSource == null)
                                            {
                                                NewOpenSearchLSource.Clear();
                                                MainThread.BeginInvokeOnMainThread(() =>
                                                {
                                                    OpenSearchLSource.Clear();
                                                });
                                            }
                                            var NonbestmatchItem = Searchdata.Data.SearchTopProducts.Non_best_matches;
                                            foreach (var item in NonbestmatchItem)
                                            {
                                                var ddd = Convert.ToDecimal(Math.Round(item.Score));
                                                var colour = Managesearchcolour(ddd);
                                                OpenSearchModel items = new OpenSearchModel();
                                                if (Preferences.Get("IsSubscribed", false))
                                                {
                                                    items.IsSubscribed = false;
                                                    items.IsVScoreVisible = true;
                                                }
                                                else
                                                {
                                                    items.IsSubscribed = true;
                                                    items.IsVScoreVisible = false;
                                                }
                                                // Non-best rows fill Name, NameId and the N-prefixed
                                                // fields, which CommandNonOpenSearch reads, and they
                                                // carry CommandNonOpenSearch instead of
                                                // CommandOpenSearch.
                                                items.Name = item.Value;
                                                items.NameId = item.Primary_id;
                                                items.IsNonPreferredorNot = item.Preferred;
                                                items.NParent = item.Parent;
                                                items.NParentId = item.Parent_id;
                                                items.NCategory = item.Category;
                                                items.NCategoryId = item.Category_id;
                                                items.CommandBuySubscription = CommandBuySubscription;
                                                items.CommandNonOpenSearch = CommandNonOpenSearch;
                                                items.CommandAddtoList = CommandAddtoList;
                                                // Same score rules as the best matches, written as
                                                // nested checks: a non-zero score gives the rounded
                                                // number, and zero gives NotAvailable for Brand and
                                                // Parent and empty text for other types.
                                                if (Convert.ToDecimal(item.Score) != 0.00m)
                                                {
                                                    items.VScore = Math.Round(item.Score).ToString();
                                                }
                                                else
                                                {
                                                    if (Convert.ToDecimal(item.Score) == 0.00m)
                                                    {
                                                        if (item.Type == "Brand" || item.Type == "Parent")
                                                        {
                                                            items.VScore = AppResource.NotAvailable;
                                                        }
                                                        else
                                                        {
                                                            items.VScore = "";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        items.VScore = "";
                                                    }

                                                }

                                                items.Type = item.Type;
                                                if (items.VScore == AppResource.NotAvailable)
                                                {
                                                    items.VScoreColor = AppResource.NotAvailableColour;
                                                }
                                                else
                                                {
                                                    items.VScoreColor = colour;
                                                }
                                                // Same icon rules as the best matches, stored in the
                                                // non-best-match fields.
                                                switch (item.Preferred)
                                                {
                                                    case "1":
                                                        items.NonBestmatchSource = AppResource.CheckIcon;
                                                        items.IsNonBestMatchVisible = true;
                                                        break;
                                                    case "2":
                                                        items.NonBestmatchSource = AppResource.RedCrossIcon;
                                                        items.IsNonBestMatchVisible = true;
                                                        break;
                                                    case "NONE":
                                                        items.NonBestmatchSource = string.Empty;
                                                        items.IsNonBestMatchVisible = false;
                                                        break;
                                                    default:
                                                        items.NonBestmatchSource = string.Empty;
                                                        items.IsNonBestMatchVisible = false;
                                                        break;
                                                }
                                                NewOpenSearchLSource.Add(items);
                                            }
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                OpenSearchLSource = NewOpenSearchLSource;
                                            });
                                        }
                                        else
                                        {
                                            IsNonPerfectDataFetched = false;
                                        }
                                    }
                                    else if (Searchdata.Data.SearchTopProducts.Code == "204")
                                    {
                                        // Code "204" hides both result areas and the separator
                                        // without showing an alert.
                                        IsDataFetched = false;
                                        IsNonPerfectDataFetched = false;
                                        IsSeperatorScrollVisible = false;
                                    }
                                    else
                                    {
                                        // Any other code shows the server's Comment text in the
                                        // alert.
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = Searchdata.Data.SearchTopProducts.Comment;
                                    }
                                }
                                else
                                {
                                    IsSeperatorScrollVisible = false;
                                    // When SearchTopProducts is null and the flag is set, the flag
                                    // is cleared and the method runs again with the same
                                    // arguments.
                                    if (Utility.RefereshTokkenhit)
                                    {
                                        Utility.RefereshTokkenhit = false;
                                        await ManageOpenSearchAPI(datasearch, type);
                                    }
                                    else
                                    {
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                                    }
                                }
                            }
                            else
                            {
                                IsSeperatorScrollVisible = false;
                            }
                        }
                        else
                        {
                            IsSeperatorScrollVisible = false; ;
                        }

                    }
                    else
                    {
                        // Empty text, or text of two characters or fewer, clears whatever results
                        // are showing instead of searching.
                        if (OpenSearchSource != null || OpenSearchLSource != null)
                        {
                            IsSeperatorScrollVisible = false;
                            OpenSearchSource?.Clear();
                            OpenSearchLSource?.Clear();
                        }
                    }
                }
                else
                {
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                }

            }
            catch (Exception ex)
            {
                // IsLoader is cleared here and again in finally, so every path, including an
                // exception, ends with the loader off.
                Utility.GlobalError(ex, "KeyWordSearchVM", "ManageOpenSearchAPI");
                IsLoader = false;
            }
            finally
            {
                IsLoader = false;
            }
        }
        /// <summary>
        /// Runs the company search. It first closes the voice popup, then fetches matches when
        /// online and SearchText is longer than two characters, and turns them into
        /// CompanyListModel rows. Code 200 with matches fills CompanyListSource, and code 200
        /// without matches changes nothing. Other codes show the suggestion panel and the server
        /// comment. Null Data retries after clearing Utility.RefereshTokkenhit or shows the
        /// server-issue message.
        /// </summary>
        public async Task ManageFilterCompanySearchAPI(string datasearch)
        {
            try
            {
                IsVoiceToSearchEnabled = true;
                DisableMainGrid = true;
                IsVoiceToSearchPopup = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    if (!string.IsNullOrEmpty(SearchText) && SearchText.Count() > 2)
                    {
                        IsSuggestionVisible = false;
                        // The query is JSON-serialized, so it carries its own quotes; the second
                        // argument to Utility.CompanySearchQuery is fixed at 0.
                        var Searchdata = await apiClient.CompanySearchQuery<FilterSearchResponseModel>(Utility.CompanySearchQuery(JsonConvert.SerializeObject(datasearch ?? string.Empty), 0)).ConfigureAwait(false);
                        if (Searchdata != null)
                        {
                            if (Searchdata.Data != null)
                            {
                                if (Searchdata.Data.SearchByCompany != null)
                                {
                                    if (Searchdata.Data.SearchByCompany.Code == 200)
                                    {
                                        // Results count when either list has entries; for example,
                                        // 0 best and 2 non-best matches still rebuild the list.
                                        if (Searchdata.Data.SearchByCompany.Details != null && (Searchdata.Data.SearchByCompany.Details.Best_matches.Count > 0 ||
                                         Searchdata.Data.SearchByCompany.Details.Non_best_matches.Count > 0))
                                        {
                                            // Setting IsCatSuggestionsVisible to false turns
                                            // IsScrollEnabled on through its setter.
                                            IsCatSuggestionsVisible = false;
                                            IsCategorySuggestionVisible = true;
                                            CompanyListSource = new ObservableCollection<CompanyListModel>();
                                            ObservableCollection<CompanyListModel> NewCompanyListSource = new ObservableCollection<CompanyListModel>();

                                            var BestmatchItems = Searchdata.Data.SearchByCompany.Details.Best_matches;
                                            var NonBestmatchItems = Searchdata.Data.SearchByCompany.Details.Non_best_matches;
                                            if (CompanyListSource.Count > 0)
                                            {
                                                CompanyListSource.Clear();
                                            }
                                            if (BestmatchItems != null && BestmatchItems.Count > 0)
                                            {
                                                foreach (var item in BestmatchItems)
                                                {
                                                    CompanyListModel items = new CompanyListModel();
                                                    items.Type = item.Type;
                                                    items.Value = item.Value;
                                                    items.Primary_id = item.Primary_id;
                                                    items.Parent = item.Parent;
                                                    items.ParentId = item.Parent_id;
                                                    items.IsPreferredOrNot = item.Preferred;
                                                    items.CommandCompanySearch = CommandCompanySearch;
                                                    items.CommandAddtoList = CommandAddtoList;
                                                    items.CommandBuySubscription = CommandBuySubscription;

                                                    if (Preferences.Get("IsSubscribed", false))
                                                    {

                                                        items.IsSubscribed = false;
                                                        items.IsVscoreVisible = true;
                                                    }
                                                    else
                                                    {

                                                        items.IsSubscribed = true;
                                                        items.IsVscoreVisible = false;
                                                    }

                                                    // A zero score becomes AppResource.NotAvailable in
                                                    // NotAvailableColour. Any other score is rounded
                                                    // half to even and shown as an integer, so 67.5
                                                    // shows "68" and 66.5 shows "66".
                                                    if (item.Score == 0.00m)
                                                    {
                                                        items.Score = AppResource.NotAvailable;
                                                        items.VScoreColor = AppResource.NotAvailableColour;
                                                    }
                                                    else
                                                    {

                                                        var colour = Managesearchcolour(Convert.ToDecimal(Math.Round(item.Score)));
                                                        items.VScoreColor = colour;
                                                        items.Score = Convert.ToInt32(Math.Round(item.Score)).ToString();
                                                    }
                                                    NewCompanyListSource.Add(items);
                                                }
                                                // Best matches replace the collection in a single
                                                // assignment on the main thread.
                                                MainThread.BeginInvokeOnMainThread(() =>
                                                {
                                                    CompanyListSource = NewCompanyListSource;
                                                });
                                            }
                                            if (NonBestmatchItems != null && NonBestmatchItems.Count > 0)
                                            {
                                                foreach (var item in NonBestmatchItems)
                                                {
                                                    CompanyListModel items = new CompanyListModel();
                                                    items.Type = item.Type;
                                                    items.Value = item.Value;
                                                    items.Primary_id = item.Primary_id;
                                                    items.Parent = item.Parent;
                                                    items.ParentId = item.Parent_id;
                                                    items.IsPreferredOrNot = item.Preferred;
                                                    items.CommandCompanySearch = CommandCompanySearch;
                                                    items.CommandBuySubscription = CommandBuySubscription;
                                                    if (Preferences.Get("IsSubscribed", false))
                                                    {
                                                        items.IsSubscribed = false;
                                                        items.IsVscoreVisible = true;
                                                    }
                                                    else
                                                    {

                                                        items.IsSubscribed = true;
                                                        items.IsVscoreVisible = false;
                                                    }
                                                    items.CommandAddtoList = CommandAddtoList;

                                                    if (item.Score == 0.00m)
                                                    {
                                                        items.Score = AppResource.NotAvailable;
                                                        items.VScoreColor = AppResource.NotAvailableColour;
                                                    }
                                                    else
                                                    {
                                                        var colour = Managesearchcolour(Convert.ToDecimal(Math.Round(item.Score)));
                                                        items.VScoreColor = colour;
                                                        items.Score = Convert.ToInt32(Math.Round(Convert.ToDecimal(item.Score))).ToString();
                                                    }
                                                    // Each non-best match is posted to the main thread
                                                    // separately and added to CompanyListSource, after
                                                    // the best-match assignment has been posted. When
                                                    // there were no best matches, they go into the empty
                                                    // collection created above.
                                                    MainThread.BeginInvokeOnMainThread(() =>
                                                    {
                                                        CompanyListSource.Add(items);
                                                    });
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A code other than 200 shows the company suggestions
                                        // panel, which also disables scrolling through
                                        // IsCatSuggestionsVisible, and alerts with the server
                                        // comment.
                                        IsCatSuggestionsVisible = true;
                                        IsCategorySuggestionVisible = false;
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = Searchdata.Data.SearchByCompany.Comment;
                                    }
                                }
                            }
                            else
                            {

                                if (Utility.RefereshTokkenhit)
                                {
                                    Utility.RefereshTokkenhit = false;
                                    await ManageFilterCompanySearchAPI(datasearch);
                                }
                                else
                                {
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                                }
                            }

                        }
                    }
                    else
                    {
                        // Short or empty text clears the company rows instead of searching.
                        if (CompanyListSource.Count > 0)
                        {
                            CompanyListSource.Clear();
                        }
                    }
                }
                else
                {
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                IsLoader = false;
                Utility.GlobalError(ex, "KeyWordSearchVM", "ManageFilterCompanySearchAPI");
            }
            finally
            {
                IsLoader = false;
            }
        }
        /// <summary>
        /// Runs the keyword search. It sets FType to 3 and passes 3 to Utility.KeywordSearchQuery
        /// together with the coordinates. Code 200 shows the keyword result panel and, when details
        /// exist, replaces KeywordListSource and KeywordListSourceMaster with the new rows. Other
        /// codes show the keyword suggestions panel. Null Data retries after clearing
        /// Utility.RefereshTokkenhit, or else alerts with the first error message, or with the
        /// server-issue message when there are no errors.
        /// </summary>
        public async Task ManageFilterKeywordSearchAPI(string datasearch)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    if (!string.IsNullOrEmpty(SearchText) && SearchText.Count() > 2)
                    {
                        IsSuggestionVisible = false;
                        FType = 3;
                        var Searchdata = await apiClient.KeywordSearchQuery<KeywordSearchResponseModel>(Utility.KeywordSearchQuery(JsonConvert.SerializeObject(datasearch ?? string.Empty), 3, "\"" + Latitude.ToString() + "\"", "\"" + Longitude.ToString() + "\"")).ConfigureAwait(false);
                        if (Searchdata != null)
                        {
                            if (Searchdata.Data != null)
                            {
                                if (Searchdata.Data.SearchByArguement != null)
                                {
                                    // The code is numeric here, unlike the text code of the open
                                    // search.
                                    if (Searchdata.Data.SearchByArguement.Code == 200)
                                    {
                                        // Setting IsKeySuggestionsVisible to false re-enables
                                        // keyword scrolling through its setter. This runs before
                                        // Details is checked, so code 200 with no details leaves
                                        // the shown list unchanged.
                                        IsKeyWordSuggestionVisible = true;
                                        IsKeySuggestionsVisible = false;
                                        if (Searchdata.Data.SearchByArguement.Details != null && Searchdata.Data.SearchByArguement.Details.Count > 0)
                                        {
                                            KeywordListSource = new ObservableCollection<KeywordListModel>();
                                            ObservableCollection<KeywordListModel> NewKeywordListSource = new ObservableCollection<KeywordListModel>();

                                            if (KeywordListSource.Count > 0)
                                            {
                                                KeywordListSource.Clear();
                                            }
                                            var keywordItem = Searchdata.Data.SearchByArguement.Details;
                                            foreach (var item in keywordItem)
                                            {
                                                KeywordListModel items = new KeywordListModel();

                                                items.Value = item.Value;
                                                items.Primary_id = item.Primary_id;
                                                items.Type = item.Type;
                                                items.Countofproduct = item.Countofproduct;
                                                items.Category = item.Category;
                                                items.CategoryId = item.CategoryId;
                                                items.CommandKeywordSearch = CommandKeywordSearch;
                                                items.CommandAddtoList = CommandAddtoList;
                                                NewKeywordListSource.Add(items);
                                            }
                                            // Both properties end up pointing at the same new
                                            // collection. CMDSorting later assigns sorted copies
                                            // to KeywordListSource only, which leaves this
                                            // instance in server order.
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                KeywordListSource = NewKeywordListSource;
                                                KeywordListSourceMaster = KeywordListSource;
                                            });
                                        }
                                    }
                                    else
                                    {
                                        IsKeyWordSuggestionVisible = false;
                                        IsKeySuggestionsVisible = true;
                                    }
                                }
                            }
                            else
                            {
                                if (Utility.RefereshTokkenhit)
                                {
                                    Utility.RefereshTokkenhit = false;
                                    await ManageFilterKeywordSearchAPI(datasearch);
                                }
                                else
                                {
                                    // Only the first error's message is shown.
                                    if (Searchdata.Errors.Count > 0)
                                    {
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = Searchdata.Errors[0].Message;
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
                    else
                    {
                        // Short or empty text clears the shown keyword rows. While
                        // KeywordListSourceMaster points at the same instance, it is emptied as
                        // well.
                        if (KeywordListSource.Count > 0)
                        {
                            KeywordListSource.Clear();
                        }
                    }
                }
                else
                {
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                IsLoader = false;
                Utility.GlobalError(ex, "KeyWordSearchVM", "ManageFilterKeywordSearchAPI");
            }
            finally
            {
                IsLoader = false;
            }
        }
        /// <summary>
        /// Sends one add-to-list request. The callers here fill exactly one of brand, parent,
        /// keyword or category with the row name. newlistname names a list to create, and list_id
        /// names an existing list or is "0". Nothing is sent when CheckInternet fails. A response
        /// without errors updates the popups according to its code, and the finally block closes
        /// one swipe row on iOS and turns the loader off.
        /// </summary>
        public async Task SaveNewList(string brand, string parent, string keyword, string category, string newlistname, string list_id, string add_Screen, string upc)
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    // newlistname is JSON-serialized, which adds its quotes and escapes its
                    // content; every other value, including latitude and longitude, is wrapped in
                    // quotes as given.
                    SaveListResponseModel responseModel = await apiClient.SaveNewList<SaveListResponseModel>(Utility.SaveNewList("\"" + brand + "\"", "\"" + parent + "\"", "\"" + keyword + "\"", "\"" + category + "\"",
                    JsonConvert.SerializeObject(newlistname ?? string.Empty), "\"" + list_id + "\"", "\"" + add_Screen + "\"", "\"" + Latitude.ToString() + "\"", "\"" + Longitude.ToString() + "\"", "\"" + upc + "\"")).ConfigureAwait(false);
                    if (responseModel != null)
                    {
                        Utility.HideKeyboard();
                        // Needs non-null Data and an empty Errors collection; otherwise the
                        // refresh-flag retry runs, or the server-issue alert is shown.
                        if (responseModel.Data != null && responseModel.Errors.Count == 0)
                        {
                            if (responseModel.Data.SaveListItems != null)
                            {
                                // Set before the code check: a non-zero MasterListId from
                                // CommandListTap shows IsGotoListVisible, and the 0 set by
                                // CommandSubmit hides it.
                                if (MasterListId != 0)
                                {
                                    IsGotoListVisible = true;
                                }
                                else
                                {
                                    IsGotoListVisible = false;
                                }
                                // The code picks the confirmation text, while every handled code
                                // closes the same popups.
                                switch (responseModel.Data.SaveListItems.Code)
                                {
                                    // Code 200 also reloads the saved lists in the background, so
                                    // a newly created list appears in ExistingListSource.
                                    case 200:
                                        MainThread.BeginInvokeOnMainThread(async () =>
                                        {
                                            await FetchExistingList().ConfigureAwait(true);
                                        });
                                        IsAddListVisible = false;
                                        IsAddtoListVisible = false;
                                        IsExistingListVisible = false;
                                        IsAddtoListOkPopupVisible = true;
                                        ItemAddToListSavedMessage = AppResource.ListCreated;
                                        await ClosePopUp().ConfigureAwait(true);
                                        break;
                                    // Each handled code closes all three add-to-list popups, shows
                                    // the confirmation popup with its message and schedules it to
                                    // close through ClosePopUp. Only the message differs between
                                    // 201, 204, 206 and 208.
                                    case 201:
                                        IsAddListVisible = false;
                                        IsAddtoListVisible = false;
                                        IsExistingListVisible = false;
                                        IsAddtoListOkPopupVisible = true;
                                        // For 201 the message names the list: the item-added text
                                        // followed by the ListName set in CommandListTap.
                                        ItemAddToListSavedMessage = AppResource.ItemAdded + " " + ListName;
                                        await ClosePopUp().ConfigureAwait(true);
                                        break;
                                    case 204://success item added
                                        IsAddListVisible = false;
                                        IsAddtoListVisible = false;
                                        IsExistingListVisible = false;
                                        IsAddtoListOkPopupVisible = true;
                                        ItemAddToListSavedMessage = AppResource.ItemAdded;
                                        await ClosePopUp().ConfigureAwait(true);
                                        break;
                                    case 206://List Already Exists
                                        IsAddListVisible = false;
                                        IsAddtoListVisible = false;
                                        IsExistingListVisible = false;
                                        IsAddtoListOkPopupVisible = true;
                                        ItemAddToListSavedMessage = AppResource.ListAlreadyExist;
                                        await ClosePopUp().ConfigureAwait(true);
                                        break;
                                    case 208://Item Already exits in list
                                        IsAddListVisible = false;
                                        IsAddtoListVisible = false;
                                        IsExistingListVisible = false;
                                        IsAddtoListOkPopupVisible = true;
                                        ItemAddToListSavedMessage = AppResource.ItemAlreadyExist;
                                        await ClosePopUp().ConfigureAwait(true);
                                        break;
                                    // Any other code reopens the chooser and the existing-list
                                    // popup instead of showing a confirmation.
                                    default:
                                        IsAddListVisible = false;
                                        IsAddtoListVisible = true;
                                        IsExistingListVisible = true;
                                        break;
                                }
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
                IsLoader = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                // The swipe-row cleanup has its own try, so a failure there is reported and the
                // loader reset after it still runs.
                try
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // On iOS, the first SwipeView in swipeViews is closed and removed after
                        // every call, whether the save succeeded or not.
                        if (Microsoft.Maui.Controls.Device.RuntimePlatform == "iOS")
                        {
                            swipeViews[0].Close();
                            swipeViews.Remove(swipeViews[0]);
                        }

                    });
                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex);
                }
                IsLoader = false;
            }
        }
        /// <summary>
        /// Hides the confirmation popup and clears its message after 3 seconds. The timer callback
        /// returns false, so it fires only once. The returned task is already complete, so awaiting
        /// this method does not wait for the popup to close.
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
        /// <summary>
        /// Toggles the company chip, using CompanyBorder as its state. Turning it on sets the
        /// company colors and label, grays the other chips, shows the company panel and sets FType
        /// to the flag. Turning it off grays all chips, clears the label, shows the open-search
        /// panel, resets the company sort icon and sets FType to 0. For example, flag 1 with the
        /// chip off sets FType 1, so the next ManageSearchCommand runs the company search. Any
        /// other CompanyBorder value changes nothing.
        /// </summary>
        public void ManageCompanyFilters(int companyFlag)
        {
            try
            {
                if (CompanyBorder == AppResource.LightGray)
                {
                    CategoryBorder = AppResource.LightGray;
                    CategoryBackGround = AppResource.Gray;

                    CompanyBorder = AppResource.CompanyBorder;
                    CompanyBackGround = AppResource.CompanyBackground;

                    // Graying the keyword chip here lets one tap on company switch straight over
                    // from an active keyword filter.
                    KeywordBorder = AppResource.LightGray;
                    KeywordBackground = AppResource.Gray;

                    SearchTextKeyword = AppResource.CompanyText;

                    IsKeywordTapped = false;
                    IsCategoryTapped = false;
                    IsCompanyTapped = true;
                    IsKnownTapped = false;

                    ManageViews();
                    FType = companyFlag;
                }
                else if (CompanyBorder == AppResource.CompanyBorder)
                {
                    SortIconVScore = AppResource.DefaultSortIcon;
                    CompanyBorder = AppResource.LightGray;
                    CompanyBackGround = AppResource.Gray;

                    CategoryBorder = AppResource.LightGray;
                    CategoryBackGround = AppResource.Gray;

                    KeywordBorder = AppResource.LightGray;
                    KeywordBackground = AppResource.Gray;

                    SearchTextKeyword = string.Empty;

                    IsKeywordTapped = false;
                    IsCategoryTapped = false;
                    IsCompanyTapped = false;
                    IsKnownTapped = true;

                    ManageViews();

                    FType = 0;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "KeyWordSearchVM", "ManageCompanyFilters");
            }
        }

        /// <summary>
        /// Keyword counterpart of ManageCompanyFilters, reading KeywordBorder, with
        /// AppResource.CompanyBorder as the on color for both chips. Turning it on grays the
        /// company chip, so one tap switches from company to keyword. A flag of 3 makes later
        /// searches go to the keyword search.
        /// </summary>
        public void ManageKeywordFilters(int keywordFlag)
        {
            try
            {
                if (KeywordBorder == AppResource.LightGray)
                {
                    CompanyBorder = AppResource.LightGray;
                    CompanyBackGround = AppResource.Gray;

                    CategoryBorder = AppResource.LightGray;
                    CategoryBackGround = AppResource.Gray;

                    KeywordBorder = AppResource.CompanyBorder;
                    KeywordBackground = AppResource.CompanyBackground;

                    SearchTextKeyword = AppResource.KeywordText;

                    IsKeywordTapped = true;
                    IsCategoryTapped = false;
                    IsCompanyTapped = false;
                    IsKnownTapped = false;

                    ManageViews();
                    FType = keywordFlag;
                }
                else if (KeywordBorder == AppResource.CompanyBorder)
                {
                    CompanyBorder = AppResource.LightGray;
                    CompanyBackGround = AppResource.Gray;

                    CategoryBorder = AppResource.LightGray;
                    CategoryBackGround = AppResource.Gray;

                    KeywordBorder = AppResource.LightGray;
                    KeywordBackground = AppResource.Gray;

                    SearchTextKeyword = string.Empty;

                    IsKeywordTapped = false;
                    IsCategoryTapped = false;
                    IsCompanyTapped = false;
                    IsKnownTapped = true;

                    ManageViews();

                    FType = 0;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "KeyWordSearchVM", "ManageKeywordFilters");
            }
        }
        /// <summary>
        /// Routes a search by FType: 1 goes to the company search, 3 to the keyword search, and
        /// anything else, including 0 and 2, to the open search with the given type. Empty text
        /// does nothing, and offline the internet alert is shown. Each target method checks
        /// SearchText's length, not ProductName's.
        /// </summary>
        public async Task ManageSearchCommand(string ProductName, string type)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (!string.IsNullOrEmpty(ProductName))
                    {
                        IsSuggestionVisible = false;
                        switch (FType)
                        {
                            case 1:
                                await ManageFilterCompanySearchAPI(ProductName).ConfigureAwait(true);
                                break;
                            case 3:
                                await ManageFilterKeywordSearchAPI(ProductName).ConfigureAwait(true);
                                break;
                            default:
                                await ManageOpenSearchAPI(ProductName, type).ConfigureAwait(true);
                                break;
                        }
                    }
                }
                else
                {
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "KeyWordSearchVM", "ManageSearchCommand");
            }
        }
        /// <summary>
        /// Saves the store choice held in SelectedStores and SelectedStoresId. On code 200 it
        /// reruns the current search when SearchText is set, closes the store popup, and stores the
        /// matching text in SelectStore and the "StoreSelection" preference. "FavoriteStore"
        /// becomes "My Favorite Stores", "UseAllStore" becomes "All Stores", and any other value
        /// becomes the name in SelectedStoress. Null Data retries after clearing
        /// Utility.RefereshTokkenhit or shows the server-issue alert; other codes only turn the
        /// loader off.
        /// </summary>
        public async Task ManageStoreSelection()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    var Storesdata = await apiClient.SaveFavouriteStore<SaveFavouriteStoreResponseModel>(Utility.SaveFavoutireStore("\"" + SelectedStores + "\"", "\"" + SelectedStoresId + "\"")).ConfigureAwait(false);
                    if (Storesdata != null)
                    {
                        if (Storesdata.Data != null)
                        {
                            if (Storesdata.Data.SaveDefaultStore != null
                                && Storesdata.Data.SaveDefaultStore.Code == 200)
                            {
                                if (!string.IsNullOrEmpty(SearchText))
                                {
                                    // Awaited before the popup closes, so the store popup stays
                                    // open while the new search runs.
                                    await ManageSearchCommand(SearchText, string.Empty).ConfigureAwait(true);
                                }
                                IsSelectFavouriteStores = false;
                                if (SelectedStores == "FavoriteStore")
                                {
                                    SelectStore = "My Favorite Stores";
                                    Preferences.Set("StoreSelection", SelectStore);
                                }
                                else if (SelectedStores == "UseAllStore")
                                {
                                    SelectStore = "All Stores";
                                    Preferences.Set("StoreSelection", SelectStore);
                                }
                                else
                                {
                                    SelectStore = SelectedStoress;
                                    Preferences.Set("StoreSelection", SelectStore);
                                }
                            }
                        }
                        else
                        {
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
                else
                {
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;

                }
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
    }
}
