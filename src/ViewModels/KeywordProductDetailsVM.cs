/*
 * Drives a keyword results page in a .NET MAUI app. It loads paged brand or parent suggestions for
 * one keyword from the server and gives each a rounded score, a colour and a preferred marker.
 * Users can sort the list by name or by score, switch between the brand and parent views, change
 * the store scope, add an item to a new or existing saved list, and start a voice search.
 * ManageFields sets the keyword and calls ManageSuggestions, and the brand, parent, store and
 * load-more commands reset or advance the shared page counter before calling it again. Results are
 * appended to ItemsSourcesBinderCopy and shown through ItemsSourcesBinder, which the sort commands
 * replace with ordered copies and later point back at the unsorted collection. Most commands share
 * the IsBusyTask guard so that one tap is handled at a time, and server calls repeat when
 * Utility.RefereshTokkenhit is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using SOLNERIO.Helper;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.ViewModels
{
    public partial class KeywordProductDetailsVM : BaseViewModel
    {
        /// <summary>
        /// SaveNewList, on iOS, closes the first SwipeView in this list and removes it after every
        /// save attempt, so entries are used from the front in the order they were added.
        /// </summary>
        public List<SwipeView> swipeViews { get; set; }
        /// <summary>
        /// Passed to Utility.GlobalError with a command name, as CMDRegister and CommandHelp do, so
        /// a logged error carries the page it came from.
        /// </summary>
        public const string PageName = "KeywordProductDetailsVM";

        #region

        /// <summary>
        /// IsSoundWaveStart and IsSoundWaveStop are set as opposites by the voice search methods:
        /// start is true while listening, and stop turns true once recognition returns, whether it
        /// succeeded or not.
        /// </summary>
        bool isSoundWaveStart;
        public bool IsSoundWaveStart
        {
            get
            {
                return isSoundWaveStart;
            }
            set
            {
                isSoundWaveStart = value;
                OnPropertyChanged(nameof(IsSoundWaveStart));
            }
        }

        bool isSoundWaveStop;
        public bool IsSoundWaveStop
        {
            get
            {
                return isSoundWaveStop;
            }
            set
            {
                isSoundWaveStop = value;
                OnPropertyChanged(nameof(IsSoundWaveStop));
            }
        }

        /// <summary>
        /// Set to -1 when a voice search begins and back to 0 once recognition returns, on both the
        /// success path and the failure path.
        /// </summary>
        int repeatCount;
        public int RepeatCount
        {
            get
            {
                return repeatCount;
            }
            set
            {
                repeatCount = value;
                OnPropertyChanged(nameof(RepeatCount));
            }
        }

        /// <summary>
        /// Shows the voice search popup. ListenWithNavigate raises it and CloseVoiceToSearch hides
        /// it, and each also flips DisableMainGrid.
        /// </summary>
        bool isVoiceToSearchPopup;
        public bool IsVoiceToSearchPopup
        {
            get
            {
                return isVoiceToSearchPopup;
            }
            set
            {
                isVoiceToSearchPopup = value;
                OnPropertyChanged(nameof(IsVoiceToSearchPopup));
            }
        }
        /// <summary>
        /// ManageFields fills Keyword, KeywordId, Category and CategoryId together. KeywordId is
        /// the id every suggestion request is made with, and Keyword and Category travel with every
        /// SaveNewList call.
        /// </summary>
        string keyword;
        public string Keyword
        {
            get { return keyword; }
            set
            {
                keyword = value;
                OnPropertyChanged(nameof(Keyword));
            }
        }
        /// <summary>
        /// Label of the current store scope. ManageStoreSelection sets it to one of two fixed
        /// labels or to a single store name and mirrors it into the StoreSelection preference,
        /// which OpenFavouriteStoreList reads back and copies in here again.
        /// </summary>
        string selectStore;
        public string SelectStore
        {
            get { return selectStore; }
            set
            {
                selectStore = value;
                OnPropertyChanged(nameof(SelectStore));
            }
        }
        int keywordId;
        public int KeywordId
        {
            get { return keywordId; }
            set
            {
                keywordId = value;
                OnPropertyChanged(nameof(KeywordId));
            }
        }
        string category;
        public string Category
        {
            get { return category; }
            set
            {
                category = value;
                OnPropertyChanged(nameof(Category));
            }
        }
        string categoryid;
        public string CategoryId
        {
            get { return categoryid; }
            set
            {
                categoryid = value;
                OnPropertyChanged(nameof(CategoryId));
            }
        }

        /// <summary>
        /// The BrandBorder/BrandBackGround, ParendBorder/ParentBackGround and
        /// KeywordBorder/KeywordBackground pairs hold resource colour values for the filter tabs.
        /// The brand and parent commands give the active tab the company colours and the other tabs
        /// light gray and gray.
        /// </summary>
        string brandBorder;
        public string BrandBorder
        {
            get
            {
                return brandBorder;
            }
            set
            {
                brandBorder = value;
                OnPropertyChanged(nameof(BrandBorder));
            }
        }
        /// <summary>
        /// Name of the existing list picked in CommandListTap. SaveNewList appends it to the
        /// confirmation message when the server answers with code 201.
        /// </summary>
        string listName;
        public string ListName
        {
            get
            {
                return listName;
            }
            set
            {
                listName = value;
                OnPropertyChanged(nameof(ListName));
            }
        }
        string brandBackGround;
        public string BrandBackGround
        {
            get
            {
                return brandBackGround;
            }
            set
            {
                brandBackGround = value;
                OnPropertyChanged(nameof(BrandBackGround));
            }
        }
        string parendBorder;
        public string ParendBorder
        {
            get
            {
                return parendBorder;
            }
            set
            {
                parendBorder = value;
                OnPropertyChanged(nameof(ParendBorder));
            }
        }
        string parentBackGround;
        public string ParentBackGround
        {
            get
            {
                return parentBackGround;
            }
            set
            {
                parentBackGround = value;
                OnPropertyChanged(nameof(ParentBackGround));
            }
        }
        string keywordBorder;
        public string KeywordBorder
        {
            get
            {
                return keywordBorder;
            }
            set
            {
                keywordBorder = value;
                OnPropertyChanged(nameof(KeywordBorder));
            }
        }
        string keywordBackground;
        public string KeywordBackground
        {
            get
            {
                return keywordBackground;
            }
            set
            {
                keywordBackground = value;
                OnPropertyChanged(nameof(KeywordBackground));
            }
        }
        /// <summary>
        /// The collection the suggestion list binds to. After a page loads it is the same instance
        /// as ItemsSourcesBinderCopy. The name and score sorts replace it with a new ordered
        /// collection, and the third tap of either sort points it back at the copy to restore
        /// arrival order.
        /// </summary>
        ObservableCollection<KeywordSuggestionModel> itemsSourcesBinder;
        public ObservableCollection<KeywordSuggestionModel> ItemsSourcesBinder
        {
            get
            {
                return itemsSourcesBinder;
            }
            set
            {
                itemsSourcesBinder = value;
                OnPropertyChanged(nameof(ItemsSourcesBinder));
            }
        }
        /// <summary>
        /// Collects suggestions across pages in the order they arrive. ManageSuggestions appends to
        /// it, and the brand, parent and store changes clear it before reloading from page 1.
        /// </summary>
        ObservableCollection<KeywordSuggestionModel> itemsSourcesBinderCopy;
        public ObservableCollection<KeywordSuggestionModel> ItemsSourcesBinderCopy
        {
            get
            {
                return itemsSourcesBinderCopy;
            }
            set
            {
                itemsSourcesBinderCopy = value;
                OnPropertyChanged(nameof(ItemsSourcesBinderCopy));
            }
        }
        /// <summary>
        /// Sent, wrapped in double quotes, as the Type argument of every suggestion request.
        /// Switching it between the brand and parent resource texts changes what the request asks
        /// for.
        /// </summary>
        string flag;
        public string Flag
        {
            get
            {
                return flag;
            }
            set
            {
                flag = value;
                OnPropertyChanged(nameof(Flag));
            }
        }

        /// <summary>
        /// ManageSuggestions sets IsSuggestionsVisible and IsNoSuggestionVisble as opposites. A 200
        /// reply shows the list, while a 204 reply or a reply without Data shows the empty state.
        /// </summary>
        bool isSuggestionsVisible;
        public bool IsSuggestionsVisible
        {
            get
            {
                return isSuggestionsVisible;
            }
            set
            {
                isSuggestionsVisible = value;
                OnPropertyChanged(nameof(IsSuggestionsVisible));
            }
        }
        bool isNoSuggestionVisble;
        public bool IsNoSuggestionVisble
        {
            get
            {
                return isNoSuggestionVisble;
            }
            set
            {
                isNoSuggestionVisble = value;
                OnPropertyChanged(nameof(IsNoSuggestionVisble));
            }
        }
        /// <summary>
        /// Besides labelling the list, this text steers logic in three places. A zero score shows
        /// as not available only under the parent or brand heading. CommandSuggestionsTap chooses
        /// its target page by comparing the heading with the literals "Brand" and "Parent".
        /// CommandAddtoList copies the heading into AddToListType.
        /// </summary>
        string suggestionHeading;
        public string SuggestionHeading
        {
            get
            {
                return suggestionHeading;
            }
            set
            {

                suggestionHeading = value;
                OnPropertyChanged(nameof(SuggestionHeading));
            }
        }
        /// <summary>
        /// Name sort state: 0 is unsorted, 1 ascending and 2 descending. CMDSortingByName cycles 0,
        /// 1, 2 and back to 0, and ManageSuggestions reapplies the current order after each page
        /// loads. IsVSorted uses the same codes for the score sort, where 1 means highest score
        /// first and 2 lowest first.
        /// </summary>
        int isSorted;
        public int IsSorted
        {
            get
            {
                return isSorted;
            }
            set
            {
                isSorted = value;
                OnPropertyChanged(nameof(IsSorted));
            }
        }
        int isvSorted;
        public int IsVSorted
        {
            get
            {
                return isvSorted;
            }
            set
            {
                isvSorted = value;
                OnPropertyChanged(nameof(IsVSorted));
            }
        }
        /// <summary>
        /// Label for the name sort state. CMDSortingByName switches it between the default,
        /// ascending and descending resource texts, and the filter commands and the score sort set
        /// it back to the default.
        /// </summary>
        string sortingName;
        public string SortingName
        {
            get
            {
                return sortingName;
            }
            set
            {
                sortingName = value;
                OnPropertyChanged(nameof(SortingName));
            }
        }
        string sortIcon;
        public string SortIcon
        {
            get
            {
                return sortIcon;
            }
            set
            {
                sortIcon = value;
                OnPropertyChanged(nameof(SortIcon));
            }
        }
        string sortVScoreIcon;
        public string SortVScoreIcon
        {
            get
            {
                return sortVScoreIcon;
            }
            set
            {
                sortVScoreIcon = value;
                OnPropertyChanged(nameof(SortVScoreIcon));
            }
        }
        /// <summary>
        /// IsAddtoListVisible and IsExistingListVisible switch between the add-to-list choice popup
        /// and the popup of saved lists. The popup commands flip them in pairs, and a save whose
        /// reply has SaveListItems hides both before showing the confirmation.
        /// </summary>
        bool isAddtoListVisible;
        public bool IsAddtoListVisible
        {
            get
            {
                return isAddtoListVisible;
            }
            set
            {
                isAddtoListVisible = value;
                OnPropertyChanged(nameof(IsAddtoListVisible));
            }
        }
        bool isExistingListVisible;
        public bool IsExistingListVisible
        {
            get
            {
                return isExistingListVisible;
            }
            set
            {
                isExistingListVisible = value;
                OnPropertyChanged(nameof(IsExistingListVisible));
            }
        }
        /// <summary>
        /// Typing a name gives the submit button the success colour, and clearing it, as
        /// CommandSubmit does after saving, restores the normal colour. For example, "Snacks" sets
        /// BtnSuccessBackground and an empty string sets BtnBackgrund.
        /// </summary>
        string newListName;
        public string NewListName
        {
            get
            {
                return newListName;
            }
            set
            {
                newListName = value;
                OnPropertyChanged(nameof(NewListName));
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
            get
            {
                return backgroundColour;
            }
            set
            {
                backgroundColour = value;
                OnPropertyChanged(nameof(BackgroundColour));
            }
        }
        /// <summary>
        /// CommandAddtoList captures AddToListName, AddToListNameParent and AddToListType from the
        /// tapped suggestion. They decide which SaveNewList arguments carry the brand name and the
        /// parent name.
        /// </summary>
        string addToListName;
        public string AddToListName
        {
            get
            {
                return addToListName;
            }
            set
            {
                addToListName = value;
                OnPropertyChanged(nameof(AddToListName));
            }
        }
        string addToListNameParent;
        public string AddToListNameParent
        {
            get
            {
                return addToListNameParent;
            }
            set
            {
                addToListNameParent = value;
                OnPropertyChanged(nameof(AddToListNameParent));
            }
        }
        string addToListType;
        public string AddToListType
        {
            get
            {
                return addToListType;
            }
            set
            {
                addToListType = value;
                OnPropertyChanged(nameof(AddToListType));
            }
        }

        #region --ExistingList--
        /// <summary>
        /// Saved lists shown in the existing-list popup and rebuilt by FetchExistingList.
        /// CommandAddtoList and CommandExistingList check its count before offering it.
        /// </summary>
        ObservableCollection<ExistingListModel> existingListSource;
        public ObservableCollection<ExistingListModel> ExistingListSource
        {
            get
            {
                return existingListSource;
            }
            set
            {
                existingListSource = value;
                OnPropertyChanged(nameof(ExistingListSource));
            }
        }
        #endregion

        /// <summary>
        /// Shown when a page returns more than 19 suggestions, that is, a full page of 20, which
        /// means another page may follow.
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
                OnPropertyChanged(nameof(IsLoadMoreVisible));
            }
        }
        /// <summary>
        /// After the constructor or either filter command runs, exactly one of IsBrandActivated and
        /// IsParentActivated is true. Each filter command returns early when its own tab is already
        /// active, so tapping the active tab again does not reload.
        /// </summary>
        bool isBrandActivated;
        public bool IsBrandActivated
        {
            get
            {
                return isBrandActivated;
            }
            set
            {
                isBrandActivated = value;
                OnPropertyChanged(nameof(IsBrandActivated));
            }
        }
        bool isParentActivated;
        public bool IsParentActivated
        {
            get
            {
                return isParentActivated;
            }
            set
            {
                isParentActivated = value;
                OnPropertyChanged(nameof(IsParentActivated));
            }
        }


        #endregion

        #region Request Properties      
        /// <summary>
        /// currentpagesize is the 1-based page number sent to the server, and every request passes
        /// a literal page size of 20. PageSize is lowered by 20 on a failed load and set back to 20
        /// by the filter commands. For example, a missing reply on page 3 drops PageSize from 20 to
        /// 0 and the page to 2. A second failure leaves both unchanged because PageSize is then
        /// below 20.
        /// </summary>
        public int PageSize = 20;
        public int currentpagesize = 1;
        #endregion
        /// <summary>
        /// Creates the bound collections first. It then starts the subscription check and the
        /// favourite-list load with Task.Run without awaiting them, so the constructor returns
        /// before either finishes. The rest applies the default brand view: the brand tab is
        /// highlighted, the parent tab is gray, both sorts are off and the empty state shows until
        /// suggestions arrive.
        /// </summary>
        public KeywordProductDetailsVM()
        {
            DisableMainGrid = true;
            #region CommandInstances
            ItemsSourcesBinder = new ObservableCollection<KeywordSuggestionModel>();
            ItemsSourcesBinderCopy = new ObservableCollection<KeywordSuggestionModel>();
            ExistingListSource = new ObservableCollection<ExistingListModel>();
            swipeViews = new List<SwipeView>();

            #endregion
            Task.Run(async () => { await CheckSubscriptionIsValidOrnot(); });
            Task.Run(async () => { await GetFavoriteLists(); });
            #region Page settings
            IsBrandActivated = true;
            IsParentActivated = false;
            BrandBorder = AppResource.CompanyBorder;
            BrandBackGround = AppResource.CompanyBackground;
            ParendBorder = AppResource.LightGray;
            ParentBackGround = AppResource.Gray;
            Flag = AppResource.BrandFilter.ToLower();
            IsSuggestionsVisible = false;
            IsNoSuggestionVisble = true;
            SuggestionHeading = AppResource.BrandFilter;
            IsSorted = 0;
            IsVSorted = 0;
            SortIcon = AppResource.DefaultSortIcon;
            SortVScoreIcon = AppResource.DefaultSortIcon;
            SortingName = AppResource.DefaultText;
            var navigationstackcount = Constants.MasterNavigationStackCount;
            BackgroundColour = AppResource.BtnBackgrund;
            #endregion
        }
        /// <summary>
        /// True while a voice search is listening. ListenWithNavigate and ListenthatWithNavigate
        /// both set it, and the end of recognition clears it on either outcome.
        /// </summary>
        bool isAnimate;
        public bool IsAnimate
        {
            get
            {
                return isAnimate;
            }
            set
            {
                isAnimate = value;
                OnPropertyChanged(nameof(IsAnimate));
            }
        }
        /// <summary>
        /// The [RelayCommand] attribute generates a bindable ListenWithNavigateCommand. It puts the
        /// popup into its listening state and disables the main grid, then runs recognition without
        /// a cancellation token, so listening ends only when the recognizer returns.
        /// </summary>
        [RelayCommand]
        public async Task ListenWithNavigate()
        {
            RepeatCount = -1;
            IsAnimate = true;
            DisableMainGrid = false;
            IsVoiceToSearchPopup = true;
            IsSoundWaveStop = false;
            IsSoundWaveStart = true;
            await ListenthatWithNavigate(CancellationToken.None);
        }
        /// <summary>
        /// Stops any session still running before requesting speech permissions, then listens in
        /// en-US. Each partial result is appended, with a trailing space, to whatever
        /// RecognitionTextSpeech already holds, so "milk" then "bread" add "milk bread ". A
        /// successful result becomes SearchPopText and goes to SpeechShowSuggestions. A failed one
        /// shows a toast with the recognizer's exception message or a fallback text. Exceptions go
        /// to Utility.GlobalError, and the finally block hides the loader.
        /// </summary>
        public async Task ListenthatWithNavigate(CancellationToken cancellationToken)
        {
            try
            {
                Vibrate();
                RepeatCount = -1;
                IsAnimate = true;
                SearchPopText = string.Empty;
                SpeekIsOn = true;

                await SpeechToText.StopListenAsync(CancellationToken.None);
                bool isGranted = await SpeechToText.RequestPermissions(cancellationToken);

                // When permission is refused, only a toast is shown before returning. The finally
                // block still hides the loader.
                if (!isGranted)
                {
                    await Toast.Make("Permission not granted", ToastDuration.Short, 14).Show(cancellationToken);
                    return;
                }
                var recognitionResult = await SpeechToText.ListenAsync(
                    CultureInfo.GetCultureInfo("en-US"),
                    new Progress<string>(partialText =>
                    {
                        RecognitionTextSpeech += partialText + " ";

                    }), cancellationToken);

                // Both branches put the wave animation into its stopped state and reset
                // RepeatCount and IsAnimate before anything else, so the popup stops animating
                // whatever the outcome.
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
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    RepeatCount = 0;
                    IsAnimate = false;
                    await Toast.Make(recognitionResult.Exception?.Message ?? "Unable to recognize speech", ToastDuration.Short, 14).Show(cancellationToken);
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


        #region --Methods--
        /// <summary>
        /// Rebuilds ExistingListSource from the server's saved lists, but only when the reply has
        /// code 200 and at least one entry. Any other reply that carries Data leaves the current
        /// lists as they are. When Data is null and Utility.RefereshTokkenhit is set, the flag is
        /// cleared before a single retry, so a second null reply does not recurse again.
        /// </summary>
        public async Task FetchExistingList()
        {
            try
            {
                if (CheckInternet())
                {
                    FetchSavedListResponseModel fetchSavedListResponseModel = await amd.FetcheSavedList<FetchSavedListResponseModel>(Utility.FetchedSavedList()).ConfigureAwait(false);
                    if (fetchSavedListResponseModel != null)
                    {
                        if (fetchSavedListResponseModel.Data != null)
                        {
                            if (fetchSavedListResponseModel.Data.CustomerList != null && fetchSavedListResponseModel.Data.CustomerList.Code == 200 && fetchSavedListResponseModel.Data.CustomerList.Details != null && fetchSavedListResponseModel.Data.CustomerList.Details.Count > 0)
                            {
                                // The clear and each add are posted to the main thread because the
                                // collection is bound to the UI and the method may resume off that
                                // thread after ConfigureAwait(false).
                                if (ExistingListSource.Count > 0)
                                {
                                    MainThread.BeginInvokeOnMainThread(() => { ExistingListSource.Clear(); });
                                }
                                foreach (DetailSavelist item in fetchSavedListResponseModel.Data.CustomerList.Details)
                                {
                                    // Each list item gets CommandListTap, so tapping a list saves
                                    // the recorded suggestion into it. The getter builds a new
                                    // Command on every read, so each entry holds its own instance.
                                    ExistingListModel productvariants = new ExistingListModel
                                    {
                                        Name = item.Name,
                                        Id = item.List_id,
                                        CommandListTap = CommandListTap,
                                    };
                                    MainThread.BeginInvokeOnMainThread(() => { ExistingListSource.Add(item: productvariants); });
                                }
                            }
                        }
                        else
                        {
                            if (Utility.RefereshTokkenhit == true)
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
        /// Stores an item either in a new list, given list_id "0" and a name by CommandSubmit, or
        /// in an existing list, given its id and an empty name by CommandListTap. Each value is
        /// wrapped in literal double quotes before Utility.SaveNewList builds the request, except
        /// the list name, which goes through JsonConvert.SerializeObject so embedded quotes get
        /// escaped. For example, My "best" list becomes "My \"best\" list", and a null name becomes
        /// "". Latitude and Longitude are sent through ToString.
        /// </summary>
        public async Task SaveNewList(string brand, string parent, string keyword, string category, string newlistname, string list_id, string add_Screen, string upc)
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    SaveListResponseModel saveListResponseModel = await amd.SaveNewList<SaveListResponseModel>(Utility.SaveNewList("\"" + brand + "\"", "\"" + parent + "\"", "\"" + keyword + "\"", "\"" + category + "\"", JsonConvert.SerializeObject(newlistname ?? string.Empty), "\"" + list_id + "\"", "\"" + add_Screen + "\"", "\"" + Latitude.ToString() + "\"", "\"" + Longitude.ToString() + "\"", "\"" + upc + "\"")).ConfigureAwait(false);
                    if (saveListResponseModel != null)
                    {
                        Utility.HideKeyboard();
                        // The save is treated as successful only when Data is present and the
                        // Errors collection is empty. Otherwise the refresh-flag check below
                        // decides between retrying and showing the generic server error.
                        if (saveListResponseModel.Data != null && saveListResponseModel.Errors.Count == 0)
                        {

                            if (saveListResponseModel.Data.SaveListItems != null)
                            {


                                // A nonzero MasterListId means CommandListTap chose an existing
                                // list, so the go-to-list link is offered. CommandSubmit sets it
                                // to zero for a new list, which hides the link.
                                if (MasterListId != 0)
                                {
                                    IsGotoListVisible = true;
                                }
                                else { IsGotoListVisible = false; }
                                IsAddListVisible = false;
                                IsAddtoListVisible = false;
                                IsExistingListVisible = false;
                                IsAddtoListOkPopupVisible = true;
                                // The popup message depends on the save code. Code 200 created a
                                // list and also reloads the saved lists so the new one appears.
                                // Codes 201 and 204 added the item, and 201 also names ListName.
                                // Codes 206 and 208 report that the list or the item already
                                // exists. Any other code reopens the add-to-list popups and shows
                                // the server's comment in the OK alert.
                                switch (saveListResponseModel.Data.SaveListItems.Code)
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
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = saveListResponseModel.Data.SaveListItems.Comment;
                                        break;
                                }
                                // ClosePopUp only schedules the hide and returns a completed task,
                                // so this await does not wait the three seconds.
                                await ClosePopUp().ConfigureAwait(true);

                            }
                        }
                        else
                        {
                            // While the refresh flag is set, the call repeats with identical
                            // arguments. Otherwise the generic server-side message is shown in the
                            // OK alert.
                            if (Utility.RefereshTokkenhit == true)
                            {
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
                    // On iOS, after every save attempt and whatever its outcome, the first tracked
                    // SwipeView is closed with animation and removed on the main thread. An
                    // exception raised while scheduling is reported, and the loader is still
                    // hidden afterwards.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            swipeViews[0].Close(true);
                            swipeViews.Remove(swipeViews[0]);
                        });
                    }
                }
                catch (Exception innerEx)
                {
                    Utility.GlobalError(innerEx);
                }

                IsLoader = false;
            }
        }
        /// <summary>
        /// Starts a one-shot three-second timer that hides the confirmation popup and clears its
        /// message. The callback returns false, so it does not repeat. The method returns an
        /// already completed task.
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
        /// Manage fields and call KeywordSuggestion API.
        /// </summary>
        /// <param name="productname"></param>
        /// <param name="id"></param>
        /// <param name="category"></param>
        /// <param name="categoryid"></param>
        public void ManageFields(string productname, int id, string category, string categoryid)
        {
            Keyword = productname;
            KeywordId = id;
            Category = category;
            CategoryId = categoryid;
            // CallSuggestion is async void, so ManageFields returns before the request finishes.
            // ManageSuggestions catches its own exceptions, so none escape from there.
            CallSuggestion();
        }

        /// <summary>
        /// Loads the page held in currentpagesize for KeywordId and Flag with a page size of 20.
        /// ConfigureAwait(true) resumes on the caller's context.
        /// </summary>
        public async void CallSuggestion()
        {
            await ManageSuggestions(KeywordId, Flag, currentpagesize, 20).ConfigureAwait(true);
        }
        /// <summary>
        /// KeywordSuggestions API
        /// </summary>
        /// <param name="CategoryId"></param>
        /// <param name="Type"></param>
        /// <param name="currentpage"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public async Task ManageSuggestions(int CategoryId, string Type, int currentpage, int pagesize)
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    // Every caller passes KeywordId as the first parameter. Although that
                    // parameter is named CategoryId, it shadows the CategoryId property inside
                    // this method. Type is wrapped in double quotes for the request.
                    var KeywordSuggestionResponseMode = await amd.KeywordSuggestions<KeywordSuggestionResponseMode>(Utility.KeywordSuggestions(CategoryId.ToString() ?? "", "\"" + Type + "\"", currentpage, pagesize)).ConfigureAwait(false);

                    if (KeywordSuggestionResponseMode != null)
                    {
                        if (KeywordSuggestionResponseMode.Data != null && KeywordSuggestionResponseMode.Data.KeywordDetail != null)
                        {
                            if (KeywordSuggestionResponseMode.Data.KeywordDetail.DetailsList != null)
                            {
                                // Code 200 appends the page, 204 means there are no suggestions
                                // and hides the list and load-more, and any other code shows the
                                // server's comment in the OK alert.
                                switch (KeywordSuggestionResponseMode.Data.KeywordDetail.Code)
                                {
                                    case 200:
                                        IsSuggestionsVisible = true;
                                        IsNoSuggestionVisble = false;

                                        // A count above 19 means a full page of 20 came back. For
                                        // example, 20 items show load-more and 12 items hide it.
                                        if (KeywordSuggestionResponseMode.Data.KeywordDetail.DetailsList.Count > 19)
                                        {
                                            IsLoadMoreVisible = true;
                                        }
                                        else
                                        {
                                            IsLoadMoreVisible = false;
                                        }
                                        foreach (var item in KeywordSuggestionResponseMode.Data.KeywordDetail.DetailsList)
                                        {
                                            var productSuggestionsModel = new KeywordSuggestionModel();
                                            // When the IsSubscribed preference is true, the score
                                            // is visible and the model's IsSubscribed is set to
                                            // false. When it is false or unset, the score is
                                            // hidden and the model's IsSubscribed is true, so the
                                            // model flag is always the inverse of the preference.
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
                                            productSuggestionsModel.KeywordName = item.Value;
                                            productSuggestionsModel.KeywordId = item.Primary_id;
                                            productSuggestionsModel.Upc_Count = item.Upc_count;
                                            productSuggestionsModel.IsSeperatorVisible = true;
                                            productSuggestionsModel.ParentId = item.Parent_id;
                                            // A score of "0" becomes the not-available text under
                                            // the parent or brand heading and stays "0" under any
                                            // other heading. Other scores are parsed with
                                            // Convert.ToDecimal in the current culture and rounded
                                            // by Math.Round, which rounds halves to the even
                                            // neighbour. For example, "71.5" gives "72", "70.5"
                                            // gives "70" and "63.2" gives "63".
                                            if (item.Score == "0")
                                            {
                                                if (SuggestionHeading == AppResource.ParentText || SuggestionHeading == AppResource.BrandFilter)
                                                {
                                                    productSuggestionsModel.Score = AppResource.NotAvailable;
                                                }
                                                else
                                                {
                                                    var x = Convert.ToDecimal(item.Score);
                                                    productSuggestionsModel.Score = Math.Round(x).ToString();
                                                }
                                            }
                                            else
                                            {
                                                var x = Convert.ToDecimal(item.Score);
                                                productSuggestionsModel.Score = Math.Round(x).ToString();
                                            }
                                            // A not-available score gets the fixed
                                            // NotAvailableColour. A numeric score gets the colour
                                            // that Managesearchcolour returns for its rounded
                                            // value.
                                            string scorecolour = string.Empty;
                                            if (productSuggestionsModel.Score == AppResource.NotAvailable)
                                            {
                                                scorecolour = Managesearchcolour(0);
                                                productSuggestionsModel.ScoreColour = AppResource.NotAvailableColour;
                                            }
                                            else
                                            {
                                                scorecolour = Managesearchcolour(Convert.ToDecimal(productSuggestionsModel.Score));
                                                productSuggestionsModel.ScoreColour = scorecolour;
                                            }

                                            productSuggestionsModel.Preferred = item.Preferred;
                                            productSuggestionsModel.Parent = item.Parent;
                                            // All suggestions share this view model's
                                            // buy-subscription and add-to-list commands.
                                            // CommandAddtoList acts on a KeywordSuggestionModel
                                            // parameter.
                                            productSuggestionsModel.CommandBuySubscription = CommandBuySubscription;
                                            productSuggestionsModel.CommandAddtoList = CommandAddtoList;
                                            // A Preferred value of "0" hides the marker, "1" shows
                                            // the check icon and "2" the red cross. Any other
                                            // value leaves the model's defaults.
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

                                            // The add runs on the main thread. It skips an item
                                            // when ItemsSourcesBinder already holds one with the
                                            // same id and the same name ignoring case. For
                                            // example, with "Acme" id 5 listed, "ACME" id 5 is
                                            // skipped and "ACME" id 6 is added. Because the adds
                                            // are queued, the assignment below can run before they
                                            // land. Since the binder then is the copy, the later
                                            // adds still appear.
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                if (ItemsSourcesBinder.FirstOrDefault(x => x.KeywordName.ToLower() == item.Value.ToLower() && x.KeywordId == item.Primary_id) == null)
                                                {
                                                    ItemsSourcesBinderCopy.Add(productSuggestionsModel);
                                                }
                                            });
                                        }
                                        // From here on, the binder and the copy are one instance
                                        // until a sort replaces the binder with a new collection.
                                        ItemsSourcesBinder = ItemsSourcesBinderCopy;


                                        // Reapplies the name sort chosen earlier, so a freshly
                                        // loaded page follows it. The sort builds a new
                                        // collection, so the copy stays in arrival order.
                                        if (IsSorted != 0)
                                        {
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                switch (IsSorted)
                                                {
                                                    case 1:
                                                        ItemsSourcesBinder = new ObservableCollection<KeywordSuggestionModel>(ItemsSourcesBinder.OrderBy(x => x.KeywordName));
                                                        break;
                                                    case 2:
                                                        ItemsSourcesBinder = new ObservableCollection<KeywordSuggestionModel>(ItemsSourcesBinder.OrderByDescending(x => x.KeywordName));
                                                        break;
                                                }
                                            });
                                        }
                                        // Reapplies the score sort. Convert.ToInt32 cannot parse
                                        // the not-available text, so those items are set to "0"
                                        // for the sort, and every item left at "0" is then set
                                        // back to that text. Order 1 puts the highest score first
                                        // and order 2 the lowest.
                                        if (IsVSorted != 0)
                                        {
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                switch (IsVSorted)
                                                {
                                                    case 1:
                                                        List<KeywordSuggestionModel> lstScore = ItemsSourcesBinder.Where(x => x.Score == AppResource.NotAvailable).ToList();
                                                        if (lstScore.Count() > 0 && lstScore != null)
                                                        {
                                                            foreach (KeywordSuggestionModel item in lstScore)
                                                            {
                                                                item.Score = "0";
                                                            }
                                                        }
                                                        ItemsSourcesBinder = new ObservableCollection<KeywordSuggestionModel>(ItemsSourcesBinder.OrderByDescending(x => Convert.ToInt32(x.Score)));
                                                        List<KeywordSuggestionModel> lstScoreHighest = ItemsSourcesBinder.Where(x => x.Score == "0").ToList();
                                                        if (lstScoreHighest.Count > 0 && lstScoreHighest != null)
                                                        {
                                                            foreach (KeywordSuggestionModel item1 in lstScoreHighest)
                                                            {
                                                                item1.Score = AppResource.NotAvailable;
                                                            }
                                                        }
                                                        break;
                                                    case 2:
                                                        List<KeywordSuggestionModel> lstScores = ItemsSourcesBinder.Where(x => x.Score == AppResource.NotAvailable).ToList();
                                                        if (lstScores.Count() > 0 && lstScores != null)
                                                        {
                                                            foreach (KeywordSuggestionModel item in lstScores)
                                                            {
                                                                item.Score = "0";
                                                            }
                                                        }
                                                        ItemsSourcesBinder = new ObservableCollection<KeywordSuggestionModel>(ItemsSourcesBinder.OrderBy(x => Convert.ToInt32(x.Score)));
                                                        List<KeywordSuggestionModel> lstScoresLowest = ItemsSourcesBinder.Where(x => x.Score == "0").ToList();
                                                        if (lstScoresLowest.Count > 0 && lstScoresLowest != null)
                                                        {
                                                            foreach (KeywordSuggestionModel item1 in lstScoresLowest)
                                                            {
                                                                item1.Score = AppResource.NotAvailable;
                                                            }
                                                        }
                                                        break;
                                                }
                                            });
                                        }
                                        // After each successful page, the score sort advances one
                                        // step through CMDSortingByScore. With
                                        // Utility.CategoriesViewShorting set, it waits two seconds
                                        // and starts from 0, so it ends on highest-first, then
                                        // clears the flag. Otherwise it starts from 2, which moves
                                        // to 0, resets the name sort and points the binder back at
                                        // the unsorted copy. CMDSortingByScore changes nothing for
                                        // users who are not subscribed, and IsVSorted keeps the
                                        // value set here.
                                        if (Utility.CategoriesViewShorting == true)
                                        {
                                            await Task.Delay(2000);
                                            MainThread.BeginInvokeOnMainThread(() => { IsVSorted = 0; CMDSortingByScore(); });
                                            Utility.CategoriesViewShorting = false;
                                        }
                                        else
                                        {
                                            MainThread.BeginInvokeOnMainThread(() => { IsVSorted = 2; CMDSortingByScore(); });
                                        }
                                        break;
                                    case 204:
                                        IsLoadMoreVisible = false;
                                        IsSuggestionsVisible = false;
                                        IsNoSuggestionVisble = true;
                                        break;
                                    default:
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = KeywordSuggestionResponseMode.Data.KeywordDetail.Comment;
                                        break;
                                }
                            }
                            else
                            {
                                // When DetailsList is null, load-more is hidden, and the empty
                                // state is shown only if nothing from earlier pages is listed.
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
                            // When Data or its KeywordDetail is missing, the page counter steps
                            // back so the next load-more asks for the same page, and the empty
                            // state is shown even if earlier pages are listed. When the refresh
                            // flag is set, the flag is cleared and the request is repeated once.
                            if (PageSize >= 20)
                            {
                                PageSize -= 20;
                                currentpagesize--;
                            }
                            IsSuggestionsVisible = false;
                            IsNoSuggestionVisble = true;
                            if (Utility.RefereshTokkenhit == true)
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
                    else
                    {
                        // A null reply steps the page counter back in the same way but changes no
                        // visibility and shows no alert.
                        if (PageSize >= 20)
                        {
                            PageSize -= 20;
                            currentpagesize--;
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
        /// <summary>
        /// Pushes a new KeywordSearchView when the back counter is exactly 6 and otherwise pops
        /// this page. CommandBackButton increments the counter first, so a counter at 5 leads to
        /// the push. CommandSuggestionsTap resets the counter to 0 when the user moves deeper.
        /// </summary>
        public async void ManageNavigationStackCount()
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
        /// Saves the chosen store scope, with SelectedStores and SelectedStoresId each sent in
        /// double quotes. On code 200 it reloads the suggestions from page 1, closes the store
        /// picker and records the label. The label mapping depends on the literals "FavoriteStore"
        /// and "UseAllStore" set by NormalFavCircle and NormalAllCircle. Any other value uses the
        /// name held in SelectedStoress. The label is also saved as the StoreSelection preference
        /// that OpenFavouriteStoreList reads back.
        /// </summary>
        public async Task ManageStoreSelection()
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    SaveFavouriteStoreResponseModel saveFavouriteStoreResponseModel = await amd.SaveFavouriteStore<SaveFavouriteStoreResponseModel>(Utility.SaveFavoutireStore("\"" + SelectedStores + "\"", "\"" + SelectedStoresId + "\"")).ConfigureAwait(false);
                    if (saveFavouriteStoreResponseModel != null)
                    {
                        if (saveFavouriteStoreResponseModel.Data != null)
                        {
                            if (saveFavouriteStoreResponseModel.Data.SaveDefaultStore != null && saveFavouriteStoreResponseModel.Data.SaveDefaultStore.Code == 200)
                            {
                                // Setting page 1 and clearing both collections makes the reload
                                // replace the earlier scope's results instead of extending them.
                                currentpagesize = 1;
                                MainThread.BeginInvokeOnMainThread(() => {
                                    ItemsSourcesBinder.Clear();
                                    ItemsSourcesBinderCopy.Clear();
                                });
                                await ManageSuggestions(KeywordId, Flag, currentpagesize, 20).ConfigureAwait(true);
                                IsSelectFavouriteStores = false;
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
                                DisplayAlertOkMessage = saveFavouriteStoreResponseModel.Data.SaveDefaultStore.Comment;
                            }

                        }
                        else
                        {
                            // When Data is missing, one retry follows after the refresh flag is
                            // cleared. Otherwise the generic server error is shown.
                            if (Utility.RefereshTokkenhit == true)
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
        #endregion
        #region --Commands--
        /// <summary>
        /// Like the other command properties here, the getter builds a new Command on each read and
        /// stores it in the backing field. This command replaces the whole main page with a new
        /// NavigationPage rooted at the scanner view, so the current navigation stack, this page
        /// included, is discarded instead of pushed onto.
        /// </summary>
        Command floatingScannerCommand;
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
                    IsBusyTask = true;

                    #region MyRegion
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
                    #endregion

                });
            }
        }
        /// <summary>
        /// Only hides the popup and re-enables the main grid. It leaves the speech recognizer and
        /// the sound-wave flags as they are.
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
        /// Switches to the brand view only when that view is not already active. It resets both
        /// sort states, icons and labels, restyles the tabs, resets paging to page 1 with PageSize
        /// 20, clears both collections on the main thread, and loads the first brand page with Flag
        /// as the type.
        /// </summary>
        Command brandCompany;
        public Command BrandCompany
        {
            get
            {
                return brandCompany = new Command(async () =>
                {

                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    try
                    {
                        if (!IsBrandActivated)
                        {
                            IsBrandActivated = true;
                            IsParentActivated = false;
                            IsVSorted = 0;
                            IsSorted = 0;

                            SuggestionHeading = AppResource.BrandFilter;
                            Flag = AppResource.BrandFilter;
                            SortVScoreIcon = AppResource.DefaultSortIcon;
                            SortIcon = AppResource.DefaultSortIcon;
                            SortingName = AppResource.DefaultText;
                            BrandBorder = AppResource.CompanyBorder;
                            BrandBackGround = AppResource.CompanyBackground;
                            ParendBorder = AppResource.LightGray;
                            ParentBackGround = AppResource.Gray;
                            KeywordBorder = AppResource.LightGray;
                            KeywordBackground = AppResource.Gray;
                            PageSize = 20;
                            currentpagesize = 1;
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                ItemsSourcesBinder.Clear();
                                ItemsSourcesBinderCopy.Clear();
                            });
                            await ManageSuggestions(KeywordId, Flag, currentpagesize, 20);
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
                });
            }
        }
        /// <summary>
        /// Does for parents what BrandCompany does for brands. Flag becomes the lower-cased parent
        /// text, the parent tab takes the company colours, and the lists are cleared and reloaded
        /// from page 1.
        /// </summary>
        Command parentCompany;
        public Command ParentCompany
        {
            get
            {
                return parentCompany = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    try
                    {
                        if (!IsParentActivated)
                        {
                            IsBrandActivated = false;
                            IsParentActivated = true;
                            IsVSorted = 0;
                            IsSorted = 0;
                            SuggestionHeading = AppResource.ParentText;
                            Flag = AppResource.ParentText.ToLower();
                            BrandBorder = AppResource.LightGray;
                            BrandBackGround = AppResource.Gray;
                            ParendBorder = AppResource.CompanyBorder;
                            ParentBackGround = AppResource.CompanyBackground;
                            KeywordBorder = AppResource.LightGray;
                            SortVScoreIcon = AppResource.DefaultSortIcon;
                            SortIcon = AppResource.DefaultSortIcon;
                            SortingName = AppResource.DefaultText;
                            KeywordBackground = AppResource.Gray;
                            PageSize = 20;
                            currentpagesize = 1;
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                ItemsSourcesBinder.Clear();
                                ItemsSourcesBinderCopy.Clear();
                            });
                            await ManageSuggestions(KeywordId, Flag, currentpagesize, 20);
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
                });
            }
        }
        /// <summary>
        /// Opens the profile page when the PageFlow preference, which defaults to 0 when unset,
        /// equals Utility.PageFlow.Done, and opens the sign-up page otherwise.
        /// </summary>
        Command cMDRegister;
        public Command CMDRegister
        {
            get
            {
                return cMDRegister = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region MyRegion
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
                        Utility.GlobalError(ex, PageName, nameof(CMDRegister));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                    #endregion
                });
            }
        }
        /// <summary>
        /// Each tap cycles the name order and turns the score sort off: 0 goes to ascending, 1 to
        /// descending, and 2 back to arrival order. The ascending and descending steps build a new
        /// collection from the current binder, so the copy keeps its arrival order. The reset step
        /// empties the sorted collection and points the binder back at the copy. The tap does
        /// nothing when the list is empty.
        /// </summary>
        Command cMDSortingByName;
        public Command CMDSortingByName
        {
            get
            {
                return cMDSortingByName = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;

                    try
                    {
                        if (ItemsSourcesBinder != null && ItemsSourcesBinder.Count > 0)
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                SortVScoreIcon = AppResource.DefaultSortIcon;
                                IsVSorted = 0;
                                switch (IsSorted)
                                {
                                    case 0:
                                        IsSorted = 1;
                                        SortIcon = AppResource.UpSortIcon;
                                        SortingName = AppResource.AscendingOrderText;
                                        ItemsSourcesBinder = new ObservableCollection<KeywordSuggestionModel>(ItemsSourcesBinder.OrderBy(x => x.KeywordName));
                                        break;
                                    case 1:
                                        IsSorted = 2;
                                        SortIcon = AppResource.DownSortIcon;
                                        SortingName = AppResource.DescendingOrderText;
                                        ItemsSourcesBinder = new ObservableCollection<KeywordSuggestionModel>(ItemsSourcesBinder.OrderByDescending(x => x.KeywordName));
                                        break;
                                    case 2:
                                        IsSorted = 0;
                                        ItemsSourcesBinder.Clear();
                                        SortIcon = AppResource.DefaultSortIcon;
                                        ItemsSourcesBinder = ItemsSourcesBinderCopy;
                                        SortingName = AppResource.DefaultText;
                                        break;
                                }

                            });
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
                });
            }
        }
        /// <summary>
        /// Cycles the score order, for subscribed users with a non-empty list, and turns the name
        /// sort off: 0 goes to highest-first, 1 to lowest-first, and 2 back to arrival order.
        /// Not-available scores are set to "0" so Convert.ToInt32 can order them, and then every
        /// "0" is set back to that text. They therefore sort after positive scores in descending
        /// order and before them in ascending order. ManageSuggestions also calls this after each
        /// page, and [RelayCommand] generates CMDSortingByScoreCommand for binding.
        /// </summary>
        [RelayCommand]
        public void CMDSortingByScore()
        {

            var isSubscribed = Preferences.Get("IsSubscribed", false);
            try
            {
                if (isSubscribed && ItemsSourcesBinder != null && ItemsSourcesBinder.Count > 0)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        SortIcon = AppResource.DefaultSortIcon;
                        IsSorted = 0;
                        SortingName = AppResource.DefaultText;
                        switch (IsVSorted)
                        {
                            case 0:
                                IsVSorted = 1;
                                SortVScoreIcon = AppResource.DownSortIcon;
                                List<KeywordSuggestionModel> lstScores = ItemsSourcesBinder.Where(x => x.Score == AppResource.NotAvailable).ToList();

                                if (lstScores.Count() > 0)
                                {
                                    foreach (KeywordSuggestionModel item in lstScores)
                                    {
                                        item.Score = "0";
                                    }
                                }
                                ItemsSourcesBinder = new ObservableCollection<KeywordSuggestionModel>(ItemsSourcesBinder.OrderByDescending(x => Convert.ToInt32(x.Score)));
                                List<KeywordSuggestionModel> lstScoresLowest = ItemsSourcesBinder.Where(x => x.Score == "0").ToList();

                                if (lstScoresLowest.Count > 0)
                                {
                                    foreach (KeywordSuggestionModel item in lstScoresLowest)
                                    {
                                        item.Score = AppResource.NotAvailable;
                                    }
                                }
                                break;
                            case 1:
                                IsVSorted = 2;
                                SortVScoreIcon = AppResource.UpSortIcon;
                                // The scores change in place on the shared model objects, so the
                                // loop after the sort sees the same items in their new order and
                                // can restore the not-available text.
                                foreach (KeywordSuggestionModel item in ItemsSourcesBinder)
                                {
                                    if (item.Score == AppResource.NotAvailable)
                                    {
                                        item.Score = "0";
                                    }
                                }
                                ItemsSourcesBinder = new ObservableCollection<KeywordSuggestionModel>(ItemsSourcesBinder.OrderBy(x => Convert.ToInt32(x.Score)));
                                foreach (KeywordSuggestionModel item in ItemsSourcesBinder)
                                {
                                    if (item.Score == "0")
                                    {
                                        item.Score = AppResource.NotAvailable;
                                    }
                                }
                                break;
                            case 2:
                                IsVSorted = 0;
                                SortVScoreIcon = AppResource.DefaultSortIcon;
                                // The copy holds the same model objects in arrival order, and
                                // their score text was already restored after the last sort, so
                                // pointing back at it is enough.
                                ItemsSourcesBinder = ItemsSourcesBinderCopy;
                                break;
                        }
                    });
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
        /// <summary>
        /// The back press is counted before ManageNavigationStackCount checks it. That method is
        /// async void, so IsBusyTask is cleared before the navigation finishes.
        /// </summary>
        Command commandBackButton;
        public Command CommandBackButton
        {
            get
            {
                return commandBackButton = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region -- Back Button Code --
                    try
                    {
                        Constants.OnBackMasterNavigationStackCount++;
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
                    #endregion
                });
            }
        }
        /// <summary>
        /// Opens the detail page for the tapped suggestion by comparing the heading with literal
        /// text: "Brand" opens the brand page with the parent name and id, "Parent" opens the
        /// product details page, and any other heading does nothing. A not-available score is
        /// passed as "0". Both branches increment the master stack count and reset the back counter
        /// that ManageNavigationStackCount checks.
        /// </summary>
        Command commandSuggestionsTap;
        public Command CommandSuggestionsTap
        {
            get
            {
                return commandSuggestionsTap = new Command(async (object param) =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
                    try
                    {
                        if (param is KeywordSuggestionModel)
                        {
                            var item = param as KeywordSuggestionModel;
                            string Score = string.Empty;
                            switch (SuggestionHeading)
                            {
                                case "Brand":
                                    if (item.Score == AppResource.NotAvailable)
                                    {
                                        Score = "0";
                                    }
                                    else
                                    {
                                        Score = item.Score;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    var bPage = new BrandProductDetailsView(item.KeywordName, Score, item.Parent, item.ParentId, item.KeywordId, item.Preferred);
                                    await PushAsync(bPage);
                                    break;
                                case "Parent":
                                    if (item.Score == AppResource.NotAvailable)
                                    {
                                        Score = "0";
                                    }
                                    else
                                    {
                                        Score = item.Score;
                                    }
                                    Constants.MasterNavigationStackCount++;
                                    Constants.OnBackMasterNavigationStackCount = 0;
                                    var pPage = new ProductDetails(item.KeywordName, Score, item.ParentId, item.KeywordId, item.Preferred);
                                    await PushAsync(pPage);
                                    break;
                                default:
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
                    #endregion

                });
            }
        }
        /// <summary>
        /// Dismisses the OK alert and clears its message so the next alert starts empty.
        /// </summary>
        Command commandOkPop;
        public Command CommandOkPop
        {
            get
            {
                return commandOkPop = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                    #endregion

                });
            }
        }
        /// <summary>
        /// Opens the store picker unless Utility.IsBrandSelectorOnCategories is set. It preselects
        /// a radio icon from the StoreSelection preference: each of the two fixed labels ticks
        /// favourites or all stores and resets SelectedStoress to its placeholder. Any other value,
        /// including no saved value, ticks the single-store option. SelectStore is then overwritten
        /// with the saved preference, so with nothing saved it becomes an empty string.
        /// </summary>
        Command openFavouriteStoreList;
        public Command OpenFavouriteStoreList
        {
            get
            {
                return openFavouriteStoreList = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
                    try
                    {
                        if (!Utility.IsBrandSelectorOnCategories)
                        {
                            IsSelectFavouriteStores = true;
                            string storenames = SelectStore;
                            if (StoreItemSource != null && StoreItemSource.Count > 0)
                            {
                                // Looks up the current label among the stores. A match seeds
                                // SelectedStoress, and the switch below may overwrite it.
                                FavouriteStoreListModel chosenstore = StoreItemSource.FirstOrDefault(x => x.StoreName == storenames);
                                if (chosenstore != null)
                                {
                                    SelectedStoress = chosenstore.StoreName.ToString();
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
                                    // Under the single-store option, the saved name is restored
                                    // into SelectedStoress only when the current label is not one
                                    // of the two fixed labels.
                                    if (SelectStore != "All Stores" && SelectStore != "My Favorite Stores")
                                    {
                                        SelectedStoress = Preferences.Get("StoreSelection", string.Empty);
                                    }
                                    break;
                            }
                            SelectStore = Preferences.Get("StoreSelection", string.Empty);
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
                    #endregion
                });
            }
        }
        /// <summary>
        /// Ticks the all-stores option and stages "UseAllStore" with no store id. Nothing is sent
        /// to the server until CommandSaveSelection runs.
        /// </summary>
        Command normalAllCircle;
        public Command NormalAllCircle
        {
            get
            {
                return normalAllCircle = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                    #endregion
                });
            }
        }
        /// <summary>
        /// Ticks the single-store option and opens the store popup. It leaves SelectedStores and
        /// SelectedStoresId unchanged.
        /// </summary>
        Command normalSelectOneCircle;
        public Command NormalSelectOneCircle
        {
            get
            {
                return normalSelectOneCircle = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                    #endregion
                });
            }
        }
        /// <summary>
        /// Ticks the favourites option, stages "FavoriteStore" with no store id, and resets the
        /// single-store name to its placeholder.
        /// </summary>
        Command normalFavCircle;
        public Command NormalFavCircle
        {
            get
            {
                return normalFavCircle = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                    #endregion
                });

            }
        }
        /// <summary>
        /// Calls ManageStoreSelection when an option is ticked. The single-store option counts only
        /// once a store name has replaced the SelectOneStore placeholder. When no valid option is
        /// ticked, the tap does nothing.
        /// </summary>
        Command commandSaveSelection;
        public Command CommandSaveSelection
        {
            get
            {
                return commandSaveSelection = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                    #endregion
                });
            }
        }
        /// <summary>
        /// Opens the category page for Category and CategoryId. Convert.ToInt32 turns a null
        /// CategoryId into 0, and non-numeric text throws a FormatException that
        /// Utility.GlobalError reports.
        /// </summary>
        Command categoryCommandTap;
        public Command CategoryCommandTap
        {
            get
            {
                return categoryCommandTap = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
                    try
                    {
                        CategoryProductDetatilsView view1 = new CategoryProductDetatilsView(Category, Convert.ToInt32(CategoryId));
                        await PushAsync(view1);
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                    #endregion
                });
            }
        }
        /// <summary>
        /// Creates a new list holding the item recorded by CommandAddtoList, or shows the
        /// empty-name alert when no name was typed. MasterListId is set to 0 so SaveNewList hides
        /// the go-to-list link, and list id "0" with a name is the new-list form of the call. For a
        /// parent, the brand argument is empty and AddToListName fills the parent slot. For a
        /// brand, both names are sent. Clearing the name afterwards also resets the submit button
        /// colour.
        /// </summary>
        Command commandSubmit;
        public Command CommandSubmit
        {
            get
            {
                return commandSubmit = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
                    try
                    {
                        if (!string.IsNullOrEmpty(NewListName))
                        {
                            MasterListId = 0;
                            switch (AddToListType.ToLower())
                            {
                                case "parent":
                                    await SaveNewList(string.Empty, AddToListName, Keyword, Category, NewListName, "0", "search_keyword", string.Empty).ConfigureAwait(false);
                                    break;
                                case "brand":
                                    await SaveNewList(AddToListName, AddToListNameParent, Keyword, Category, NewListName, "0", "search_keyword", string.Empty).ConfigureAwait(false);
                                    break;
                            }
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
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                    #endregion
                });
            }
        }
        /// <summary>
        /// Swaps the add-to-list choice popup for the new-list name entry and dismisses any open OK
        /// alert.
        /// </summary>
        Command commandAddtoNewList;
        public Command CommandAddtoNewList
        {
            get
            {
                return commandAddtoNewList = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                    #endregion
                });
            }
        }
        /// <summary>
        /// Shows the saved lists in place of the choice popup only when at least one list exists.
        /// Otherwise the tap changes nothing.
        /// </summary>
        Command commandExistingList;
        public Command CommandExistingList
        {
            get
            {
                return commandExistingList = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                    #endregion
                });
            }
        }
        /// <summary>
        /// Goes back from the saved-lists popup to the add-to-list choice popup.
        /// </summary>
        Command commandClosePopUp;
        public Command CommandClosePopUp
        {
            get
            {
                return commandClosePopUp = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                    #endregion
                });

            }
        }
        /// <summary>
        /// Closes the add-to-list choice popup and hides the keyboard.
        /// </summary>
        Command closeAddtonewlistpopupCommand;
        public Command CloseAddtonewlistpopupCommand
        {
            get
            {
                return closeAddtonewlistpopupCommand = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                    #endregion
                });
            }
        }
        /// <summary>
        /// Leaves the new-list entry, returns to the choice popup and hides the keyboard.
        /// </summary>
        Command listCloseCommand;
        public Command ListCloseCommand
        {
            get
            {
                return listCloseCommand = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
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
                    #endregion
                });

            }
        }
        /// <summary>
        /// Records which suggestion is being saved and opens the choice popup. The existing-list
        /// option is offered only when saved lists exist. The name, parent and type come from the
        /// tapped model and the current heading. With no heading, the name and type are emptied but
        /// AddToListNameParent keeps its earlier value. The popup opens even when the parameter is
        /// not a suggestion model.
        /// </summary>
        Command commandAddtoList;
        public Command CommandAddtoList
        {
            get
            {
                return commandAddtoList = new Command((object param) =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
                    try
                    {
                        if (param is KeywordSuggestionModel)
                        {
                            var item = param as KeywordSuggestionModel;
                            if (ExistingListSource.Count > 0)
                            {
                                IsExistingDataListVisible = true;
                            }
                            else { IsExistingDataListVisible = false; }
                            var type = SuggestionHeading;
                            if (!string.IsNullOrEmpty(type))
                            {
                                AddToListName = item.KeywordName;
                                AddToListNameParent = item.Parent;
                                AddToListType = type;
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
                    #endregion
                });
            }
        }
        /// <summary>
        /// Saves the recorded item into the tapped existing list, passing its id and an empty name.
        /// ListName and a nonzero MasterListId are set first, so SaveNewList can name the list in
        /// its 201 message and offer the go-to-list link. The brand and parent arguments are split
        /// the same way as in CommandSubmit.
        /// </summary>
        Command commandListTap;
        public Command CommandListTap
        {
            get
            {
                return commandListTap = new Command(async (object param) =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
                    try
                    {
                        if (param is ExistingListModel)
                        {
                            ExistingListModel existingitem = param as ExistingListModel;
                            ListName = existingitem.Name;
                            MasterListId = existingitem.Id;

                            switch (AddToListType.ToLower())
                            {
                                case "parent":
                                    await SaveNewList(string.Empty, AddToListName, Keyword, Category, string.Empty, existingitem.Id.ToString(), "search_keyword", string.Empty).ConfigureAwait(false);
                                    break;
                                case "brand":
                                    await SaveNewList(AddToListName, AddToListNameParent, Keyword, Category, string.Empty, existingitem.Id.ToString(), "search_keyword", string.Empty).ConfigureAwait(false);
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
                    #endregion

                });
            }
        }
        /// <summary>
        /// Opens the last saved list, read from the LastListId and LastSavedListText preferences,
        /// only when a nonzero id is stored.
        /// </summary>
        Command commandCart;
        public Command CommandCart
        {
            get
            {
                return commandCart = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
                    try
                    {
                        if (Preferences.Get("LastListId", 0) != 0)
                        {
                            await PushAsync(new KidsWeeklyList(Preferences.Get("LastSavedListText", string.Empty), Preferences.Get("LastListId", 0)));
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
                    #endregion

                });
            }
        }
        /// <summary>
        /// Advances to the next page and appends it to the same collections. When the reply is
        /// missing, ManageSuggestions steps the page back only while PageSize is still at least 20.
        /// </summary>
        Command commandLoadMore;
        public Command CommandLoadMore
        {
            get
            {
                return commandLoadMore = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
                    try
                    {
                        currentpagesize++;
                        await ManageSuggestions(KeywordId, Flag, currentpagesize, 20).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                    #endregion
                });
            }
        }
        /// <summary>
        /// Opens the keyword search help page in the browser, but only when CheckInternet reports a
        /// connection.
        /// </summary>
        Command commandHelp;
        public Command CommandHelp
        {
            get
            {
                return commandHelp = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    #region
                    try
                    {
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://www.helpcenter.example/Help-SearchKeyword");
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
                    #endregion
                });
            }
        }
        #endregion
    }
}
