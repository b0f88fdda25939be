/*
 * Backs a page that shows one brand's score and buy or don't-buy status and lists category or
 * keyword suggestions related to it, with paging, sorting, add-to-list popups, a store filter and
 * voice search. ManageFields fills the score, grade and colours from its arguments and then starts
 * ManageSuggestions. ManageSuggestions requests one page and merges it into
 * ItemsSourcesBinderCopy, while ItemsSourcesBinder, the bound list, is either that same collection
 * or a sorted copy of it. Most commands return at once while IsBusyTask is set and clear it in
 * finally, so a double tap runs an action once, and changes to bound collections are queued to the
 * main thread. The server-call methods, when a response comes back without data, call themselves
 * again if Utility.RefereshTokkenhit is set, clearing it first so the retry does not repeat unless
 * the flag is set anew.
 */
#region================================================Using Directives===============================================

using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Media;
using System.Globalization;
using SOLNERIO.Resources;
using SOLNERIO.Helper;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using Newtonsoft.Json;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

#endregion

namespace SOLNERIO.ViewModels
{
    public partial class BrandProductDetailsVM : BaseViewModel
    {
        #region ================================================ P U B L I C   V A R I A B L E S =========================  

        /// <summary>
        /// Tab flags: after the constructor or a tab command, exactly one of the two is true. Each
        /// tab command does nothing while its own flag is already set, so tapping the active tab
        /// does not reload the list.
        /// </summary>
        public bool IsCategoryActivated { get; set; }
        public bool IsKeywordActivated { get; set; }
        public const string PageName = nameof(BrandProductDetailsVM);

        /// <summary>
        /// SwipeViews tracked for iOS: after every SaveNewList call, successful or not, the first
        /// entry is closed with animation and removed from this list on the main thread.
        /// </summary>
        public List<SwipeView> swipeViews { get; set; }

        public bool IsSoundWaveStart { get => isSoundWaveStart; set { isSoundWaveStart = value; OnPropertyChanged(nameof(IsSoundWaveStart)); } }

        public bool IsSoundWaveStop { get => isSoundWaveStop; set { isSoundWaveStop = value; OnPropertyChanged(nameof(IsSoundWaveStop)); } }

        /// <summary>
        /// Animation repeat count for the listening indicator: -1 while speech is being captured
        /// and 0 once recognition ends, set together with IsAnimate.
        /// </summary>
        public int RepeatCount { get => repeatCount; set { repeatCount = value; OnPropertyChanged(nameof(RepeatCount)); } }

        public bool IsAnimate { get => isAnimate; set { isAnimate = value; OnPropertyChanged(nameof(IsAnimate)); } }

        public bool IsVoiceToSearchPopup { get => isVoiceToSearchPopup; set { isVoiceToSearchPopup = value; OnPropertyChanged(nameof(IsVoiceToSearchPopup)); } }

        /// <summary>
        /// Score text shown for the brand: the score rounded to a whole number, or the NotAvailable
        /// text when ManageFields receives "0". RemoveProductFromPreferedorNot parses this text
        /// back to a decimal unless it holds NotAvailable.
        /// </summary>
        public string? VScore { get => vScore; set { vScore = value; OnPropertyChanged(nameof(VScore)); } }

        public string? ListName { get => listName; set { listName = value; OnPropertyChanged(nameof(ListName)); } }

        public string? Grade { get => grade; set { grade = value; OnPropertyChanged(nameof(Grade)); } }

        public string? ParentName { get => parentname; set { parentname = value; OnPropertyChanged(nameof(ParentName)); } }

        public string Brand { get => brand; set { brand = value; OnPropertyChanged(nameof(Brand)); } }

        public string? CheckImageSource { get => checkImageSource; set { checkImageSource = value; OnPropertyChanged(nameof(CheckImageSource)); } }

        public string DontCheckImageSource { get => dontCheckImageSource; set { dontCheckImageSource = value; OnPropertyChanged(nameof(DontCheckImageSource)); } }

        public string? TextColor { get => textColor; set { textColor = value; OnPropertyChanged(nameof(TextColor)); } }

        public string? GradeTextColor { get => gradeTextColor; set { gradeTextColor = value; OnPropertyChanged(nameof(GradeTextColor)); } }

        public string? SelectStore { get => selectStore; set { selectStore = value; OnPropertyChanged(nameof(SelectStore)); } }

        public string? ParentTextColor { get => parentTextColor; set { parentTextColor = value; OnPropertyChanged(nameof(ParentTextColor)); } }

        public ObservableCollection<ProductSuggestionsModel> ItemsSourcesBinder { get => itemsSourcesBinder; set { itemsSourcesBinder = value; OnPropertyChanged(nameof(ItemsSourcesBinder)); } }

        public ObservableCollection<ProductSuggestionsModel> ItemsSourcesBinderCopy { get => itemsSourcesBinderCopy; set { itemsSourcesBinderCopy = value; OnPropertyChanged(nameof(ItemsSourcesBinderCopy)); } }

        public bool IsSuggestionsVisible { get => isSuggestionsVisible; set { isSuggestionsVisible = value; OnPropertyChanged(nameof(IsSuggestionsVisible)); } }

        public bool IsNoSuggestionVisble { get => isNoSuggestionVisble; set { isNoSuggestionVisble = value; OnPropertyChanged(nameof(IsNoSuggestionVisble)); } }

        public string? CategoryBackGround { get => categoryBackGround; set { categoryBackGround = value; OnPropertyChanged(nameof(CategoryBackGround)); } }

        public string? KeywordBackground { get => keywordBackground; set { keywordBackground = value; OnPropertyChanged(nameof(KeywordBackground)); } }

        public string? KeywordBorder { get => keywordBorder; set { keywordBorder = value; OnPropertyChanged(nameof(KeywordBorder)); } }

        public string CategoryBorder { get => categoryBorder; set { categoryBorder = value; OnPropertyChanged(nameof(CategoryBorder)); } }

        /// <summary>
        /// Suggestion type sent with each page request. The constructor sets the lower-cased
        /// keyword text, the tab commands replace it with their command parameter, and load more,
        /// store changes and CallSuggestion reuse whatever it holds.
        /// </summary>
        public string? Flag { get => flags; set { flags = value; OnPropertyChanged(nameof(Flag)); } }

        /// <summary>
        /// Id sent with the preference calls and used to open the parent detail page; ProductId
        /// below is the id sent with suggestion requests. ManageFields sets the two from separate
        /// arguments.
        /// </summary>
        public int ParentId { get => parentId; set { parentId = value; OnPropertyChanged(nameof(ParentId)); } }

        public int ProductId { get => productId; set { productId = value; OnPropertyChanged(nameof(ProductId)); } }

        /// <summary>
        /// Sort state of the suggestion list: 0 shows the arrival order, 1 ascending and 2
        /// descending by product name. CMDSorting cycles it, ManageSuggestions reapplies it after
        /// each page, and the tab commands reset it to 0.
        /// </summary>
        public int IsSorted { get => isSorted; set { isSorted = value; OnPropertyChanged(nameof(IsSorted)); } }

        public string? SuggestionHeading { get => suggestionHeading; set { suggestionHeading = value; OnPropertyChanged(nameof(SuggestionHeading)); } }

        public string BrandBorder { get => brandBorder; set { brandBorder = value; OnPropertyChanged(nameof(BrandBorder)); } }

