/*
 * Drives the saved-lists screen: it loads the saved lists from the server into SavedListItems,
 * creates and removes lists, and moves to a list's detail page, the scanner dashboard, or the
 * profile or sign-up pages. Every server call first checks Connectivity.NetworkAccess. When
 * offline, or on some failures, it raises the shared OK alert through IsAlertOk and
 * DisplayAlertOkMessage and sets Flag, which CommandOkPop reads when that alert is closed. Most
 * commands share the inherited IsBusyTask flag as a guard against overlapping taps. Creating and
 * removing a list both end by reloading the list, and two stored preference flags decide which tip
 * popups show, while a voice path records speech and passes the recognized text on for
 * suggestions.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using SOLNERIO.Views;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Utilities;
using SOLNERIO.Resources;
using Microsoft.Maui.ApplicationModel;

namespace SOLNERIO.ViewModels
{
    public partial class ListsViewModel : BaseViewModel
    {
        #region declration
        /// <summary>
        /// Sound-wave icon states: ListenWithNavigate turns Start on and Stop off, and both speech
        /// outcomes in ListenthatWithNavigate swap them back.
        /// </summary>
        bool isSoundWaveStart;
        //To activate the Soundwave icon
        bool isSoundWaveStop;
        //To activate the stop Soundwave icon


        int repeatCount;


        bool isAnimate;
        /// <summary>
        /// Voice to seacrh popup
        /// </summary>
        bool isVoiceToSearchPopup;

        /// <summary>
        /// Backing list for the screen; ManageSavedList replaces it with a fresh collection on each
        /// non-empty load and fills it through the main thread.
        /// </summary>
        ObservableCollection<Models.ListItem> savedListItems;
        /// <summary>
        /// iswelcome and isAddPlusViewPopup are the two tip popups; isAlertOk is the shared OK
        /// alert, and isAlertOkPop is only ever cleared, together with it, when Flag is 2.
        /// </summary>
        bool iswelcome, isAddPlusViewPopup, isAlertOk, isAlertOkPop;
        /// <summary>
        /// Icon sources for the two option circles of the add popup; NormalFavCircleList and
        /// NormalAllCircleList each set exactly one of them to the green check.
        /// </summary>
        string listFavNormalCircle;
        string listAllNormalCircle;
        /// <summary>
        /// Which of the two add panels shows; the circle commands keep them mutually exclusive, and
        /// GetData hides both.
        /// </summary>
        bool isAddNewListVisible, isExistingListVisible;
        /// <summary>
        /// backgroundColour is not set on its own by the screen logic; it follows newListName
        /// through the NewListName setter.
        /// </summary>
        string newListName,backgroundColour;
        /// <summary>
        /// 0 until an alert path sets it: 1 for offline and most alerts, 2 when the saved-list
        /// fetch returns no content at all. Nothing in this class sets it back to 0.
        /// </summary>
        private int flag = 0;

        /// <summary>
        /// Starts with the main grid disabled and the add-list panel hidden, both properties
        /// inherited from BaseViewModel. Errors are reported through Utility.GlobalError rather
        /// than thrown.
        /// </summary>
        public ListsViewModel()
        {
            try
            {
                DisableMainGrid = true;
               IsAddListVisible = false;
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "ListsViewModel", "Constructor");
            }
        }

        #endregion

        #region  Bindable Property
        public bool IsSoundWaveStart
        {
            get => isSoundWaveStart;
            set
            {
                isSoundWaveStart = value;
                OnPropertyChanged();
            }
        }
        public bool IsSoundWaveStop
        {
            get => isSoundWaveStop;
            set
            {
                isSoundWaveStop = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Set to -1 while listening and to 0 once recognition ends, whether it succeeded or
        /// failed.
        /// </summary>
        public int RepeatCount
        {
            get => repeatCount;
            set
            {
                repeatCount = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Set true when listening starts and false at either recognition outcome.
        /// </summary>
        public bool IsAnimate
        {
            get => isAnimate;
            set
            {
                isAnimate = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Voice to seacrh popup
        /// </summary>
        public bool IsVoiceToSearchPopup
        {
            get => isVoiceToSearchPopup;
            set
            {
                isVoiceToSearchPopup = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Assigning a new collection raises a change for the whole property, so bound views switch
        /// to the new instance; later Add and Clear calls raise collection events instead.
        /// </summary>
        public ObservableCollection<Models.ListItem> SavedListItems
        {
            get => savedListItems;
            set
            {
                savedListItems = value;
                OnPropertyChanged(nameof(SavedListItems));
            }
        }
        public bool Iswelcome
        {
            get
            {
                return iswelcome;
            }
            set
            {
                iswelcome = value;
                OnPropertyChanged();
            }
        }
        public bool IsAddPlusViewPopup
        {
            get
            {
                return isAddPlusViewPopup;
            }
            set
            {
                isAddPlusViewPopup = value;
                OnPropertyChanged("IsAddPlusViewPopup");
            }
        }
        public bool IsAlertOk
        {
            get => isAlertOk;
            set
            {
                isAlertOk = value;
                OnPropertyChanged("IsAlertOk");
            }
        }
        /// <summary>
        /// Nothing in this class sets this true; CommandOkPop clears it when Flag is 2.
        /// </summary>
        public bool IsAlertOkPop
        {
            get => isAlertOkPop;
            set
            {
                isAlertOkPop = value;
                OnPropertyChanged("IsAlertOkPop");
            }
        }
        public string ListFavNormalCircle
        {
            get => listFavNormalCircle;
            set
            {
                listFavNormalCircle = value;
                OnPropertyChanged();
            }
        }
        public string ListAllNormalCircle
        {
            get => listAllNormalCircle;
            set
            {
                listAllNormalCircle = value;
                OnPropertyChanged();
            }
        }
        public bool IsAddNewListVisible
        {
            get => isAddNewListVisible;
            set
            {
                isAddNewListVisible = value;
                OnPropertyChanged();
            }
        }
        public bool IsExistingListVisible
        {
            get => isExistingListVisible;
            set
            {
                isExistingListVisible = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Setting the name also recolours the submit button: typing "Snacks" sets
        /// BtnSuccessBackground, while setting it to empty or null restores BtnBackgrund. Because
        /// CreateNewList, ListCloseCommand and NormalAllCircleList clear the name, each of them
        /// also resets the colour.
        /// </summary>
        public string NewListName
        {
            get => newListName;
            set
            {
                newListName = value;
                OnPropertyChanged(nameof(NewListName));
            
                if(!string.IsNullOrEmpty(NewListName))
                    BackgroundColour = AppResource.BtnSuccessBackground;
                else
                    BackgroundColour = AppResource.BtnBackgrund;
            }
        }
        public string BackgroundColour
        {
            get => backgroundColour;
            set
            {
                backgroundColour = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Read only by CommandOkPop, to decide which alert flags to clear.
        /// </summary>
        public int Flag { get=> flag; set { flag = value; OnPropertyChanged(); } }
        #endregion

        #region Listen to search Command
        /// <summary>
        /// The MVVM toolkit generates a ListenWithNavigateCommand from this method. It sets the
        /// listening visuals before awaiting the session, and passes no cancellation token, so the
        /// session runs until recognition ends.
        /// </summary>
        [RelayCommand]
        public async Task ListenWithNavigate()
        {
            RepeatCount = -1;
            IsAnimate = true;
            IsVoiceToSearchPopup = true;
            IsSoundWaveStop = false;
            IsSoundWaveStart = true;
            await ListenthatWithNavigate(CancellationToken.None);
        }
        /// <summary>
        /// Runs one speech-to-text session in US English and hands the final text to
        /// SpeechShowSuggestions. Any earlier session is stopped first so only one recording is
        /// active; permission is then requested and, if refused, a toast is shown and the method
        /// returns.
        /// </summary>
        public async Task ListenthatWithNavigate(CancellationToken cancellationToken)
        {
            try
            {
                Vibrate();
                IsAnimate = true;
                SearchPopText = string.Empty;
                RepeatCount = -1;
                IsAnimate = true;

                // Stops a session that may still be running before the new one starts.
                await SpeechToText.StopListenAsync();
                if (!await SpeechToText.RequestPermissions(cancellationToken))
                {
                    await Toast.Make("Permission not granted", ToastDuration.Short).Show(cancellationToken);
                    return;
                }

                // Partial results arrive through the Progress callback and are appended with a
                // trailing space, so partials "buy" and "milk" leave RecognitionTextSpeech ending
                // in "buy milk "; the text is not cleared here.
                var isRecognized = await SpeechToText.ListenAsync(CultureInfo.GetCultureInfo("en-US"),
                    new Progress<string>(partialText =>
                    {
                        RecognitionTextSpeech += partialText + " ";
                    }), cancellationToken);

                // On success the final recognized text, not the accumulated partials, becomes
                // SearchPopText and drives the suggestions.
                if (isRecognized.IsSuccessful)
                {
                    RepeatCount = 0;
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    IsAnimate = false;
                    SpeekIsOn = true;
                    SearchPopText = isRecognized.Text;
                    await SpeechShowSuggestions(isRecognized.Text,string.Empty);
                }
                else
                {
                    // On failure the wave and animation stop just as on success, and the toast
                    // shows the result's exception message, or a fixed text when there is none.
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    RepeatCount = 0;
                    IsAnimate = false;
                    await Toast.Make(isRecognized.Exception?.Message ?? "Unable to recognize speech", ToastDuration.Short).Show(cancellationToken);
                }

            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
            finally 
            { 
                // The loader is cleared on every exit, including the permission refusal and caught
                // exceptions.
                IsLoader = false; 
            }
        }
        #endregion
        /// <summary>
        /// fetch the saved lists and reset the popup state
        /// </summary>
        public async void GetData()
        {
            try
            {
                // Online: reload the lists, then reset the add popup to its starting state, with
                // both circles unchecked, both panels hidden and the default button colour.
                // Offline: raise the internet alert with Flag 1.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                   
                   // Awaited so the popup reset below runs only after the fetch has finished.
                   await  ManageSavedList();

                    ListFavNormalCircle = AppResource.NormalCircle;
                    ListAllNormalCircle = AppResource.NormalCircle;
                    IsAddNewListVisible = false;
                    IsExistingListVisible = false;
                    BackgroundColour = AppResource.BtnBackgrund;
                }
                else
                {
                    Flag = 1;
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "ListsViewModel", "GetData");
            }
        }
        /// <summary>
        /// Shows the add-plus tip only while FFlag is not stored as true; once it is, the tip stays
        /// hidden and CartPreviewPopUp decides the welcome popup instead. Offline it raises the
        /// internet alert.
        /// </summary>
        public void AddPlusPreviewPopUp()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (Preferences.Get("FFlag", false))
                    {
                        IsAddPlusViewPopup = false;
                        CartPreviewPopUp();
                    }
                    else
                        IsAddPlusViewPopup = true;
                }
                else
                {
                    Flag = 1;
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "ListsViewModel", "AddPlusPreviewPopUp");
            }
        }
        /// <summary>
        /// Iswelcome ends up true exactly when FFlag and CFlag differ: FFlag true with CFlag false,
        /// the pair CommandNextTip stores, shows it; both true, the pair CommandCrossIcon and
        /// CommandClosePopUp store, hides it; both false also hides it.
        /// </summary>
        public void CartPreviewPopUp()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (Preferences.Get("FFlag", false))
                    {
                        if (Preferences.Get("CFlag", false))//welcome
                            Iswelcome = false;
                        else
                            Iswelcome = true;
                    }
                    else
                    {
                        if (Preferences.Get("CFlag", false))
                            Iswelcome = true;
                        else
                            Iswelcome = false;
                    }
                }
                else
                {
                    Flag = 1;
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "ListsViewModel", "CartPreviewPopUp");
            }
        }

        #region API Calls
        /// <summary>
        /// Fetches the saved lists and mirrors them into SavedListItems. Code 200 with at least one
        /// entry replaces the collection with the entries sorted by name, code 200 with none leaves
        /// the current collection as it is, and code 204 empties it. A null response sets Flag to 2
        /// without raising an alert here, and a response without Data is repeated once when
        /// Utility.RefereshTokkenhit is set.
        /// </summary>
        public async Task ManageSavedList()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // IsLoader stays on for the whole call, including any repeat, and the finally
                    // block clears it.
                    IsLoader = true;
                    // ConfigureAwait(false) lets the rest of the method continue off the UI
                    // thread, which is why the collection changes below are posted to the main
                    // thread.
                    var content = await amd
                        .FetcheSavedList<FetchSavedListResponseModel>(Utility.FetchedSavedList()).ConfigureAwait(false);
                    if (content != null)
                    {
                        if (content.Data != null)
                        {
                            if (content.Data.CustomerList != null)
                            {
                                if (content.Data.CustomerList.Code == 200)
                                {
                                    if (content.Data.CustomerList.Details != null && content.Data.CustomerList.Details.Count > 0)
                                    {
                                            // The new collection is assigned before any item is
                                            // queued, so every queued Add goes into this new
                                            // instance.
                                            SavedListItems = new ObservableCollection<ListItem>();
                                        // Sorted by Name with the default string comparer; entries
                                        // "Weekly", "Baby" and "Party" are queued as Baby, Party,
                                        // Weekly.
                                        foreach (var detail in content.Data.CustomerList.Details.OrderBy(x => x.Name))
                                        {
                                            // Each item gets its own command instances, because
                                            // every read of TapCommand and CommandRemovelist
                                            // builds a new Command; all of them still share the
                                            // one IsBusyTask guard.
                                            var newItem = new ListItem
                                            {
                                                SavedListText = detail.Name,
                                                ListId = detail.List_id,
                                                TapCommand = TapCommand, IsSeperatorVisible = true,
                                                CommandRemovelist= CommandRemovelist
                                            };
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                SavedListItems.Add(newItem);
                                            });
                                        }
                                        BaseViewModel.HideKeyboard();
                                    }
                                }
                                else if (content.Data.CustomerList.Code == 204)
                                {
                                    // Clearing is only queued when there is something to clear; a
                                    // null collection stays null.
                                    if (SavedListItems != null && SavedListItems.Count > 0)
                                    {
                                        MainThread.BeginInvokeOnMainThread(() =>
                                        {
                                            SavedListItems.Clear();
                                        });
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When Data is missing and Utility.RefereshTokkenhit is set, the flag
                            // is cleared before the recursive call, so one set flag leads to at
                            // most one repeat unless something sets it again. Without the flag
                            // nothing is shown to the user.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await ManageSavedList();
                            }
                        }
                    }
                    else
                        Flag = 2;
                }
                else
                {
                    Flag = 1;
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                IsLoader = false;
                Utility.GlobalError(ex, "ListsViewModel", "managechat");
            }
            finally 
            { 
                IsLoader = false; 
            }
        }
        /// <summary>
        /// Deletes the list with the given id on the server and, on code 200, reloads the saved
        /// lists. Any other code shows the server's comment; a response without Data either repeats
        /// once through Utility.RefereshTokkenhit or shows the generic server message, and a null
        /// response shows nothing.
        /// </summary>
        public async Task RemoveList(int list_id)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    var content = await amd
                        .RemoveList<RemoveListResponseModel>(Utility.RemoveList(list_id)).ConfigureAwait(false);
                    if (content != null)
                    {
                        if (content.Data != null)
                        {
                            if (content.Data.RemoveList != null)
                            {
                                if (content.Data.RemoveList.Code == 200)
                                {
                                    //Remove Id
                                    var lastListId = Preferences.Get("LastListId", 0);
                                    // If the deleted list is the one stored as the last opened
                                    // list, both stored keys are dropped, so
                                    // Preferences.Get("LastListId", 0) then returns 0 and
                                    // CommandCart no longer opens it. Deleting list 42 while
                                    // LastListId is 42 clears both keys; deleting 17 leaves them
                                    // in place.
                                    if (list_id == Convert.ToInt32(lastListId))
                                    {
                                        Preferences.Remove("LastSavedListText");
                                        Preferences.Remove("LastListId");
                                    }
                                    // Reloads so the deleted list disappears; the nested call also
                                    // sets and clears IsLoader, so the loader is already off when
                                    // it returns.
                                    await ManageSavedList();
                                }
                                else
                                {
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = content.Data.RemoveList.Comment;
                                }
                            }
                        }
                        else
                        {
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await RemoveList(list_id);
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
                    Flag = 1;
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
                IsLoader = false;
            }
            finally 
            { 
                IsLoader = false; 
            }
        }

        /// <summary>
        /// Sends NewListName to the server to create a list. The name goes through
        /// JsonConvert.SerializeObject, so it is sent as a quoted, escaped JSON string literal:
        /// Snacks is sent with surrounding double quotes. This method only reports the outcome;
        /// CommandSubmit reloads the lists afterwards.
        /// </summary>
        public async Task CreateNewList()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    var content = await amd
                        .CreateNewList<CreateNewListResponseModel>(Utility.CreateNewList(JsonConvert.SerializeObject(NewListName))).ConfigureAwait(false);
                    if (content != null)
                    {
                        if (content.Data != null)
                        {
                            if (content.Data.CreateListing != null)
                            {
                                // The keyboard is hidden for every code once CreateListing is
                                // present, before the outcome is handled.
                                Utility.HideKeyboard();
                                switch (content.Data.CreateListing.Code)
                                {
                                    // Success closes the add panel and clears the name, which also
                                    // resets the button colour through the NewListName setter.
                                    case 200:
                                        IsAddListVisible = false;
                                        NewListName = string.Empty;
                                        Flag = 1;
                                        break;

                                    // 204 keeps the panel open with the typed name still in place
                                    // and reports the name as already taken.
                                    case 204:
                                        Flag = 1;
                                        IsAddListVisible = true;
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = "This list name is already existed.";
                                        break;
                                    // Any other code shows the server's comment text and leaves
                                    // Flag unchanged.
                                    default:
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = content.Data.CreateListing.Comment;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Same single repeat on Utility.RefereshTokkenhit as the other calls;
                            // the repeat reads NewListName again, which has not changed at that
                            // point.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await CreateNewList();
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
                    Flag = 1;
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

        #endregion
        #region ICommand
        /// <summary>
        /// Replaces the application's main page with a new navigation root on the scanner
        /// dashboard, so the pages pushed before are no longer on the stack. Unlike CMDBackButton
        /// this does not check connectivity.
        /// </summary>
        public Command FloatingScannerCommand
        {
            get => new Command(() =>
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
        /// <summary>
        /// Online, posts the same root replacement to the main thread; offline, shows the internet
        /// alert and leaves Flag unchanged, so CommandOkPop acts on whatever value Flag already
        /// held.
        /// </summary>
        public Command CMDBackButton
        {
            get => new Command(() =>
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
        /// <summary>
        /// Only hides the voice popup; a speech session that is still running is not stopped here.
        /// </summary>
        public Command CloseVoiceToSearch
        {
            get => new Command(() =>
            {
                try
                {
                    IsVoiceToSearchPopup = false;
                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex);
                }
            });
        }
        /// <summary>
        /// Unlike the back command, this pushes the dashboard onto the current main page's
        /// navigation stack instead of replacing the root.
        /// </summary>
        public Command CMDHome
        {
            get => new Command(async () =>
            {
                if (IsBusyTask)
                    return;
                IsBusyTask = true;
                try
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        await Application.Current.MainPage.Navigation.PushAsync(new DashboatdScannerView()).ConfigureAwait(false);
                    else
                    {
                        Flag = 1;
                        IsAlertOk = true;
                        DisplayAlertOkMessage = AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(ex, "ListsViewModel", "CMDHome");
                }
                finally
                {
                    IsBusyTask = false;
                }
            });
        }
        /// <summary>
        /// Chooses the destination from the stored PageFlow value: equal to Utility.PageFlow.Done
        /// opens ProfileView, and any other value opens SignUpView.
        /// </summary>
        public Command CMDRegister
        {
            get => new Command(async () =>
            {
                if (IsBusyTask)
                    return;
                IsBusyTask = true;

                try
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                            if (Preferences.Get("PageFlow", 0) == (int)Utility.PageFlow.Done)
                            await PushAsync(new ProfileView()).ConfigureAwait(false);
                        else
                            await PushAsync(new SignUpView()).ConfigureAwait(false);
                    }
                    else
                    {
                        Flag = 1;
                        IsAlertOk = true;
                        DisplayAlertOkMessage = AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(ex, "ListsViewModel", "CMDRegister");
                }
                finally
                {
                    IsBusyTask = false;
                }
            });
        }

        /// <summary>
        /// Dismisses both tip popups by storing FFlag and CFlag as true; CartPreviewPopUp then
        /// keeps Iswelcome false and AddPlusPreviewPopUp skips the add-plus tip.
        /// </summary>
        public Command CommandCrossIcon
        {
            get => new Command(() =>
            {
                if (IsBusyTask)
                    return;

                IsBusyTask = true;
                try
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        Preferences.Set("CFlag", true);
                        Preferences.Set("FFlag", true);
                        Iswelcome = false;
                        IsAddPlusViewPopup = false;
                    }
                    else
                    {
                        Flag = 1;
                        IsAlertOk = true;
                        DisplayAlertOkMessage = AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(ex, "ListsViewModel", "CommandCrossIcon");
                }
                finally
                {
                    IsBusyTask = false;
                }
            });
        }

        /// <summary>
        /// Moves from the add-plus tip to the welcome tip: FFlag true stops the add-plus tip from
        /// coming back, and CFlag false with FFlag true is the pair for which CartPreviewPopUp
        /// shows the welcome popup.
        /// </summary>
        public Command CommandNextTip
        {
            get => new Command(() =>
            {
                if (IsBusyTask)
                    return;

                IsBusyTask = true;
                try
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        Preferences.Set("FFlag", true);
                        IsAddPlusViewPopup = false;
                        Iswelcome = true;
                        Preferences.Set("CFlag", false);
                    }
                    else
                    {
                        Flag = 1;
                        IsAlertOk = true;
                        DisplayAlertOkMessage = AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(ex, "ListsViewModel", "CommandNextTip");
                }
                finally
                {
                    IsBusyTask = false;
                }
            });
        }
        /// <summary>
        /// Closes the welcome tip and stores the same pair as CommandCrossIcon, but leaves
        /// IsAddPlusViewPopup as it is.
        /// </summary>
        public Command CommandClosePopUp
        {
            get => new Command(() =>
            {
                if (IsBusyTask)
                    return;

                IsBusyTask = true;
                try
                {

                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        Preferences.Set("FFlag", true);
                        Preferences.Set("CFlag", true);
                        Iswelcome = false;
                    }
                    else
                    {
                        Flag = 1;
                        IsAlertOk = true;
                        DisplayAlertOkMessage = AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    IsBusyTask = false;
                    Utility.GlobalError(ex, "ListsViewModel", "CommandClosePopUp");
                }
                finally
                {
                    IsBusyTask = false;
                }
            });
        }
        /// <summary>
        /// Opens the detail page of the tapped list, built from the text and id of the ListItem
        /// passed as the command parameter; the page push is posted to the main thread.
        /// </summary>
        public Command TapCommand
        {
            get
            {
                return new Command(param =>
                {
                    if (IsBusyTask)
                        return;

                    IsBusyTask = true;
                    try
                    {

                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                // The parameter is the ListItem that ManageSavedList built with
                                // this command.
                                var tapItem = param as ListItem;
                                KidsWeeklyList PrViews = new KidsWeeklyList(tapItem.SavedListText, tapItem.ListId);
                                await PushAsync(PrViews);
                            });
                        }
                        else
                        {
                            Flag = 1;
                            IsAlertOk = true;
                            DisplayAlertOkMessage = AppResource.InternetError;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, "ListsViewModel", "TapCommand");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Opens the add-list panel without resetting NewListName.
        /// </summary>
        public Command CMDAddList
        {
            get => new Command(() =>
            {
                try
                {
                    IsAddListVisible = true;
                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex);
                }
            });
        }
        /// <summary>
        /// Closing clears the typed name, which resets the button colour, and hides the keyboard.
        /// </summary>
        public Command ListCloseCommand
        {
            get => new Command(() =>
            {
                try
                {
                    IsAddListVisible = false;
                    NewListName = string.Empty;
                    Utility.HideKeyboard();
                }
                catch (Exception ex)
                {
                    Utility.GlobalError(ex);
                }
            });
        }

        #region   popup
        /// <summary>
        /// Selects the new-list option: its circle shows the green check, the other circle goes
        /// back to normal, and only the new-list panel is visible.
        /// </summary>
        public Command NormalFavCircleList
        {
            get => new Command(() =>
            {
                try
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    ListFavNormalCircle = AppResource.GreenCheckIcon;
                    ListAllNormalCircle = AppResource.NormalCircle;
                    IsAddNewListVisible = true;
                    IsExistingListVisible = false;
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
        /// <summary>
        /// Selects the existing-list option, the mirror image of NormalFavCircleList, and also
        /// clears NewListName so a half-typed name does not carry over.
        /// </summary>
        public Command NormalAllCircleList
        {
            get => new Command(() =>
            {
                try
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    ListFavNormalCircle = AppResource.NormalCircle;
                    ListAllNormalCircle = AppResource.GreenCheckIcon;
                    IsAddNewListVisible = false;
                    IsExistingListVisible = true;
                    NewListName = string.Empty;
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
        /// <summary>
        /// Checks that a name was entered, creates the list, then reloads the lists whatever code
        /// the create call returned; an empty or null name only shows a prompt with Flag 1.
        /// IsBusyTask is held across both awaited calls, so repeated taps during the request are
        /// ignored.
        /// </summary>
        public Command CommandSubmit
        {
            get => new Command(async () =>
            {
                if (IsBusyTask)
                    return;
                IsBusyTask = true;
                try
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {

                        if (!string.IsNullOrEmpty(NewListName))
                        {
                            // ConfigureAwait(true) resumes on the captured context before the
                            // reload starts.
                            await CreateNewList().ConfigureAwait(true);

                            await ManageSavedList();
                            
                            Utility.HideKeyboard();
                        }
                        else
                        {

                            Utility.HideKeyboard();
                            Flag = 1;
                            IsAlertOk = true;
                            DisplayAlertOkMessage = "Please enter list name.";
                        }
                    }
                    else
                    {
                        Flag = 1;
                        Utility.HideKeyboard();

                        IsAlertOk = true;
                        DisplayAlertOkMessage = AppResource.InternetError;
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
        /// <summary>
        /// Closes the shared alert. Flag 2, set when a fetch returned no content, also clears
        /// IsAlertOkPop; every other value clears only IsAlertOk. Both branches empty the message
        /// text, and Flag itself is left as it is.
        /// </summary>
        public Command CommandOkPop
        {
            get
            {
                return new Command(() =>
                {

                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;
                        switch (Flag)
                        {
                            default:
                                IsAlertOk = false;
                                DisplayAlertOkMessage = string.Empty;
                                break;

                            case 2:
                                IsAlertOk = IsAlertOkPop = false;
                                DisplayAlertOkMessage = string.Empty;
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
            }
        }
        /// <summary>
        /// The parameter is the list id, converted with Convert.ToInt32, so a boxed int 42 and the
        /// string "42" both reach RemoveList as 42; a null parameter does nothing. A value Convert
        /// cannot parse throws and is logged by the catch.
        /// </summary>
        public Command CommandRemovelist
        {
            get
            {
                return new Command(async param =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        var savedListStorage = param;
                        if (savedListStorage != null)
                        {
                            await RemoveList(Convert.ToInt32(savedListStorage)).ConfigureAwait(true);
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
        /// Opens the last stored list only when LastListId is not zero; 0, the value read when the
        /// key is absent or after RemoveList dropped it, does nothing. The list name falls back to
        /// an empty string if only the id is stored.
        /// </summary>
        public Command CommandCart
        {
            get => new Command(async () =>
            {
                if (IsBusyTask)
                    return;
                IsBusyTask = true;
                try
                {

                    var lastListId = Preferences.Get("LastListId", 0);

                    if (lastListId != 0)
                        await PushAsync(new KidsWeeklyList(Preferences.Get("LastSavedListText", string.Empty), Preferences.Get("LastListId", 0)));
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
        /// <summary>
        /// Opens the help page in the system browser when CheckInternet passes. The returned task
        /// is not awaited, so the busy flag is released as soon as the request is started.
        /// </summary>
        public Command CommandHelp
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        if (CheckInternet())
                            Microsoft.Maui.ApplicationModel.Browser.OpenAsync("https://www.listhelp.example/Help-Listmenu");
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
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

        #endregion
    }
}
