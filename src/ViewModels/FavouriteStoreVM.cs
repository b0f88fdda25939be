/*
 * Drives a setup screen where the user drags stores from a server-provided list into six ranked
 * slots and then saves that ranking to the server. The constructor starts a background load that
 * builds the draggable list of unplaced stores and a separate server-order copy used for sorting.
 * Drag-start commands record where a drag began: a list item goes into dragEvent, and a slot sets
 * one of the IsDragFrom flags. The drop command bound to the target then reads that record to swap
 * two slots, move a list item into a slot, or return a slot's store to the list. Each slot is a
 * name/Id pair whose name setter updates two visibility flags. Finishing sends the six Ids in slot
 * order and moves the app to its next page.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;


namespace SOLNERIO.ViewModels
{
    /// <summary>
    /// Holds all page state on one instance: the list of unplaced stores, six slots each made of a
    /// Choice string, an Id and two visibility flags, and the drag bookkeeping shared between
    /// drag-start and drop commands. A slot counts as empty when its Choice is null or empty, and
    /// every clearing done here also writes 0 to its Id. Commands that test IsBusyTask from the
    /// base class share that one flag, so while one of them runs, taps on the others are dropped.
    /// </summary>
    public class FavoriteStoreVM : BaseViewModel
    {

        /// <summary>
        /// Passed to Utility.GlobalError with the failing member's name so logged errors point at
        /// this view model.
        /// </summary>
        public const string PageName = nameof(FavoriteStoreVM);
        /// <summary>
        /// Store item most recently picked up from the unplaced list, recorded by
        /// DragStartingCommand. Drop commands act on it only when FavouriteStoresList still
        /// contains it, so a null left by a non-model drag parameter, or an item already moved out
        /// of the list, makes the list branch of a drop do nothing.
        /// </summary>
        private FavoriteStoresModel dragEvent;
        /// <summary>
        /// One flag per slot, meaning the current drag began on that slot. A slot's drag-start
        /// command sets its flag only when that slot holds a store, DragStartingCommand clears all
        /// six, and the drop branch that consumes a flag resets it. Drop commands test these flags
        /// before dragEvent, in slot order, so a pending slot flag takes priority over a list item.
        /// </summary>
        bool IsDragFromFirst;
        bool IsDragFromSecond;
        bool IsDragFromThird;
        bool IsDragFromFourth;
        bool IsDragFromFifth;
        bool IsDragFromSixth;
        /// <summary>
        /// Stores not yet placed in any slot. This is the collection the list view shows, and the
        /// drop commands add to it and remove from it.
        /// </summary>
        private ObservableCollection<FavoriteStoresModel> favouriteStoresList;
        /// <summary>
        /// After a load, this field refers to the same collection instance as favouriteStoresList,
        /// so an Add or Remove through either property shows in both until FavouriteStoresList is
        /// replaced, for example by sorting.
        /// </summary>
        private ObservableCollection<FavoriteStoresModel> defaultFavouriteStoresList;
        /// <summary>
        /// Server-order record of every loaded store, kept as separate ByDefultFavoriteStoresModel
        /// objects that drops never touch. CommandSortStores rebuilds the unplaced list from it
        /// when all six slots are empty.
        /// </summary>
        private ObservableCollection<ByDefultFavoriteStoresModel> bedefaultFavouriteStoresList;
        /// <summary>
        /// Display names of the six slots. These also serve as the emptiness test that every drop
        /// and drag-start command relies on.
        /// </summary>
        private string firstChoice;
        private bool isFirstOptionalVisible;
        private bool isSecondOptionalVisible;
        private bool isFirstChoiceVisible;
        private bool isSecondChoiceVisible;
        private string secondChoice;
        private string thirdChoice;
        private string fourthChoice;
        private string fifthChoice;
        private string sixthChoice;
        private bool isThirdOptionalVisible;
        private bool isFourthOptionalVisible;
        private bool isFifthOptionalVisible;
        private bool isSixthOptionalVisible;
        private bool isThirdChoiceVisible;
        private bool isFourthChoiceVisible;
        private bool isFifthChoiceVisible;
        private bool isSixthChoiceVisible;
        /// <summary>
        /// Store Ids of the six slots. Every path that clears a slot writes 0 here, and
        /// StoreFavouriteStores sends all six values in slot order, empty ones included.
        /// </summary>
        private int firstId;
        private int secondId;
        private int thirdId;
        private int fourthId;
        private int fifthId;
        private int sixthId;
        /// <summary>
        /// Icon bound to the sort button. CommandSortStores changes it together with SortFlag so
        /// that it reflects the order that was last applied.
        /// </summary>
        private string sortIcon;
        /// <summary>
        /// Backing fields for command properties. Each getter declared with =&gt; builds a new
        /// Command and stores it in its field on every read, so a field only keeps the most recent
        /// instance.
        /// </summary>
        Command floatingScannerCommand;
        Command commandFinishSetup;
        Command commandOk;

        /// <summary>
        /// Replacing any of these collections raises a property change so bindings pick up the new
        /// instance. Adding and removing items rely on ObservableCollection's own collection-change
        /// events.
        /// </summary>
        public ObservableCollection<FavoriteStoresModel> FavouriteStoresList { get => favouriteStoresList; set { favouriteStoresList = value; OnPropertyChanged(nameof(FavouriteStoresList)); } }
        public ObservableCollection<FavoriteStoresModel> DefaultFavouriteStoresList { get => defaultFavouriteStoresList; set { defaultFavouriteStoresList = value; OnPropertyChanged(nameof(DefaultFavouriteStoresList)); } }
        public ObservableCollection<ByDefultFavoriteStoresModel> BeDefaultFavouriteStoresList { get => bedefaultFavouriteStoresList; set { bedefaultFavouriteStoresList = value; OnPropertyChanged(nameof(BeDefaultFavouriteStoresList)); } }
        /// <summary>
        /// The setter keeps the two visibility flags opposite: a non-empty name shows the choice
        /// and hides the optional placeholder, and null or empty does the reverse. Because of this,
        /// assigning a Choice is all a caller needs to do to refresh the slot's look. The other
        /// five Choice properties follow the same rule.
        /// </summary>
        public string FirstChoice
        {
            get => firstChoice;
            set {
                firstChoice = value;
                OnPropertyChanged(nameof(FirstChoice));
                // Reads the property back after the name change has been announced, so the
                // visibility flags change after the name notification.
                if(!string.IsNullOrEmpty(FirstChoice))
                {
                    IsFirstChoiceVisible = true;
                    IsFirstOptionalVisible = false;
                }
                else
                {
                    IsFirstChoiceVisible = false;
                    IsFirstOptionalVisible = true;
                }
            }
        }
        /// <summary>
        /// Plain notifying flags. Only the Choice setters and the constructor write them, so
        /// callers should not set them directly or they will fall out of step with the slot's name.
        /// </summary>
        public bool IsFirstOptionalVisible { get => isFirstOptionalVisible; set { isFirstOptionalVisible = value; OnPropertyChanged(nameof(IsFirstOptionalVisible)); } }
        public bool IsSecondOptionalVisible { get => isSecondOptionalVisible; set { isSecondOptionalVisible = value; OnPropertyChanged(nameof(IsSecondOptionalVisible)); } }
        public bool IsFirstChoiceVisible { get => isFirstChoiceVisible; set { isFirstChoiceVisible = value; OnPropertyChanged(nameof(IsFirstChoiceVisible)); } }
        public bool IsSecondChoiceVisible { get => isSecondChoiceVisible; set { isSecondChoiceVisible = value; OnPropertyChanged(nameof(IsSecondChoiceVisible)); } }
        /// <summary>
        /// Same show/hide rule as FirstChoice, applied to the second slot's pair of flags.
        /// </summary>
        public string SecondChoice
        {
            get => secondChoice;
            set {
                secondChoice = value;
                OnPropertyChanged(nameof(SecondChoice));
                if (!string.IsNullOrEmpty(SecondChoice))
                {
                    IsSecondChoiceVisible = true;
                    IsSecondOptionalVisible = false;
                }
                else
                {
                    IsSecondChoiceVisible = false;
                    IsSecondOptionalVisible = true;
                }
            }
        }
        /// <summary>
        /// Same rule for the third slot. A drop that swaps two slots assigns both Choices, so both
        /// slots redraw.
        /// </summary>
        public string ThirdChoice
        {
            get => thirdChoice;
            set {
                thirdChoice = value;
                OnPropertyChanged(nameof(ThirdChoice));
                if (!string.IsNullOrEmpty(ThirdChoice))
                {
                    IsThirdChoiceVisible = true;
                    IsThirdOptionalVisible = false;
                }
                else
                {
                    IsThirdChoiceVisible = false;
                    IsThirdOptionalVisible = true;
                }
            }
        }
        public string FourthChoice
        {
            get => fourthChoice;
            set {
                fourthChoice = value;
                OnPropertyChanged(nameof(FourthChoice));
                if (!string.IsNullOrEmpty(FourthChoice))
                {
                    IsFourthChoiceVisible = true;
                    IsFourthOptionalVisible = false;
                }
                else
                {
                    IsFourthChoiceVisible = false;
                    IsFourthOptionalVisible = true;
                }
            }
        }
        public string FifthChoice
        {
            get => fifthChoice;
            set {
                fifthChoice = value;
                OnPropertyChanged(nameof(FifthChoice));
                if (!string.IsNullOrEmpty(FifthChoice))
                {
                    IsFifthChoiceVisible = true;
                    IsFifthOptionalVisible = false;
                }
                else
                {
                    IsFifthChoiceVisible = false;
                    IsFifthOptionalVisible = true;
                }
            }
        }
        /// <summary>
        /// Same rule for the sixth slot. ListDropOverCommand writes null here when shifting slots
        /// up, which brings back the placeholder.
        /// </summary>
        public string SixthChoice
        {
            get => sixthChoice;
            set {
                sixthChoice = value;
                OnPropertyChanged(nameof(SixthChoice));
                if (!string.IsNullOrEmpty(SixthChoice))
                {
                    IsSixthChoiceVisible = true;
                    IsSixthOptionalVisible = false;
                }
                else
                {
                    IsSixthChoiceVisible = false;
                    IsSixthOptionalVisible = true;
                }
            }
        }
        /// <summary>
        /// Visibility flags for slots three to six. As with the first two slots, only the matching
        /// Choice setter and the constructor write them.
        /// </summary>
        public bool IsThirdOptionalVisible { get => isThirdOptionalVisible; set { isThirdOptionalVisible = value; OnPropertyChanged(nameof(IsThirdOptionalVisible)); } }
        public bool IsFourthOptionalVisible { get => isFourthOptionalVisible; set { isFourthOptionalVisible = value; OnPropertyChanged(nameof(IsFourthOptionalVisible)); } }
        public bool IsFifthOptionalVisible { get => isFifthOptionalVisible; set { isFifthOptionalVisible = value; OnPropertyChanged(nameof(IsFifthOptionalVisible)); } }
        public bool IsSixthOptionalVisible { get => isSixthOptionalVisible; set { isSixthOptionalVisible = value; OnPropertyChanged(nameof(IsSixthOptionalVisible)); } }
        public bool IsThirdChoiceVisible { get => isThirdChoiceVisible; set { isThirdChoiceVisible = value; OnPropertyChanged(nameof(IsThirdChoiceVisible)); } }
        public bool IsFourthChoiceVisible { get => isFourthChoiceVisible; set { isFourthChoiceVisible = value; OnPropertyChanged(nameof(IsFourthChoiceVisible)); } }
        public bool IsFifthChoiceVisible { get => isFifthChoiceVisible; set { isFifthChoiceVisible = value; OnPropertyChanged(nameof(IsFifthChoiceVisible)); } }
        public bool IsSixthChoiceVisible { get => isSixthChoiceVisible; set { isSixthChoiceVisible = value; OnPropertyChanged(nameof(IsSixthChoiceVisible)); } }
        /// <summary>
        /// The Ids carry no visibility logic. Every path in this class that moves a Choice also
        /// moves the matching Id, which keeps the name and Id of a slot paired.
        /// </summary>
        public int FirstId { get => firstId; set { firstId = value; OnPropertyChanged(nameof(FirstId)); } }
        public int SecondId { get => secondId; set { secondId = value; OnPropertyChanged(nameof(SecondId)); } }
        public int ThirdId { get => thirdId; set { thirdId = value; OnPropertyChanged(nameof(ThirdId)); } }
        public int FourthId { get => fourthId; set { fourthId = value; OnPropertyChanged(nameof(FourthId)); } }
        public int FifthId { get => fifthId; set { fifthId = value; OnPropertyChanged(nameof(FifthId)); } }
        public int SixthId { get => sixthId; set { sixthId = value; OnPropertyChanged(nameof(SixthId)); } }
        /// <summary>
        /// Raises a change so the sort button image updates when CommandSortStores or
        /// GetFavoriteLists assigns a new icon.
        /// </summary>
        public string SortIcon { get => sortIcon; set { sortIcon = value; OnPropertyChanged(nameof(SortIcon)); } }
        /// <summary>
        /// Sort state read by CommandSortStores. At 0 the next tap sorts by name ascending, at 2 it
        /// restores the default order, and at 1 it sorts by name descending. It raises no change
        /// notification, and GetFavoriteLists resets it to 0 after each successful load.
        /// </summary>
        public int SortFlag { get; set; }
        /// <summary>
        /// Sets the initial visibility by hand because the Choice setters have not run yet. Left at
        /// the bool default of false, both the placeholder and the choice of every slot would be
        /// hidden.
        /// </summary>
        public FavoriteStoreVM()
        {
            this.DisableMainGrid = true;
            SortIcon = AppResource.DefaultSortIcon;
            IsFirstOptionalVisible = IsSecondOptionalVisible = IsThirdOptionalVisible = IsFourthOptionalVisible = IsFifthOptionalVisible = IsSixthOptionalVisible = true;
            IsFirstChoiceVisible = IsSecondChoiceVisible = IsThirdChoiceVisible = IsFourthChoiceVisible = IsFifthChoiceVisible = IsSixthChoiceVisible = false;
            // Loading starts on a thread-pool thread and is not awaited, so the constructor
            // returns before any data arrives. GetFavoriteLists catches its own exceptions, so
            // nothing escapes this task.
            Task.Run(async () =>
            {
                await GetFavoriteLists();
            });
        }
        /// <summary>
        /// Fetches the store list and, when the reply is usable, builds the unplaced list and the
        /// server-order copy. An unusable reply instead raises the OK alert or, when
        /// Utility.RefereshTokkenhit is set, retries once. IsLoader is raised while the request is
        /// in flight and cleared in finally, including after a nested retry.
        /// </summary>
        public async Task GetFavoriteLists()
        {
            try
            {
                // With no connection nothing is fetched here, and the finally still clears
                // IsLoader.
                if (CheckInternet())
                {
                    IsLoader = true;
                    // Because of ConfigureAwait(false), the rest of the method continues on
                    // whatever thread completes the request, so the assignments to bound
                    // properties below can run off the UI thread.
                    FavouriteStoresListResponseModel checkLoyaltyCardStatus = await amd.GetFavouriteLists<FavouriteStoresListResponseModel>(Utility.GetFavoriteList()).ConfigureAwait(false);
                    if (checkLoyaltyCardStatus != null)
                    {
                        if (checkLoyaltyCardStatus.Data != null)
                        {
                            // Only a StoreList with Code 200 is used. Any other Code shows the
                            // server's Comment in the OK alert.
                            if (checkLoyaltyCardStatus.Data.StoreList != null && checkLoyaltyCardStatus.Data.StoreList.Code == 200)
                            {
                                // A null or empty Details list leaves any lists from an earlier
                                // load unchanged and shows no alert.
                                if (checkLoyaltyCardStatus.Data.StoreList.Details != null && checkLoyaltyCardStatus.Data.StoreList.Details.Count > 0)
                                {
                                    FavouriteStoresList = new ObservableCollection<FavoriteStoresModel>();
                                    ObservableCollection<FavoriteStoresModel> favoriteStoresList = new ObservableCollection<FavoriteStoresModel>();
                                    ObservableCollection<ByDefultFavoriteStoresModel> byDefultFavoriteStoresModels = new ObservableCollection<ByDefultFavoriteStoresModel>();
                                    // Each server row becomes two separate objects with the same
                                    // Name and Id: one for the draggable list and one for the
                                    // server-order copy used by sorting. For example, three rows
                                    // give three items in each collection, in server order.
                                    foreach (var item in checkLoyaltyCardStatus.Data.StoreList.Details)
                                    {
                                        FavoriteStoresModel favoriteStoresModel= new FavoriteStoresModel();
                                        ByDefultFavoriteStoresModel favoriteStoresByDefultModel = new ByDefultFavoriteStoresModel();
                                        favoriteStoresByDefultModel.Name = item.Store_name;
                                        favoriteStoresByDefultModel.Id = item.Primary_id;
                                        favoriteStoresByDefultModel.DragStartingCommand = dragFifthStartingCommand;
                                        favoriteStoresModel.Name = item.Store_name;
                                        favoriteStoresModel.Id = item.Primary_id;
                                        // Binding each list item to DragStartingCommand lets the
                                        // view pass the item itself as the command parameter,
                                        // which is how it ends up in dragEvent.
                                        favoriteStoresModel.DragStartingCommand = DragStartingCommand;
                                        favoriteStoresList.Add(favoriteStoresModel);
                                        byDefultFavoriteStoresModels.Add(favoriteStoresByDefultModel);
                                    }
                                    // Both properties are given the same collection instance, so
                                    // removing a placed store from one also removes it from the
                                    // other.
                                    FavouriteStoresList = favoriteStoresList;
                                    DefaultFavouriteStoresList = favoriteStoresList;
                                    BeDefaultFavouriteStoresList = byDefultFavoriteStoresModels;
                                    // Returns sorting to its starting point after a fresh load, so
                                    // the next sort tap applies ascending name order.
                                    SortFlag = 0;
                                    SortIcon = AppResource.DefaultSortIcon;
                                }
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = checkLoyaltyCardStatus.Data.StoreList.Comment;
                            }
                        }
                        else
                        {
                            // A missing Data block with the refresh flag set causes one more load.
                            // The flag is cleared before the retry, so a second missing Data falls
                            // through to the server-issue alert unless something sets the flag
                            // again.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await GetFavoriteLists();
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
                // Logs the failure with page and method names. The finally below still hides the
                // loader.
                Utility.GlobalError(ex, PageName, nameof(GetFavoriteLists));
            }
            finally { IsLoader = false;}
        }

        /// <summary>
        /// Sends the six slot Ids to the server and, on a Code 200 reply, records the next page
        /// flow in Preferences and navigates. Apart from the refresh retry it has no error handling
        /// of its own, so exceptions go to CommandFinishSetup's catch, and when there is no
        /// connection it does nothing.
        /// </summary>
        public async Task StoreFavouriteStores()
        {
           if (CheckInternet())
            {
                // Joins the Ids in slot order, with 0 for every empty slot. For example, slots
                // holding Ids 12 and 7 followed by four empty slots give "12,7,0,0,0,0".
                string storeIds = FirstId.ToString() + "," + SecondId.ToString() + "," + ThirdId.ToString() + "," + FourthId.ToString() + "," + FifthId.ToString() + "," + SixthId.ToString();
                
                // The joined Ids are wrapped in literal double quote characters before being
                // passed to Utility.StoreFavouriteStores to build the request.
                StoreFavouriteStoresResponseModel favoriteList = await amd.StoreFavouriteList<StoreFavouriteStoresResponseModel>(Utility.StoreFavouriteStores("\"" + storeIds + "\""));
                if (favoriteList != null)
                {
                    if (favoriteList.Data != null)
                    {
                        // Success requires both a SaveFavouriteStore block and Code 200. Anything
                        // else is handled by the alert branch below.
                        if (favoriteList.Data.SaveFavouriteStore != null && favoriteList.Data.SaveFavouriteStore.Code == 200)
                        {
                            // Records progress first, so the stored page flow already says
                            // Subscription even if the navigation below fails.
                            Preferences.Set("PageFlow", (int)Utility.PageFlow.Subscription);
                            Preferences.Set("StoreSelection", "All Stores");
                            // Preferences.Get returns the default "0" when the key has never been
                            // stored, so a missing MagicOTPFlag takes the subscription path.
                            if (Preferences.Get("MagicOTPFlag", "0") == "0")
                            {
                                // With ConfigureAwait(false), anything after the push could
                                // continue off the UI thread. Nothing follows it in this method.
                                await this.PushAsync(new SubscritionView()).ConfigureAwait(false);
                            }
                            else
                            {
                                Utility.FreshInstallApplication = true;
                                Preferences.Set("PageFlow", (int)Utility.PageFlow.Done);
                                // Not awaited, so the method returns and CommandFinishSetup clears
                                // IsBusyTask before the pop has finished.
                                PopToRootAsync();
                            }
                        }
                        else
                        {
                            IsAlertOk = true;
                            // Falls back to the generic server message when SaveFavouriteStore is
                            // null, so the alert never shows an empty Comment from a missing
                            // block.
                            DisplayAlertOkMessage = favoriteList.Data.SaveFavouriteStore?.Comment ?? Utility.ServerSideIssueMessage;
                        }
                    }
                    else
                    {
                        // Same single refresh retry as in GetFavoriteLists: the flag is cleared
                        // first, then the whole save is sent again.
                        if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await StoreFavouriteStores();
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

        #region Button Command
        /// <summary>
        /// Replaces the whole application main page with a new navigation stack rooted at
        /// DashboatdScannerView, which discards this page and everything beneath it.
        /// </summary>
        public Command FloatingScannerCommand => floatingScannerCommand = new Command(() =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;

            try
            {
                Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
            finally { IsBusyTask = false; }
        });
        /// <summary>
        /// The busy flag stays set until the awaited save, including any refresh retry, completes.
        /// Taps on this or any other command that checks IsBusyTask are dropped during the network
        /// call.
        /// </summary>
        public Command CommandFinishSetup => commandFinishSetup = new Command(async () =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;
            try
            {
                await StoreFavouriteStores();
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(CommandFinishSetup));
            }
            finally { IsBusyTask = false; }
        });

        // Run this command on the Ok button of Alertview
        public Command CommandOk => commandOk = new Command(() =>
        {
            // Hides the alert and clears its message. The effect is the same as CommandOkPop.
            if (IsBusyTask) { return; } IsBusyTask = true;
            IsAlertOk = false;
            DisplayAlertOkMessage = string.Empty;
            IsBusyTask = false;
        });
        #endregion

        /// <summary>
        /// Drop handler for slot one. A drag that began on another slot swaps the two slots even
        /// when slot one is empty, which moves that store into slot one and empties its old slot. A
        /// drag from the list puts the item into slot one, sending any previous occupant back to
        /// the list. It has no branch for a drag that began on slot one itself.
        /// </summary>
        public ICommand FirstDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        // Example: with First = "A"/1 and Second = "B"/2, dropping slot two here
                        // gives First = "B"/2 and Second = "A"/1. If First were empty, slot two
                        // would become empty and slot one would take "B".
                        if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            string tempFirstChoice = FirstChoice;
                            string tempSecondChoice = SecondChoice;

                            int tempFirstId = FirstId;
                            int tempSecondId = SecondId;

                            // Both old values are copied into locals before either slot is
                            // written, because each Choice setter changes the slot immediately and
                            // the second read would otherwise see the new value.
                            SecondChoice = tempFirstChoice;
                            FirstChoice= tempSecondChoice;

                            FirstId = tempSecondId;
                            SecondId = tempFirstId;
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            string tempThirdChoice = ThirdChoice;
                            string tempFirstChoice = FirstChoice;

                            int tempThirdID = ThirdId;
                            int tempFirstId = FirstId;

                            FirstChoice = tempThirdChoice;
                            ThirdChoice = tempFirstChoice;

                            FirstId = tempThirdID;
                            ThirdId = tempFirstId;
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            string tempFourthChoice = FourthChoice;
                            string tempFirstChoice = FirstChoice;

                            int tempFourthID = FourthId;
                            int tempFirstId = FirstId;

                            FirstChoice = tempFourthChoice;
                            FourthChoice = tempFirstChoice;

                            FirstId = tempFourthID;
                            FourthId = tempFirstId;
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            string tempFifthChoice = FifthChoice;
                            string tempFirstChoice = FirstChoice;

                            int tempFifthID = FifthId;
                            int tempFirstId = FirstId;

                            FirstChoice = tempFifthChoice;
                            FifthChoice = tempFirstChoice;

                            FirstId = tempFifthID;
                            FifthId = tempFirstId;

                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            string tempSixthCHoice = SixthChoice;
                            string tempFirstChoice = FirstChoice;

                            int tempSixthId = SixthId;
                            int tempFirstId = FirstId;

                            FirstChoice = tempSixthCHoice;
                            SixthChoice = tempFirstChoice;

                            FirstId = tempSixthId;
                            SixthId = tempFirstId;

                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            if (string.IsNullOrEmpty(FirstChoice))
                            {
                                FirstChoice = dragEvent.Name;
                                FirstId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                            else
                            {
                                // The displaced store goes back to the end of the list as a new
                                // item wired to DragStartingCommand, so it can be dragged again.
                                // The list's order is not kept.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = FirstId, Name = FirstChoice, DragStartingCommand = DragStartingCommand });
                                FirstChoice = dragEvent.Name;
                                FirstId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(FirstDropOverCommand));
                    }
                });
            }

        }
        /// <summary>
        /// Drop handler for slot two. Unlike slot one, a slot-to-slot swap happens only when slot
        /// two already holds a store. Dropping a store onto an empty slot two just clears the
        /// source flag and changes nothing.
        /// </summary>
        public ICommand SecondDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsDragFromFirst)
                        {
                            IsDragFromFirst = false;
                            // Example: with First = "A" and Second empty, dragging slot one here
                            // clears IsDragFromFirst and leaves both slots as they were.
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                string tempFirstChoice = FirstChoice;
                                string tempSecondChoice = SecondChoice;

                                int tempFirstId = FirstId;
                                int tempSecondId = SecondId;

                                SecondChoice = tempFirstChoice;
                                FirstChoice = tempSecondChoice;

                                FirstId = tempSecondId;
                                SecondId = tempFirstId;
                            }
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                string tempThirdChoice = ThirdChoice;
                                string tempSecondChoice = SecondChoice;

                                int tempThirdId = ThirdId;
                                int tempSecondId = SecondId;

                                ThirdChoice = tempSecondChoice;
                                SecondChoice = tempThirdChoice;

                                ThirdId = tempSecondId;
                                SecondId = tempThirdId;
                            }
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                string tempFourthChoice = FourthChoice;
                                string tempSecondChoice = SecondChoice;

                                int tempFourthId = FourthId;
                                int tempSecondId = SecondId;

                                FourthChoice = tempSecondChoice;
                                SecondChoice = tempFourthChoice;

                                FourthId = tempSecondId;
                                SecondId = tempFourthId;
                            }
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                string tempFifthChoice = FifthChoice;
                                string tempSecondChoice = SecondChoice;

                                int tempFifthId = FifthId;
                                int tempSecondId = SecondId;

                                FifthChoice = tempSecondChoice;
                                SecondChoice = tempFifthChoice;


                                FifthId = tempSecondId;
                                SecondId = tempFifthId;
                            }

                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                string tempSixthChoice = SixthChoice;
                                string tempSecondChoice = SecondChoice;

                                int tempSixthId = SixthId;
                                int tempSecondId = SecondId;

                                SixthChoice = tempSecondChoice;
                                SecondChoice = tempSixthChoice;

                                SixthId = tempSecondId;
                                SecondId = tempSixthId;
                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            // A list item dropped on an empty slot two goes into slot one instead
                            // when slot one is also empty, so the earliest slot fills first.
                            if (string.IsNullOrEmpty(SecondChoice))
                            {
                                if (string.IsNullOrEmpty(FirstChoice))
                                {
                                    FirstChoice = dragEvent.Name;
                                    FirstId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else
                                {
                                    SecondChoice = dragEvent.Name;
                                    SecondId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }

                            }
                            else
                            {
                                // An occupied slot two is replaced outright: its store returns to
                                // the list and the dragged item takes the slot.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = SecondId, Name = SecondChoice, DragStartingCommand = DragStartingCommand });
                                SecondChoice = dragEvent.Name;
                                SecondId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(SecondDropOverCommand));
                    }
                });
            }
        }
        /// <summary>
        /// Drop handler for slot three. It follows the same rules as slot two: slot swaps only onto
        /// a filled slot three, and list items land in the earliest open slot, as worked out below.
        /// </summary>
        public ICommand ThirdDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsDragFromFirst)
                        {
                            IsDragFromFirst = false;
                            // The source slot is known to be filled because its drag-start command
                            // set the flag, so after this swap both slots still hold a store.
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                string tempFirstChoice = FirstChoice;
                                string tempThirdChoice = ThirdChoice;

                                int tempFirstId = FirstId;
                                int tempThirdId = ThirdId;

                                ThirdChoice = tempFirstChoice;
                                FirstChoice = tempThirdChoice;

                                ThirdId = tempFirstId;
                                FirstId = tempThirdId;
                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                string tempSecondChoice = SecondChoice;
                                string tempThirdChoice = ThirdChoice;

                                int tempSecondId = SecondId;
                                int tempThirdId = ThirdId;

                                ThirdChoice = tempSecondChoice;
                                SecondChoice = tempThirdChoice;

                                ThirdId = tempSecondId;
                                SecondId = tempThirdId;
                            }
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                string tempFourthChoice = FourthChoice;
                                string tempThirdChoice = ThirdChoice;

                                int tempFourthId = FourthId;
                                int tempThirdId = ThirdId;


                                ThirdChoice = tempFourthChoice;
                                FourthChoice = tempThirdChoice;

                                ThirdId = tempFourthId;
                                FourthId = tempThirdId;
                            }
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                string tempFifthChoice = FifthChoice;
                                string tempThirdChoice = ThirdChoice;

                                int tempFifthId = FifthId;
                                int tempThirdId = ThirdId;

                                ThirdChoice = tempFifthChoice;
                                FifthChoice = tempThirdChoice;

                                ThirdId = tempFifthId;
                                FifthId = tempThirdId;

                            }

                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                string tempSixthChoice = SixthChoice;
                                string tempThirdChoice = ThirdChoice;

                                int tempSixthId = SixthId;
                                int tempThirdId = ThirdId;

                                ThirdChoice = tempSixthChoice;
                                SixthChoice = tempThirdChoice;

                                ThirdId = tempSixthId;
                                SixthId = tempThirdId;
                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            // An empty slot three redirects the item downwards. It goes to slot
                            // one if slots one and two are both empty, and to slot two if only
                            // slot two is empty. In every other case it stays in slot three,
                            // including when slot one is empty but slot two is filled.
                            if (string.IsNullOrEmpty(ThirdChoice))
                            {
                                if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice))
                                {
                                    FirstChoice = dragEvent.Name;
                                    FirstId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                    // After a load DefaultFavouriteStoresList is the same
                                    // collection as FavouriteStoresList, so the item is already
                                    // gone by the time this line runs.
                                    DefaultFavouriteStoresList.Remove(dragEvent);
                                }
                                else if (string.IsNullOrEmpty(SecondChoice)&&!string.IsNullOrEmpty(FirstChoice))
                                {
                                    SecondChoice = dragEvent.Name;
                                    SecondId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                    DefaultFavouriteStoresList.Remove(dragEvent);
                                }
                                else
                                {
                                    ThirdChoice = dragEvent.Name;
                                    ThirdId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                    DefaultFavouriteStoresList.Remove(dragEvent);
                                }
                            }
                            else
                            {
                                // The displaced third store is appended back to the list before
                                // slot three takes the dragged item.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = ThirdId, Name = ThirdChoice, DragStartingCommand = DragStartingCommand });
                                ThirdChoice = dragEvent.Name;
                                ThirdId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(ThirdDropOverCommand));
                    }
                });
            }
        }
        /// <summary>
        /// Drop handler for slot four, with the same swap-only-when-filled rule for drags that
        /// began on a slot.
        /// </summary>
        public ICommand FourthDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsDragFromFirst)
                        {
                            IsDragFromFirst = false;
                            // Example: with Fourth = "D"/4 and Second = "B"/2, dragging slot two
                            // here gives Fourth = "B"/2 and Second = "D"/4.
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                string tempFirstChoice = FirstChoice;
                                string tempFourthChoice = FourthChoice;

                                int tempFirstId = FirstId;
                                int tempFourthId = FourthId;

                                FourthChoice = tempFirstChoice;
                                FirstChoice = tempFourthChoice;

                                FourthId = tempFirstId;
                                FirstId = tempFourthId;

                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                string tempSecondChoice = SecondChoice;
                                string tempFourthChoice = FourthChoice;

                                int tempSecondId = SecondId;
                                int tempFourthId = FourthId;

                                FourthChoice = tempSecondChoice;
                                SecondChoice = tempFourthChoice;

                                FourthId = tempSecondId;
                                SecondId = tempFourthId;
                            }
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                string tempThirdChoice = ThirdChoice;
                                string tempFourthChoice = FourthChoice;

                                int tempThirdId = ThirdId;
                                int tempFourthId = FourthId;

                                FourthChoice = tempThirdChoice;
                                ThirdChoice = tempFourthChoice;

                                FourthId = tempThirdId;
                                ThirdId = tempFourthId;
                            }
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                string tempFifthChoice = FifthChoice;
                                string tempFourthChoice = FourthChoice;

                                int tempFifthId = FifthId;
                                int tempFourthId = FourthId;

                                FourthChoice = tempFifthChoice;
                                FifthChoice = tempFourthChoice;

                                FourthId = tempFifthId;
                                FifthId = tempFourthId;
                            }

                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                string tempSixthCHoice = SixthChoice;
                                string tempFourthChoice = FourthChoice;

                                int tempSixthId = SixthId;
                                int tempFourthId = FourthId;

                                FourthChoice = tempSixthCHoice;
                                SixthChoice = tempFourthChoice;

                                FourthId = tempSixthId;
                                SixthId = tempFourthId;

                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            if (string.IsNullOrEmpty(FourthChoice))
                            {
                                // Redirect rule for an empty slot four: the item goes to the first
                                // slot k among one to three when all slots before k are filled and
                                // k through three are empty. Otherwise it lands in slot four.
                                // Example: slots "A", empty, "C" match no branch, so the item goes
                                // to slot four and slot two stays empty.
                                if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice))
                                {
                                    FirstChoice = dragEvent.Name;
                                    FirstId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (!string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice))
                                {
                                    SecondChoice = dragEvent.Name;
                                    SecondId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (!string.IsNullOrEmpty(FirstChoice) && !string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice))
                                {
                                    ThirdChoice = dragEvent.Name;
                                    ThirdId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else
                                {
                                    FourthChoice = dragEvent.Name;
                                    FourthId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                            }
                            else
                            {
                                // Same replace-and-return behaviour as the other slots: the old
                                // fourth store is appended to the list and the dragged item takes
                                // slot four.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = FourthId, Name = FourthChoice, DragStartingCommand = DragStartingCommand });
                                FourthChoice = dragEvent.Name;
                                FourthId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(ThirdDropOverCommand));
                    }
                });
            }
        }
        /// <summary>
        /// Drop handler for slot five, following the same pattern as slots two to four.
        /// </summary>
        public ICommand FifthDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsDragFromFirst)
                        {
                            IsDragFromFirst = false;
                            // Nothing happens here when slot five is empty. The flag is still
                            // cleared, so a later drop does not reuse it.
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                string tempFirstChoice = FirstChoice;
                                string tempFifthChoice = FifthChoice;

                                int tempFirstId = FirstId;
                                int tempFifthId = FifthId;

                                FifthChoice = tempFirstChoice;
                                FirstChoice = tempFifthChoice;

                                FifthId = tempFirstId;
                                FirstId = tempFifthId;
                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                string tempSecondChoice = SecondChoice;
                                string tempFifthChoice = FifthChoice;

                                int tempSecondId = SecondId;
                                int tempFifthId = FifthId;

                                FifthChoice = tempSecondChoice;
                                SecondChoice = tempFifthChoice;

                                FifthId = tempSecondId;
                                SecondId = tempFifthId;
                            }
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                string tempThirdChoice = ThirdChoice;
                                string tempFifthChoice = FifthChoice;

                                int tempThirdId = ThirdId;
                                int tempFifthId = FifthId;

                                FifthChoice = tempThirdChoice;
                                ThirdChoice = tempFifthChoice;

                                FifthId = tempThirdId;
                                ThirdId = tempFifthId;
                            }
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                string tempFourthChoice = FourthChoice;
                                string tempFifthChoice = FifthChoice;

                                int tempFourthId = FourthId;
                                int tempFifthId = FifthId;

                                FifthChoice = tempFourthChoice;
                                FourthChoice = tempFifthChoice;

                                FifthId = tempFourthId;
                                FourthId = tempFifthId;
                            }

                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                string tempSixthChoice = SixthChoice;
                                string tempFifthChoice = FifthChoice;

                                int tempSixthId = SixthId;
                                int tempFifthId = FifthId;

                                FifthChoice = tempSixthChoice;
                                SixthChoice = tempFifthChoice;

                                FifthId = tempSixthId;
                                SixthId = tempFifthId;
                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            if (string.IsNullOrEmpty(FifthChoice))
                            {
                                // Extends the redirect rule to slots one to four. For example,
                                // with "A" and "B" filled and slots three and four empty, the item
                                // goes to slot three. With "A", an empty slot two and "C", it
                                // stays in slot five.
                                if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice))
                                {
                                    FirstChoice = dragEvent.Name;
                                    FirstId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (!string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice))
                                {
                                    SecondChoice = dragEvent.Name;
                                    SecondId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (!string.IsNullOrEmpty(FirstChoice) && !string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice))
                                {
                                    ThirdChoice = dragEvent.Name;
                                    ThirdId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (!string.IsNullOrEmpty(FirstChoice) && !string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice))
                                {
                                    FourthChoice = dragEvent.Name;
                                    FourthId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else
                                {
                                    FifthChoice = dragEvent.Name;
                                    FifthId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                            }
                            else
                            {
                                // The old fifth store is appended to the list before being
                                // overwritten.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = FifthId, Name = FifthChoice, DragStartingCommand = DragStartingCommand });
                                FifthChoice = dragEvent.Name;
                                FifthId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(ThirdDropOverCommand));
                    }
                });
            }
        }
        /// <summary>
        /// Drop handler for slot six, the last slot, using the same rules as slots two to five.
        /// </summary>
        public ICommand SixthDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsDragFromFirst)
                        {
                            IsDragFromFirst = false;
                            // As with every slot after the first, a swap needs both the source and
                            // slot six to be filled.
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                string tempFirstChoice = FirstChoice;
                                string tempSixthChoice = SixthChoice;

                                int tempFirstId = FirstId;
                                int tempSixthId = SixthId;

                                SixthChoice = tempFirstChoice;
                                FirstChoice = tempSixthChoice;

                                SixthId = tempFirstId;
                                FirstId = tempSixthId;

                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                string tempSecondChoice = SecondChoice;
                                string tempSixthChoice = SixthChoice;

                                int tempSecondId = SecondId;
                                int tempSixthId = SixthId;

                                SixthChoice = tempSecondChoice;
                                SecondChoice = tempSixthChoice;

                                SixthId = tempSecondId;
                                SecondId = tempSixthId;
                            }
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                string tempThirdChoice = ThirdChoice;
                                string tempSixthChoice = SixthChoice;

                                int tempThirdId = ThirdId;
                                int tempSixthId = SixthId;

                                SixthChoice = tempThirdChoice;
                                ThirdChoice = tempSixthChoice;

                                SixthId = tempThirdId;
                                ThirdId = tempSixthId;
                            }
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                string tempFourthChoice = FourthChoice;
                                string tempSixthChoice = SixthChoice;

                                int tempFourthId = FourthId;
                                int tempSixthId = SixthId;

                                SixthChoice = tempFourthChoice;
                                FourthChoice = tempSixthChoice;

                                SixthId = tempFourthId;
                                FourthId = tempSixthId;
                            }
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                string tempFifthChoice = FifthChoice;
                                string tempSixthChoice = SixthChoice;

                                int tempFifthId = FifthId;
                                int tempSixthId = SixthId;

                                SixthChoice = tempFifthChoice;
                                FifthChoice = tempSixthChoice;

                                SixthId = tempFifthId;
                                FifthId = tempSixthId;
                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {

                            if (string.IsNullOrEmpty(SixthChoice))
                            {
                                // Redirect rule over slots one to five. Example: with slots one to
                                // four filled and slot five empty, the item goes to slot five
                                // rather than six.
                                if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice))
                                {
                                    FirstChoice = dragEvent.Name;
                                    FirstId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (!string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice))
                                {
                                    SecondChoice = dragEvent.Name;
                                    SecondId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (!string.IsNullOrEmpty(FirstChoice) && !string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice))
                                {
                                    ThirdChoice = dragEvent.Name;
                                    ThirdId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (!string.IsNullOrEmpty(FirstChoice) && !string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice))
                                {
                                    FourthChoice = dragEvent.Name;
                                    FourthId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (!string.IsNullOrEmpty(FirstChoice) && !string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(ThirdChoice) && !string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice))
                                {
                                    FifthChoice = dragEvent.Name;
                                    FifthId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else
                                {
                                    SixthChoice = dragEvent.Name;
                                    SixthId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                            }
                            else
                            {
                                // Occupied slot six: its store returns to the end of the list and
                                // the dragged item replaces it.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = SixthId, Name = SixthChoice, DragStartingCommand = DragStartingCommand });
                                SixthChoice = dragEvent.Name;
                                SixthId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(ThirdDropOverCommand));
                    }
                });
            }
        }
        /// <summary>
        /// Drop handler for the list itself. A store dragged from a slot goes back to the list and
        /// that slot is cleared. The filled slots after it then move up one place, but only when
        /// they form an unbroken run starting right after the cleared slot. A list item dropped
        /// back on the list matches no branch and changes nothing.
        /// </summary>
        public ICommand ListDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsDragFromFirst)
                        {
                            IsDragFromFirst = false;
                            // The returned store is added as a new item at the end of the list,
                            // wired to DragStartingCommand so it can be dragged again.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = FirstId, Name = FirstChoice, DragStartingCommand = DragStartingCommand });
                            FirstChoice = null;
                            FirstId = 0;
                            // The five branches cover each unbroken run length after slot one.
                            // Example: with slots two and three filled and four to six empty, two
                            // moves to one, three moves to two and three is cleared. If slot two
                            // were empty but slot three filled, no branch matches and slot one
                            // simply stays empty.
                            if (!string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(ThirdChoice) && !string.IsNullOrEmpty(FourthChoice) && !string.IsNullOrEmpty(FifthChoice) && !string.IsNullOrEmpty(SixthChoice))
                            {
                                // Each slot is copied before it is overwritten on the next line,
                                // so this top-down order is what makes the shift work. Reversing
                                // it would copy already-moved values.
                                FirstChoice = SecondChoice;
                                FirstId = SecondId;

                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;

                                ThirdChoice = FourthChoice;
                                ThirdId = FourthId;

                                FourthChoice = FifthChoice;
                                FourthId = FifthId;

                                FifthChoice = SixthChoice;
                                FifthId = SixthId;

                                SixthChoice = null;
                                SixthId = 0;
                            }
                            else if (!string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(ThirdChoice) && !string.IsNullOrEmpty(FourthChoice) && !string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                FirstChoice = SecondChoice;
                                FirstId = SecondId;

                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;

                                ThirdChoice = FourthChoice;
                                ThirdId = FourthId;

                                FourthChoice = FifthChoice;
                                FourthId = FifthId;

                                FifthChoice = null;
                                FifthId = 0;
                            }
                            else if (!string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(ThirdChoice) && !string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                FirstChoice = SecondChoice;
                                FirstId = SecondId;

                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;

                                ThirdChoice = FourthChoice;
                                ThirdId = FourthId;

                                FourthChoice = null;
                                FourthId = 0;
                            }
                            else if (!string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                FirstChoice = SecondChoice;
                                FirstId = SecondId;

                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;

                                ThirdChoice = null;
                                ThirdId = 0;
                            }
                            else if (!string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                FirstChoice = SecondChoice;
                                FirstId = SecondId;

                                SecondChoice = null;
                                SecondId = 0;
                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            // Returning slot two's store works the same way: it is appended to the
                            // list, then the slot is cleared before the run check below.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = SecondId, Name = SecondChoice, DragStartingCommand = DragStartingCommand });
                            SecondChoice = null;
                            SecondId = 0;

                            IsDragFromSecond = false;
                            // Shifts slots three to six up by one when they form an unbroken
                            // filled run starting at slot three. For example, filled slots three
                            // and four become two and three, and four is cleared.
                            if (!string.IsNullOrEmpty(ThirdChoice) && !string.IsNullOrEmpty(FourthChoice) && !string.IsNullOrEmpty(FifthChoice) && !string.IsNullOrEmpty(SixthChoice))
                            {
                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;

                                ThirdChoice = FourthChoice;
                                ThirdId = FourthId;

                                FourthChoice = FifthChoice;
                                FourthId = FifthId;

                                FifthChoice = SixthChoice;
                                FifthId = SixthId;

                                SixthChoice = null;
                                SixthId = 0;
                            }
                            else if (!string.IsNullOrEmpty(ThirdChoice) && !string.IsNullOrEmpty(FourthChoice) && !string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;

                                ThirdChoice = FourthChoice;
                                ThirdId = FourthId;

                                FourthChoice = FifthChoice;
                                FourthId = FifthId;

                                FifthChoice = null;
                                FifthId = 0;
                            }
                            else if (!string.IsNullOrEmpty(ThirdChoice) && !string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;

                                ThirdChoice = FourthChoice;
                                ThirdId = FourthId;

                                FourthChoice = null;
                                FourthId = 0;
                            }
                            else if (!string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                SecondChoice = ThirdChoice;
                                SecondId = ThirdId;

                                ThirdChoice = null;
                                ThirdId = 0;
                            }

                        }
                        else if (IsDragFromThird)
                        {
                            // Slot three's store goes back to the list, and any unbroken run from
                            // slot four moves up.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = ThirdId, Name = ThirdChoice, DragStartingCommand = DragStartingCommand });
                            ThirdChoice = null;
                            ThirdId = 0;
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(FourthChoice) && !string.IsNullOrEmpty(FifthChoice) && !string.IsNullOrEmpty(SixthChoice))
                            {
                                ThirdChoice = FourthChoice;
                                ThirdId = FourthId;

                                FourthChoice = FifthChoice;
                                FourthId = FifthId;

                                FifthChoice = SixthChoice;
                                FifthId = SixthId;

                                SixthChoice = null;
                                SixthId = 0;
                            }
                            else if (!string.IsNullOrEmpty(FourthChoice) && !string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                ThirdChoice = FourthChoice;
                                ThirdId = FourthId;

                                FourthChoice = FifthChoice;
                                FourthId = FifthId;

                                FifthChoice = null;
                                FifthId = 0;

                            }
                            else if (!string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                ThirdChoice = FourthChoice;
                                ThirdId = FourthId;

                                FourthChoice = null;
                                FourthId = 0;
                            }
                        }
                        else if (IsDragFromFourth)
                        {
                            // Slot four's store goes back to the list, and an unbroken run from
                            // slot five moves up.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = FourthId, Name = FourthChoice, DragStartingCommand = DragStartingCommand });
                            FourthChoice = null;
                            FourthId = 0;
                            IsDragFromFourth = false;

                            if (!string.IsNullOrEmpty(FifthChoice) && !string.IsNullOrEmpty(SixthChoice))
                            {
                                FourthChoice = FifthChoice;
                                FourthId = FifthId;

                                FifthChoice = SixthChoice;
                                FifthId = SixthId;

                                SixthChoice = null;
                                SixthId = 0;
                            }
                            else if (!string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(SixthChoice))
                            {
                                FourthChoice = FifthChoice;
                                FourthId = FifthId;

                                FifthChoice = null;
                                FifthId = 0;
                            }
                        }
                        else if (IsDragFromFifth)
                        {
                            // Slot five's store goes back to the list, and slot six moves up if it
                            // is filled.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = FifthId, Name = FifthChoice, DragStartingCommand = DragStartingCommand });
                            FifthChoice = null;
                            FifthId = 0;
                            IsDragFromFifth = false;
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                FifthChoice = SixthChoice;
                                FifthId = SixthId;

                                SixthChoice = null;
                                SixthId = 0;
                            }
                        }
                        else if (IsDragFromSixth)
                        {
                            // Slot six is last, so returning its store only clears the slot and
                            // there is nothing to shift.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = SixthId, Name = SixthChoice, DragStartingCommand = DragStartingCommand });
                            SixthChoice = null;
                            SixthId = 0;
                            IsDragFromSixth = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(ListDropOverCommand));
                    }
                });
            }
        }



        #region Drag And Drop Command
        /// <summary>
        /// Backing fields for the drag and button commands below. Each is overwritten with a new
        /// Command every time its property is read.
        /// </summary>
        Command dragStartingCommand;
        Command dragFirstStartingCommand;
        Command dragSecondStartingCommand;
        Command dragThirdStartingCommand;
        Command dragFourthStartingCommand;
        Command dragFifthStartingCommand;
        Command dragSixthStartingCommand;
        Command commandOkPop;
        Command commandSortStores;
        Command commandHelp;

        /// <summary>
        /// Bound to every list item. It records the dragged item and clears every slot flag, so the
        /// next drop is handled as a list drop even if an earlier slot drag never reached a drop
        /// target.
        /// </summary>
        public Command DragStartingCommand => dragStartingCommand = new Command((param) =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;
            try
            {
                Vibrate();
                // Clearing all slot flags matters because drop commands test them before
                // dragEvent, and a leftover flag would turn this list drag into a slot swap.
                IsDragFromFirst = IsDragFromSecond = IsDragFromThird = IsDragFromFourth = IsDragFromFifth = IsDragFromSixth = false;
                // A parameter that is not a FavoriteStoresModel gives null. No list contains that
                // reference, so the following drop does nothing.
                dragEvent = param as FavoriteStoresModel;
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(DragStartingCommand));
            }
            finally { IsBusyTask = false; }
        });
        /// <summary>
        /// Marks a drag from slot one, but only when the slot holds a store. An empty slot leaves
        /// the flag false, so drops ignore it. The other slots' flags are left as they are.
        /// </summary>
        public Command DragFirstStartingCommand => dragFirstStartingCommand = new Command(() =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;

            Vibrate();
            // The slot is tested by its name, the same emptiness rule that every drop handler
            // uses.
            if (!string.IsNullOrEmpty(FirstChoice))
            {

                IsDragFromFirst = true;
            }
            else
            {
                IsDragFromFirst = false;
            }
            IsBusyTask = false;
        });
        /// <summary>
        /// Same as the slot-one version, for slot two.
        /// </summary>
        public Command DragSecondStartingCommand => dragSecondStartingCommand = new Command(() =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;

            Vibrate();
            if (!string.IsNullOrEmpty(SecondChoice))
            {

                IsDragFromSecond = true;
            }
            else
            {
                IsDragFromSecond = false;
            }
            IsBusyTask = false;
        });
        /// <summary>
        /// Same pattern for slot three: vibrate, then set the flag only when the slot holds a
        /// store.
        /// </summary>
        public Command DragThirdStartingCommand => dragThirdStartingCommand = new Command(() =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;

            Vibrate();
            if (!string.IsNullOrEmpty(ThirdChoice))
            {

                IsDragFromThird = true;
            }
            else
            {
                IsDragFromThird = false;
            }
            IsBusyTask = false;
        });
        public Command DragFourthStartingCommand => dragFourthStartingCommand = new Command(() =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;

            Vibrate();
            if (!string.IsNullOrEmpty(FourthChoice))
            {

                IsDragFromFourth = true;
            }
            else
            {
                IsDragFromFourth = false;
            }
            IsBusyTask = false;
        });
        /// <summary>
        /// Same pattern for slot five. It is also the command that GetFavoriteLists reads through
        /// its field for the server-order copies.
        /// </summary>
        public Command DragFifthStartingCommand => dragFifthStartingCommand = new Command(() =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;

            Vibrate();
            if (!string.IsNullOrEmpty(FifthChoice))
            {

                IsDragFromFifth = true;
            }
            else
            {
                IsDragFromFifth = false;
            }
            IsBusyTask = false;
        });
        public Command DragSixthStartingCommand => dragSixthStartingCommand = new Command(() =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;

            Vibrate();
            if (!string.IsNullOrEmpty(SixthChoice))
            {

                IsDragFromSixth = true;
            }
            else
            {
                IsDragFromSixth = false;
            }
            IsBusyTask = false;
        });
        /// <summary>
        /// Hides the alert and clears its message, like CommandOk.
        /// </summary>
        public Command CommandOkPop => commandOkPop = new Command(() =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;
            IsAlertOk = false;
            DisplayAlertOkMessage = string.Empty;
            IsBusyTask = false;
        });
        /// <summary>
        /// Each tap moves through a three-state cycle: name ascending with the up icon, then
        /// default order with the default icon, then name descending with the down icon, and back
        /// to ascending. SortFlag and the icon change at once, but the list is replaced later on
        /// the main thread.
        /// </summary>
        public Command CommandSortStores => commandSortStores = new Command(() =>
        {
            if (IsBusyTask) { return; } IsBusyTask = true;
            try
            {
                // Returning inside try still runs the finally, so the busy flag is released when
                // nothing has loaded yet.
                if (FavouriteStoresList == null || BeDefaultFavouriteStoresList == null) { return; }
                // Trace from a fresh load with SortFlag at 0: the first tap runs case 0 and sets
                // 2, the second runs case 2 and sets 1, and the third runs case 1 and sets 0
                // again.
                switch (SortFlag)
                {
                    case 0:
                        SortFlag = 2;
                        SortIcon = AppResource.UpSortIcon;

                        // The list work is posted to the main thread, so the collection bound to
                        // the view is replaced there. The finally below has already cleared
                        // IsBusyTask by the time this runs.
                        MainThread.BeginInvokeOnMainThread(() => {
                            // When all six slots are empty, the list is rebuilt from the
                            // server-order copy with new items wired to DragStartingCommand.
                            // Ascending name sorting is then applied in either case.
                            if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(sixthChoice))
                            {
                            FavouriteStoresList = null;
                            ObservableCollection<FavoriteStoresModel> favoriteStoresList = new ObservableCollection<FavoriteStoresModel>();
                            foreach (var item in BeDefaultFavouriteStoresList)
                            {
                                var txtStoreName = new FavoriteStoresModel();
                                txtStoreName.Id = item.Id;
                                txtStoreName.Name = item.Name;
                                txtStoreName.DragStartingCommand = DragStartingCommand;
                                favoriteStoresList.Add(txtStoreName);
                            }
                            FavouriteStoresList = favoriteStoresList;
                            }
                            // Sorting builds a new collection, so FavouriteStoresList stops
                            // sharing its instance with DefaultFavouriteStoresList from here on.
                            FavouriteStoresList = new ObservableCollection<FavoriteStoresModel>(FavouriteStoresList.OrderBy(x => x.Name));
                        });
                        break;
                    case 1:
                        SortFlag = 0;
                        SortIcon = AppResource.DownSortIcon;

                        MainThread.BeginInvokeOnMainThread(() => {
                            if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(sixthChoice))
                            {
                            FavouriteStoresList = null;
                            ObservableCollection<FavoriteStoresModel> favoriteStoresList = new ObservableCollection<FavoriteStoresModel>();
                            foreach (var item in BeDefaultFavouriteStoresList)
                            {
                                var txtStoreName = new FavoriteStoresModel();
                                txtStoreName.Id = item.Id;
                                txtStoreName.Name = item.Name;
                                txtStoreName.DragStartingCommand = DragStartingCommand;
                                favoriteStoresList.Add(txtStoreName);
                            }
                            FavouriteStoresList = favoriteStoresList;
                            }
                            // Descending order by name. It is applied to the rebuilt list when
                            // every slot is empty, and otherwise to the current unplaced stores.
                            FavouriteStoresList = new ObservableCollection<FavoriteStoresModel>(FavouriteStoresList.OrderByDescending(x => x.Name));
                        });
                        break;
                    case 2:
                        SortFlag = 1;
                        SortIcon = AppResource.DefaultSortIcon;

                        MainThread.BeginInvokeOnMainThread(() => {
                            // Default order means server order when every slot is empty. When any
                            // slot is filled, the remaining unplaced stores are ordered by
                            // ascending Id instead.
                            if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(sixthChoice))
                            {
                            FavouriteStoresList = null;
                            ObservableCollection<FavoriteStoresModel> favoriteStoresList = new ObservableCollection<FavoriteStoresModel>();
                            foreach (var item in BeDefaultFavouriteStoresList)
                            {
                                var txtStoreName = new FavoriteStoresModel(); 
                                txtStoreName.Id = item.Id; 
                                txtStoreName.Name = item.Name; 
                                txtStoreName.DragStartingCommand = DragStartingCommand;
                                favoriteStoresList.Add(txtStoreName);
                            }
                            FavouriteStoresList = favoriteStoresList;
                            }
                            else
                            FavouriteStoresList = new ObservableCollection<FavoriteStoresModel>(FavouriteStoresList.OrderBy(x => x.Id));
                        });
                        break;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
            finally { IsBusyTask = false; }
        });
        /// <summary>
        /// Opens the help page in the system browser when a connection is available.
        /// </summary>
        public Command CommandHelp => commandHelp = new Command(() =>
        {
            try
            {
                if (IsBusyTask) { return; } IsBusyTask = true;
                if (CheckInternet())
                {
                    // Browser.OpenAsync is not awaited, so the finally clears the busy flag
                    // straight away, and a failure after the call has returned does not reach this
                    // catch.
                    Browser.OpenAsync("https://www.storesapp.example/help-favoritestores");
                }
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex);
            }
            finally { IsBusyTask = false; }
        });
        #endregion

    }

}