        public string BrandBackGround { get => brandBackGround; set { brandBackGround = value; OnPropertyChanged(nameof(BrandBackGround)); } }

        public string? FrameBorderColor { get => frameBorderColor; set { frameBorderColor = value; OnPropertyChanged(nameof(FrameBorderColor)); } }

        public string? SortingName { get => sortingName; set { sortingName = value; OnPropertyChanged(nameof(SortingName)); } }

        public string SortIcon { get => sortIcon; set { sortIcon = value; OnPropertyChanged(nameof(SortIcon)); } }

        /// <summary>
        /// Preference code as text: "1" for preferred, "2" for don't prefer, anything else for
        /// none. It is passed on to the parent detail page and set to "1" by checkprefered.
        /// </summary>
        public string? IsPreferred { get => isPreferred; set { isPreferred = value; OnPropertyChanged(nameof(IsPreferred)); } }

        /// <summary>
        /// True while the brand has a saved preference of either kind; the check and cross commands
        /// remove the preference only when this is set.
        /// </summary>
        public bool IsSavedInPreferedorDont { get => isSavedInPreferedorDont; set { isSavedInPreferedorDont = value; OnPropertyChanged(nameof(IsSavedInPreferedorDont)); } }

        /// <summary>
        /// Numeric preference state: 0 none, 1 preferred, 2 don't prefer. The check command saves
        /// preferred when it is 0 or 2 and removes the preference when it is 1, and the cross
        /// command does the same with 1 and 2 swapped. Tapping the active choice therefore clears
        /// it, and tapping the other one switches the local state.
        /// </summary>
        public int PreferedOrDontPreferedFlag { get => preferedOrDontPreferedFlag; set { preferedOrDontPreferedFlag = value; OnPropertyChanged(nameof(PreferedOrDontPreferedFlag)); } }

        public bool IsAddtoListVisible { get => isAddtoListVisible; set { isAddtoListVisible = value; OnPropertyChanged(nameof(IsAddtoListVisible)); } }

        public bool IsExistingListVisible { get => isExistingListVisible; set { isExistingListVisible = value; OnPropertyChanged(nameof(IsExistingListVisible)); } }

        public string? BackgroundColour { get => backgroundColour; set { backgroundColour = value; OnPropertyChanged(nameof(BackgroundColour)); } }

        public ObservableCollection<ExistingListModel>? ExistingListSource { get => existingListSource; set { existingListSource = value; OnPropertyChanged(nameof(ExistingListSource)); } }

        public string? AddToListName { get => addToListName; set { addToListName = value; OnPropertyChanged(nameof(AddToListName)); } }

        public string? AddToListNameCatgoryforKeyword { get => addToListNameCatgoryforKeyword; set { addToListNameCatgoryforKeyword = value; OnPropertyChanged(nameof(AddToListNameCatgoryforKeyword)); } }

        public string? AddToListType { get => addToListType; set { addToListType = value; OnPropertyChanged(nameof(AddToListType)); } }

        /// <summary>
        /// Name typed for a new list. The setter also drives the submit button colour: non-empty
        /// text selects BtnSuccessBackground and null or empty text selects BtnBackgrund. For
        /// example, typing "Snacks" sets the success colour, and the reset to empty in
        /// CommandSubmit sets it back.
        /// </summary>
        public string? NewListName
        {
            get => newListName;
            set
            {
                newListName = value;
                OnPropertyChanged(nameof(NewListName));

                if (!string.IsNullOrEmpty(NewListName))
                    BackgroundColour = AppResource.BtnSuccessBackground;
                else
                    BackgroundColour = AppResource.BtnBackgrund;
            }
        }

        public int FontSizeScore { get => fontSizeScore; set { fontSizeScore = value; OnPropertyChanged(nameof(FontSizeScore)); } }

        public bool IsVScoreVisible { get => isVScoreVisible; set { isVScoreVisible = value; OnPropertyChanged(nameof(IsVScoreVisible)); } }

        public bool IsSubscriped { get => isSubscriped; set { isSubscriped = value; OnPropertyChanged(nameof(IsSubscriped)); } }

        public bool IsRatingVisible { get => isRatingVisible; set { isRatingVisible = value; OnPropertyChanged(nameof(IsRatingVisible)); } }

        public string? UseruniqueId { get; set; }

        public bool IsLoadMoreVisible { get => isLoadMoreVisible; set { isLoadMoreVisible = value; OnPropertyChanged(nameof(IsLoadMoreVisible)); } }

        #region ================================================A P I   R E Q U E S T   V A R I A B L E S =========================

        /// <summary>
        /// Page size and one-based page index for suggestion requests; currentpagesize holds the
        /// index. The tab commands and store changes reset it to 1, and CommandLoadMore raises it,
        /// so successive loads ask for pages 1, 2, 3 of 20.
        /// </summary>
        public int PageSize = 20;
        public int currentpagesize = 1;

        #endregion

        #endregion

        #region ================================================ P R I V A T E   V A R I A B L E S =========================   

        private bool isSoundWaveStart, isSoundWaveStop;
        private int repeatCount;
        private bool isAnimate;
        private bool isVoiceToSearchPopup;
        private string? vScore, listName, grade, parentname, brand, checkImageSource, dontCheckImageSource, textColor, gradeTextColor, selectStore, parentTextColor;
        /// <summary>
        /// ItemsSourcesBinderCopy keeps the suggestions in the order pages arrived and is what a
        /// return to the default sort restores. ItemsSourcesBinder is the bound list, either the
        /// same instance as the copy or a separate sorted collection.
        /// </summary>
        private ObservableCollection<ProductSuggestionsModel> itemsSourcesBinder, itemsSourcesBinderCopy;
        private bool isSuggestionsVisible, isNoSuggestionVisble;
        private string? categoryBackGround, keywordBackground, keywordBorder, categoryBorder, suggestionHeading, brandBorder, brandBackGround, flags, frameBorderColor, sortingName, sortIcon, isPreferred;
        private int parentId, productId, isSorted;
        private bool isSavedInPreferedorDont;
        private int preferedOrDontPreferedFlag;
        private bool isAddtoListVisible, isExistingListVisible;
        private string? backgroundColour;
        private ObservableCollection<ExistingListModel>? existingListSource;
        private string? addToListName;
        private string? addToListNameCatgoryforKeyword;
        private string? addToListType;
        private string? newListName;
        private int fontSizeScore;
        private bool isVScoreVisible, isSubscriped, isRatingVisible, isLoadMoreVisible;
        #endregion

        #region ================================================ C O M M A N D S =========================  

