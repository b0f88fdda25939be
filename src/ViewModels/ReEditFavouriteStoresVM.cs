/*
 * Backs a screen where the user picks up to six favourite stores by dragging them from a
 * server-loaded list into six ordered slots, then reorders them, returns them and saves the
 * result. GetFavoriteLists fills the list. Drag-start commands record where a drag began: the slot
 * commands set one IsDragFrom flag, and the list-item command stores the dragged model in
 * dragEvent. The drop commands read that shared state to swap two slots, fill a slot, or send a
 * slot's store back to the list. CommandFinishSetup sends the six slot Ids through
 * StoreFavouriteStores. CommandSortStores cycles the list between Id or server order, name
 * ascending and name descending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using SOLNERIO.Utilities;
using SOLNERIO.Resources;
using Microsoft.Maui.Networking;
using SOLNERIO.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using SOLNERIO.Views;
using System.Windows.Input;
using SOLNERIO.Models.ResponseModels;
using Microsoft.Maui.Devices;

namespace SOLNERIO.ViewModels
{
    /// <summary>
    /// Relies on BaseViewModel for the loader, busy gate, alert text, navigation helpers and
    /// service calls. Every bindable property here raises OnPropertyChanged with a hand-written
    /// name string, so renaming a property means changing that string as well, or bindings stop
    /// updating.
    /// </summary>
    public class ReEditFavouriteStoresVM : BaseViewModel
    {
        /// <summary>
        /// List item most recently picked up through DragStartingCommand. The drop commands act on
        /// it only while FavouriteStoresList still contains it, so once it has been placed and
        /// removed, a repeated drop of the same drag changes nothing.
        /// </summary>
        FavoriteStoresModel dragEvent;
        /// <summary>
        /// Record which slot a drag began in. A slot's drag-start command sets its own flag only
        /// when that slot holds a name, DragStartingCommand clears all six, and each drop command
        /// clears the flag it consumes. Drop commands test the flags in a fixed order and act on
        /// the first one they find set, so if two were set only the earlier slot would be used.
        /// </summary>
        bool IsDragFromFirst = false, IsDragFromSecond = false, IsDragFromThird = false, IsDragFromFourth = false, IsDragFromFifth = false, IsDragFromSixth = false;
        /// <summary>
        /// Drives the OK alert. It is set to true together with DisplayAlertOkMessage on network,
        /// server and response failures, and CommandOk sets it back to false.
        /// </summary>
        bool isAlertOk;
        public bool IsAlertOk
        {
            get { return isAlertOk; }
            set
            {
                isAlertOk = value;
                OnPropertyChanged("IsAlertOk");
            }
        }

        /// <summary>
        /// Stores still available to drag into a slot. Drop commands remove an item when it is
        /// placed and append a fresh model when a slot's store is returned, and CommandSortStores
        /// replaces the whole collection with a reordered copy.
        /// </summary>
        ObservableCollection<FavoriteStoresModel> favouriteStoresList;
        public ObservableCollection<FavoriteStoresModel> FavouriteStoresList
        {
            get { return favouriteStoresList; }
            set
            {
                favouriteStoresList = value;
                OnPropertyChanged("FavouriteStoresList");
            }
        }

        /// <summary>
        /// After GetFavoriteLists this refers to the same collection object as FavouriteStoresList.
        /// Adds and removes on one therefore show in the other until a sort assigns
        /// FavouriteStoresList a new collection.
        /// </summary>
        ObservableCollection<FavoriteStoresModel> defaultFavouriteStoresList;
        public ObservableCollection<FavoriteStoresModel> DefaultFavouriteStoresList
        {
            get { return defaultFavouriteStoresList; }
            set
            {
                defaultFavouriteStoresList = value;
                OnPropertyChanged("DefaultFavouriteStoresList");
            }
        }

        /// <summary>
        /// Separate copy of the loaded stores in the order the server sent them, which the drop
        /// commands never change. CommandSortStores rebuilds FavouriteStoresList from it when all
        /// six slots are empty.
        /// </summary>
        ObservableCollection<ByDefultFavoriteStoresModel> bedefaultFavouriteStoresList;
        public ObservableCollection<ByDefultFavoriteStoresModel> BeDefaultFavouriteStoresList
        {
            get { return bedefaultFavouriteStoresList; }
            set
            {
                bedefaultFavouriteStoresList = value;
                OnPropertyChanged("BeDefaultFavouriteStoresList");
            }
        }


        /// <summary>
        /// Each of the six slots is a display name here plus an Id in FirstId to SixthId. A null or
        /// empty name means the slot is free, and the commands that clear a slot also reset its Id
        /// to 0.
        /// </summary>
        string firstChoice;
        /// <summary>
        /// Per slot, the Optional flag shows the empty-slot placeholder and the Choice flag shows
        /// the filled view. Both start false, so neither view of a slot is visible until its name
        /// is first assigned.
        /// </summary>
        bool isFirstOptionalVisible, isSecondOptionalVisible, isFirstChoiceVisible, isSecondChoiceVisible;
        string secondChoice, thirdChoice, fourthChoice, fifthChoice, sixthChoice;
        bool isThirdOptionalVisible, isFourthOptionalVisible, isFifthOptionalVisible, isSixthOptionalVisible;
        bool isThirdChoiceVisible, isFourthChoiceVisible, isFifthChoiceVisible, isSixthChoiceVisible;
        /// <summary>
        /// Name of the store in slot one. The setter raises its own change and then sets both
        /// visibility flags, so after each assignment exactly one of IsFirstChoiceVisible and
        /// IsFirstOptionalVisible is true. For example, assigning null shows the placeholder.
        /// </summary>
        public string FirstChoice
        {
            get
            {
                return firstChoice;
            }
            set
            {
                firstChoice = value;
                OnPropertyChanged("FirstChoice");
                // The check reads the property after the field has been written, so it sees the
                // new value. An empty string counts as empty, the same as null.
                if (!string.IsNullOrEmpty(FirstChoice))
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
        /// Placeholder flag for an empty slot one. In this class it is written by the FirstChoice
        /// setter.
        /// </summary>
        public bool IsFirstOptionalVisible
        {
            get { return isFirstOptionalVisible; }
            set
            {
                isFirstOptionalVisible = value;
                OnPropertyChanged("IsFirstOptionalVisible");
            }
        }

        public bool IsSecondOptionalVisible
        {
            get { return isSecondOptionalVisible; }
            set
            {
                isSecondOptionalVisible = value;
                OnPropertyChanged("IsSecondOptionalVisible");
            }
        }

        public bool IsFirstChoiceVisible
        {
            get { return isFirstChoiceVisible; }
            set
            {
                isFirstChoiceVisible = value;
                OnPropertyChanged("IsFirstChoiceVisible");
            }
        }

        public bool IsSecondChoiceVisible
        {
            get { return isSecondChoiceVisible; }
            set
            {
                isSecondChoiceVisible = value;
                OnPropertyChanged("IsSecondChoiceVisible");
            }
        }
        /// <summary>
        /// Same pattern as FirstChoice, for slot two. A non-empty name shows the filled view and
        /// hides the placeholder, and null or empty does the reverse.
        /// </summary>
        public string SecondChoice
        {
            get
            {
                return secondChoice;
            }
            set
            {
                secondChoice = value;
                OnPropertyChanged("SecondChoice");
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
        /// Slot three name, with the same visibility toggling as the other slots.
        /// </summary>
        public string ThirdChoice
        {
            get
            {
                return thirdChoice;
            }
            set
            {
                thirdChoice = value;
                OnPropertyChanged("ThirdChoice");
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

        /// <summary>
        /// Slot four name, with the same visibility toggling as the other slots.
        /// </summary>
        public string FourthChoice
        {
            get
            {
                return fourthChoice;
            }
            set
            {
                fourthChoice = value;
                OnPropertyChanged("FourthChoice");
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
        /// <summary>
        /// Slot five name, with the same visibility toggling as the other slots.
        /// </summary>
        public string FifthChoice
        {
            get
            {
                return fifthChoice;
            }
            set
            {
                fifthChoice = value;
                OnPropertyChanged("FifthChoice");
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
        /// Slot six name, with the same visibility toggling as the other slots.
        /// </summary>
        public string SixthChoice
        {
            get
            {
                return sixthChoice;
            }
            set
            {
                sixthChoice = value;
                OnPropertyChanged("SixthChoice");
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
        /// Placeholder flags for slots three to six, each written by the setter of its slot's name.
        /// </summary>
        public bool IsThirdOptionalVisible
        {
            get { return isThirdOptionalVisible; }
            set
            {
                isThirdOptionalVisible = value;
                OnPropertyChanged("IsThirdOptionalVisible");
            }
        }

        public bool IsFourthOptionalVisible
        {
            get { return isFourthOptionalVisible; }
            set
            {
                isFourthOptionalVisible = value;
                OnPropertyChanged("IsFourthOptionalVisible");
            }
        }
        public bool IsFifthOptionalVisible
        {
            get { return isFifthOptionalVisible; }
            set
            {
                isFifthOptionalVisible = value;
                OnPropertyChanged("IsFifthOptionalVisible");
            }
        }

        public bool IsSixthOptionalVisible
        {
            get { return isSixthOptionalVisible; }
            set
            {
                isSixthOptionalVisible = value;
                OnPropertyChanged("IsSixthOptionalVisible");
            }
        }
        /// <summary>
        /// Filled-view flags for slots three to six, each the opposite of the matching placeholder
        /// flag after a name assignment.
        /// </summary>
        public bool IsThirdChoiceVisible
        {
            get { return isThirdChoiceVisible; }
            set
            {
                isThirdChoiceVisible = value;
                OnPropertyChanged("IsThirdChoiceVisible");
            }
        }


        public bool IsFourthChoiceVisible
        {
            get { return isFourthChoiceVisible; }
            set
            {
                isFourthChoiceVisible = value;
                OnPropertyChanged("IsFourthChoiceVisible");
            }
        }

        public bool IsFifthChoiceVisible
        {
            get { return isFifthChoiceVisible; }
            set
            {
                isFifthChoiceVisible = value;
                OnPropertyChanged("IsFifthChoiceVisible");
            }
        }
        public bool IsSixthChoiceVisible
        {
            get { return isSixthChoiceVisible; }
            set
            {
                isSixthChoiceVisible = value;
                OnPropertyChanged("IsSixthChoiceVisible");
            }
        }

        /// <summary>
        /// Store Ids of the six slots, in slot order. 0 marks an empty slot, and
        /// StoreFavouriteStores sends it as it is.
        /// </summary>
        int firstId, secondId, thirdId, fourthId, fifthId, sixthId;
        public int FirstId
        {
            get { return firstId; }
            set
            {
                firstId = value;
                OnPropertyChanged("FirstId");
            }
        }
        public int SecondId
        {
            get { return secondId; }
            set
            {
                secondId = value;
                OnPropertyChanged("SecondId");
            }
        }
        public int ThirdId
        {
            get { return thirdId; }
            set
            {
                thirdId = value;
                OnPropertyChanged("ThirdId");
            }
        }

        public int FourthId
        {
            get { return fourthId; }
            set
            {
                fourthId = value;
                OnPropertyChanged("FourthId");
            }
        }

        public int FifthId
        {
            get { return fifthId; }
            set
            {
                fifthId = value;
                OnPropertyChanged("FifthId");
            }
        }

        public int SixthId
        {
            get { return sixthId; }
            set
            {
                sixthId = value;
                OnPropertyChanged("SixthId");
            }
        }

        /// <summary>
        /// Set to true when a fetch or save ends without a usable result: a null response, missing
        /// Data, or a non-200 code. Nothing in this class sets it back to false.
        /// </summary>
        bool dataFetchFlag;
        public bool DataFetchFlag
        {
            get { return dataFetchFlag; }
            set
            {
                dataFetchFlag = value;
                OnPropertyChanged("DataFetchFlag");
            }
        }

        /// <summary>
        /// Icon shown on the sort button. It marks the order CommandSortStores last applied: the
        /// default icon for Id or server order, the up icon for names ascending, and the down icon
        /// for names descending.
        /// </summary>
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
                OnPropertyChanged("SortIcon");
            }
        }
        /// <summary>
        /// Position in the sort cycle. Because it is static, every instance of this view model
        /// shares it, and it keeps its value after the page is left. Its default is 0 and
        /// GetFavoriteLists resets it to 1. The next press sorts by name ascending from 1, by name
        /// descending from 2, and back to Id or server order from 0.
        /// </summary>
        public static int SortFlag { set; get; }
        /// <summary>
        /// Sets DisableMainGrid and the default sort icon but loads nothing. GetFavoriteLists,
        /// directly or through RemoveSelectedValuesPack, has to run before the list can be shown or
        /// sorted.
        /// </summary>
        public ReEditFavouriteStoresVM()
        {
            DisableMainGrid = true;
            SortIcon = AppResource.DefaultSortIcon;
        }
        /// <summary>
        /// Reloads the stores from the server, then removes each list entry whose Id equals the
        /// Bannerid of an item in the given collection. Items with no matching entry are skipped.
        /// The method is async void, so callers cannot await it, and the catch here handles its
        /// exceptions instead of passing them to the caller.
        /// </summary>
        public async void RemoveSelectedValuesPack(ObservableCollection<SelectedFavouriteStores> selectedFavouriteStores)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Awaited so that FavouriteStoresList has been reassigned before the loop
                    // runs. If the load leaves FavouriteStoresList null, as on a first load that
                    // returns no details, the lookup below throws and the catch reports it.
                    await GetFavoriteLists();
                    foreach (var item in selectedFavouriteStores)
                    {
                        // Matching is by Id only. FirstOrDefault returns null when no entry has
                        // that Bannerid, and only the first match is removed if the list holds
                        // duplicates.
                        FavoriteStoresModel selectedStore = FavouriteStoresList.FirstOrDefault(x => x.Id == item.Bannerid);
                        if (selectedStore != null)
                        {
                            FavouriteStoresList.Remove(selectedStore);
                        }
                    }
                }
                else
                {
                    // Offline: no request is made, and the OK alert shows the internet error text.
                    DisplayAlertOkMessage = AppResource.InternetError;
                    IsAlertOk = true;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }

        /// <summary>
        /// Fetches the store list and builds three collections from it: FavouriteStoresList and
        /// DefaultFavouriteStoresList, which are the same object, for dragging, and
        /// BeDefaultFavouriteStoresList as an untouched copy. The response is checked level by
        /// level. A 200 code with at least one detail fills the lists, a non-200 code shows the
        /// server's comment, null Data retries once when the refresh-token flag is set, and a null
        /// response only sets DataFetchFlag. The finally block clears IsLoader on every path.
        /// </summary>
        public async Task GetFavoriteLists()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // The loader stays on for the whole request. The finally block turns it off
                    // whether the call succeeds, fails or throws.
                    IsLoader = true;
                    // ConfigureAwait(false) means the rest of this method may continue on a pool
                    // thread rather than the UI thread. The collection adds below are queued to
                    // the main thread.
                    FavouriteStoresListResponseModel response = await amd.GetFavouriteLists<FavouriteStoresListResponseModel>(Utility.GetFavoriteList()).ConfigureAwait(false);
                    if (response != null)
                    {
                        if (response.Data != null)
                        {
                            if (response.Data.StoreList != null)
                            {
                                if (response.Data.StoreList.Code == 200)
                                {
                                    // A 200 code with a null or empty Details list falls through
                                    // without changing the collections, the sort state or
                                    // DataFetchFlag, so the previously shown list stays.
                                    if (response.Data.StoreList.Details != null && response.Data.StoreList.Details.Count > 0)
                                    {
                                        {
                                            // Replaced a few lines further down by the collection
                                            // being filled in the loop.
                                            FavouriteStoresList = new ObservableCollection<FavoriteStoresModel>();

                                            // Two parallel collections: one feeds the draggable
                                            // list, and the other keeps server order for
                                            // CommandSortStores to restore.
                                            ObservableCollection<FavoriteStoresModel> defaultavouriteStoresList = new ObservableCollection<FavoriteStoresModel>();
                                            ObservableCollection<ByDefultFavoriteStoresModel> bydefaultavouriteStoresList = new ObservableCollection<ByDefultFavoriteStoresModel>();
                                            foreach (DetailFavouriteStores detail in response.Data.StoreList.Details)
                                            {
                                                FavoriteStoresModel favouriteStore = new FavoriteStoresModel();

                                                // This copy carries whatever the
                                                // dragFifthStartingCommand field holds when the loop
                                                // runs: the Command last built by reading
                                                // DragFifthStartingCommand, or null if that property
                                                // has not been read yet. CommandSortStores does not
                                                // carry this command over when it rebuilds items
                                                // from these copies.
                                                ByDefultFavoriteStoresModel byDefultFavoriteStoresModel = new ByDefultFavoriteStoresModel();
                                                byDefultFavoriteStoresModel.Name = detail.Store_name;
                                                byDefultFavoriteStoresModel.Id = detail.Primary_id;
                                                byDefultFavoriteStoresModel.DragStartingCommand = dragFifthStartingCommand;

                                                favouriteStore.Name = detail.Store_name;
                                                favouriteStore.Id = detail.Primary_id;
                                                // The DragStartingCommand getter builds a new
                                                // Command on each read, so each item gets its own
                                                // instance and the dragStartingCommand field is
                                                // overwritten each time.
                                                favouriteStore.DragStartingCommand = DragStartingCommand;
                                                // The adds are posted to the main thread and run
                                                // later. The loop can finish, and the collections
                                                // below can be assigned, before they hold any items.
                                                // ObservableCollection change notifications then
                                                // update any bound view as each queued add runs.
                                                // Both adds sit in one callback, so each store
                                                // reaches the two collections together.
                                                MainThread.BeginInvokeOnMainThread(() =>
                                                {
                                                    defaultavouriteStoresList.Add(favouriteStore);
                                                    bydefaultavouriteStoresList.Add(byDefultFavoriteStoresModel);
                                                });
                                            }
                                            // FavouriteStoresList and DefaultFavouriteStoresList
                                            // get the same instance. Removing a store from the
                                            // draggable list therefore also removes it from
                                            // DefaultFavouriteStoresList.
                                            FavouriteStoresList = defaultavouriteStoresList;
                                            DefaultFavouriteStoresList = defaultavouriteStoresList;
                                            BeDefaultFavouriteStoresList = bydefaultavouriteStoresList;
                                        }

                                        // A fresh load resets the sort cycle. The list is in
                                        // server order, the icon is the default one, and the next
                                        // sort press orders by name ascending.
                                        SortFlag = 1;
                                        SortIcon = AppResource.DefaultSortIcon;
                                    }
                                }
                                else
                                {
                                    // Non-200 list code: the server's Comment becomes the alert
                                    // text, and the collections are left as they were.
                                    DataFetchFlag = true;
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = response.Data.StoreList.Comment;
                                }
                            }
                        }
                        else
                        {
                            // Null Data with the refresh flag set: the flag is cleared before the
                            // recursive call, so the retry cannot retry again. For example, the
                            // first call gets null Data with the flag true, clears it and retries.
                            // If the retry also gets null Data, the flag is now false and the
                            // server-issue alert is shown.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                // The nested call turns the loader on and off by itself. After it
                                // returns, this call's finally clears the loader again.
                                await GetFavoriteLists();
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }
                            // Runs after either branch, including after a successful retry, so any
                            // null-Data response leaves DataFetchFlag true.
                            DataFetchFlag = true;
                        }
                    }
                    else
                    {
                        // Null response: only DataFetchFlag is set, and no alert is shown.
                        DataFetchFlag = true;
                    }

                }
                else
                {
                    DisplayAlertOkMessage = AppResource.InternetError;
                    IsAlertOk = true;
                }

            }
            catch (Exception ex)
            {
                // Cleared here as well as in finally, so the loader is already off when
                // GlobalError runs.
                IsLoader = false;
                Utility.GlobalError(ex, "FavoriteStoreVM", "GetFavoriteLists");
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Saves the six slot Ids as one comma-separated string. On a 200 reply it records the page
        /// flow as done in Preferences and pushes the scanner dashboard. The response handling
        /// mirrors GetFavoriteLists: a non-200 code shows the server comment, null Data retries
        /// once when the refresh flag is set, and a null response only sets DataFetchFlag. The
        /// slots do not have to be filled; empty ones go out as 0.
        /// </summary>
        public async Task StoreFavouriteStores()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    // Ids are joined in slot order, with empty slots as 0. For example, slot one
                    // holding 12, slot two holding 7 and the rest empty gives 12,7,0,0,0,0.
                    string ids = FirstId.ToString() + "," + SecondId.ToString() + "," + ThirdId.ToString() + "," + FourthId.ToString() + "," + FifthId.ToString() + "," + SixthId.ToString();
                    // The joined Ids are wrapped in double-quote characters before they are passed
                    // to Utility.StoreFavouriteStores, so for the example above the argument is
                    // the text 12,7,0,0,0,0 with a quote character at each end.
                    StoreFavouriteStoresResponseModel response = await amd.StoreFavouriteList<StoreFavouriteStoresResponseModel>(Utility.StoreFavouriteStores("\"" + ids + "\""));
                    if (response != null)
                    {
                        if (response.Data != null)
                        {
                            if (response.Data.SaveFavouriteStore != null)
                            {
                                if (response.Data.SaveFavouriteStore.Code == 200)
                                {
                                    // CMDRegister later reads this PageFlow value to send the user
                                    // to ProfileView instead of SignUpView.
                                    Preferences.Set("PageFlow", (int)Utility.PageFlow.Done);
                                    // Pushes onto the current main page's navigation stack.
                                    // Because of ConfigureAwait(false), the finally block that
                                    // clears the loader may run off the UI thread.
                                    await Application.Current.MainPage.Navigation.PushAsync(new DashboatdScannerView()).ConfigureAwait(false);
                                }
                                else
                                {
                                    // Non-200 save code: the server's comment is shown, and the
                                    // user stays on this page with the slots unchanged.
                                    DataFetchFlag = true;
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = response.Data.SaveFavouriteStore.Comment;
                                }
                            }
                        }
                        else
                        {
                            // Same single-retry rule as in GetFavoriteLists: the flag is cleared
                            // before the retry, so a second null Data ends in the server-issue
                            // alert.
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
                            // Runs on both branches, so a null-Data save leaves DataFetchFlag true
                            // even when the retry succeeds.
                            DataFetchFlag = true;
                        }
                    }
                    else
                    {
                        // Null response: only DataFetchFlag is set, and no alert is shown.
                        DataFetchFlag = true;
                    }

                }
                else
                {
                    DisplayAlertOkMessage = AppResource.InternetError;
                    IsAlertOk = true;
                }

            }
            catch (Exception ex)
            {
                // Cleared here as well as in finally, so the loader is off before the error is
                // reported.
                IsLoader = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Opens the scanner dashboard as a new root page rather than pushing it onto the current
        /// stack.
        /// </summary>
        Command floatingScannerCommand;
        public Command FloatingScannerCommand
        {
            get
            {
                // Each read of the property builds a new Command and stores it in the backing
                // field. The other commands in this class follow the same pattern, so a binding
                // that reads the property twice gets two different instances.
                return floatingScannerCommand = new Command(() =>
                {
                    // Busy gate: a press while another gated action is running is ignored. The
                    // return sits outside the try, so it does not clear the flag that the other
                    // action holds.
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    try
                    {
                        // Assigning MainPage replaces the whole page hierarchy, so the current
                        // navigation stack, this page included, is discarded.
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
        /// Pops this page off the navigation stack when online. Offline, the page stays and the
        /// internet error alert is shown instead.
        /// </summary>
        Command cMDHome;
        public Command CMDHome
        {
            get
            {
                return cMDHome = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            // The busy gate stays set until the pop finishes, so repeated taps
                            // during the navigation are dropped.
                            await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(false);
                        }
                        else
                        {
                            DisplayAlertOkMessage = AppResource.InternetError;
                            IsAlertOk = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "FavoriteStoreVM", "CMDHome");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Sends the user to ProfileView once setup has been recorded as done, and to SignUpView
        /// otherwise. Both branches require network access.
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
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            // Reads the value StoreFavouriteStores writes on a successful save. It
                            // defaults to 0 when the key has never been set.
                            int pageFlow = Preferences.Get("PageFlow", 0);
                            if (pageFlow == (int)Utility.PageFlow.Done)
                            {
                                await PushAsync(new ProfileView()).ConfigureAwait(false);
                            }
                            else
                            {
                                // Awaited without ConfigureAwait(false), unlike the ProfileView
                                // branch, so the finally block resumes on the captured context.
                                await PushAsync(new SignUpView());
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
        /// Finish button: runs StoreFavouriteStores while holding the busy gate, so a second tap
        /// during the save is ignored. StoreFavouriteStores checks connectivity again by itself.
        /// </summary>
        Command commandFinishSetup;
        public Command CommandFinishSetup
        {
            get
            {
                return commandFinishSetup = new Command(async () =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            // StoreFavouriteStores catches its own exceptions, so this catch only
                            // sees errors raised outside that call.
                            await StoreFavouriteStores();
                        }
                        else
                        {
                            DisplayAlertOkMessage = AppResource.InternetError;
                            IsAlertOk = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "FavoriteStoreVM", "CommandFinishSetup");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }

                });
            }
        }


        /// <summary>
        /// Closes the OK alert by clearing IsAlertOk and emptying the message text.
        /// </summary>
        Command commandOk;
        public Command CommandOk
        {
            get
            {
                return commandOk = new Command(() =>
                {
                    try
                    {
                        // This return sits inside the try, so the finally still runs and clears
                        // IsBusyTask even when the press was skipped. The drag-start commands
                        // below have the same layout.
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        IsAlertOk = false;
                        DisplayAlertOkMessage = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                        IsBusyTask = false;
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Bound to each item in the draggable list. On drag start it vibrates, records the dragged
        /// item in dragEvent and clears all six IsDragFrom flags. The next drop is then handled as
        /// a drag from the list rather than from a slot.
        /// </summary>
        public Command DragStartingCommand
        {
            get
            {
                return dragStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        // param is the item passed in by the binding. A value of any other type
                        // gives null, and a null dragEvent is not found by the drop commands'
                        // Contains checks while the list holds no null entries.
                        dragEvent = param as FavoriteStoresModel;
                        IsDragFromFirst = IsDragFromSecond = IsDragFromThird = IsDragFromFourth = IsDragFromFifth = IsDragFromSixth = false;
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "FavoriteStoreVM", "DragStartingCommand");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Drop target for slot one. A drag from another slot swaps the two slots' names and Ids. A
        /// drag from the list places the item in slot one and sends any current occupant back to
        /// the list. If neither case applies, for example because the dragged item has already left
        /// the list, nothing changes.
        /// </summary>
        public ICommand FirstDropOverCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        // This handler swaps without checking whether slot one is empty. Dragging
                        // slot two here when slot one is empty moves slot two's store up and
                        // leaves slot two empty with Id 0.
                        if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            // Both names and both Ids are read into locals before any assignment,
                            // because each assignment replaces a value the other side still needs.
                            // For example, slot one A/4 and slot two B/9 become slot one B/9 and
                            // slot two A/4.
                            var tempName = FirstChoice;
                            var tempName1 = SecondChoice;
                            var tempId = FirstId;
                            var tempId1 = SecondId;
                            SecondChoice = tempName;
                            FirstChoice = tempName1;
                            FirstId = tempId1;
                            SecondId = tempId;
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            var tempName = ThirdChoice;
                            var tempName1 = FirstChoice;
                            var tempId = ThirdId;
                            var tempId1 = FirstId;
                            FirstChoice = tempName;
                            ThirdChoice = tempName1;
                            FirstId = tempId;
                            ThirdId = tempId1;
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            var tempName = FourthChoice;
                            var tempName1 = FirstChoice;
                            var tempId = FourthId;
                            var tempId1 = FirstId;
                            FirstChoice = tempName;
                            FourthChoice = tempName1;
                            FirstId = tempId;
                            FourthId = tempId1;
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            var tempName = FifthChoice;
                            var tempName1 = FirstChoice;
                            var tempId = FifthId;
                            var tempId1 = FirstId;
                            FirstChoice = tempName;
                            FifthChoice = tempName1;
                            FirstId = tempId;
                            FifthId = tempId1;
                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            var tempName = SixthChoice;
                            var tempName1 = FirstChoice;
                            var tempId = SixthId;
                            var tempId1 = FirstId;
                            FirstChoice = tempName;
                            SixthChoice = tempName1;
                            FirstId = tempId;
                            SixthId = tempId1;
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            // Slot one is empty, so the dragged item moves straight in and leaves
                            // the list.
                            if (string.IsNullOrEmpty(FirstChoice))
                            {
                                FirstChoice = dragEvent.Name;
                                FirstId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                            else
                            {
                                // Slot one is occupied, so the occupant goes back to the end of
                                // the list as a new model with a fresh drag command, and the
                                // dragged item takes its place. For example, with A/4 in slot one
                                // and C/9 dragged from the list, A/4 is appended to the list, slot
                                // one becomes C/9, and C/9 leaves the list.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = FirstId, Name = FirstChoice, DragStartingCommand = DragStartingCommand });
                                // Passing through null makes the setter show the placeholder
                                // before the new name brings back the filled view, so both states
                                // are notified in turn.
                                FirstChoice = null; FirstId = 0;
                                FirstChoice = dragEvent.Name;
                                FirstId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, "ValuesPackVM", "FirstDropOverCommand");
                    }
                });
            }
        }

        /// <summary>
        /// Drop target for slot two. A drag from another slot swaps only when slot two already
        /// holds a store; onto an empty slot two, the source flag is cleared and nothing moves. A
        /// drag from the list fills slot one first if it is empty, so the slots fill from the top.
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
                            // Target empty: the flag is already cleared, so the dragged slot keeps
                            // its store and the drop changes nothing.
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                var tempName = FirstChoice;
                                var tempName1 = SecondChoice;
                                var tempId = FirstId;
                                var tempId1 = SecondId;
                                SecondChoice = tempName;
                                FirstChoice = tempName1;
                                FirstId = tempId1;
                                SecondId = tempId;
                            }
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                var tempName = ThirdChoice;
                                var tempName1 = SecondChoice;
                                var tempId = ThirdId;
                                var tempId1 = SecondId;
                                ThirdChoice = tempName1;
                                SecondChoice = tempName;
                                ThirdId = tempId1;
                                SecondId = tempId;
                            }
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                var tempName = FourthChoice;
                                var tempName1 = SecondChoice;
                                var tempId = FourthId;
                                var tempId1 = SecondId;
                                FourthChoice = tempName1;
                                SecondChoice = tempName;
                                FourthId = tempId1;
                                SecondId = tempId;
                            }
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                var tempName = FifthChoice;
                                var tempName1 = SecondChoice;
                                var tempId = FifthId;
                                var tempId1 = SecondId;
                                FifthChoice = tempName1;
                                SecondChoice = tempName;
                                FifthId = tempId1;
                                SecondId = tempId;
                            }
                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            if (!string.IsNullOrEmpty(SecondChoice))
                            {
                                var tempName = SixthChoice;
                                var tempName1 = SecondChoice;
                                var tempId = SixthId;
                                var tempId1 = SecondId;
                                SixthChoice = tempName1;
                                SecondChoice = tempName;
                                SixthId = tempId1;
                                SecondId = tempId;
                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            // Slot two is empty, so the item goes to slot one when that is free
                            // and to slot two otherwise. For example, with both slots empty,
                            // dropping on slot two fills slot one.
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
                                // Slot two is occupied, so its store goes back to the list before
                                // the dragged item replaces it. This happens even when slot one is
                                // empty.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = SecondId, Name = SecondChoice, DragStartingCommand = DragStartingCommand });
                                SecondChoice = null; SecondId = 0;
                                SecondChoice = dragEvent.Name;
                                SecondId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, "ValuesPackVM", "SecondDropOverCommand");
                    }
                });
            }
        }

        /// <summary>
        /// Drop target for slot three, with the same rules as slot two. Slot-to-slot drags swap
        /// only into an occupied slot three, and list drags onto an empty slot three move up to the
        /// first free slot among one and two.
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
                            // The target must be filled: dropping slot one onto an empty slot
                            // three only clears IsDragFromFirst.
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                var tempName = FirstChoice;
                                var tempName1 = ThirdChoice;
                                var tempId = FirstId;
                                var tempId1 = ThirdId;
                                ThirdChoice = tempName;
                                FirstChoice = tempName1;
                                ThirdId = tempId;
                                FirstId = tempId1;
                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            // Same swap as for slot one, here between slots two and three, and
                            // again only into a filled slot three.
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                var tempName = SecondChoice;
                                var tempName1 = ThirdChoice;
                                var tempId = SecondId;
                                var tempId1 = ThirdId;
                                ThirdChoice = tempName;
                                SecondChoice = tempName1;
                                ThirdId = tempId;
                                SecondId = tempId1;
                            }
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                var tempName = FourthChoice;
                                var tempName1 = ThirdChoice;
                                var tempId = FourthId;
                                var tempId1 = ThirdId;
                                ThirdChoice = tempName;
                                FourthChoice = tempName1;
                                ThirdId = tempId;
                                FourthId = tempId1;
                            }
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                var tempName = FifthChoice;
                                var tempName1 = ThirdChoice;
                                var tempId = FifthId;
                                var tempId1 = ThirdId;
                                ThirdChoice = tempName;
                                FifthChoice = tempName1;
                                ThirdId = tempId;
                                FifthId = tempId1;
                            }
                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            if (!string.IsNullOrEmpty(ThirdChoice))
                            {
                                var tempName = SixthChoice;
                                var tempName1 = ThirdChoice;
                                var tempId = SixthId;
                                var tempId1 = ThirdId;
                                ThirdChoice = tempName;
                                SixthChoice = tempName1;
                                ThirdId = tempId;
                                SixthId = tempId1;
                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            // Slot three is empty, so the item may land higher up. It goes to slot
                            // one when slots one and two are both empty, to slot two when only
                            // slot two is empty, and to slot three otherwise.
                            if (string.IsNullOrEmpty(ThirdChoice))
                            {
                                // With slot one empty but slot two filled, neither earlier test
                                // matches, so the item lands in slot three and the gap in slot one
                                // stays. For example, slot one A with slot two empty, dropped on
                                // slot three, puts the item in slot two.
                                if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice))
                                {
                                    FirstChoice = dragEvent.Name;
                                    FirstId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else if (string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(FirstChoice))
                                {
                                    SecondChoice = dragEvent.Name;
                                    SecondId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                                else
                                {
                                    ThirdChoice = dragEvent.Name;
                                    ThirdId = dragEvent.Id;
                                    FavouriteStoresList.Remove(dragEvent);
                                }
                            }
                            else
                            {
                                // Slot three is occupied, so its store returns to the list and the
                                // dragged item takes its place, as in slot one's handler.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = ThirdId, Name = ThirdChoice, DragStartingCommand = DragStartingCommand });
                                ThirdChoice = null; ThirdId = 0;
                                ThirdChoice = dragEvent.Name;
                                ThirdId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, "ValuesPackVM", "ThirdDropOverCommand");
                    }
                });
            }
        }

        /// <summary>
        /// Drop target for slot four. Slot-to-slot drags swap only into an occupied slot four. List
        /// drags onto an empty slot four go to the first free slot above it, but only when slots
        /// one to three are a filled run followed by empties.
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
                            // An empty slot four is not a swap target: only IsDragFromFirst is
                            // cleared.
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                var tempName = FirstChoice;
                                var tempName1 = FourthChoice;
                                var tempId = FirstId;
                                var tempId1 = FourthId;
                                FourthChoice = tempName;
                                FirstChoice = tempName1;
                                FourthId = tempId;
                                FirstId = tempId1;
                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                var tempName = SecondChoice;
                                var tempName1 = FourthChoice;
                                var tempId = SecondId;
                                var tempId1 = FourthId;
                                FourthChoice = tempName;
                                SecondChoice = tempName1;
                                FourthId = tempId;
                                SecondId = tempId1;
                            }
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                var tempName = ThirdChoice;
                                var tempName1 = FourthChoice;
                                var tempId = ThirdId;
                                var tempId1 = FourthId;
                                FourthChoice = tempName;
                                ThirdChoice = tempName1;
                                FourthId = tempId;
                                ThirdId = tempId1;
                            }
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                var tempName = FifthChoice;
                                var tempName1 = FourthChoice;
                                var tempId = FifthId;
                                var tempId1 = FourthId;
                                FourthChoice = tempName;
                                FifthChoice = tempName1;
                                FourthId = tempId;
                                FifthId = tempId1;
                            }
                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            if (!string.IsNullOrEmpty(FourthChoice))
                            {
                                var tempName = SixthChoice;
                                var tempName1 = FourthChoice;
                                var tempId = SixthId;
                                var tempId1 = FourthId;
                                FourthChoice = tempName;
                                SixthChoice = tempName1;
                                FourthId = tempId;
                                SixthId = tempId1;
                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            // Slot four is empty, so the item may land in an earlier slot
                            // depending on how slots one to three are filled.
                            if (string.IsNullOrEmpty(FourthChoice))
                            {
                                // The tests match the patterns empty-empty-empty,
                                // filled-empty-empty and filled-filled-empty for slots one to
                                // three and fill the first free slot. Any other pattern, such as
                                // slot two empty with slot three filled, puts the item in slot
                                // four itself. For example, with slots one and two filled and slot
                                // three empty, a drop on slot four fills slot three.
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
                                // Slot four is occupied, so its store returns to the end of the
                                // list and the dragged item replaces it.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = FourthId, Name = FourthChoice, DragStartingCommand = DragStartingCommand });
                                FourthChoice = null; FourthId = 0;
                                FourthChoice = dragEvent.Name;
                                FourthId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, "ValuesPackVM", "ThirdDropOverCommand");
                    }
                });
            }
        }
        /// <summary>
        /// Drop target for slot five, using the same scheme as slot four extended to the four slots
        /// above it.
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
                            // Swaps with slot one only when slot five already holds a store.
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                var tempName = FirstChoice;
                                var tempName1 = FifthChoice;
                                var tempId = FirstId;
                                var tempId1 = FifthId;
                                FifthChoice = tempName;
                                FirstChoice = tempName1;
                                FifthId = tempId;
                                FirstId = tempId1;
                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                var tempName = SecondChoice;
                                var tempName1 = FifthChoice;
                                var tempId = SecondId;
                                var tempId1 = FifthId;
                                FifthChoice = tempName;
                                SecondChoice = tempName1;
                                FifthId = tempId;
                                SecondId = tempId1;
                            }
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                var tempName = ThirdChoice;
                                var tempName1 = FifthChoice;
                                var tempId = ThirdId;
                                var tempId1 = FifthId;
                                FifthChoice = tempName;
                                ThirdChoice = tempName1;
                                FifthId = tempId;
                                ThirdId = tempId1;
                            }
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                var tempName = FourthChoice;
                                var tempName1 = FifthChoice;
                                var tempId = FourthId;
                                var tempId1 = FifthId;
                                FifthChoice = tempName;
                                FourthChoice = tempName1;
                                FifthId = tempId;
                                FourthId = tempId1;
                            }
                        }
                        else if (IsDragFromSixth)
                        {
                            IsDragFromSixth = false;
                            if (!string.IsNullOrEmpty(FifthChoice))
                            {
                                var tempName = SixthChoice;
                                var tempName1 = FifthChoice;
                                var tempId = SixthId;
                                var tempId1 = FifthId;
                                FifthChoice = tempName;
                                SixthChoice = tempName1;
                                FifthId = tempId;
                                SixthId = tempId1;
                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            // Slot five is empty, so the item may move up into an earlier free
                            // slot.
                            if (string.IsNullOrEmpty(FifthChoice))
                            {
                                // The item fills slot one, two, three or four when slots one to
                                // four are a filled run followed by empties; otherwise it goes
                                // into slot five. For example, with slots one to three filled and
                                // slot four empty, a drop on slot five fills slot four.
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
                                // Slot five is occupied, so its store returns to the list and the
                                // dragged item replaces it.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = FifthId, Name = FifthChoice, DragStartingCommand = DragStartingCommand });
                                FifthChoice = null; FifthId = 0;
                                FifthChoice = dragEvent.Name;
                                FifthId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, "ValuesPackVM", "ThirdDropOverCommand");
                    }
                });
            }
        }

        /// <summary>
        /// Drop target for slot six, using the same scheme with the five slots above it.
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
                            // Swaps with slot one only when slot six already holds a store.
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                var tempName = FirstChoice;
                                var tempName1 = SixthChoice;
                                var tempId = FirstId;
                                var tempId1 = SixthId;
                                SixthChoice = tempName;
                                FirstChoice = tempName1;
                                SixthId = tempId;
                                FirstId = tempId1;
                            }
                        }
                        else if (IsDragFromSecond)
                        {
                            IsDragFromSecond = false;
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                var tempName = SecondChoice;
                                var tempName1 = SixthChoice;
                                var tempId = SecondId;
                                var tempId1 = SixthId;
                                SixthChoice = tempName;
                                SecondChoice = tempName1;
                                SixthId = tempId;
                                SecondId = tempId1;
                            }
                        }
                        else if (IsDragFromThird)
                        {
                            IsDragFromThird = false;
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                var tempName = ThirdChoice;
                                var tempName1 = SixthChoice;
                                var tempId = ThirdId;
                                var tempId1 = SixthId;
                                SixthChoice = tempName;
                                ThirdChoice = tempName1;
                                SixthId = tempId;
                                ThirdId = tempId1;
                            }
                        }
                        else if (IsDragFromFourth)
                        {
                            IsDragFromFourth = false;
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                var tempName = FourthChoice;
                                var tempName1 = SixthChoice;
                                var tempId = FourthId;
                                var tempId1 = SixthId;
                                SixthChoice = tempName;
                                FourthChoice = tempName1;
                                SixthId = tempId;
                                FourthId = tempId1;
                            }
                        }
                        else if (IsDragFromFifth)
                        {
                            IsDragFromFifth = false;
                            if (!string.IsNullOrEmpty(SixthChoice))
                            {
                                var tempName = FifthChoice;
                                var tempName1 = SixthChoice;
                                var tempId = FifthId;
                                var tempId1 = SixthId;
                                SixthChoice = tempName;
                                FifthChoice = tempName1;
                                SixthId = tempId;
                                FifthId = tempId1;
                            }
                        }
                        else if (FavouriteStoresList.Contains(dragEvent))
                        {
                            // Slot six is empty, so the item may move up into an earlier free
                            // slot.
                            if (string.IsNullOrEmpty(SixthChoice))
                            {
                                // With slots one to five all filled, only the final else is left,
                                // so the item lands in slot six. Slots one and three filled with
                                // slot two empty also ends in slot six, because no filled-run
                                // pattern matches.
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
                                // Slot six is occupied, so its store returns to the list and the
                                // dragged item replaces it.
                                FavouriteStoresList.Add(new FavoriteStoresModel { Id = SixthId, Name = SixthChoice, DragStartingCommand = DragStartingCommand });
                                SixthChoice = null; SixthId = 0;
                                SixthChoice = dragEvent.Name;
                                SixthId = dragEvent.Id;
                                FavouriteStoresList.Remove(dragEvent);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, "ValuesPackVM", "ThirdDropOverCommand");
                    }
                });
            }
        }

        /// <summary>
        /// Drop target for the store list. A drag that started in a slot sends that slot's store to
        /// the end of the list, clears the slot, and then moves later slots up one place to close
        /// the gap. A list item dropped back on the list matches no branch and changes nothing.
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
                            // The flag is cleared first, so a later drop does not treat the drag
                            // as coming from slot one again.
                            IsDragFromFirst = false;
                            // The returned store gets a new model with a fresh
                            // DragStartingCommand, so it can be dragged again like any loaded
                            // item.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = FirstId, Name = FirstChoice, DragStartingCommand = DragStartingCommand });
                            FirstChoice = null; FirstId = 0;
                            // Slots move up only in the listed patterns, where the slots after the
                            // cleared one are a filled run followed by empties. For example, with
                            // A, B, C, D in slots one to four, dragging slot one out appends A to
                            // the list and leaves B, C, D in slots one to three with slot four
                            // empty. If slot two is empty, nothing moves and slot one stays empty.
                            if (!string.IsNullOrEmpty(SecondChoice) && !string.IsNullOrEmpty(ThirdChoice) && !string.IsNullOrEmpty(FourthChoice) && !string.IsNullOrEmpty(FifthChoice) && !string.IsNullOrEmpty(SixthChoice))
                            {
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
                            // Slot two gets the same return-and-shift for slots three to six. If
                            // slot three is empty, nothing moves up.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = SecondId, Name = SecondChoice, DragStartingCommand = DragStartingCommand });
                            SecondChoice = null; SecondId = 0;
                            IsDragFromSecond = false;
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
                            // Slot three: slots four to six move up one place when they form a
                            // filled run.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = ThirdId, Name = ThirdChoice, DragStartingCommand = DragStartingCommand });
                            ThirdChoice = null; ThirdId = 0;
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
                            // Slot four: slots five and six move up one place.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = FourthId, Name = FourthChoice, DragStartingCommand = DragStartingCommand });
                            FourthChoice = null; FourthId = 0;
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
                            // Slot five: only slot six can move up.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = FifthId, Name = FifthChoice, DragStartingCommand = DragStartingCommand });
                            FifthChoice = null; FifthId = 0;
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
                            // Slot six has nothing after it, so it is only cleared.
                            FavouriteStoresList.Add(new FavoriteStoresModel { Id = SixthId, Name = SixthChoice, DragStartingCommand = DragStartingCommand });
                            SixthChoice = null; SixthId = 0;
                            IsDragFromSixth = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, "ValuesPackVM", "ListDropOverCommand");
                    }
                });
            }
        }

        /// <summary>
        /// Drag start for slot one. It vibrates, and it marks the drag as coming from slot one only
        /// when the slot holds a store, so dragging an empty slot sets no source flag. It leaves
        /// the other five flags and dragEvent unchanged.
        /// </summary>
        public Command DragFirstStartingCommand
        {
            get
            {
                return dragFirstStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        // An empty slot one clears its own flag, so a drop after dragging it is
                        // handled by the list-item branch, or ignored.
                        if (!string.IsNullOrEmpty(FirstChoice))
                        {
                            IsDragFromFirst = true;
                        }
                        else
                        {
                            IsDragFromFirst = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "ValuesPackVM", "DragFirstStartingCommand");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Same as DragFirstStartingCommand, for slot two.
        /// </summary>
        public Command DragSecondStartingCommand
        {
            get
            {
                return dragSecondStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        if (!string.IsNullOrEmpty(SecondChoice))
                        {
                            IsDragFromSecond = true;
                        }
                        else
                        {
                            IsDragFromSecond = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "ValuesPackVM", "DragSecondStartingCommand");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Same as DragFirstStartingCommand, for slot three.
        /// </summary>
        public Command DragThirdStartingCommand
        {
            get
            {
                return dragThirdStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        if (!string.IsNullOrEmpty(ThirdChoice))
                        {
                            IsDragFromThird = true;
                        }
                        else
                        {
                            IsDragFromThird = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "ValuesPackVM", "DragThirdStartingCommand");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Same as DragFirstStartingCommand, for slot four.
        /// </summary>
        public Command DragFourthStartingCommand
        {
            get
            {
                return dragFourthStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        if (!string.IsNullOrEmpty(FourthChoice))
                        {
                            IsDragFromFourth = true;
                        }
                        else
                        {
                            IsDragFromFourth = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "ValuesPackVM", "DragFourthStartingCommand");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Same as DragFirstStartingCommand, for slot five. Its backing field is also what
        /// GetFavoriteLists attaches to the BeDefaultFavouriteStoresList copies.
        /// </summary>
        public Command DragFifthStartingCommand
        {
            get
            {
                return dragFifthStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        if (!string.IsNullOrEmpty(FifthChoice))
                        {
                            IsDragFromFifth = true;
                        }
                        else
                        {
                            IsDragFromFifth = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "ValuesPackVM", "DragFifthStartingCommand");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Same as DragFirstStartingCommand, for slot six.
        /// </summary>
        public Command DragSixthStartingCommand
        {
            get
            {
                return dragSixthStartingCommand = new Command((param) =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        Vibrate();
                        if (!string.IsNullOrEmpty(SixthChoice))
                        {
                            IsDragFromSixth = true;
                        }
                        else
                        {
                            IsDragFromSixth = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "ValuesPackVM", "DragFifthStartingCommand");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Backing fields for the drag-start commands. Each is overwritten whenever its property is
        /// read, and GetFavoriteLists reads dragFifthStartingCommand as it stands at that moment.
        /// </summary>
        Command dragStartingCommand;
        Command dragFirstStartingCommand, dragSecondStartingCommand, dragThirdStartingCommand, dragFourthStartingCommand, dragFifthStartingCommand, dragSixthStartingCommand;

        /// <summary>
        /// Cycles the list order on each press: from SortFlag 1 to names ascending, from 2 to names
        /// descending, and from 0 back to Id order, or server order when no slot is filled. The
        /// reorder is queued to the main thread, while SortFlag, SortIcon and the loader and busy
        /// flags change at once. The flags are therefore cleared before the queued reorder has run.
        /// </summary>
        Command commandSortStores;
        public Command CommandSortStores
        {
            get
            {
                return commandSortStores = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }
                    IsBusyTask = true;
                    try
                    {
                        // Nothing to sort before the first successful load. This return still
                        // passes through finally, which clears IsLoader and IsBusyTask.
                        if (FavouriteStoresList == null || BeDefaultFavouriteStoresList == null) { return; }
                        IsLoader = true;
                        switch (SortFlag)
                        {
                            case 0:
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    // When every slot is empty, the list is rebuilt from
                                    // BeDefaultFavouriteStoresList, which gives server order, and
                                    // the return skips the Id sort. Otherwise the current list is
                                    // ordered by Id ascending; for example, Ids 9, 3, 5 become 3,
                                    // 5, 9.
                                    if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(sixthChoice))
                                    {
                                        // Setting null first raises a change for the empty state
                                        // before the rebuilt list is assigned.
                                        FavouriteStoresList = null;
                                        ObservableCollection<FavoriteStoresModel> temp = new ObservableCollection<FavoriteStoresModel>();
                                        foreach (var defaultList in BeDefaultFavouriteStoresList)
                                        {
                                            FavoriteStoresModel modelClass = new FavoriteStoresModel();
                                            modelClass.Id = defaultList.Id;
                                            modelClass.Name = defaultList.Name;
                                            // Rebuilt items get the list-item drag command, not
                                            // the command held by the copies they come from.
                                            modelClass.DragStartingCommand = DragStartingCommand;
                                            temp.Add(modelClass);
                                        }
                                        FavouriteStoresList = temp;
                                        return;
                                    }
                                    // A new collection is assigned, so from here on
                                    // FavouriteStoresList and DefaultFavouriteStoresList are
                                    // separate objects.
                                    FavouriteStoresList = new ObservableCollection<FavoriteStoresModel>(FavouriteStoresList.OrderBy(x => x.Id));
                                });
                                // The next press sorts by name ascending, and the default icon
                                // marks the Id or server order just applied.
                                SortFlag = 1;
                                SortIcon = AppResource.DefaultSortIcon;
                                break;
                            case 1:
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    // With no slot filled, the list is first rebuilt from server
                                    // order. There is no return here, so the rebuilt list is then
                                    // sorted by name ascending. For example, Pear, Apple, Fig
                                    // becomes Apple, Fig, Pear under the default string
                                    // comparison.
                                    if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(sixthChoice))
                                    {
                                        FavouriteStoresList = null;
                                        ObservableCollection<FavoriteStoresModel> temp = new ObservableCollection<FavoriteStoresModel>();
                                        foreach (var defaultList in BeDefaultFavouriteStoresList)
                                        {
                                            FavoriteStoresModel modelClass = new FavoriteStoresModel();
                                            modelClass.Id = defaultList.Id;
                                            modelClass.Name = defaultList.Name;
                                            modelClass.DragStartingCommand = DragStartingCommand;
                                            temp.Add(modelClass);
                                        }
                                        FavouriteStoresList = temp;
                                    }
                                    // Sorts whichever list is current, either the rebuilt one or
                                    // the one the user is working with.
                                    FavouriteStoresList = new ObservableCollection<FavoriteStoresModel>(FavouriteStoresList.OrderBy(x => x.Name));
                                });
                                // The next press sorts descending, and the up icon marks the
                                // ascending order just applied.
                                SortFlag = 2;
                                SortIcon = AppResource.UpSortIcon;
                                break;
                            case 2:
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    // Same rebuild rule as in case 1, followed by a descending
                                    // name sort. For example, Apple, Fig, Pear becomes Pear, Fig,
                                    // Apple.
                                    if (string.IsNullOrEmpty(FirstChoice) && string.IsNullOrEmpty(SecondChoice) && string.IsNullOrEmpty(ThirdChoice) && string.IsNullOrEmpty(FourthChoice) && string.IsNullOrEmpty(FifthChoice) && string.IsNullOrEmpty(sixthChoice))
                                    {
                                        FavouriteStoresList = null;
                                        ObservableCollection<FavoriteStoresModel> temp = new ObservableCollection<FavoriteStoresModel>();
                                        foreach (var defaultList in BeDefaultFavouriteStoresList)
                                        {
                                            FavoriteStoresModel modelClass = new FavoriteStoresModel();
                                            modelClass.Id = defaultList.Id;
                                            modelClass.Name = defaultList.Name;
                                            modelClass.DragStartingCommand = DragStartingCommand;
                                            temp.Add(modelClass);
                                        }
                                        FavouriteStoresList = temp;
                                    }
                                    FavouriteStoresList = new ObservableCollection<FavoriteStoresModel>(FavouriteStoresList.OrderByDescending(x => x.Name));
                                });
                                // The next press goes back to Id or server order, and the down
                                // icon marks the descending order just applied.
                                SortFlag = 0;
                                SortIcon = AppResource.DownSortIcon;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Both flags are cleared here and again in finally, so a later press is
                        // accepted even after an error.
                        IsLoader = false;
                        IsBusyTask = false;
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        // Runs as soon as the switch has queued its work, so the loader and the
                        // busy gate are released before the queued reorder runs on the main
                        // thread.
                        IsLoader = false;
                        IsBusyTask = false;
                    }

                });
            }
        }

        /// <summary>
        /// Opens the favourite-stores help page in the system browser when CheckInternet reports a
        /// connection.
        /// </summary>
        Command commandHelp;
        public Command CommandHelp
        {
            get
            {
                return commandHelp = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }
                        IsBusyTask = true;
                        if (CheckInternet())
                        {
                            // OpenAsync is not awaited, so the finally block clears IsBusyTask as
                            // soon as the open has started rather than when the browser appears.
                            Browser.OpenAsync("https://www.storesapp.example/help-favoritestores");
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
    }
}
