/*
 * Runs the screen for one saved shopping list. It fetches the list's items from the service and
 * turns them into rows grouped by category, each with a rounded score and a checked or unchecked
 * cart state, then shows the average score of the scored rows. The rows can be shown two ways:
 * grouped under category headers in load order, or flat with unchecked rows first. It also handles
 * voice search through speech-to-text, saving the store-selection choice to the server and to
 * Preferences, heading and note popups, and removing, checking or replacing a row. Most commands
 * share the IsBusyTask guard and the IsAlertOk/DisplayAlertOkMessage alert pair. Server calls that
 * come back without Data retry once when Utility.RefereshTokkenhit is set.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Services;
using SOLNERIO.Utilities;
using SOLNERIO.Views;
using SOLNERIO.Views.PartialViews;
using Mopups.Services;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.Input;

namespace SOLNERIO.ViewModels
{
    public partial class KidsWeeklyListVM : BaseViewModel
    {
        /// <summary>
        /// Callback signature that takes a single string result.
        /// </summary>
        public delegate void TaskCompletedCallBack(string taskResult);

        #region  Properties 

        /// <summary>
        /// The two sound-wave flags are always set as opposites: voice listening sets Start true
        /// and Stop false, and either recognition outcome sets them back.
        /// </summary>
        bool isSoundWaveStart;
        public bool IsSoundWaveStart { get => isSoundWaveStart; set { isSoundWaveStart = value; OnPropertyChanged(); } }
        bool isSoundWaveStop;
        public bool IsSoundWaveStop { get => isSoundWaveStop; set { isSoundWaveStop = value; OnPropertyChanged(); } }
        /// <summary>
        /// Set to -1 while listening and to 0 once recognition ends, successfully or not.
        /// </summary>
        int repeatCount;
        public int RepeatCount { get => repeatCount; set { repeatCount = value; OnPropertyChanged(); } }
        bool isAnimate;
        public bool IsAnimate { get => isAnimate; set { isAnimate = value; OnPropertyChanged(); } }

        /// <summary>
        /// True while the voice-search popup is open; CloseVoiceToSearch clears it.
        /// </summary>
        bool isVoiceToSearchPopup;
        public bool IsVoiceToSearchPopup { get => isVoiceToSearchPopup; set { isVoiceToSearchPopup = value; OnPropertyChanged(); } }

        bool isAlertOk;
        /// <summary>
        /// Showing the alert sets DisableMainGrid to false and hiding it sets it back to true, so
        /// the grid flag follows every alert open and close. Callers set IsAlertOk and then
        /// DisplayAlertOkMessage.
        /// </summary>
        public bool IsAlertOk { get => isAlertOk; set { isAlertOk = value; OnPropertyChanged(); if (IsAlertOk) { DisableMainGrid = false; } else { DisableMainGrid = true; } } }

        /// <summary>
        /// Cart icon name that CommandCartActiveDeActive switches between "cart" and "activecart",
        /// kept in step with IsActiveCart.
        /// </summary>
        string cartImageSource;
        public string CartImageSource { get => cartImageSource; set { cartImageSource = value; OnPropertyChanged(); } }

        bool isActiveCart;
        public bool IsActiveCart { get => isActiveCart; set { isActiveCart = value; OnPropertyChanged(); } }
        bool isShowHideCategory;
        public bool IsShowHideCategory { get => isShowHideCategory; set { isShowHideCategory = value; OnPropertyChanged(); } }
       

        /// <summary>
        /// FilterBorder doubles as the view-mode marker. It equals AppResource.WhiteColor in the
        /// category (aisle) view and the company border colour in the flat list view, and
        /// ManageSaveList tests it to decide whether freshly loaded rows need re-sorting.
        /// </summary>
        string filterBorder;
        public string FilterBorder { get => filterBorder; set { filterBorder = value; OnPropertyChanged(); } }
        string filterBackGround;
        public string FilterBackGround { get => filterBackGround; set { filterBackGround = value; OnPropertyChanged(); } }

        /// <summary>
        /// Visibility flags for the heading area; the constructor shows the heading and hides the
        /// re-edit text.
        /// </summary>
        bool isHeadingVisible;
        public bool IsHeadingVisible { get => isHeadingVisible; set { isHeadingVisible = value; OnPropertyChanged(); } }
        bool isReditTextVisible;
        public bool IsReditTextVisible { get => isReditTextVisible; set { isReditTextVisible = value; OnPropertyChanged(); } }
        
        
        /// <summary>
        /// Heading shown for the list; the edit-heading popup writes the new value back through
        /// OptionScheduleRecurring.
        /// </summary>
        string headingText;
        public string HeadingText { get => headingText; set { headingText = value; OnPropertyChanged(); } }

        /// <summary>
        /// Id of the list being shown. ManageSaveList sends it to the fetch request, and
        /// CommandEditHeading passes it to the heading popup.
        /// </summary>
        int listid;
        public int Listid { get => listid; set { listid = value; OnPropertyChanged(); } }

        string backgroundColour;
        public string BackgroundColour { get => backgroundColour; set { backgroundColour = value; OnPropertyChanged(); } }

        /// <summary>
        /// Starts as an empty collection in the constructor.
        /// </summary>
        ObservableCollection<AssignedCategoryModel> defaultAssignedListSource;
        public ObservableCollection<AssignedCategoryModel> DefaultAssignedListSource { get => defaultAssignedListSource; set { defaultAssignedListSource = value; OnPropertyChanged(); } }

        /// <summary>
        /// Cleared by ManageSaveList when the list comes back empty or the server has an issue.
        /// </summary>
        string headingName;
        public string HeadingName { get => headingName; set { headingName = value; OnPropertyChanged(); } }
        /// <summary>
        /// Display label of the current store choice: "My Favorite Stores", "All Stores" or a
        /// single store name. It is saved under the "StoreSelection" preference key.
        /// </summary>
        string selectStore;
        public string SelectStore { get => selectStore; set { selectStore = value; OnPropertyChanged(); } }

        /// <summary>
        /// NotesIcon switches between the empty and filled note icons. A note that is null, empty
        /// or "0" counts as no note.
        /// </summary>
        bool isNotesVisible;
        public bool IsNotesVisible { get => isNotesVisible; set { isNotesVisible = value; OnPropertyChanged(); } }
        string notesIcon;
        public string NotesIcon { get => notesIcon; set { notesIcon = value; OnPropertyChanged(); } }
        
        

        /// <summary>
        /// The rows the view binds to. Right after a load it is the same instance as
        /// DetailSavedDataListMaster. ListviewClick and the list-mode branch of ManageSaveList
        /// replace it with a newly sorted collection, so reordering never touches the master.
        /// </summary>
        private ObservableCollection<KidsWeeklyDataModel> detailSavedDataList;
        public ObservableCollection<KidsWeeklyDataModel> DetailSavedDataList { get => detailSavedDataList; set { detailSavedDataList = value; OnPropertyChanged(); } }

        /// <summary>
        /// Rows in load order. VScoreAverage sums over this collection, so it must be filled before
        /// the average is computed.
        /// </summary>
        private ObservableCollection<KidsWeeklyDataModel> detailSavedDataListMaster;
        public ObservableCollection<KidsWeeklyDataModel> DetailSavedDataListMaster { get => detailSavedDataListMaster; set { detailSavedDataListMaster = value; OnPropertyChanged(); } }


        /// <summary>
        /// Label of the view-toggle button; ListviewClick compares it with AppResource.AisleView to
        /// tell which mode is active.
        /// </summary>
        string listViewText;
        public string ListViewText { get => listViewText; set { listViewText = value; OnPropertyChanged(); } }

        /// <summary>
        /// Arrow rotation in degrees: 180 in the category view, 90 in the flat list view.
        /// </summary>
        int rotateArrow;
        public int RotateArrow { get => rotateArrow; set { rotateArrow = value; OnPropertyChanged(); } }

        /// <summary>
        /// White in the category view and the blue resource colour in the list view.
        /// </summary>
        Microsoft.Maui.Graphics.Color listViewTextColor;
        public Microsoft.Maui.Graphics.Color ListViewTextColor { get => listViewTextColor; set { listViewTextColor = value; OnPropertyChanged(); } }

        /// <summary>
        /// Rounded average score as text, or AppResource.NotAvailable when no row has a score;
        /// ColourAverageVScore holds the matching colour.
        /// </summary>
        string averageVScore;
        public string AverageVScore { get => averageVScore; set { averageVScore = value; OnPropertyChanged(); } }

        string colourAverageVScore;
        public string ColourAverageVScore { get => colourAverageVScore; set { colourAverageVScore = value; OnPropertyChanged(); } }

        public decimal VScore { get; set; }

        /// <summary>
        /// Hidden again two seconds after Timer is called.
        /// </summary>
        bool isExplosionVisible;
        public bool IsExplosionVisible { get => isExplosionVisible; set { isExplosionVisible = value; OnPropertyChanged(); } }
        #endregion

        #region Constructor
        /// <summary>
        /// Sets the defaults for the category view (white border, blue background, arrow at 180,
        /// the aisle label), then starts loading data in the background.
        /// </summary>
        public KidsWeeklyListVM()
        {
            try
            {
                // Same starting value that CloseVoiceToSearch and an alert dismissal restore.
                DisableMainGrid = true;
                ListViewTextColor = Colors.White;
                RotateArrow = 180;
                ListViewText = AppResource.AisleView;
                CartImageSource = "cart";
                IsActiveCart = false;
                IsShowHideCategory = false;
                FilterBorder = AppResource.WhiteColor;
                FilterBackGround = AppResource.BlueColor;
                IsHeadingVisible = true;
                IsReditTextVisible = false;
                IsSorteddata = 0;
                BackgroundColour = AppResource.LightGray;
                IsSelectFavouriteStores = false;
                DefaultAssignedListSource = [];
               
                // The subscription check and the favourites load run one after the other on a
                // thread-pool task. The constructor returns without waiting for them, so the view
                // model is in use before they finish.
                Task.Run(async () =>
                {
                    
                   await CheckSubscriptionIsValidOrnot();
                   
                   
                    
                    await GetFavoriteLists();
                });
                
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "KidsWeeklyListVM", "Constructor");
            }
            finally
            {
                // Runs as soon as the background task has been started, not when it completes.
                IsLoader = false;
            }
        }
        #endregion

        #region speech to text
        /// <summary>
        /// RelayCommand generates a bindable ListenWithNavigateCommand for this method. It shows
        /// the voice popup and starts the wave animation before listening, and passes no
        /// cancellation token.
        /// </summary>
        [RelayCommand]
        public async Task ListenWithNavigate()
        {
            
            // -1 keeps the animation repeating until recognition sets the count back to 0.
            RepeatCount = -1;
            IsAnimate = true;
            DisableMainGrid = false;
            IsVoiceToSearchPopup = true;
            IsSoundWaveStop = false;
            IsSoundWaveStart = true;
            await ListenthatWithNavigate(CancellationToken.None);
        }

        /// <summary>
        /// Runs one speech-recognition pass: it stops any earlier session, checks microphone
        /// permission, listens in US English, and hands the final text to SpeechShowSuggestions.
        /// The cancellation token only covers the permission request, the listen call and the
        /// toasts.
        /// </summary>
        public async Task ListenthatWithNavigate(CancellationToken cancellationToken)
        {
            try
            {
                // Haptic cue that listening has started; the search text is then cleared so the
                // popup starts empty.
                Vibrate();
                SearchPopText = string.Empty;
                SpeekIsOn = true;
                RepeatCount = -1;
                IsAnimate = true;

                // Ends a session that may still be running before a new one starts; it uses the
                // default token, not the caller's.
                await SpeechToText.StopListenAsync(default);

                // If permission is denied, a toast is shown and the method returns. The wave and
                // animation flags stay as the caller set them.
                var isGranted = await SpeechToText.RequestPermissions(cancellationToken);
                if (!isGranted)
                {

                    await Toast.Make("Permission not granted", ToastDuration.Short, 14).Show(cancellationToken);
                    return;
                }

                // Listens in fixed en-US regardless of the device culture. Each partial result is
                // appended to RecognitionTextSpeech with a trailing space, so partials "milk" then
                // "eggs" add "milk eggs ".
                var recognitionResult = await SpeechToText.ListenAsync(CultureInfo.GetCultureInfo("en-US"),
                    new Progress<string>(partialText =>
                    {

                        RecognitionTextSpeech += partialText + " ";
                       

                    }), cancellationToken);


                // Both branches stop the animation the same way. Only success fills SearchPopText
                // and asks for suggestions.
                if (recognitionResult.IsSuccessful)
                {
                    RepeatCount = 0;
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    IsAnimate = false;
                                        
                    SearchPopText = recognitionResult.Text;


                    // Suggestions are built from the final recognised text, not from the partial
                    // text gathered above; the second argument is empty.
                    await SpeechShowSuggestions(recognitionResult.Text, string.Empty);
                }
                else
                {
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    RepeatCount = 0;
                    IsAnimate = false;
                    
                    // Shows the recognizer's exception message when there is one, or a generic
                    // message otherwise.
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
        #endregion

        /// <summary>
        /// Despite its name, it returns the sum of the row scores, not the average; ManageSaveList
        /// divides by the scored-row count. For scores "80", NotAvailable and "60" it returns 140.
        /// If a score string can't be converted, or the master list is null, the exception is
        /// logged and the sum reached so far (0 for a null list) is returned.
        /// </summary>
        public decimal VScoreAverage()
        {
            decimal totalProduct = 0;
            int scoreavg = 0;
            try
            {
               

                    // Reads the master list, so the result doesn't depend on how the displayed
                    // list is currently sorted.
                    foreach (var gst in DetailSavedDataListMaster)
                    {
                        // Rows without a score count as zero, so they add nothing to the sum.
                        if (gst.Score == AppResource.NotAvailable)
                        {
                            scoreavg = 0;
                        }
                        else
                        {
                            // Scores are stored as rounded whole-number strings, which
                            // Convert.ToInt32 parses.
                            scoreavg = Convert.ToInt32(gst.Score);
                        }


                        totalProduct = totalProduct + scoreavg;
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
            // Returned after the finally block, so any exception still yields a value.
            return totalProduct;
    }

        /// <summary>
        /// Hides the explosion animation once after two seconds. The task it returns is already
        /// complete, so awaiting it doesn't wait for the timer.
        /// </summary>
        public Task Timer()
        {
            // Returning false from the callback stops the timer after its first tick.
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
            {
                
                IsExplosionVisible = false;
                return false;
            });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Callback handed to ReEditHeadingView; a null result leaves the heading unchanged.
        /// </summary>
        public void OptionScheduleRecurring(string transferFundRequest)
        {
            try
            {
                if(transferFundRequest != null)
                     HeadingText = transferFundRequest;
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
        /// Callback handed to the notes popup. It applies the same empty-note rule as
        /// ManageSaveList: null, empty or "0" shows the empty icon, and anything else the filled
        /// one.
        /// </summary>
        public void OnActionCallMethod(string notestext)
        {
            try
            {
                if (string.IsNullOrEmpty(notestext) || notestext == "0")
                {
                    NotesIcon = AppResource.EmptyNotesIcon;
                }
                else
                {
                    NotesIcon = AppResource.FilledNotesIcon;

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
        /// Saves the store choice to the server and, on code 200, updates SelectStore and the
        /// "StoreSelection" preference. When offline, it shows the internet alert instead.
        /// </summary>
        public async Task ManageStoreSelection()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    // Both values are wrapped in literal double quotes before being handed to
                    // Utility.SaveFavoutireStore. For "UseAllStore" with an empty id this sends
                    // "\"UseAllStore\"" and "\"\"". ConfigureAwait(false) means the rest of the
                    // method can run off the UI thread.
                    SaveFavouriteStoreResponseModel _response = await amd.SaveFavouriteStore<SaveFavouriteStoreResponseModel>(
                       Utility.SaveFavoutireStore("\"" + SelectedStores + "\"", "\"" + SelectedStoresId + "\"")).ConfigureAwait(false);
                    if (_response != null)
                    {
                        if (_response.Data != null)
                        {
                            if (_response.Data.SaveDefaultStore != null)
                            {
                                // Any other code shows the server's comment. A null response, or a
                                // null SaveDefaultStore, changes nothing and shows no alert.
                                if (_response.Data.SaveDefaultStore.Code == 200)
                                {
                                    IsSelectFavouriteStores = false;
                                    // The two fixed labels written here must match the case labels
                                    // in OpenFavouriteStoreList, which reads the same preference
                                    // to restore the radio state.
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
                                        // For a single store, the chosen store name is itself the
                                        // saved label.
                                        SelectStore = SelectedStoress;
                                        Preferences.Set("StoreSelection", SelectStore);
                                    }
                                }
                                else
                                {
                                    // The alert fields are set while the store picker flag is left
                                    // as it was.
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = _response.Data.SaveDefaultStore.Comment;
                                }
                            }
                        }
                        else
                        {
                            // A response without Data retries once when the refresh flag is set.
                            // The flag is cleared first, so the recursive call can't loop on it.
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
                    // Offline: no request is made.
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
        /// Reloads the list rows from the server. It rebuilds both collections, attaches the row
        /// commands, sets the note icon and the average score, and reapplies the flat ordering when
        /// the list view is active. It is also called after a successful remove.
        /// </summary>
        public async Task ManageSaveList()
        {
            try
            {

                if (CheckInternet())
                {
                    int indexvalue = 0;
                    IsLoader = true;
                    // Both collections are replaced with new empty ones before the request, so the
                    // view shows no rows while the fetch is pending.
                    DetailSavedDataList = [];
                    DetailSavedDataListMaster = [];
                    // Listid is sent as text; ConfigureAwait(false) lets the rest of the method
                    // run off the UI thread, which is why later collection edits are marshalled to
                    // the main thread.
                    SavedListDataResponseModel _response = await amd.FetchSavedListService<SavedListDataResponseModel>(
                     Utility.FetchSavedList(Listid.ToString() ?? "")).ConfigureAwait(false);
                    if (_response != null)
                    {
                        if (_response.Data != null)
                        {
                            // 200 (items) and 204 (empty list) both carry a note. Any other code
                            // shows the server comment.
                            if (_response.Data.GetListItems != null && _response.Data.GetListItems.Code is 200 or 204)
                            {
                                
                                // A non-null note is decoded and stored under "LastNote" before
                                // the icon is chosen.
                                string notes = _response.Data.GetListItems.Note;
                                if(notes != null)
                                Preferences.Set("LastNote", DecodeNote(notes));
                                if (notes == "0" || string.IsNullOrEmpty(notes))
                                {
                                    NotesIcon = AppResource.EmptyNotesIcon;
                                }
                                else
                                {
                                    NotesIcon = AppResource.FilledNotesIcon;
                                }
                                // Rows are only built when the Details list has at least one
                                // entry.
                                if (_response.Data.GetListItems.Code == 200)
                                {
                                    if (_response.Data.GetListItems.Details != null &&_response.Data.GetListItems.Details !=null  && _response.Data.GetListItems.Details.Count > 0)
                                    {
                                        
                                        
                                                KidsWeeklyDataModel kidsWeeklyData;
                                                // Sorting by category brings each category's items
                                                // together. OrderBy is stable, so items in the same
                                                // category keep the server's order, and the first
                                                // item of each category becomes its header row.
                                                foreach (DetailSavedData product in _response.Data.GetListItems.Details.OrderBy(x => x.Category_name))
                                                {
                                                    kidsWeeklyData = new KidsWeeklyDataModel();
                                                    // Since the input is sorted, this lookup finds no
                                                    // row only for the first item of a category. That
                                                    // item becomes a header, with IsCategoryVisible true
                                                    // and Category_name set. Later items of the same
                                                    // category go to the else branch.
                                                    if (DetailSavedDataListMaster.FirstOrDefault(x => x.Category_name == product.Category_name) == null)
                                                    {
                                                        kidsWeeklyData.Index = 1;
                                                        kidsWeeklyData.OriginalIndex = indexvalue;
                                                        kidsWeeklyData.Category_name = product.Category_name;
                                                        kidsWeeklyData.IsCategoryVisible = true;
                                                        // The flags are inverted on purpose: a subscribed
                                                        // user gets IsSubscribed false and a visible score.
                                                        if (Preferences.Get("IsSubscribed", false))
                                                        {
                                                            kidsWeeklyData.IsSubscribed = false;
                                                            kidsWeeklyData.IsVScoreVisible = true;
                                                        }
                                                        else
                                                        {
                                                            kidsWeeklyData.IsSubscribed = true;
                                                            kidsWeeklyData.IsVScoreVisible = false;
                                                        }
                                                        // The score is rounded to a whole number with
                                                        // Math.Round on a decimal, which rounds halves to
                                                        // even: 72.5 becomes "72", 73.5 becomes "74", and
                                                        // anything that rounds to 0, such as 0.4, is shown
                                                        // as NotAvailable.
                                                        if ((Math.Round(Convert.ToDecimal(product.Score))).ToString() == "0")
                                                        {
                                                            kidsWeeklyData.Score = AppResource.NotAvailable;
                                                            kidsWeeklyData.AssginedTextColor = AppResource.NotAvailableColour;
                                                        }
                                                        else
                                                        {
                                                            // The colour comes from the rounded score, not the
                                                            // raw one.
                                                            kidsWeeklyData.Score = (Math.Round(Convert.ToDecimal(product.Score))).ToString(); ;
                                                            kidsWeeklyData.AssginedTextColor = Managesearchcolour(Convert.ToDecimal(kidsWeeklyData.Score));
                                                        }

                                                        kidsWeeklyData.Keyword = product.Keyword;
                                                        kidsWeeklyData.Item_id = product.Item_id;
                                                        kidsWeeklyData.Brand = product.Brand;
                                                        kidsWeeklyData.CommandBuySubscription = CommandBuySubscription;

                                                        // Mark 0 means unchecked (Index 1) and 1 means
                                                        // checked (Index 2). Index is the sort key for the
                                                        // list view, which puts unchecked rows first. Any
                                                        // other Mark keeps Index 1 and leaves the icon
                                                        // unset.
                                                        switch (product.Mark)
                                                        {
                                                            case 0:

                                                                kidsWeeklyData.ActiveInactiveSource = "cartinactive";
                                                                kidsWeeklyData.Index = 1;

                                                                break;
                                                            case 1:
                                                                kidsWeeklyData.ActiveInactiveSource = "cartactive";
                                                                kidsWeeklyData.Index = 2;
                                                                break;
                                                        }

                                                        // Every row gets the same command properties; each
                                                        // read of a command property here builds a new
                                                        // Command instance.
                                                        kidsWeeklyData.RemoveAssignedProduct = RemoveAssignedProduct;
                                                        kidsWeeklyData.CommandActive = CommandActiveInActive;
                                                        kidsWeeklyData.CommandReplace = CommandReplace;

                                                        // Header rows and follower rows are both added in
                                                        // sorted order, so OriginalIndex matches their
                                                        // position in the master list.
                                                        DetailSavedDataListMaster.Add(kidsWeeklyData);
                                                    }
                                                    else
                                                    {
                                                        // Follower rows are built like header rows except
                                                        // that Category_name is never set and the header
                                                        // stays hidden. ListviewClick relies on that missing
                                                        // name to show headers only on the first row of each
                                                        // category.
                                                        kidsWeeklyData.Index = 1;
                                                        kidsWeeklyData.OriginalIndex = indexvalue;
                                                        if ((Math.Round(Convert.ToDecimal(product.Score))).ToString() == "0")
                                                        {
                                                            kidsWeeklyData.Score = AppResource.NotAvailable;
                                                            kidsWeeklyData.AssginedTextColor = AppResource.NotAvailableColour;
                                                        }
                                                        else
                                                        {
                                                            kidsWeeklyData.Score = (Math.Round(Convert.ToDecimal(product.Score))).ToString();
                                                            kidsWeeklyData.AssginedTextColor = Managesearchcolour(Convert.ToDecimal(kidsWeeklyData.Score));
                                                        }
                                                        if (Preferences.Get("IsSubscribed", false))
                                                        {
                                                            kidsWeeklyData.IsSubscribed = false;
                                                            kidsWeeklyData.IsVScoreVisible = true;
                                                        }
                                                        else
                                                        {
                                                            kidsWeeklyData.IsSubscribed = true;
                                                            kidsWeeklyData.IsVScoreVisible = false;
                                                        }
                                                        kidsWeeklyData.CommandBuySubscription = CommandBuySubscription;
                                                        kidsWeeklyData.IsCategoryVisible = false;
                                                        kidsWeeklyData.Keyword = product.Keyword;
                                                        kidsWeeklyData.Item_id = product.Item_id;
                                                        kidsWeeklyData.Brand = product.Brand;
                                                        switch (product.Mark)
                                                        {
                                                            case 0:
                                                                kidsWeeklyData.ActiveInactiveSource = "cartinactive";
                                                                kidsWeeklyData.Index = 1;
                                                                break;
                                                            case 1:
                                                                kidsWeeklyData.ActiveInactiveSource = "cartactive";
                                                                kidsWeeklyData.Index = 2;
                                                                break;
                                                        }


                                                        kidsWeeklyData.RemoveAssignedProduct = RemoveAssignedProduct;
                                                        kidsWeeklyData.CommandActive = CommandActiveInActive;
                                                        kidsWeeklyData.CommandReplace = CommandReplace;
                                                        DetailSavedDataListMaster.Add(kidsWeeklyData);
                                                    }
                                                    // Counts every product, so OriginalIndex runs 0, 1,
                                                    // 2 and so on across the sorted input.
                                                    indexvalue++;
                                                }
                                        // The displayed list now refers to the master instance
                                        // itself.
                                        DetailSavedDataList = DetailSavedDataListMaster;

                                        // Rows shown as NotAvailable are left out of the divisor
                                        // below.
                                        List<KidsWeeklyDataModel> unassignedKidsWeeklyData = [.. DetailSavedDataList.Where(x => x.Score == AppResource.NotAvailable)];
                                        // A non-zero sum means at least one row has a score,
                                        // because NotAvailable rows add zero. The divisor below is
                                        // therefore at least 1. For 80, NotAvailable and 60 the
                                        // average is 140 / (3 - 1) = 70.
                                        if (VScoreAverage() != 0)
                                        {
                                            // VScoreAverage runs a second time here. The quotient
                                            // is rounded half-to-even before it is turned into
                                            // text, and the colour is taken from that rounded
                                            // value.
                                            AverageVScore = Convert.ToString(Math.Round(((VScoreAverage() / (DetailSavedDataList.Count() - unassignedKidsWeeklyData.Count())))));
                                            ColourAverageVScore = Managesearchcolour(Convert.ToDecimal(AverageVScore));

                                        }
                                        else
                                        {
                                            AverageVScore = AppResource.NotAvailable;
                                            ColourAverageVScore = AppResource.NotAvailableColour;
                                        }

                                        // The fresh rows come back in category order with headers
                                        // showing. If the user is in the list view, headers are
                                        // hidden and the rows are re-sorted by Index on the UI
                                        // thread so the view stays the same.
                                        if (FilterBorder != AppResource.WhiteColor)
                                        {
                                            MainThread.BeginInvokeOnMainThread(() =>
                                            {
                                                foreach (var item in DetailSavedDataList)
                                                {
                                                    item.IsCategoryVisible = false;
                                                }

                                                if (DetailSavedDataList.Count > 0 && DetailSavedDataList != null)
                                                {
                                                    DetailSavedDataList = new(DetailSavedDataList.OrderBy(x => x.Index));
                                                }
                                            });
                                           
                                        }
                                    }

                                }
                                else if (_response.Data.GetListItems.Code == 204)
                                {
                                    // Empty list: no average, no heading, and any displayed rows
                                    // are cleared on the main thread.
                                    AverageVScore = AppResource.NotAvailable;
                                    ColourAverageVScore = AppResource.NotAvailableColour;
                                    HeadingName = string.Empty;
                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        if (DetailSavedDataList.Count > 0)
                                        {
                                            DetailSavedDataList.Clear();
                                        }
                                    });
                                    
                                }
                            }

                            else
                            {
                                // Reached for a code other than 200 or 204; the server comment is
                                // shown.
                                IsAlertOk = true;
                                DisplayAlertOkMessage = _response.Data.GetListItems.Comment;
                            }
                        }
                        else
                        {
                            // Same one-time retry as in the other calls. Without a pending
                            // refresh, the alert is shown and the heading and rows are cleared.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await ManageSaveList();
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                                HeadingName = string.Empty;
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    if (DetailSavedDataList.Count > 0)
                                    {
                                        DetailSavedDataList.Clear();
                                    }
                                });
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
               
                // IsLoader is cleared here and again in finally.
                IsLoader = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Removes one entry by the id taken from the row's command parameter. On code 200 it
        /// reloads the whole list, so rows, headers and the average are rebuilt rather than edited
        /// in place.
        /// </summary>
        public async Task RemoveProduct(int list_id)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    // ConfigureAwait(false) lets what follows continue off the UI thread.
                    RemoveProductListResponseModel _response = await amd.RemoveProductList<RemoveProductListResponseModel>(
                        Utility.RemoveProductList(list_id)).ConfigureAwait(false);
                    if (_response != null)
                    {
                        if (_response.Data != null)
                        {
                            if (_response.Data.RemoveListItems != null)
                            {
                                if (_response.Data.RemoveListItems.Code == 200)
                                {
                                    // The reload rebuilds the collections from the server, so a
                                    // removed header row's category gets a new header from its
                                    // next item.
                                    await ManageSaveList().ConfigureAwait(true);
                                 }
                                else
                                {
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = _response.Data.RemoveListItems.Comment;
                                }
                            }
                        }
                        else
                        {
                            // A response without Data retries the removal once when the refresh
                            // flag is set.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await RemoveProduct(list_id);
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

        /// <summary>
        /// Sends a check or uncheck for one item together with the current latitude and longitude.
        /// Only failures are reported, through the alert. It has no try block or loader, so
        /// exceptions reach the calling command's catch.
        /// </summary>
        public async Task CheckedItems(int item_Id)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Latitude and longitude are converted to strings and wrapped in literal double
                // quotes, as the store request does.
                CheckedItemsResponseModel _response = await amd.CheckedItems<CheckedItemsResponseModel>(
                    Utility.CheckedItems(item_Id, "\"" + Latitude.ToString() + "\"", "\"" + Longitude.ToString() + "\"")).ConfigureAwait(false);
                if (_response != null)
                {
                    if (_response.Data != null)
                    {
                        // Any result other than code 200 shows the server's comment.
                        if (_response.Data.SaveListMark == null || _response.Data.SaveListMark.Code != 200)
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = _response.Data.SaveListMark.Comment;
                        }
                    }
                    else
                    {
                        // One-time retry when a token refresh is pending, with the flag cleared
                        // first.
                        if (Utility.RefereshTokkenhit == true)
                        {
                            Utility.RefereshTokkenhit = false;
                            await CheckedItems(item_Id);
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
        /// <summary>
        /// Switches between the category view and the flat list view. Each switch replaces
        /// DetailSavedDataList with a newly sorted collection, so the view gets a single property
        /// change. It is gated on network access even though it only reorders local rows.
        /// </summary>
        public void ListviewClick()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The label tells which mode is active: AisleView means the category view is
                // showing and the code switches to the list view.
                if (ListViewText == AppResource.AisleView)
                {
                    RotateArrow = 90;
                    ListViewText = AppResource.ListView;
                    FilterBorder = AppResource.CompanyBorder;
                    FilterBackGround = AppResource.CompanyBackground;
                    ListViewTextColor = Color.FromHex(AppResource.BlueColor);
                    // The list view hides every category header.
                    foreach (var i in DetailSavedDataList)
                    {
                        {
                            i.IsCategoryVisible = false;
                        }

                    }
                    if (DetailSavedDataList.Count > 0 && DetailSavedDataList != null)
                    {
                        // Sorts unchecked rows (Index 1) before checked ones (Index 2) and keeps
                        // their relative order. Indexes 2, 1, 2, 1 come out as 1, 1, 2, 2.
                        DetailSavedDataList = new(DetailSavedDataList.OrderBy(x => x.Index));
                    }
                }
                else
                {
                    RotateArrow = 180;
                    ListViewTextColor = Colors.White;
                    ListViewText = AppResource.AisleView;
                    FilterBorder = AppResource.WhiteColor;
                    FilterBackGround = AppResource.BlueColor;
                    // Back to the category view: only rows that carry a Category_name, the first
                    // of each category, show a header again.
                    foreach (var i in DetailSavedDataList)
                    {
                        {
                            if (i.Category_name !=null)
                            {
                                i.IsCategoryVisible = true;
                            }

                        }

                    }
                    _ = DetailSavedDataList;
                    if (DetailSavedDataList.Count > 0 && DetailSavedDataList != null)
                    {
                        // OriginalIndex holds the load position, so this restores the
                        // category-sorted order the headers depend on.
                        DetailSavedDataList = new(DetailSavedDataList.OrderBy(x => x.OriginalIndex));
                    }
                }

            }
            else
            {
                IsAlertOk = true;
                DisplayAlertOkMessage = AppResource.InternetError;
            }
        }


        #region Command

        /// <summary>
        /// Each command property's getter builds a new Command on every read and stores it in one
        /// of these fields. The field is only overwritten; what callers use is the returned
        /// instance.
        /// </summary>
        private Command floatingScannerCommand;
        private Command closeVoiceToSearch;
        private Command cMDHome;
        private Command normalAllCircle;
        private Command normalSelectOneCircle;
        private Command normalFavCircle;
        private Command cMDRegistration;
        private Command commandOk;
        private Command commandCartActiveDeActive;
        private Command commandCompany;
        private Command commandActive;
        private Command commandEditHeading;
        private Command openFavouriteStoreList;
        private Command commandSaveSelection;
        private Command removeAssignedProduct;
        private Command removeUnAssignedProduct;
        private Command commandOkPop;
        private Command commandNotes;
        private Command commandPlusIcon;
        private Command commandReplace;
        private Command cMDBackButton;
        private Command cMDRegister;
        private Command commandHelp;

        /// <summary>
        /// The IsBusyTask checks in these commands ignore a tap while another guarded action is
        /// running; finally clears the flag.
        /// </summary>
        public Command FloatingScannerCommand
        {
            get
            {
                return floatingScannerCommand = new Command((() =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        // Replaces the app's root page with a new navigation stack on the scanner
                        // view, dropping the current stack instead of pushing onto it.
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
                }));
            }
        }

        /// <summary>
        /// Closes the voice popup and sets DisableMainGrid back to true, the value it had before
        /// ListenWithNavigate cleared it.
        /// </summary>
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
                    finally
                    {
                        IsLoader = false;
                    }
                });
            }
        }

        public Command CMDHome
        {
            get
            {
                return cMDHome = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;

                        // Same root-page replacement as FloatingScannerCommand, but only when
                        // online and run on the main thread.
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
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
                        Utility.GlobalError(ex, "KidsWeeklyListVM", "CMDHome");
                    }
                    finally
                    {
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// The three store options act as a radio group: each command gives the green check to one
        /// icon and the normal circle to the other two.
        /// </summary>
        public Command NormalAllCircle
        {
            get
            {
                return normalAllCircle = new Command((() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;
                        FavNormalCircle = AppResource.NormalCircle;
                        SelectNormalCircle = AppResource.NormalCircle;
                        AllNormalCircle = AppResource.GreenCheckIcon;
                        // "All stores" needs no store id; SelectedStoress goes back to the
                        // placeholder text that CommandSaveSelection treats as no store picked.
                        SelectedStores = "UseAllStore";
                        SelectedStoresId = "";
                        SelectedStoress = AppResource.SelectOneStore;
                    }
                    catch (Exception ex)
                    {
                        IsLoader = false;
                        IsBusyTask = false;
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                }));
            }
        }
        /// <summary>
        /// Selecting the single-store option only opens the store popup. SelectedStores and the
        /// chosen name are left for that popup to fill in.
        /// </summary>
        public Command NormalSelectOneCircle
        {
            get
            {
                return normalSelectOneCircle = new Command((() =>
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
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                }));
            }
        }
        /// <summary>
        /// Favourite stores option: it sets the "FavoriteStore" key that ManageStoreSelection maps
        /// to the "My Favorite Stores" label.
        /// </summary>
        public Command NormalFavCircle
        {
            get
            {
                return normalFavCircle = new Command((() =>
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
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Opens sign-up when online; offline it shows the internet alert.
        /// </summary>
        public Command CMDRegistration
        {
            get
            {
                return cMDRegistration = new Command(async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                              
                                await PushAsync(new SignUpView()).ConfigureAwait(false);
                            
                           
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
                        Utility.GlobalError(ex, "KidsWeeklyListVM", "CMDRegistration");

                    }
                    finally
                    {
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                });
            }
        }


        #region AlertMessageOk

        /// <summary>
        /// Dismisses the alert: clearing IsAlertOk also sets DisableMainGrid back to true.
        /// </summary>
        public Command CommandOk
        {
            get
            {
                return commandOk = new Command(() =>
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
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Changes only the cart icon and flag on this view model; no request is made.
        /// </summary>
        public Command CommandCartActiveDeActive
        {
            get
            {
                return commandCartActiveDeActive = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;
                        if (!IsActiveCart)
                        {
                            CartImageSource = "activecart";
                            IsActiveCart = true;
                            
                            
                            
                        }
                        else
                        {
                            CartImageSource = "cart";
                            IsActiveCart = false;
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
        }

        /// <summary>
        /// Runs the view toggle under the busy guard.
        /// </summary>
        public Command CommandCompany
        {
            get
            {
                return commandCompany = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;
                        ListviewClick();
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
        }
        /// <summary>
        /// Bound to each row's check control with the row as parameter. The server call runs first,
        /// then the row's icon and Index are flipped locally. The list isn't re-sorted, so the new
        /// Index only takes effect at the next toggle or reload.
        /// </summary>
        public Command CommandActiveInActive
        {

            get
            {
                return commandActive = new Command(async (param) =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        // A direct cast, so a parameter of another type throws and is logged by
                        // the catch below.
                        KidsWeeklyDataModel assignedSavedModel = (KidsWeeklyDataModel)param;
                        if (assignedSavedModel != null && DetailSavedDataList != null && DetailSavedDataList.Count > 0)
                        {
                           
                                // CheckedItems reports a server failure through the alert and
                                // doesn't throw, so the local flip below still runs afterwards.
                                await CheckedItems(assignedSavedModel.Item_id);
                                // Flips between the two states that ManageSaveList sets from Mark:
                                // inactive means Index 1 and active means Index 2.
                                if (assignedSavedModel.ActiveInactiveSource == "cartinactive")
                                {
                                    assignedSavedModel.ActiveInactiveSource = "cartactive";
                                    assignedSavedModel.Index = 2;
                                }
                                else
                                {
                                    assignedSavedModel.ActiveInactiveSource = "cartinactive";
                                    assignedSavedModel.Index = 1;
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
        }
        /// <summary>
        /// Opens the heading popup with the current heading and list id. The popup reports the new
        /// text back through OptionScheduleRecurring.
        /// </summary>
        public Command CommandEditHeading
        {
            get
            {
                return commandEditHeading = new Command(async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {

                        // Passes a method group as the callback, so the popup writes straight into
                        // HeadingText.
                        await MopupService.Instance.PushAsync(new ReEditHeadingView(OptionScheduleRecurring, HeadingText, Listid));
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
        }

        /// <summary>
        /// Opens the store picker and restores the radio state from the saved "StoreSelection"
        /// label. The two fixed labels map to their options, and any other value is treated as a
        /// single store name.
        /// </summary>
        public Command OpenFavouriteStoreList
        {
            get
            {
                return openFavouriteStoreList = new Command((() =>
                {
                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;
                        // Opens the picker before its state is filled in.
                        IsSelectFavouriteStores = true;

                        var storenames = SelectStore;

                        // If the current label matches a known store name, that name becomes the
                        // preselected single store. The switch below overwrites it for the two
                        // fixed labels.
                        if (StoreItemSource != null && StoreItemSource.Count > 0)
                        {
                            var selectstorenames = StoreItemSource.FirstOrDefault(x => x.StoreName == storenames);
                            if (selectstorenames != null)
                            {
                                SelectedStoress = selectstorenames.StoreName.ToString();
                            }
                        }
                        // Reads the label saved by ManageStoreSelection. The case strings must
                        // match the labels written there exactly.
                        switch (Preferences.Get("StoreSelection", string.Empty))
                        {
                            case "My Favorite Stores":
                                FavNormalCircle = AppResource.GreenCheckIcon;
                                AllNormalCircle = AppResource.NormalCircle;
                                SelectNormalCircle = AppResource.NormalCircle;
                                SelectedStoress = AppResource.SelectOneStore;
                                SelectedStores = "FavoriteStore";

                                break;
                            case "All Stores":
                                FavNormalCircle = AppResource.NormalCircle;
                                AllNormalCircle = AppResource.GreenCheckIcon;
                                SelectNormalCircle = AppResource.NormalCircle;
                                SelectedStoress = AppResource.SelectOneStore;
                                SelectedStores = "UseAllStore";
                                break;
                            // Any other saved value, including an empty one when nothing has been
                            // saved yet, selects the single-store option.
                            default:
                                FavNormalCircle = AppResource.NormalCircle;
                                AllNormalCircle = AppResource.NormalCircle;
                                SelectNormalCircle = AppResource.GreenCheckIcon;
                                // The saved value is only taken as the store name when the current
                                // label isn't one of the two fixed ones.
                                if (SelectStore !="All Stores" && SelectStore != "My Favorite Stores")
                                {
                                    SelectedStoress = Preferences.Get("StoreSelection", string.Empty);
                                }
                                break;
                        }
                        // SelectStore is re-synced with the saved label, which is empty if nothing
                        // has been saved.
                        SelectStore = Preferences.Get("StoreSelection", string.Empty);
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
                }));
            }
        }

        
        /// <summary>
        /// Saves only a complete choice. The single-store option needs a picked store, not the
        /// placeholder; the all-stores and favourites options are saved at once. With no option
        /// checked, nothing happens.
        /// </summary>
        public Command CommandSaveSelection
        {
            get
            {
                return commandSaveSelection = new Command(async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        // The single-store check comes first, so a single-store choice still
                        // showing the placeholder moves on to the other two checks. Those don't
                        // match, because the radio group keeps only one icon green.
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
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Removes the row whose id comes as the command parameter. Convert.ToInt32 accepts a boxed
        /// int or a numeric string, and a null parameter does nothing.
        /// </summary>
        public Command RemoveAssignedProduct
        {
            get
            {
                return removeAssignedProduct = new Command(async (param) =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        if (param is not null)
                        {
                            // RemoveProduct reloads the list on success, so the row disappears
                            // through the rebuild.
                            await RemoveProduct(Convert.ToInt32(param)).ConfigureAwait(true);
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
        }

        /// <summary>
        /// Same behaviour as RemoveAssignedProduct; both pass their parameter to RemoveProduct.
        /// </summary>
        public Command RemoveUnAssignedProduct
        {
            get
            {
                return removeUnAssignedProduct = new Command(async (param) =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        if (param is not null)
                        {
                            await RemoveProduct(Convert.ToInt32(param)).ConfigureAwait(true);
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
        }

        /// <summary>
        /// Same dismissal as CommandOk: it clears the alert and its message.
        /// </summary>
        public Command CommandOkPop
        {
            get
            {
                return commandOkPop = new Command(() =>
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
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                });
            }
        }

        /// <summary>
        /// Opens the notes popup. The parameter is ignored, and the popup sends its text back
        /// through OnActionCallMethod to update the note icon.
        /// </summary>
        public Command CommandNotes
        {
            get
            {
                return commandNotes = new Command<object>(async (param) =>
                {
                    
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {

                        

                        await MopupService.Instance.PushAsync(new AddNotesByList(OnActionCallMethod));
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
        }

        /// <summary>
        /// Pushes the keyword search page under the busy guard.
        /// </summary>
        public Command CommandPlusIcon
        {
            get
            {
                return commandPlusIcon = new Command((async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        await PushAsync(new KeywordSearchView());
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
                }));
            }
        }
        /// <summary>
        /// Opens the barcode scanner to replace the given row's item. It asks for camera permission
        /// first, and repeated denials eventually lead to a prompt to open the app settings.
        /// </summary>
        public Command CommandReplace
        {
            get
            {
                return commandReplace = new Command<object>(async (param) =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        // Uses "as", so a parameter of another type gives null here rather than
                        // throwing.
                        KidsWeeklyDataModel model = param as KidsWeeklyDataModel;

                        
                       


                        var isPermissionGranted = await BarcodeScanner.Mobile.Methods.AskForRequiredPermission();

                        if (!isPermissionGranted)
                        {
                            // The denial count is kept in Preferences across launches and only
                            // grows while it is 2 or less, so it stops at 3. First denial: 0 to 1,
                            // second: 1 to 2, third: 2 to 3.
                            if (Preferences.Get("CameraPermissionCount", 0) <= 2)
                            {
                                var countOfPermission = Preferences.Get("CameraPermissionCount", 0);
                                Permissionflag = countOfPermission;
                                Permissionflag++;
                                Preferences.Set("CameraPermissionCount", Permissionflag);
                            }
                            // From the third denial on, the count is above 2, so each later denial
                            // shows the dialog. Answering yes opens the app's system settings.
                            if (Preferences.Get("CameraPermissionCount", 0) > 2)
                            {
                                bool isok = await Application.Current.MainPage.DisplayAlert("Alert", "Permission to access the camera is required for the Selnoto scan function. Would you like to provide camera permission?", "Yes", "No");

                                if (isok) { Plugin.Permissions.CrossPermissions.Current.OpenAppSettings(); return; }
                            }
                            
                        }                        
                        else
                        {
                            // With permission granted, the scanner is pushed onto the current
                            // navigation stack with the row's item id, unlike the home and
                            // floating commands, which replace the root page.
                            await Application.Current.MainPage.Navigation.PushAsync(new DashboatdScannerView(model.Item_id));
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
        }

        /// <summary>
        /// Pops the current page from the main page's navigation stack.
        /// </summary>
        public Command CMDBackButton
        {
            get
            {
                return cMDBackButton = new Command((async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                       await Application.Current.MainPage.Navigation.PopAsync();

                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                }));
            }
        }

        /// <summary>
        /// When online, it chooses by the saved "PageFlow" preference: the profile page once the
        /// flow is marked Done, and sign-up otherwise.
        /// </summary>
        public Command CMDRegister
        {
            get
            {
                return cMDRegister = new Command((async () =>
                {

                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            if (Preferences.Get("PageFlow", 0) == (int)Utility.PageFlow.Done)
                            {

                                await PushAsync(new ProfileView()).ConfigureAwait(false);
                            }
                            else
                            {
                                
                                await PushAsync(new SignUpView()).ConfigureAwait(false);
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
                        Utility.GlobalError(ex, "ListsViewModel", "CMDRegister");

                    }
                    finally
                    {
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Opens the list-detail help page in the system browser when CheckInternet allows it.
        /// </summary>
        public Command CommandHelp
        {
            get
            {
                return commandHelp = new Command((() =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        if (CheckInternet())
                        {
                            // OpenAsync isn't awaited, so the busy flag is cleared as soon as the
                            // browser launch has started.
                            Browser.OpenAsync("https://www.shoplist-help.example/Help-Listdetail");
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                }));
            }
        }
        #endregion 

        #endregion
    }
}