        /// <summary>
        /// Each command property below is expression-bodied, so every read builds a new Command and
        /// stores it in the backing field. This one replaces the app's root page with a new
        /// navigation page around the scanner view, so the scanner is not pushed onto the current
        /// stack but replaces it.
        /// </summary>
        private Command? floatingScannerCommand;
        public Command? FloatingScannerCommand =>
            floatingScannerCommand = new Command(() =>
            {
                // IsBusyTask is the shared re-entry guard: while it is set the command returns at
                // once, and finally clears it whether or not the action failed.
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                }
                catch (Exception e)
                {
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Closes the voice search popup and sets DisableMainGrid back to true, undoing what
        /// ListenWithNavigate set when the popup opened. It has no busy guard, so it runs even
        /// while another command is in progress.
        /// </summary>
        private Command? closeVoiceToSearch;
        public Command? CloseVoiceToSearch =>
            closeVoiceToSearch = new Command(() =>
            {
                try
                {
                    DisableMainGrid = true;
                    IsVoiceToSearchPopup = false;
                }
                catch (Exception e)
                {
                    Utility.GlobalError(e);
                }
            });

        private Command? cMDRegister;
        public Command CMDRegister =>
            cMDRegister = new Command(async () =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;
                try
                {
                    // The stored PageFlow preference decides the target: when it equals
                    // Utility.PageFlow.Done the profile page opens, otherwise sign-up; the return
                    // keeps the sign-up push from also running.
                    if (Preferences.Get("PageFlow", 0) == (int)Utility.PageFlow.Done)
                    {
                        await PushAsync(new ProfileView()).ConfigureAwait(false);
                        return;
                    }

                    await PushAsync(new SignUpView());
                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex, PageName, nameof(CMDRegister));
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// [RelayCommand] makes the MVVM toolkit generate a ListenWithNavigateCommand property for
        /// the view to bind. The popup opens and the wave animation starts before listening begins;
        /// CancellationToken.None means the capture ends only when ListenAsync returns.
        /// </summary>
        [RelayCommand]
        public async Task ListenWithNavigate()
        {
            DisableMainGrid = false;
            IsVoiceToSearchPopup = true;
            RepeatCount = -1;
            IsAnimate = true;
            IsSoundWaveStop = false;
            IsSoundWaveStart = true;
            await ListenthatWithNavigate(CancellationToken.None);
        }

        /// <summary>
        /// Switches to the Category tab, only when online and not already on it. It resets the sort
        /// to default, moves the highlight colours to the category tab and sets the heading. Given
        /// a parameter, it stores it as Flag, resets paging to page 1 of 20, queues both lists to
        /// be cleared and loads the first page.
        /// </summary>
        private Command? categoryCompany;
        public Command CategoryCompany =>
            categoryCompany = new Command(async (param) =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    if(CheckInternet() && !IsCategoryActivated)
                    {
                        IsKeywordActivated = false;
                        IsCategoryActivated = true;
                        IsSorted = 0;
                        SortIcon = AppResource.DefaultSortIcon;
                        SortingName = AppResource.DefaultText;
                        CategoryBorder = AppResource.CompanyBorder;
                        CategoryBackGround = AppResource.CompanyBackground;
                        KeywordBorder = AppResource.LightGray;
                        KeywordBackground = AppResource.Gray;
                        SuggestionHeading = AppResource.CategoryText;
                        var value = param;
                        if (value != null)
                        {
                            Flag = value as string;
                            PageSize = 20;
                            currentpagesize = 1;
                            // Clearing is queued to the main thread because the collections are
                            // bound to the view; it is queued before the request starts, ahead of
                            // the adds that ManageSuggestions later queues the same way.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                ItemsSourcesBinder.Clear();
                                ItemsSourcesBinderCopy.Clear();
                            });
                            // ConfigureAwait(true) resumes on the captured context after the load,
                            // so the finally that releases the busy guard runs there.
                            await ManageSuggestions(ProductId, Flag, currentpagesize, PageSize).ConfigureAwait(true);
                        }
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Keyword tab counterpart of CategoryCompany: same reset, paging and reload, with the
        /// keyword heading and the highlight colours on the keyword tab. The constructor starts on
        /// this tab, so this command does nothing until the category tab has been chosen.
        /// </summary>
        private Command? keywordKeyword;
        public Command KeywordKeyword =>
            keywordKeyword = new Command(async (param) =>
            {
                if (IsBusyTask)
                    return;

                IsBusyTask = true;

                try
                {
                    if (CheckInternet() && !IsKeywordActivated)
                    {
                        IsKeywordActivated = true;
                        IsCategoryActivated = false;
                        IsSorted = 0;
                        SortIcon = AppResource.DefaultSortIcon;
                        SortingName = AppResource.DefaultText;
                        CategoryBorder = AppResource.LightGray;
                        CategoryBackGround = AppResource.Gray;
                        KeywordBorder = AppResource.CompanyBorder;
                        KeywordBackground = AppResource.CompanyBackground;
                        SuggestionHeading = AppResource.KeywordText;
                        var value = param;
                        if (value != null)
                        {
                            Flag = value as string;
                            PageSize = 20;
                            currentpagesize = 1;
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                ItemsSourcesBinder.Clear();
                                ItemsSourcesBinderCopy.Clear();
                            });
                            await ManageSuggestions(ProductId, Flag, currentpagesize, PageSize).ConfigureAwait(true);
                        }
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e, PageName, nameof(KeywordKeyword));
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Check button: saves the brand as preferred or, when it already is, removes the
        /// preference. Only subscribers reach the server; a user marked ClientExistUser is asked to
        /// upgrade and, on Yes, sent to the resubscription page, and anyone else gets no response.
        /// </summary>
        private Command? cMDCheckedClick;
        public Command CMDCheckedClick =>
            cMDCheckedClick = new Command(async () =>
            {
                if (IsBusyTask)
                    return;

                IsBusyTask = true;

                try
                {
                    // Subscription status is read from the IsSubscribed preference on every tap,
                    // so a change made elsewhere applies at once.
                    if (Preferences.Get("IsSubscribed", false))
                    {
                        // Flag 0 (none) or 2 (don't prefer) leads to a preferred save; flag 1
                        // means preferred is already on, so the tap removes the saved preference
                        // by ParentId.
                        if (PreferedOrDontPreferedFlag == 2 || PreferedOrDontPreferedFlag == 0)
                        {
                            await checkprefered();
                        }
                        else
                        {
                            if (IsSavedInPreferedorDont)
                                await RemoveProductFromPreferedorNot(ParentId);
                        }
                    }
                    else if (Preferences.Get("ClientExistUser", false))
                    {
                        if (await Application.Current.MainPage.DisplayAlert(AppResource.AlertText,
                                "Would you like to upgrade to the Premium $0.99/mo. subscription and take advantage of visible Brand scores, customizable Buy/Don't Buy Lists, Replacement suggestions, and Advanced Search engine?",
                                "Yes",
                                "No"))
                        {
                            await PushAsync(new ReSubscriptionView());
                        }
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e, PageName, nameof(CMDCheckedClick));
                }
                finally
                {
                    IsBusyTask = false;
                }
            });


        /// <summary>
        /// Cross button, mirror of CMDCheckedClick: flag 1 or 0 saves don't prefer through
        /// DontCheckedClick, flag 2 removes the saved preference, and the same subscription checks
        /// and upgrade prompt apply.
        /// </summary>
        private Command? cMDDontPrefered;
        public Command CMDDontPrefered =>
            cMDDontPrefered = new Command(async () =>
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
                        }
                        else
                        {
                            if (IsSavedInPreferedorDont)
                                await RemoveProductFromPreferedorNot(ParentId);
                        }
                    }
                    else if (Preferences.Get("ClientExistUser", false))
                    {
                        if (await Application.Current.MainPage.DisplayAlert(AppResource.AlertText,
                                "Would you like to upgrade to the Premium $0.99/mo. subscription and take advantage of visible Brand scores, customizable Buy/Don't Buy Lists, Replacement suggestions, and Advanced Search engine?",
                                "Yes",
                                "No"))
                        {
                            await PushAsync(new ReSubscriptionView());
                        }
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e, PageName, nameof(CMDDontPrefered));
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Sort button, active only when the list has items. Each tap advances IsSorted in the
        /// cycle 0, 1, 2, 0: default, then A to Z by Productname, then Z to A, then the arrival
        /// order kept in ItemsSourcesBinderCopy. The ordered lists are built as new collections,
        /// which leaves the copy's order untouched.
        /// </summary>
        private Command? cMDSorting;
        public Command CMDSorting =>
            cMDSorting = new Command(() =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    if (ItemsSourcesBinder != null && ItemsSourcesBinder.Count > 0)
                    {
                        switch (IsSorted)
                        {
                            case 0:
                                IsSorted = 1;
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    SortIcon = AppResource.UpSortIcon;
                                    SortingName = AppResource.AscendingOrderText;
                                    ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(ItemsSourcesBinder.OrderBy(x => x.Productname));
                                });
                                break;
                            case 1:
                                IsSorted = 2;
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    SortIcon = AppResource.DownSortIcon;
                                    SortingName = AppResource.DescendingOrderText;
                                    ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(ItemsSourcesBinder.OrderByDescending(x => x.Productname));
                                });
                                break;
                            // Clearing here leaves ItemsSourcesBinderCopy intact only while the
                            // bound list is a separate sorted collection, as states 1 and 2 make
                            // it; the bound list is then pointed back at the copy.
                            case 2:
                                IsSorted = 0;
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    SortIcon = AppResource.DefaultSortIcon;
                                    ItemsSourcesBinder.Clear();
                                    ItemsSourcesBinder = ItemsSourcesBinderCopy;
                                    SortingName = AppResource.DefaultText;
                                });
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Back button: raises the shared back counter in Constants before
        /// ManageNavigationStackCount checks it, so the sixth press counted since the last
        /// suggestion tap opens the keyword search page instead of popping.
        /// </summary>
        private Command? commandBackButton;
        public Command CommandBackButton =>
            commandBackButton = new Command(async () =>
            {
                if (IsBusyTask) return;
                IsBusyTask = true;
                try
                {
                    Constants.OnBackMasterNavigationStackCount++;
                    await ManageNavigationStackCount();
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });


        /// <summary>
        /// Closes the existing-list popup and shows the add-to-list popup again, the reverse of
        /// CommandExistingList.
        /// </summary>
        private Command? commandClosePopUp;
        public Command CommandClosePopUp =>
           commandClosePopUp = new Command(() =>
           {
               if (IsBusyTask) return;
               IsBusyTask = true;
               try
               {
                   IsExistingListVisible = false;
                   IsAddtoListVisible = true;
               }
               catch (Exception e)
               {
                   IsBusyTask = false;
                   Utility.GlobalError(e);
               }
               finally
               {
                   IsBusyTask = false;
               }
           });

        /// <summary>
        /// Opens the detail page for a tapped suggestion, chosen by the current heading. The cases
        /// are the literal texts "Category" and "Keyword", so a heading with any other text opens
        /// nothing. Each push raises MasterNavigationStackCount and resets the back counter to 0,
        /// restarting the count used by ManageNavigationStackCount.
        /// </summary>
        private Command? commandSuggestionsTap;
        public Command CommandSuggestionsTap =>
            commandSuggestionsTap = new Command(async (param) =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    var values = param as ProductSuggestionsModel;
                    if (values != null)
                    {
                        switch (this.SuggestionHeading)
                        {
                            case "Category":
                                Constants.MasterNavigationStackCount++;
                                Constants.OnBackMasterNavigationStackCount = 0;
                                // Category suggestions pass their name and ParentId; keyword
                                // suggestions also pass their category name and id.
                                var catpage = new CategoryProductDetatilsView(values.Productname, values.ParentId);
                                await PushAsync(catpage);
                                break;
                            case "Keyword":
                                Constants.MasterNavigationStackCount++;
                                Constants.OnBackMasterNavigationStackCount = 0;
                                var keypage = new KeywordProductDetailsView(values.Productname, values.ParentId, values.Category, values.Categoryid);
                                await PushAsync(keypage);
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Dismisses the OK alert and empties its text so the next alert starts clean.
        /// </summary>
        private Command? commandOkPop;
        public Command CommandOkPop =>
            commandOkPop = new Command(() =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    IsAlertOk = false;
                    DisplayAlertOkMessage = string.Empty;
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Opens the store filter popup and sets its three option icons from the "StoreSelection"
        /// preference, which ManageStoreSelection writes after each successful save. "My Favorite
        /// Stores" and "All Stores" tick their own option and reset the single-store label to its
        /// placeholder; any other stored value ticks the single-store option.
        /// </summary>
        private Command? openFavouriteStoreList;
        public Command OpenFavouriteStoreList =>
            openFavouriteStoreList = new Command(() =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    IsSelectFavouriteStores = true;
                    var storenames = SelectStore;
                    // If SelectStore names a store in StoreItemSource, that name is put into the
                    // single-store label; the switch below may overwrite it.
                    if (StoreItemSource != null && StoreItemSource.Count > 0)
                    {
                        var value = StoreItemSource.FirstOrDefault(x => x.StoreName == storenames);
                        if (value != null)
                        {
                            SelectedStoress = value.StoreName.ToString();
                        }
                    }

                    var result = Preferences.Get("StoreSelection", string.Empty);
                    switch (result as string)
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
                            // A stored store name becomes the single-store label unless
                            // SelectStore still holds one of the two group labels.
                            if (SelectStore != "All Stores" && SelectStore != "My Favorite Stores")
                            {
                                SelectedStoress = Preferences.Get("StoreSelection", string.Empty);
                            }

                            break;
                    }

                    // SelectStore is refreshed from the preference last, after the checks above
                    // have used its previous value.
                    SelectStore = Preferences.Get("StoreSelection", string.Empty);
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Ticks the all-stores option: SelectedStores becomes "UseAllStore" with an empty store
        /// id, the pair ManageStoreSelection sends, and the single-store label returns to the
        /// SelectOneStore placeholder.
        /// </summary>
        private Command? normalAllCircle;
        public Command NormalAllCircle =>
            normalAllCircle = new Command(() =>
            {
                if (IsBusyTask) return;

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
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Ticks the single-store option and opens the store picker popup; the store name itself is
        /// chosen in that popup.
        /// </summary>
        private Command? normalSelectOneCircle;
        public Command NormalSelectOneCircle =>
            normalSelectOneCircle = new Command(() =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    FavNormalCircle = AppResource.NormalCircle;
                    AllNormalCircle = AppResource.NormalCircle;
                    SelectNormalCircle = AppResource.GreenCheckIcon;
                    IsPopupVisible = true;
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Ticks the favourite-stores option, so a save sends "FavoriteStore" with an empty store
        /// id and the single-store label returns to its placeholder.
        /// </summary>
        private Command? normalFavCircle;
        public Command NormalFavCircle =>
            normalFavCircle = new Command(() =>
            {
                if (IsBusyTask) return;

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
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        private Command? commandSaveSelection;
        public Command CommandSaveSelection =>
            commandSaveSelection = new Command(async () =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    // Saves only a complete choice: the single-store option also needs a store
                    // name other than the SelectOneStore placeholder, while the all and favourite
                    // options save at once. With nothing ticked, or single store without a store,
                    // the tap does nothing.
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
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        private Command? parentCommandTap;
        public Command ParentCommandTap =>
            parentCommandTap = new Command(async () =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    // Opens the parent product's detail page with the parent name, score text and
                    // preference code; ParentId is passed for both id arguments.
                    var page = new ProductDetails(this.ParentName, this.VScore, this.ParentId, this.ParentId, this.IsPreferred);
                    await PushAsync(page);
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Opens the add-to-list popup for a tapped suggestion. It records whether saved lists
        /// exist and stores the product name, its category and the current heading as list type,
        /// which CommandListTap and CommandSubmit later switch on. Without a heading the three
        /// values are emptied, so neither switch matches and nothing is saved. The popup opens even
        /// when the parameter is not a suggestion.
        /// </summary>
        private Command? commandAddtoList;
        public Command CommandAddtoList =>
            commandAddtoList = new Command((object param) =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    var value = param as ProductSuggestionsModel;
                    if (value != null)
                    {
                        if (ExistingListSource.Count > 0)
                            IsExistingDataListVisible = true;
                        else
                            IsExistingDataListVisible = false;

                        var suggestions = SuggestionHeading;
                        if (!string.IsNullOrEmpty(suggestions))
                        {
                            AddToListName = value.Productname;
                            AddToListNameCatgoryforKeyword = value.Category;
                            AddToListType = suggestions;
                        }
                        else
                        {
                            AddToListName = AddToListNameCatgoryforKeyword = AddToListType = string.Empty;
                        }
                    }

                    IsAddtoListVisible = true;
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });


        /// <summary>
        /// Closes the add-to-list popup and hides the keyboard.
        /// </summary>
        private Command? closeAddtonewlistpopupCommand;
        public Command CloseAddtonewlistpopupCommand =>
            closeAddtonewlistpopupCommand = new Command(() =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    IsAddtoListVisible = false;
                    Utility.HideKeyboard();
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Moves from the add-to-list popup to the new-list form, also dismissing any OK alert.
        /// </summary>
        private Command? commandAddtoNewList;
        public Command CommandAddtoNewList =>
            commandAddtoNewList = new Command(() =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    IsAddtoListVisible = IsAlertOk = false;
                    IsAddListVisible = true;
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Adds the pending suggestion to the tapped existing list. ListName is kept for the 201
        /// message in SaveNewList, and MasterListId takes the list's id, which SaveNewList uses to
        /// show the go-to-list button. Category items send an empty keyword and the product name as
        /// category; keyword items send the product name as keyword plus its own category. Both
        /// send the list id, an empty new name and "search_parent".
        /// </summary>
        private Command? commandListTap;
        public Command CommandListTap =>
            commandListTap = new Command(async (param) =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    var value = param as ExistingListModel;
                    ListName = value.Name;
                    if (value != null)
                    {
                        MasterListId = value.Id;
                        // AddToListType is lower-cased first, so the "Category" and "Keyword"
                        // headings match these cases.
                        switch (AddToListType.ToLower())
                        {
                            case "category":
                                await SaveNewList(this.Brand, this.ParentName, string.Empty, this.AddToListName, string.Empty, value.Id.ToString(), "search_parent", string.Empty).ConfigureAwait(false);
                                break;
                            case "keyword":
                                await SaveNewList(this.Brand, this.ParentName, this.AddToListName, this.AddToListNameCatgoryforKeyword, string.Empty, value.Id.ToString(), "search_parent", string.Empty).ConfigureAwait(false);
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Switches from the add-to-list popup to the existing-list popup, only when at least one
        /// saved list is loaded.
        /// </summary>
        private Command? commandExistingList;
        public Command CommandExistingList =>
            commandExistingList = new Command(() =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    if (ExistingListSource.Count > 0 && ExistingListSource != null)
                    {
                        IsExistingListVisible = true;
                        IsAddtoListVisible = false;
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });
        /// <summary>
        /// Creates a new list and adds the pending suggestion to it. With a name, MasterListId is
        /// set to 0 so SaveNewList hides the go-to-list button, the item is saved with list id "0"
        /// and "search_brand", and the name is then emptied, which also resets the button colour.
        /// An empty name shows the ListNameEmpty alert instead.
        /// </summary>
        private Command? commandSubmit;
        public Command CommandSubmit =>
            commandSubmit = new Command(async () =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    if (!string.IsNullOrEmpty(NewListName))
                    {
                        MasterListId = 0;
                        switch (AddToListType.ToLower())
                        {
                            case "category":
                                await SaveNewList(this.Brand, this.ParentName, string.Empty, this.AddToListName, this.NewListName, "0", "search_brand", string.Empty).ConfigureAwait(false);
                                break;
                            case "keyword":
                                await SaveNewList(this.Brand, this.ParentName, this.AddToListName, this.AddToListNameCatgoryforKeyword, this.NewListName, "0", "search_brand", string.Empty).ConfigureAwait(false);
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
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Closes the new-list form and returns to the add-to-list popup, hiding the keyboard.
        /// </summary>
        private Command? listCloseCommand;
        public Command ListCloseCommand =>
            listCloseCommand = new Command(() =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    IsAddtoListVisible = true;
                    IsAddListVisible = false;
                    Utility.HideKeyboard();
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        private Command? commandCart;
        public Command CommandCart =>
            commandCart = new Command(async () =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    // Opens the last saved list from the LastListId and LastSavedListText
                    // preferences; an id of 0, the value Preferences.Get returns when none was
                    // stored, makes the tap do nothing.
                    if(Preferences.Get("LastListId",0) != 0)
                    {
                        await PushAsync(new KidsWeeklyList(Preferences.Get("LastSavedListText", string.Empty), Preferences.Get("LastListId", 0)));
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Loads the next page: currentpagesize goes for example from 1 to 2, and that page of 20
        /// is requested with the current Flag. ManageSuggestions adds it to the items already shown
        /// rather than replacing them.
        /// </summary>
        private Command? commandLoadMore;
        public Command CommandLoadMore =>
            commandLoadMore = new Command(async () =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    currentpagesize++;
                    await ManageSuggestions(ProductId, Flag.ToString(), currentpagesize, 20).ConfigureAwait(true);
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e);
                }
                finally
                {
                    IsBusyTask = false;
                }
            });

        /// <summary>
        /// Opens the help page in the browser when online. OpenAsync is not awaited, so the busy
        /// guard is released as soon as the open starts.
        /// </summary>
        private Command? commandHelp;
        public Command CommandHelp =>
            commandHelp = new Command(() =>
            {
                if (IsBusyTask) return;

                IsBusyTask = true;

                try
                {
                    if (CheckInternet())
                    {
                        Browser.OpenAsync("https://www.scoreapp.example/Help-SearchBrand");
                    }
                }
                catch (Exception e)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(e, PageName, nameof(CommandHelp));
                }
                finally
                {
                    IsBusyTask = false;
                }
            });
        #endregion

        #region ================================================C O N S T R U C T O R=========================

        /// <summary>
        /// Sets the start state: keyword tab active, empty collections, default sort, icons and
        /// colours. The subscription check and saved-list fetch run on a background task that is
        /// not awaited, so the constructor returns before they finish. No suggestions load here;
        /// ManageFields starts the first load.
        /// </summary>
        public BrandProductDetailsVM()
        {
            DisableMainGrid = true;
            IsKeywordActivated = true;
            IsCategoryActivated = false;
            ExistingListSource = new ObservableCollection<ExistingListModel>();
            ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>();
            ItemsSourcesBinderCopy = new ObservableCollection<ProductSuggestionsModel>();
            this.swipeViews = new List<SwipeView>();
            Task.Run(async () =>
            {
                await CheckSubscriptionIsValidOrnot();
                await GetFavoriteLists();
            });
            CheckImageSource = AppResource.NormalCheck;
            DontCheckImageSource = AppResource.WrongIcon;
            IsSuggestionsVisible = false;
            IsNoSuggestionVisble = true;
            CategoryBorder = AppResource.LightGray;
            CategoryBackGround = AppResource.Gray;
            KeywordBorder = AppResource.CompanyBorder;
            KeywordBackground = AppResource.CompanyBackground;
            Flag = AppResource.KeywordText.ToLower();
            IsSorted = 0;
            SortIcon = AppResource.DefaultSortIcon;
            SuggestionHeading = AppResource.KeywordText;
            SortingName = AppResource.DefaultText;
            BackgroundColour = AppResource.BtnBackgrund;
        }
        #endregion

        #region ================================================M E T H O D S=========================

        #region ================================================Speech To Text=========================

        /// <summary>
        /// Runs one voice capture. It stops any capture still running, asks for permission and, if
        /// refused, shows a toast and returns. Partial results are appended to
        /// RecognitionTextSpeech with a trailing space as they arrive. The final en-US text goes to
        /// SearchPopText and SpeechShowSuggestions, while a failure shows the error message, or a
        /// fallback text, in a toast.
        /// </summary>
        public async Task ListenthatWithNavigate(CancellationToken cancellationToken)
        {
            try
            {
                Vibrate();
                SearchPopText = string.Empty;
                RepeatCount = -1;
                IsAnimate = true;
                await SpeechToText.StopListenAsync(CancellationToken.None);

                var isGranted = await SpeechToText.RequestPermissions(cancellationToken);
                if (!isGranted)
                {
                    await Toast.Make("Permission not granted").Show(cancellationToken);
                    return;
                }

                var progress = new Progress<string>(partialText =>
                {
                    RecognitionTextSpeech = RecognitionTextSpeech + partialText + " ";
                });

                var recognitionResult = await SpeechToText.ListenAsync(
                                  CultureInfo.GetCultureInfo("en-US"),
                                  progress,
                                  cancellationToken);

                // Success and failure both switch the wave animation to its stopped state and set
                // RepeatCount back to 0; only success starts a search.
                if (recognitionResult.IsSuccessful)
                {
                    RepeatCount = 0;
                    IsAnimate = false;
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    SearchPopText = recognitionResult.Text;
                    await SpeechShowSuggestions(recognitionResult.Text, string.Empty);
                }
                else
                {
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    RepeatCount = 0;
                    IsAnimate = false;
                    await Toast.Make(recognitionResult.Exception?.Message ?? "Unable to recognize speech").Show(cancellationToken);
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

        /// <summary>
        /// async void wrapper used by ManageFields, so the caller returns before the first page
        /// arrives. It reuses the current Flag, page index and page size.
        /// </summary>
        public async void CallSuggestion()
        {
            await this.ManageSuggestions(this.ProductId, this.Flag.ToString(), this.currentpagesize, this.PageSize).ConfigureAwait(true);
        }

        #region ================================================F E T C H   E X I S T I N G   L I S T=========================

        /// <summary>
        /// Reloads the user's saved lists into ExistingListSource. Only a CustomerList code of 200
        /// changes the collection: the clear is queued to the main thread ahead of the adds, and
        /// each entry gets CommandListTap so tapping a list row runs this view model's command.
        /// With no data and RefereshTokkenhit set, it clears the flag and fetches once more.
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
                            if (result.Data.CustomerList != null && result.Data.CustomerList.Code == 200)
                            {
                                if (ExistingListSource.Count > 0)
                                {
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        ExistingListSource.Clear();
                                    });
                                }

                                foreach (var detail in result.Data.CustomerList.Details)
                                {
                                    ExistingListModel existingListModel = new ExistingListModel();
                                    existingListModel.Name = detail.Name;
                                    existingListModel.Id = detail.List_id;
                                    existingListModel.CommandListTap = CommandListTap;

                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        ExistingListSource.Add(existingListModel);
                                    });
                                }
                            }
                        }
                        else if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await FetchExistingList();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utility.GlobalError(e);
            }
        }
        #endregion

        #region ================================================S A V E   N E W   L I S T=========================

        public async Task SaveNewList(string brand, string parent, string keyword, string category, string newlistname, string list_id, string add_Screen, string upc)
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    // Each text value is wrapped in double quote characters before
                    // Utility.SaveNewList gets it. The new list name instead goes through
                    // JsonConvert.SerializeObject, which adds the quotes itself and escapes quote
                    // and backslash characters in the name; a null name is sent as an empty
                    // string. The current latitude and longitude are sent as quoted text too.
                    var result = await amd.SaveNewList<SaveListResponseModel>(Utility.SaveNewList('"' + brand + '"', '"' + parent + '"', '"' + keyword + '"',
                        '"' + category + '"', JsonConvert.SerializeObject(newlistname ?? string.Empty), '"' + list_id + '"', '"' + add_Screen + '"',
                        '"' + Latitude.ToString() + '"', '"' + Longitude.ToString() + '"', '"' + upc + '"')).ConfigureAwait(false);
                    if (result != null)
                    {
                        Utility.HideKeyboard();
                        // Success needs data and an empty error list. MasterListId, set by
                        // CommandListTap or CommandSubmit, decides the go-to-list button: a
                        // non-zero id means an existing list was used.
                        if (result.Data != null && result.Errors.Count == 0)
                        {
                            if (MasterListId != 0)
                                IsGotoListVisible = true;
                            else
                                IsGotoListVisible = false;

                            var code = result.Data.SaveListItems.Code;
                            IsAddListVisible = false;
                            IsAddtoListVisible = false;
                            IsExistingListVisible = false;
                            IsAddtoListOkPopupVisible = true;
                            // The save code picks the result message: 200 refetches the saved
                            // lists and shows ListCreated, 201 shows ItemAdded followed by
                            // ListName, and 204, 206 and 208 show ItemAdded, ListAlreadyExist and
                            // ItemAlreadyExist. Any other code reopens the add-to-list and
                            // existing-list popups. ClosePopUp then hides the result popup three
                            // seconds later.
                            switch (code)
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

                            await ClosePopUp().ConfigureAwait(true);
                        }
                        else if (Utility.RefereshTokkenhit)
                        {
                            // Retry after a token refresh with the same arguments; the flag is
                            // cleared first so the retry does not repeat unless it is set again.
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
            catch (Exception ex)
            {
                IsLoader = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                // Runs after every attempt, successful or not: when Device.RuntimePlatform is
                // "iOS", the first tracked SwipeView is closed and removed on the main thread.
                try
                {
                    if (Device.RuntimePlatform == "iOS")
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            swipeViews[0].Close(true);
                            swipeViews.Remove(swipeViews[0]);
                        });
                    }
                }
                catch (Exception e)
                {
                    Utility.GlobalError(e);
                }

                IsLoader = false;
            }
        }

        /// <summary>
        /// Schedules the result popup to hide after three seconds and returns a completed task at
        /// once, so awaiting it does not wait for the timer. Returning false from the callback
        /// makes the timer fire only once.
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

        #region ================================================F E T C H   A L L   S U G G E S T I O N=========================

        /// <summary>
        /// Back navigation: when the shared back counter is exactly 6 the keyword search page is
        /// pushed, otherwise the current page is popped without awaiting. For example, at 5 before
        /// the tap, CommandBackButton raises it to 6 and the search page opens; at 7 or more the
        /// page pops again, since only equality is checked.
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
        /// Requests one page of suggestions for the given id, quoted type, page index and size.
        /// Code 200 shows the list and adds new items on the main thread, then reapplies the
        /// current sort. Code 204 shows the empty state. Data without a details list hides load
        /// more and shows the empty state only if nothing is loaded. Missing data shows the empty
        /// state, then retries after a token refresh or alerts.
        /// </summary>
        public async Task ManageSuggestions(int ParentId, string Type, int currentpage, int pagesize)
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    var result = await amd.BrandSuggestions<BrandProductDetailsResponseModel>(Utility.BrandSuggestions(ParentId.ToString(),
                        '"' + Type + '"', currentpage, pagesize)).ConfigureAwait(false);
                    if (result != null)
                    {
                        if (result.Data != null && result.Data.BrandDetail != null)
                        {
                            if (result.Data.BrandDetail.DetailsList != null)
                            {
                                var val = result.Data.BrandDetail.Code;

                                switch (val)
                                {
                                    case 200:
                                        IsSuggestionsVisible = true;
                                        IsNoSuggestionVisble = false;
                                        // More than 19 items means the page came back full, so
                                        // load more is shown: 20 items show the button and 12 hide
                                        // it.
                                        if (result.Data.BrandDetail.DetailsList.Count > 19)
                                            IsLoadMoreVisible = true;
                                        else
                                            IsLoadMoreVisible = false;

                                        foreach (var item in result.Data.BrandDetail.DetailsList)
                                        {
                                            var productSuggestionsModel = new ProductSuggestionsModel()
                                            {
                                                Productname = item.Value,
                                                ParentId = item.Primary_id,
                                                Category = item.Category,
                                                Categoryid = item.Category_id,
                                                CommandAddtoList = CommandAddtoList,
                                                IsSeperatorVisible = true,
                                                CommandSuggestionsTap = CommandSuggestionsTap
                                            };
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                // An item is added only if the bound list has no
                                                // entry with the same name, ignoring case, and the
                                                // same ParentId. For example, an incoming "MILK"
                                                // with id 5 is skipped when "Milk" with id 5 is
                                                // already there.
                                                if (ItemsSourcesBinder.FirstOrDefault(x => x.Productname.ToLower() == item.Value.ToLower() && x.ParentId == item.Primary_id) == null)
                                                {
                                                    ItemsSourcesBinderCopy.Add(productSuggestionsModel);
                                                }

                                            });
                                        }
                                        // The bound list is pointed at the copy, so both
                                        // properties refer to one collection and the queued adds
                                        // land in what the view shows. A set sort then replaces
                                        // the bound list with a new ordered collection, queued
                                        // after the adds.
                                        ItemsSourcesBinder = ItemsSourcesBinderCopy;

                                        if (IsSorted != 0)
                                        {
                                            switch (IsSorted)
                                            {
                                                case 1:
                                                    MainThread.BeginInvokeOnMainThread(() =>
                                                    {
                                                        ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(ItemsSourcesBinder.OrderBy(x => x.Productname));
                                                    });
                                                    break;
                                                case 2:
                                                    MainThread.BeginInvokeOnMainThread(() =>
                                                    {
                                                        ItemsSourcesBinder = new ObservableCollection<ProductSuggestionsModel>(ItemsSourcesBinder.OrderByDescending(x => x.Productname));
                                                    });
                                                    break;
                                            }
                                        }
                                        break;
                                    // 204 keeps any loaded items in the collections but switches
                                    // the visibility flags to the empty state and hides load more.
                                    case 204:
                                        IsLoadMoreVisible = false;
                                        IsSuggestionsVisible = false;
                                        IsNoSuggestionVisble = true;
                                        break;
                                }
                            }
                            else
                            {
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
                            IsSuggestionsVisible = false;
                            IsNoSuggestionVisble = true;
                            // The same one-shot token-refresh retry the other server calls use;
                            // otherwise the generic server message is shown.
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
                IsLoader = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion

        #region ================================================FOR PARENT TAP============================

        /// <summary>
        /// Fills the header from a tapped brand and starts the suggestion load. A score of "0"
        /// shows NotAvailable at font size 39; any other score is rounded for display at size 65
        /// and gives the grade and colour. The preference code then sets icons and colours,
        /// overriding the score colour for "1" and "2". PrimaryId becomes ProductId for suggestion
        /// requests and ParentIds becomes ParentId for preferences.
        /// </summary>
        public void ManageFields(string Productname, string Parent, string Score, int ParentIds, int PrimaryId, string Prefereed)
        {
            try
            {
                if (Score == "0")
                {
                    this.VScore = AppResource.NotAvailable;
                    this.TextColor = AppResource.NotAvailableColour;
                    this.FontSizeScore = 39;
                    this.Grade = AppResource.NotAvailable;
                    this.GradeTextColor = AppResource.NotAvailableColour;
                }
                else
                {
                    // Math.Round uses banker's rounding by default, so a score parsed as 85.5
                    // shows as 86 but 84.5 shows as 84, while 72.3 rounds to 72.
                    this.VScore = (Math.Round(Convert.ToDouble(Score))).ToString();
                    this.FontSizeScore = 65;
                    // Grade and colour come from the unrounded score converted to decimal, not
                    // from the rounded display text.
                    this.Grade = ManageGrading(Convert.ToDecimal(Score));
                    this.TextColor = this.GradeTextColor = Managesearchcolour(Convert.ToDecimal(Score));
                }

                this.Brand = Productname;
                this.ParentName = Parent.Trim();
                this.ProductId = PrimaryId;
                ParentId = ParentIds;
                this.IsPreferred = Prefereed;
                // "1" marks preferred and "2" don't prefer, each setting flag, icons and one
                // colour for frame, score, parent and grade text. Any other code clears the state
                // to no preference with a white frame and parent text and keeps the score colours.
                switch (Prefereed)
                {
                    case "1":
                        PreferedOrDontPreferedFlag = 1;
                        IsSavedInPreferedorDont = true;
                        CheckImageSource = AppResource.CheckIcon;
                        DontCheckImageSource = AppResource.WrongIcon;
                        FrameBorderColor = AppResource.PreferredColor;
                        TextColor = AppResource.PreferredColor;
                        ParentTextColor = AppResource.PreferredColor;
                        GradeTextColor = AppResource.PreferredColor;
                        TextColor = AppResource.PreferredColor;
                        break;
                    case "2":
                        PreferedOrDontPreferedFlag = 2;
                        IsSavedInPreferedorDont = true;
                        CheckImageSource = AppResource.NormalCheck;
                        DontCheckImageSource = AppResource.RedCrossIcon;
                        FrameBorderColor = AppResource.DontPreferedColor;
                        TextColor = AppResource.DontPreferedColor;
                        ParentTextColor = AppResource.DontPreferedColor;
                        GradeTextColor = AppResource.DontPreferedColor;
                        TextColor = AppResource.DontPreferedColor;
                        break;
                    default:
                        PreferedOrDontPreferedFlag = 0;
                        IsSavedInPreferedorDont = false;
                        CheckImageSource = AppResource.NormalCheck;
                        DontCheckImageSource = AppResource.WrongIcon;
                        FrameBorderColor = AppResource.DontPreferedColor;
                        ParentTextColor = AppResource.WhiteColor;
                        FrameBorderColor = AppResource.WhiteColor;
                        break;
                }

                // Loads suggestions for the newly set ProductId with the current Flag and paging,
                // without waiting for the result.
                CallSuggestion();
            }
            catch (Exception e)
            {
                Utility.GlobalError(e);
            }
        }
        #endregion

        #region ================================================ Perefered or Dont_Preferd =========================
        /// <summary>
        /// Saves the brand as preferred by sending ParentId with "0" and the current location. On
        /// code 200 it sets flag 1, IsPreferred "1", the check icon and the preferred colour; any
        /// other code shows the server's comment. No data leads to a one-shot retry after a token
        /// refresh, or else the first error message.
        /// </summary>
        public async Task checkprefered()
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    var result = await amd.SavePreferedList<SavePreferedListModel>(Utility.SavePreferedData('"' + ParentId.ToString() + '"',
                                        "0", '"' + Latitude.ToString() + '"', '"' + Longitude.ToString() + '"')).ConfigureAwait(false);

                    if (result != null)
                    {
                        if (result.Data != null)
                        {
                            if (result.Data.CreatePreference != null && result.Data.CreatePreference.Preference != null && result.Data.CreatePreference.Preference.Code == 200)
                            {
                                IsSavedInPreferedorDont = true;
                                IsPreferred = "1";
                                PreferedOrDontPreferedFlag = 1;
                                CheckImageSource = AppResource.CheckIcon;
                                DontCheckImageSource = AppResource.WrongIcon;
                                FrameBorderColor = AppResource.PreferredColor;
                                TextColor = AppResource.PreferredColor;
                                ParentTextColor = AppResource.PreferredColor;
                                GradeTextColor = AppResource.PreferredColor;
                                // The IsPreferredStatusChange preference is set after every
                                // successful save or removal, here and in DontCheckedClick and
                                // RemoveProductFromPreferedorNot.
                                Preferences.Set("IsPreferredStatusChange", true);
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = result.Data.CreatePreference.Preference.Comment;
                            }
                        }
                        else if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await checkprefered();
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = result.Errors[0].Message;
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
                IsLoader = false;
                Utility.GlobalError(ex, PageName, nameof(checkprefered));
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Don't-prefer counterpart of checkprefered: it sends "1" instead of "0" and on success
        /// sets flag 2, the red cross icon and the don't-prefer colour. Unlike checkprefered it
        /// leaves IsPreferred unchanged, and missing data without a token refresh shows the generic
        /// server message rather than the first error.
        /// </summary>
        public async Task DontCheckedClick()
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    var result = await amd.SavePreferedList<SavePreferedListModel>(Utility.SavePreferedData('"' + ParentId.ToString() + '"',
                                        "1", '"' + Latitude.ToString() + '"', '"' + Longitude.ToString() + '"')).ConfigureAwait(false);

                    if (result != null)
                    {
                        if (result.Data != null)
                        {
                            if (result.Data.CreatePreference.Preference != null && result.Data.CreatePreference != null && result.Data.CreatePreference.Preference.Code == 200)
                            {
                                var code = result.Data.CreatePreference.Preference.Code;
                                IsSavedInPreferedorDont = true;
                                PreferedOrDontPreferedFlag = 2;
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
                                    default:
                                        break;
                                }
                                FrameBorderColor = AppResource.DontPreferedColor;
                                TextColor = AppResource.DontPreferedColor;
                                ParentTextColor = AppResource.DontPreferedColor;
                                GradeTextColor = AppResource.DontPreferedColor;
                                Preferences.Set("IsPreferredStatusChange", true);
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = result.Data.CreatePreference.Preference.Comment;
                            }
                        }
                        else if (Utility.RefereshTokkenhit)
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
            catch (Exception ex)
            {
                IsLoader = false;
                Utility.GlobalError(ex, PageName, nameof(DontCheckedClick));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion

        #region ================================================Remove From Prefered or Don't Prefered=========================
        /// <summary>
        /// Removes the saved preference for the given id; success is the text code "200", not a
        /// number as in the save calls. It resets flag, icons and the white frame, then rebuilds
        /// grade and colour from VScore. Because the displayed score is parsed back, the rounded
        /// value is used: 84.6 shown as 85 is graded as 85, and NotAvailable restores the
        /// NotAvailable text and colour.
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
                            if (result.Data.RemovePreferredItem != null && result.Data.RemovePreferredItem.Code == "200")
                            {
                                PreferedOrDontPreferedFlag = 0;
                                IsSavedInPreferedorDont = false;
                                CheckImageSource = AppResource.NormalCheck;
                                DontCheckImageSource = AppResource.WrongIcon;
                                FrameBorderColor = AppResource.DontPreferedColor;
                                ParentTextColor = AppResource.WhiteColor;
                                FrameBorderColor = AppResource.WhiteColor;
                                if (VScore != AppResource.NotAvailable)
                                {
                                    Grade = ManageGrading(Convert.ToDecimal(VScore));
                                    TextColor = this.GradeTextColor = Managesearchcolour(Convert.ToDecimal(VScore));
                                }
                                else
                                {
                                    Grade = AppResource.NotAvailable;
                                    TextColor = this.GradeTextColor = AppResource.NotAvailableColour;
                                }

                                Preferences.Set("IsPreferredStatusChange", true);
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = result.Data.RemovePreferredItem.Comment;
                            }
                        }
                        else if (Utility.RefereshTokkenhit)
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
            catch (Exception ex)
            {
                IsLoader = false;
                Utility.GlobalError(ex, PageName, "BuyItems");
            }
            finally
            {
                IsLoader = false;
            }
        }

        #endregion

        /// <summary>
        /// Saves the store filter from SelectedStores and SelectedStoresId. On code 200 it clears
        /// both lists, reloads page 1 with the current Flag, closes the popup and stores the chosen
        /// label in SelectStore and the StoreSelection preference, which OpenFavouriteStoreList
        /// reads back. Other codes show the first error; missing data retries once after a token
        /// refresh or alerts.
        /// </summary>
        public async Task ManageStoreSelection()
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    var result = await amd.SaveFavouriteStore<SaveFavouriteStoreResponseModel>(Utility.SaveFavoutireStore('"' + SelectedStores + '"',
                        '"' + SelectedStoresId + '"')).ConfigureAwait(false);
                    if (result != null)
                    {
                        if (result.Data != null)
                        {
                            if (result.Data.SaveDefaultStore != null && result.Data.SaveDefaultStore.Code == 200)
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    ItemsSourcesBinder.Clear();
                                    ItemsSourcesBinderCopy.Clear();
                                });

                                // currentpagesize = 1 is an assignment inside the argument list,
                                // so the page index is reset and 1 is passed in one step.
                                await ManageSuggestions(ProductId, Flag.ToString(), currentpagesize = 1, 20).ConfigureAwait(true);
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
                                    // Any other SelectedStores value means a single store, saved
                                    // under the name shown in SelectedStoress.
                                    default:
                                        SelectStore = SelectedStoress;
                                        Preferences.Set("StoreSelection", SelectStore);
                                        break;
                                }
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = result.Errors[0].Message;
                            }
                        }
                        else if (Utility.RefereshTokkenhit)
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
            catch (Exception e)
            {
                IsLoader = false;
                Utility.GlobalError(e);
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
    }
}
