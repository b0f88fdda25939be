/*
 * Loads the user's preferred and not-preferred items from the server, searches parents and brands
 * by typed or spoken text, and saves one chosen entry as preferred or not preferred, or removes
 * it. The constructor queues BuyItems, which fills BuyItem from records of Type 0 and DontByItem
 * from records of Type 1. Typing three or more characters fills SuggestionsTextSource from the
 * local database, and tapping a suggestion runs GetPreferredData and then
 * CheckPreferredOrDontPreferredData. PreferedOrDontPreferedFlag (0 none, 1 preferred, 2 not
 * preferred), together with IsSavedInPreferedorDont, decides what the check and cross commands
 * call.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.Input;
using Mopups.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SOLNERIO.ViewModels
{
    #region using statements
    using System.CodeDom.Compiler;

    using SOLNERIO.Database;
    using SOLNERIO.Models;
    using SOLNERIO.Models.ResponseModels;
    using SOLNERIO.Services;
    using SOLNERIO.Views;

    #endregion

    public partial class PreferedVM : BaseViewModel
    {
        /// <summary>
        /// Paired with isSoundWaveStop. Starting voice listening sets this true and the stop flag
        /// false, and a finished recognition, successful or not, swaps them back.
        /// </summary>
        private bool isSoundWaveStart;

        private bool isSoundWaveStop;

        /// <summary>
        /// Set to -1 when listening starts and back to 0 once recognition returns.
        /// </summary>
        private int repeatCount;

        /// <summary>
        /// True while voice listening runs; cleared together with the sound-wave flags when
        /// recognition returns.
        /// </summary>
        private bool isAnimate;

        /// <summary>
        /// Shown by ListenWithNavigate and hidden by CloseVoiceToSearch, which also sets
        /// DisableMainGrid back to true.
        /// </summary>
        private bool isVoiceToSearchPopup;

        /// <summary>
        /// Public backing field of BuyItem. BuyItems replaces it with a new collection on each load
        /// and fills it with the records whose Type is 0.
        /// </summary>
        public ObservableCollection<Prefered> buyItem;

        /// <summary>
        /// Public backing field of DontByItem. It holds the records whose Type is 1 and is rebuilt
        /// the same way as buyItem.
        /// </summary>
        public ObservableCollection<Prefered> dontByItem;

        /// <summary>
        /// Set true by CMDAddItemList and false by CommandClose, and each of them changes it only
        /// while online.
        /// </summary>
        private bool isVisiblePopUp;

        /// <summary>
        /// Backing field of IsAlertOk; the property setter also keeps DisableMainGrid as its
        /// opposite.
        /// </summary>
        private bool isAlertOk;

        /// <summary>
        /// The four styling strings starting here hold resource values that CommandParent and
        /// CommandBrand swap. Whichever of parent and brand is selected shows
        /// CompanyBorder/CompanyBackground, and the other shows LightGray/Gray.
        /// </summary>
        private string parentBorder;

        private string parentBackGround;

        private string brandBorder;

        private string brandBackground;

        /// <summary>
        /// True when the latest local lookup returned rows; cleared when the search text becomes
        /// empty.
        /// </summary>
        private bool isSuggestionVisible;

        /// <summary>
        /// Height of the suggestion list as worked out by ShowSuggestions: 40 per row below ten
        /// rows, otherwise a fixed 450.
        /// </summary>
        private double newRowHeight;

        /// <summary>
        /// Backing field of PreferSearchText, whose setter starts the suggestion lookup.
        /// </summary>
        private string preferSearchText;

        /// <summary>
        /// Backing field of IsParentDetailsVisible; its setter drives DisableMainGrid the same way
        /// IsAlertOk does.
        /// </summary>
        private bool isParentDetailsVisible;

        /// <summary>
        /// Resource name of the preferred check icon. The save, check and remove methods switch it
        /// between NormalCheck and CheckIcon, and dontCheckImageSource between WrongIcon and
        /// RedCrossIcon.
        /// </summary>
        private string checkImageSource;

        private string dontCheckImageSource;

        /// <summary>
        /// Score of the chosen entry as text, set in this class to a rounded whole number or
        /// AppResource.NotAvailable. Other methods therefore compare it with "0" and with
        /// NotAvailable before converting it.
        /// </summary>
        private string vScore;

        private string fontSizeScore;

        /// <summary>
        /// Colour of the score text. It comes from Managesearchcolour, from NotAvailableColour, or
        /// from the preferred or not-preferred colour.
        /// </summary>
        private string textColor;
        /// <summary>
        /// Grade text, taken from ManageGrading or AppResource.NotAvailable.
        /// </summary>
        private string grade;

        private string gradeTextColor;
        
        /// <summary>
        /// Name of the chosen parent; for a brand suggestion it comes from the suggestion's
        /// Parent_name.
        /// </summary>
        private string parent;
        private string parentTextColor;
        /// <summary>
        /// Identifier of the chosen parent, kept as a string. The server calls wrap it in double
        /// quotes, and CMDCheckedClick and CMDDontPrefered convert it to int.
        /// </summary>
        private string parentId;
        private string frameBorderColor;
        /// <summary>
        /// Chosen brand text, emptied when a parent suggestion is tapped; sent with ParentId to the
        /// saved-state check.
        /// </summary>
        private string brand;
        /// <summary>
        /// 0 means not saved, 1 saved as preferred and 2 saved as not preferred; CMDCheckedClick
        /// and CMDDontPrefered branch on it.
        /// </summary>
        private int preferedOrDontPreferedFlag;
        /// <summary>
        /// True after a save succeeds or after the check finds a saved entry. The remove branch of
        /// both toggle commands runs only while it is true.
        /// </summary>
        private bool isSavedInPreferedorDont;
        /// <summary>
        /// True after a brand suggestion is tapped, false after a parent.
        /// </summary>
        private bool isBrandVisible;

        public bool IsSoundWaveStart
        {
            get => isSoundWaveStart;
            set
            {
                isSoundWaveStart = value;
                OnPropertyChanged(nameof(IsSoundWaveStart));
            }
        }

        public bool IsSoundWaveStop
        {
            get => isSoundWaveStop;
            set
            {
                isSoundWaveStop = value;
                OnPropertyChanged(nameof(IsSoundWaveStop));
            }
        }

        public int RepeatCount
        {
            get => repeatCount;
            set
            {
                repeatCount = value;
                OnPropertyChanged(nameof(RepeatCount));
            }
        }

        public bool IsAnimate
        {
            get => isAnimate;
            set
            {
                isAnimate = value;
                OnPropertyChanged(nameof(IsAnimate));
            }
        }

        public bool IsVoiceToSearchPopup
        {
            get => isVoiceToSearchPopup;
            set
            {
                isVoiceToSearchPopup = value;
                OnPropertyChanged(nameof(IsVoiceToSearchPopup));
            }
        }

        /// <summary>
        /// Bound list of preferred rows. BuyItems assigns a new collection on each load, so the
        /// view has to follow this property's change notice rather than keep the old collection.
        /// </summary>
        public ObservableCollection<Prefered> BuyItem
        {
            get => buyItem;
            set
            {
                buyItem = value;
                OnPropertyChanged(nameof(BuyItem));
            }
        }

        public ObservableCollection<Prefered> DontByItem
        {
            get => dontByItem;
            set
            {
                dontByItem = value;
                OnPropertyChanged(nameof(DontByItem));
            }
        }

        public bool IsVisiblePopUp
        {
            get => isVisiblePopUp;
            set
            {
                isVisiblePopUp = value;
                OnPropertyChanged(nameof(IsVisiblePopUp));
            }
        }

        public bool IsAlertOk
        {
            get => isAlertOk;
            set
            {
                isAlertOk = value;
                OnPropertyChanged(nameof(IsAlertOk));
                // Showing the alert sets DisableMainGrid false and hiding it sets it true, so the
                // two stay opposite whichever way the value moves.
                if (IsAlertOk)
                {
                    DisableMainGrid = false;
                }
                else
                {
                    DisableMainGrid = true;
                }
            }
        }

        public string ParentBorder
        {
            get => parentBorder;
            set
            {
                parentBorder = value;
                OnPropertyChanged(nameof(ParentBorder));
            }
        }

        public string ParentBackGround
        {
            get => parentBackGround;
            set
            {
                parentBackGround = value;
                OnPropertyChanged(nameof(ParentBackGround));
            }
        }

        public string BrandBorder
        {
            get => brandBorder;
            set
            {
                brandBorder = value;
                OnPropertyChanged(nameof(BrandBorder));
            }
        }

        public string BrandBackground
        {
            get => brandBackground;
            set
            {
                brandBackground = value;
                OnPropertyChanged(nameof(BrandBackground));
            }
        }

        public bool IsSuggestionVisible
        {
            get => isSuggestionVisible;
            set
            {
                isSuggestionVisible = value;
                OnPropertyChanged(nameof(IsSuggestionVisible));
            }
        }

        public double NewRowHeight
        {
            get => newRowHeight;
            set
            {
                newRowHeight = value;
                OnPropertyChanged(nameof(NewRowHeight));
            }
        }

        public string PreferSearchText
        {
            get => preferSearchText;
            set
            {
                preferSearchText = value;
                OnPropertyChanged(nameof(PreferSearchText));
                // A null or empty value goes to the else branch, which turns suggestions off and
                // empties the list.
                if (!string.IsNullOrEmpty(PreferSearchText))
                {
                    // Count() counts characters, so a lookup needs at least three: "ap" does
                    // nothing and "app" searches. SuggestionsTapCommand sets IsSuggestionFlag
                    // while it writes the chosen text back, so that write starts no new lookup.
                    if (PreferSearchText.Count() > 2 && !IsSuggestionFlag)
                    {
                        // The lookup runs on a pool thread and is not awaited, so the setter
                        // returns at once. Each qualifying change of the text starts its own
                        // lookup.
                        _ = Task.Run(async () =>
                        {
                            // Reads the property again when the task runs, so a value typed in the
                            // meantime is the one that gets trimmed and searched.
                            var text = PreferSearchText.Trim();
                            await ShowSuggestions(text);
                        });
                    }
                }
                else
                {
                    // Resetting the flag here means the next text of three or more characters
                    // searches again.
                    this.IsSuggestionFlag = false;
                    this.IsSuggestionVisible = false;
                    // Clear keeps the same collection instance bound to the view, while
                    // ShowSuggestions assigns a new one.
                    if (this.SuggestionsTextSource != null && this.SuggestionsTextSource.Count() > 0)
                    {
                        this.SuggestionsTextSource.Clear();
                    }
                }
            }
        }

        public bool IsParentDetailsVisible
        {
            get => isParentDetailsVisible;
            set
            {
                isParentDetailsVisible = value;
                OnPropertyChanged(nameof(IsParentDetailsVisible));
                if (IsParentDetailsVisible)
                {
                    DisableMainGrid = false;
                }
                else
                {
                    DisableMainGrid = true;
                }
            }
        }

        public string CheckImageSource
        {
            get => checkImageSource;
            set
            {
                checkImageSource = value;
                OnPropertyChanged(nameof(CheckImageSource));
            }
        }

        public string DontCheckImageSource
        {
            get => dontCheckImageSource;
            set
            {
                dontCheckImageSource = value;
                OnPropertyChanged(nameof(DontCheckImageSource));
            }
        }

        public string VScore
        {
            get => vScore;
            set
            {
                vScore = value;
                OnPropertyChanged(nameof(VScore));
            }
        }

        public string FontSizeScore
        {
            get => fontSizeScore;
            set
            {
                fontSizeScore = value;
                OnPropertyChanged(nameof(FontSizeScore));
            }
        }

        public string TextColor
        {
            get => textColor;
            set
            {
                textColor = value;
                OnPropertyChanged(nameof(TextColor));
            }
        }
        public string Grade
        {
            get => grade;
            set
            {
                grade = value;
                OnPropertyChanged(nameof(Grade));
            }
        }

        public string GradeTextColor
        {
            get => gradeTextColor;
            set
            {
                gradeTextColor = value;
                OnPropertyChanged(nameof(GradeTextColor));
            }
        }
        
        public string Parent
        {
            get => parent;
            set
            {
                parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }

        public string ParentTextColor
        {
            get => parentTextColor;
            set
            {
                parentTextColor = value;
                OnPropertyChanged(nameof(ParentTextColor));
            }
        }

        public string ParentId
        {
            get => parentId;
            set
            {
                parentId = value;
                OnPropertyChanged(nameof(ParentId));
            }
        }

        public string FrameBorderColor
        {
            get => frameBorderColor;
            set
            {
                frameBorderColor = value;
                OnPropertyChanged(nameof(FrameBorderColor));
            }
        }

        public string Brand
        {
            get => brand;
            set
            {
                brand = value;
                OnPropertyChanged(nameof(Brand));
            }
        }

        public int PreferedOrDontPreferedFlag
        {
            get => preferedOrDontPreferedFlag;
            set
            {
                preferedOrDontPreferedFlag = value;
                OnPropertyChanged(nameof(PreferedOrDontPreferedFlag));
            }
        }

        public bool IsSavedInPreferedorDont
        {
            get => isSavedInPreferedorDont;
            set
            {
                isSavedInPreferedorDont = value;
                OnPropertyChanged(nameof(IsSavedInPreferedorDont));
            }
        }

        public bool IsBrandVisible
        {
            get => isBrandVisible;
            set
            {
                isBrandVisible = value;
                OnPropertyChanged(nameof(IsBrandVisible));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notice; true only while SuggestionsTapCommand writes
        /// the chosen text into PreferSearchText.
        /// </summary>
        public bool IsSuggestionFlag { get; set; }

        /// <summary>
        /// Overwritten each time FloatingScannerCommand is read.
        /// </summary>
        private Command floatingScannerCommand;

        /// <summary>
        /// Sets the initial grid and popup state, the parent-selected styling and the default
        /// icons. Errors raised during this setup are logged through GlobalError instead of thrown.
        /// </summary>
        public PreferedVM()
        {
            try
            {
                DisableMainGrid = true;
                IsVisiblePopUp = false;
                IsSuggestionFlag = false;
                ParentBorder = SOLNERIO.Resources.AppResource.CompanyBorder;
                ParentBackGround = SOLNERIO.Resources.AppResource.CompanyBackground;
                BrandBorder = SOLNERIO.Resources.AppResource.LightGray;
                BrandBackground = SOLNERIO.Resources.AppResource.Gray;
                // GetData only queues BuyItems on the main thread, so the list load starts after
                // construction returns.
                GetData();
                SuggestionsTextSource = new ObservableCollection<SuggestionsModel>();
                // Queued rather than awaited, since a constructor cannot await. A failure inside
                // this lambda happens after this try block has exited, so this catch does not see
                // it.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await CheckSubscriptionIsValidOrnot();
                });
                CheckImageSource = SOLNERIO.Resources.AppResource.NormalCheck;
                DontCheckImageSource = SOLNERIO.Resources.AppResource.WrongIcon;
            }
            catch (Exception ex)
            {
                SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "Constructor");
            }
        }

        /// <summary>
        /// [RelayCommand] makes the MVVM toolkit generate a ListenWithNavigateCommand for this
        /// method. It opens the voice popup, sets the listening animation and sound-wave flags, and
        /// clears DisableMainGrid before awaiting recognition with CancellationToken.None.
        /// </summary>
        [RelayCommand]
        public async Task ListenWithNavigate()
        {
            DisableMainGrid = false;
            RepeatCount = -1;
            IsAnimate = true;
            IsVoiceToSearchPopup = true;
            IsSoundWaveStop = false;
            IsSoundWaveStart = true;
            await ListenthatWithNavigate(CancellationToken.None);
        }

        /// <summary>
        /// Runs one en-US speech recognition pass and hands the final text to
        /// SpeechShowSuggestions. Any exception is logged, and IsLoader is cleared in finally even
        /// though this method never sets it.
        /// </summary>
        public async Task ListenthatWithNavigate(CancellationToken cancellationToken)
        {
            try
            {
                Vibrate();
                SearchPopText = string.Empty;
                RepeatCount = -1;
                IsAnimate = true;
                SpeekIsOn = true;
                // Stops any recognition session still running before it requests permission and
                // starts a new one.
                await SpeechToText.StopListenAsync(default);
                // When permission is refused, a toast is shown and the method returns straight
                // after it; the flags set by the caller stay as they are.
                if (!await SpeechToText.RequestPermissions(cancellationToken))
                {
                    await Toast.Make("Permission not granted").Show(cancellationToken);
                    return;
                }
                // Each partial result is appended to RecognitionTextSpeech followed by a space,
                // while the final text arrives in recognitionResult.Text.
                var recognitionResult = await SpeechToText.ListenAsync(
                    CultureInfo.GetCultureInfo("en-US"),
                    new Progress<string>(partialText =>
                    {
                        RecognitionTextSpeech += partialText + " ";
                    }), cancellationToken);
                // Both branches set RepeatCount to 0, stop the animation and swap the sound-wave
                // flags. Only success fills SearchPopText and searches.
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
                    // Uses the recognizer's exception message when there is one, otherwise a fixed
                    // message.
                    await Toast.Make(recognitionResult.Exception?.Message ?? "Unable to recognize speech").Show(cancellationToken);
                }
            }
            catch (Exception ex)
            {
                SOLNERIO.Utilities.Utility.GlobalError(ex);
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Looks up suggestions synchronously in the local database through
        /// DataBaseMethods.Instance.GetPreferred. Null or empty text leaves the current list and
        /// its visibility untouched.
        /// </summary>
        public Task ShowSuggestions(string suggestiontext)
        {
            try
            {
                if (!string.IsNullOrEmpty(suggestiontext))
                {
                    // A fresh collection is filled and then swapped into SuggestionsTextSource in
                    // one assignment, so the bound list changes once per lookup.
                    ObservableCollection<SuggestionsModel> suggestionTextSource
                        = new ObservableCollection<SuggestionsModel>();
                    var searchResult = DataBaseMethods.Instance.GetPreferred(suggestiontext);
                    if (searchResult != null && searchResult.Count > 0)
                    {
                        foreach (var search in searchResult)
                        {
                            SuggestionsModel sugg = new SuggestionsModel();
                            // Copies Id, text, type, count and parent name from each database row.
                            // Type later decides whether a tap treats the row as a brand or a
                            // parent.
                            sugg.Id = search.Primary_id;
                            sugg.SuggestionText = search.Value;
                            sugg.Type = search.Type;
                            sugg.Upc_count = search.Upc_count;
                            sugg.Parent_name = search.parent_name;
                            suggestionTextSource.Add(sugg);
                        }
                    }

                    this.SuggestionsTextSource = suggestionTextSource;
                    // The collection can only be non-empty when searchResult was non-null and had
                    // rows, so searchResult.Count below is reached only in that case.
                    if (SuggestionsTextSource != null && SuggestionsTextSource.Count > 0)
                    {
                        this.IsSuggestionVisible = true;

                        // Worked heights: 3 rows give 3 × 40 = 120 and 9 rows give 360, while any
                        // count of 10 or more gives a fixed 450.
                        if (searchResult.Count < 10)
                        {
                            this.NewRowHeight = searchResult.Count * 40;
                        }
                        else if (searchResult.Count >= 10)
                        {
                            this.NewRowHeight = 450;
                        }
                    }
                    else
                    {
                        IsSuggestionVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                SOLNERIO.Utilities.Utility.GlobalError(ex);
            }

            // A completed Task is returned even after an exception was logged, so awaiting callers
            // never see the failure.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Queues BuyItems on the main thread and returns before it runs. The catch here only sees
        /// errors from queuing, since BuyItems catches and logs its own.
        /// </summary>
        public void GetData()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await BuyItems().ConfigureAwait(false);
                });
            }
            catch (Exception ex)
            {
                SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "GetData");
            }
        }

        /// <summary>
        /// Fetches the full preference list from the server and rebuilds BuyItem and DontByItem;
        /// offline it shows the internet error alert instead. IsLoader is set only after the
        /// network check and is cleared in finally on every path.
        /// </summary>
        public async Task BuyItems()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    // ConfigureAwait(false) lets the rest of the method continue off the main
                    // thread. That is why each row addition below is queued back onto it with
                    // BeginInvokeOnMainThread.
                    var prefDonprefList = await this.amd.PreferredOrDontPreferred<PreferredListResponseModel>(SOLNERIO.Utilities.Utility.GetPreferredOrDontPreferredList())
                        .ConfigureAwait(false);
                    // A null response ends the method with no alert; only the loader is cleared.
                    if (prefDonprefList != null)
                    {
                        if (prefDonprefList.Data != null)
                        {
                            if (prefDonprefList.Data.Preferences != null && prefDonprefList.Data.Preferences.AllRecords != null)
                            {
                                // New collections replace the old ones before any row is added, so
                                // a reload through CommandCloseParentPopup does not duplicate
                                // rows. A reply without Preferences or AllRecords leaves the
                                // previous lists in place.
                                BuyItem = new ObservableCollection<Prefered>();
                                DontByItem = new ObservableCollection<Prefered>();
                                // Records of Type 0 become preferred rows and records of Type 1
                                // become not-preferred rows. Records of any other Type are
                                // dropped.
                                var prefered = prefDonprefList.Data.Preferences.AllRecords.Where(x => x.Type == 0);
                                var dontprefered = prefDonprefList.Data.Preferences.AllRecords.Where(x => x.Type == 1);

                                if (prefered != null)
                                {
                                    foreach (var pre in prefered)
                                    {
                                        var preferedData = new Prefered();
                                        // Preferred rows fill ProductName and IdPreferred and
                                        // carry the open and remove commands for that list.
                                        // Not-preferred rows use DProductName and IdDontPreferred
                                        // instead, which are the fields RemoveProduct and
                                        // CommandDontBuyList read.
                                        preferedData.ProductName = pre.Parent;
                                        preferedData.IdPreferred = pre.Primary_id;
                                        preferedData.Score = pre.Score;
                                        preferedData.Parent_id = pre.Parent_id;
                                        preferedData.CommandBuyList = this.CommandBuyList;
                                        preferedData.CommandRemovePreferred = this.CommandRemovePreferred;
                                        MainThread.BeginInvokeOnMainThread(() =>
                                        {
                                            BuyItem.Add(preferedData);
                                        });
                                    }                                    
                                }
                                if (dontprefered != null)
                                {
                                    foreach (var pre in dontprefered)
                                    {
                                        var preferedData = new Prefered();
                                        preferedData.DProductName = pre.Parent;
                                        preferedData.Score = pre.Score;
                                        preferedData.Parent_id = pre.Parent_id;
                                        preferedData.IdDontPreferred = pre.Primary_id;
                                        preferedData.CommandDontBuyList = this.CommandDontBuyList;
                                        preferedData.CommandRemoveDontPreferred = this.CommandRemoveDontPreferred;
                                        MainThread.BeginInvokeOnMainThread(() =>
                                        {
                                            DontByItem.Add(preferedData);
                                        });
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When Data is null and Utility.RefereshTokkenhit is set, the flag is
                            // cleared and the load runs once more. A null Data with the flag false
                            // shows the server-side message instead.
                            if (SOLNERIO.Utilities.Utility.RefereshTokkenhit)
                            {
                                SOLNERIO.Utilities.Utility.RefereshTokkenhit = false;
                                await BuyItems();
                                return;
                            }

                            IsAlertOk = true;
                            DisplayAlertOkMessage = SOLNERIO.Utilities.Utility.ServerSideIssueMessage;
                        }
                    }
                }
                else
                {
                    this.IsAlertOk = true;
                    this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                IsLoader = false;
                SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "BuyItems");
            }
            finally
            {
                IsLoader = false;
            }
        }

        /// <summary>
        /// Deletes one list entry on the server. When the server answers "200", it removes the
        /// matching row from BuyItem (code 1, matched on IdPreferred) or from DontByItem (code 2,
        /// matched on IdDontPreferred); any other code changes nothing locally.
        /// </summary>
        public async Task RemoveProduct(int Id, int code)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    var removeApiData = await this.amd.RemoveProducts<RemoveProductResponseModel>(
                        SOLNERIO.Utilities.Utility.RemoveProducts(Id)).ConfigureAwait(false);
                    if (removeApiData != null)
                    {
                        if (removeApiData.Data != null)
                        {
                            // The code is compared as the string "200" here, unlike the integer
                            // codes checked in CheckPreferredOrDontPreferredData. A reply with any
                            // other code leaves the lists unchanged and shows no alert.
                            if (removeApiData.Data.RemovePreferenceItem != null && removeApiData.Data.RemovePreferenceItem.Code == "200")
                            {
                                // The collection change is queued onto the main thread because
                                // ConfigureAwait(false) may have left the method on a pool thread.
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    switch (code)
                                    {
                                        case 1:
                                            // If no row has that id, FirstOrDefault gives null and
                                            // Remove returns false without changing the list.
                                            var prefDonprefList = BuyItem.FirstOrDefault(x => x.IdPreferred == Id);
                                            BuyItem.Remove(prefDonprefList);
                                            break;
                                        case 2:
                                            var donprefDonprefList = DontByItem.FirstOrDefault(x => x.IdDontPreferred == Id);
                                            DontByItem.Remove(donprefDonprefList);
                                            break;
                                    }
                                });
                            }
                        }
                        else
                        {
                            // Same single retry rule as BuyItems, repeated with the same Id and
                            // code.
                            if (SOLNERIO.Utilities.Utility.RefereshTokkenhit)
                            {
                                SOLNERIO.Utilities.Utility.RefereshTokkenhit = false;
                                await RemoveProduct(Id, code);
                                return;
                            }

                            IsAlertOk = true;
                            DisplayAlertOkMessage = SOLNERIO.Utilities.Utility.ServerSideIssueMessage;
                        }
                    }
                }
                else
                {
                    this.IsAlertOk = true;
                    this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                }
                
            }
            catch (Exception ex)
            {
                IsLoader = false;
                SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "BuyItems");
            }
            finally
            {
                IsLoader = false;
            }
        }
        
        /// <summary>
        /// Asks the server whether the current ParentId and Brand are already saved, then sets the
        /// icons, colours, flag and IsSavedInPreferedorDont to match. Unlike the other server calls
        /// it never touches IsLoader, and a response whose Data is null changes nothing and shows
        /// no alert.
        /// </summary>
        public async Task CheckPreferredOrDontPreferredData()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Each value is placed between two double-quote characters before it reaches
                    // Utility.CheckDataExists; for example, a ParentId of 42 is sent as "42" with
                    // the quote marks included.
                    var checkPreferdorNot = await this.amd
                    .CheckDataExistOrNot<DataExistsResponseModel>(SOLNERIO.Utilities.Utility.CheckDataExists("\"" + this.ParentId + "\"", "\"" + this.Brand + "\""))
                    .ConfigureAwait(false);
                    if (checkPreferdorNot != null)
                    {
                        if (checkPreferdorNot.Data != null && checkPreferdorNot.Data.PreferencesValidate != null && checkPreferdorNot.Data.PreferencesValidate.Records != null)
                        {
                            var preferenceData = checkPreferdorNot.Data.PreferencesValidate.Records;
                            // Code 200 resets to the unsaved state with flag 0. Code 202 marks a
                            // saved entry, where Type "0" or "1" picks preferred or not preferred.
                            // Any other code shows the server's Comment in the OK alert.
                            switch (preferenceData.Code)
                            {
                                case 200:
                                    CheckImageSource = SOLNERIO.Resources.AppResource.NormalCheck;
                                    DontCheckImageSource = SOLNERIO.Resources.AppResource.WrongIcon;
                                    IsSavedInPreferedorDont = false;
                                    PreferedOrDontPreferedFlag = 0;
                                    FrameBorderColor = "#ffffff";
                                    // A raw score of "0" left in VScore is replaced with the
                                    // NotAvailable text and colour, as GetPreferredData does for a
                                    // zero score.
                                    if (this.VScore == "0")
                                    {
                                        this.VScore = SOLNERIO.Resources.AppResource.NotAvailable;
                                        this.TextColor = SOLNERIO.Resources.AppResource.NotAvailableColour;
                                        this.Grade = SOLNERIO.Resources.AppResource.NotAvailable;
                                        this.GradeTextColor = SOLNERIO.Resources.AppResource.NotAvailableColour;
                                    }
                                    break;
                                case 202:
                                    // Under code 202, a Type other than "0" or "1" leaves the
                                    // current visuals untouched.
                                    switch (preferenceData.Type)
                                    {
                                        case "0":
                                            IsSavedInPreferedorDont = true;
                                            PreferedOrDontPreferedFlag = 1;
                                            CheckImageSource = SOLNERIO.Resources.AppResource.CheckIcon;
                                            DontCheckImageSource = SOLNERIO.Resources.AppResource.WrongIcon;
                                            FrameBorderColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                            this.TextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                            this.GradeTextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                            this.TextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                            this.ParentTextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                            this.TextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                            break;
                                        case "1":
                                            IsSavedInPreferedorDont = true;
                                            PreferedOrDontPreferedFlag = 2;
                                            CheckImageSource = SOLNERIO.Resources.AppResource.NormalCheck;
                                            DontCheckImageSource = SOLNERIO.Resources.AppResource.RedCrossIcon;
                                            FrameBorderColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                            this.TextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                            this.GradeTextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                            this.TextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                            this.ParentTextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                            this.TextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                            break;
                                        default: break;
                                    }
                                        break;
                                default:
                                    IsAlertOk = true;
                                    this.DisplayAlertOkMessage = checkPreferdorNot.Data.PreferencesValidate.Records.Comment;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // In this method the retry branch belongs to a null response as a whole,
                        // not to a null Data.
                        if (SOLNERIO.Utilities.Utility.RefereshTokkenhit)
                        {
                            SOLNERIO.Utilities.Utility.RefereshTokkenhit = false;
                            await CheckPreferredOrDontPreferredData();
                            return;
                        }
                    }
                }
                else
                {
                    this.IsAlertOk = true;
                    this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                SOLNERIO.Utilities.Utility.GlobalError(ex, "SuccessfulScanResultVM", "CheckPreferredData");
            }
        }
        /// <summary>
        /// Saves ParentId as preferred, sending the given value (CMDCheckedClick passes 0) with the
        /// current Latitude and Longitude, each quoted like ParentId. Any reply that carries a
        /// Preference sets IsSavedInPreferedorDont true and the flag to 1 before its code is
        /// checked.
        /// </summary>
        public async Task checkprefered(int preferred)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    var board = await this.amd.SavePreferedList<SavePreferedListModel>(
                           SOLNERIO.Utilities.Utility.SavePreferedData("\"" + this.ParentId + "\"", preferred.ToString() ?? "", "\"" + this.Latitude.ToString() + "\"",
                           "\"" + this.Longitude.ToString() + "\""))
                           .ConfigureAwait(false);
                    if (board != null)
                    {
                        if (board.Data != null)
                        {
                            if (board.Data.CreatePreference != null && board.Data.CreatePreference.Preference != null)
                            {
                                // Codes 202 and 200 both apply the preferred icons and colours,
                                // and only 200 also sets ParentTextColor. Any other code keeps the
                                // flag at 1 but leaves the visuals as they were.
                                var boardapi = board.Data.CreatePreference.Preference.Code;
                                IsSavedInPreferedorDont = true;
                                PreferedOrDontPreferedFlag = 1;
                                if (boardapi == 202)
                                {
                                    CheckImageSource = SOLNERIO.Resources.AppResource.CheckIcon;
                                    DontCheckImageSource = SOLNERIO.Resources.AppResource.WrongIcon;
                                    FrameBorderColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                    this.TextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                    this.GradeTextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                }
                                if (boardapi == 200)
                                {
                                    CheckImageSource = SOLNERIO.Resources.AppResource.CheckIcon;
                                    DontCheckImageSource = SOLNERIO.Resources.AppResource.WrongIcon;
                                    FrameBorderColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                    this.TextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                    this.GradeTextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                    this.ParentTextColor = SOLNERIO.Resources.AppResource.PreferredColor;
                                }
                            }
                        }
                        else
                        {
                            // Same single retry rule as BuyItems, repeated with the same preferred
                            // value.
                            if (SOLNERIO.Utilities.Utility.RefereshTokkenhit)
                            {
                                SOLNERIO.Utilities.Utility.RefereshTokkenhit = false;
                                await checkprefered(preferred);
                                return;
                            }

                            IsAlertOk = true;
                            DisplayAlertOkMessage = SOLNERIO.Utilities.Utility.ServerSideIssueMessage;
                        }
                    }
                }
                else
                {
                    this.IsAlertOk = true;
                    this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                }
                
            }
            catch (Exception ex)
            {
                IsLoader = false;
                SOLNERIO.Utilities.Utility.GlobalError(ex, "SuccessfulScanResultVM", "checkprefered");
            }
            finally
            {
                IsLoader = false;
            }
        }
        /// <summary>
        /// Counterpart of checkprefered for the not-preferred state. It makes the same save call
        /// with the value CMDDontPrefered passes (1), sets the flag to 2, and for codes 202 and 200
        /// applies the red-cross icon and DontPreferedColor.
        /// </summary>
        public async Task DontCheckedClick(int preferred)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    var board = await this.amd.SavePreferedList<SavePreferedListModel>(
                           SOLNERIO.Utilities.Utility.SavePreferedData("\"" + this.ParentId + "\"", preferred.ToString() ?? "", "\"" + this.Latitude.ToString() + "\"",
                           "\"" + this.Longitude.ToString() + "\""))
                           .ConfigureAwait(false);
                    if (board != null)
                    {
                        if (board.Data != null)
                        {
                            if (board.Data.CreatePreference != null && board.Data.CreatePreference.Preference != null)
                            {
                                // Any reply that carries a Preference sets the flag to 2 whatever
                                // its code; only 202 and 200 change the visuals.
                                var boardapi = board.Data.CreatePreference.Preference.Code;
                                IsSavedInPreferedorDont = true;
                                PreferedOrDontPreferedFlag = 2;
                                if (boardapi == 202)
                                {
                                    CheckImageSource = SOLNERIO.Resources.AppResource.NormalCheck;
                                    DontCheckImageSource = SOLNERIO.Resources.AppResource.RedCrossIcon;
                                    FrameBorderColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                    this.TextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                    this.GradeTextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                    this.ParentTextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                }
                                if (boardapi == 200)
                                {
                                    DontCheckImageSource = SOLNERIO.Resources.AppResource.RedCrossIcon;
                                    CheckImageSource = SOLNERIO.Resources.AppResource.NormalCheck;
                                    FrameBorderColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                    this.TextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                    this.GradeTextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                    this.ParentTextColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                }
                            }
                        }
                        else
                        {
                            if (SOLNERIO.Utilities.Utility.RefereshTokkenhit)
                            {
                                SOLNERIO.Utilities.Utility.RefereshTokkenhit = false;
                                await DontCheckedClick(preferred);
                                return;
                            }

                            IsAlertOk = true;
                            DisplayAlertOkMessage = SOLNERIO.Utilities.Utility.ServerSideIssueMessage;
                        }
                    }
                }
                else
                {
                    this.IsAlertOk = true;
                    this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                IsLoader = false;
                SOLNERIO.Utilities.Utility.GlobalError(ex, "SuccessfulScanResultVM", "DontCheckedClick");
            }
            finally
            {
                IsLoader = false;
            }
        }
        /// <summary>
        /// Deletes the saved state of a parent on the server. On a "200" reply it returns the
        /// screen to the unsaved look and recomputes grade and colours from VScore.
        /// </summary>
        public async Task RemoveProductFromPreferedorNot(int Id)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    IsLoader = true;
                    var removeApiData = await this.amd.RemoveProductsFromPreferedorNot<RemoveFromPreferedornotResponseModel>(
                    SOLNERIO.Utilities.Utility.RemoveProductsFromPreferedOrNot(Id)).ConfigureAwait(false);
                    if (removeApiData != null)
                    {
                        if (removeApiData.Data != null)
                        {
                            if (removeApiData.Data.RemovePreferredItem != null && removeApiData.Data.RemovePreferredItem.Code == "200")
                            {
                                
                                IsSavedInPreferedorDont = false;
                                PreferedOrDontPreferedFlag = 0;
                                CheckImageSource = SOLNERIO.Resources.AppResource.NormalCheck;
                                DontCheckImageSource = SOLNERIO.Resources.AppResource.WrongIcon;
                                FrameBorderColor = SOLNERIO.Resources.AppResource.DontPreferedColor;
                                this.ParentTextColor = SOLNERIO.Resources.AppResource.WhiteColor;
                                // The border ends up white, the same as ParentTextColor.
                                FrameBorderColor = SOLNERIO.Resources.AppResource.WhiteColor;
                                // Within this class VScore holds either the NotAvailable text or a
                                // rounded whole number from GetPreferredData, such as "73".
                                // Convert.ToDecimal turns that back into 73 for ManageGrading and
                                // Managesearchcolour.
                                if (VScore != SOLNERIO.Resources.AppResource.NotAvailable)
                                {
                                    this.Grade = ManageGrading(Convert.ToDecimal(VScore));
                                    this.GradeTextColor = Managesearchcolour(Convert.ToDecimal(VScore));
                                    this.TextColor = Managesearchcolour(Convert.ToDecimal(VScore));
                                }
                                else
                                {
                                    this.GradeTextColor = this.TextColor = SOLNERIO.Resources.AppResource.NotAvailableColour;
                                    this.Grade = SOLNERIO.Resources.AppResource.NotAvailable;
                                }
                            }
                        }
                        else
                        {
                            // Same single retry rule as BuyItems, repeated with the same Id.
                            if (SOLNERIO.Utilities.Utility.RefereshTokkenhit)
                            {
                                SOLNERIO.Utilities.Utility.RefereshTokkenhit = false;
                                await RemoveProductFromPreferedorNot(Id);
                                return;
                            }

                            IsAlertOk = true;
                            DisplayAlertOkMessage = SOLNERIO.Utilities.Utility.ServerSideIssueMessage;
                        }
                    }
                }
                else
                {
                    this.IsAlertOk = true;
                    this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                IsLoader = false;
                SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "BuyItems");
            }
            finally
            {
                IsLoader = false;
            }
        }
        /// <summary>
        /// Fetches score details for a tapped parent or brand, where type is the lower-cased
        /// suggestion type and primaryid is its Id, then fills ParentId, Grade, VScore and
        /// TextColor. A null response or missing Details leaves these unchanged, and this method
        /// has no retry branch.
        /// </summary>
        public async Task GetPreferredData(string type, int primaryid)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var preferedData = await this.amd.GetPrefereedData<PreferredVScoreResponseModel>(
                    SOLNERIO.Utilities.Utility.GetPreferredData("\"" + type + "\"", primaryid, "\"" + this.Latitude.ToString() + "\"",
                    "\"" + this.Longitude.ToString() + "\""))
                        .ConfigureAwait(false);
                    if (preferedData != null && preferedData.Data != null && preferedData.Data.PreferredParentData != null && preferedData.Data.PreferredParentData.Details != null)
                    {
                        var preferDetais = preferedData.Data.PreferredParentData.Details;
                        // The server's Parent_id overwrites the ParentId set by
                        // SuggestionsTapCommand, so the saved-state check that follows uses this
                        // value.
                        this.ParentId = Convert.ToString(preferDetais.Parent_id);
                        // All three Preferred cases fill the score fields the same way; case 0
                        // also sets ParentTextColor to white and GradeTextColor from the score.
                        switch (preferDetais.Preferred)
                        {
                            case 0:
                                ParentTextColor = SOLNERIO.Resources.AppResource.WhiteColor;
                                GradeTextColor = Managesearchcolour(Convert.ToDecimal(preferDetais.Score));
                                // Exactly "0" means no score, so Grade and VScore both show
                                // NotAvailable. Any other Score text goes through
                                // Convert.ToDecimal, and text that does not convert throws to the
                                // catch below.
                                if (preferDetais.Score == "0")
                                {
                                    this.Grade = VScore = SOLNERIO.Resources.AppResource.NotAvailable;
                                    TextColor = SOLNERIO.Resources.AppResource.NotAvailableColour;
                                }
                                else
                                {
                                    this.Grade = ManageGrading(Convert.ToDecimal(preferDetais.Score));
                                    // Math.Round on a decimal rounds halves to the even neighbour:
                                    // "72.5" gives "72", "73.5" gives "74" and "72.6" gives "73".
                                    this.VScore = Math.Round(Convert.ToDecimal(preferDetais.Score)).ToString();
                                    TextColor = Managesearchcolour(Convert.ToDecimal(preferDetais.Score));
                                }
                                break;
                            case 1:
                                if (preferDetais.Score == "0")
                                {
                                    this.Grade = VScore = SOLNERIO.Resources.AppResource.NotAvailable;
                                    TextColor = SOLNERIO.Resources.AppResource.NotAvailableColour;
                                }
                                else
                                {
                                    this.Grade = ManageGrading(Convert.ToDecimal(preferDetais.Score));
                                    this.VScore = Math.Round(Convert.ToDecimal(preferDetais.Score)).ToString();
                                    TextColor = Managesearchcolour(Convert.ToDecimal(preferDetais.Score));
                                }
                                break;
                            case 2:
                                if (preferDetais.Score == "0")
                                {
                                    this.Grade = VScore = SOLNERIO.Resources.AppResource.NotAvailable;
                                    TextColor = SOLNERIO.Resources.AppResource.NotAvailableColour;
                                }
                                else
                                {
                                    this.Grade = ManageGrading(Convert.ToDecimal(preferDetais.Score));
                                    this.VScore = Math.Round(Convert.ToDecimal(preferDetais.Score)).ToString();
                                    TextColor = Managesearchcolour(Convert.ToDecimal(preferDetais.Score));
                                }
                                break;
                            // Any other Preferred value leaves the score fields as they were.
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    this.IsAlertOk = true;
                    this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                SOLNERIO.Utilities.Utility.GlobalError(ex);
            }
        }

        #region Commands

        /// <summary>
        /// Every command getter here builds a new Command and stores it in its field on each read,
        /// so the field holds the last instance handed out. This one replaces MainPage with a fresh
        /// NavigationPage rooted at DashboatdScannerView, which drops the current navigation stack.
        /// IsBusyTask makes it ignore taps while another command that checks that flag is running.
        /// </summary>
        public Command FloatingScannerCommand
        {
            get => floatingScannerCommand = new Command(() =>
            {
                if (this.IsBusyTask)
                    return;
                this.IsBusyTask = true;
                try
                {
                    Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                }
                catch (Exception ex)
                {
                    SOLNERIO.Utilities.Utility.GlobalError(ex);
                }
                finally
                {
                    IsBusyTask = false;
                   
                }
            });
        }

        private Command cMDBackButton;

        /// <summary>
        /// Same page replacement as FloatingScannerCommand, but only while online and with the swap
        /// queued onto the main thread; offline it shows the internet error alert.
        /// </summary>
        public Command CMDBackButton
        {
            get => cMDBackButton = new Command(() =>
            {
                try
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (this.IsBusyTask)
                            return;
                        this.IsBusyTask = true;

                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                        });
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "KeyWordSearchVM", "CMDBackButton");
                }
                finally
                {
                    this.IsBusyTask = false;
                }

            });
        }

        /// <summary>
        /// Backing field of CMDCheckedClick, declared here rather than next to its property.
        /// </summary>
        private Command cMDCheckedClick;

        Command closeVoiceToSearch;

        /// <summary>
        /// Closes the voice search popup and sets DisableMainGrid back to true. It has no
        /// IsBusyTask check, so it also runs while another command is busy.
        /// </summary>
        public Command CloseVoiceToSearch
        {
            get => closeVoiceToSearch = new Command(() =>
            {
                try
                {
                    this.DisableMainGrid = true;
                    this.IsVoiceToSearchPopup = false;
                }
                catch (Exception ex)
                {
                    SOLNERIO.Utilities.Utility.GlobalError(ex);
                }
            });
        }

        private Command cmdHome;
        /// <summary>
        /// Unlike FloatingScannerCommand, this pushes DashboatdScannerView onto the current page's
        /// navigation stack and keeps the pages below it.
        /// </summary>
        public Command CMDHome
        {
            get => cmdHome = new Command(async() =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // Because of ConfigureAwait(false), the finally that clears IsBusyTask may
                        // run off the main thread.
                        await Application.Current.MainPage.Navigation.PushAsync(new DashboatdScannerView()).ConfigureAwait(false);
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "CMDHome");
                }
                finally
                {
                    this.IsBusyTask = false;

                }
            });
        }

        private Command cMDAddItemList;

        /// <summary>
        /// Opens the add-item popup when online and shows the internet error alert otherwise.
        /// </summary>
        public Command CMDAddItemList
        {
            get => cMDAddItemList = new Command(() =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        this.IsVisiblePopUp = true;
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "CMDAddItemList");
                }
                finally
                {
                    this.IsBusyTask = false;
                }
            });
        }

        private Command commandBuyList;

        /// <summary>
        /// Row command that BuyItems attaches to each BuyItem entry. It opens ProductDetails for
        /// the tapped Prefered with its ProductName and Score, passes Parent_id twice, and gives
        /// "1" as the last argument.
        /// </summary>
        public Command CommandBuyList
        {
            get => commandBuyList = new Command<object>(async (param) =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // A parameter that is not a Prefered becomes null, so the property access
                        // that follows throws and the catch logs it.
                        var data = param as Prefered;
                        ProductDetails productDetails = new ProductDetails(data.ProductName, data.Score, data.Parent_id, data.Parent_id, "1");
                        await PushAsync(productDetails);
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "CommandBuyList");
                }
                finally
                {
                    this.IsBusyTask = false;
                }
            });
        }

        private Command commandDontBuyList;

        /// <summary>
        /// Counterpart for DontByItem rows: it reads DProductName and passes "2" as the last
        /// argument.
        /// </summary>
        public Command CommandDontBuyList
        {
            get => commandDontBuyList = new Command<object>(async (param) =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        var data = param as Prefered;
                        ProductDetails productDetails = new ProductDetails(data.DProductName, data.Score, data.Parent_id, data.Parent_id, "2");
                        await PushAsync(productDetails);
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "CommandDontBuyList");
                }
                finally
                {
                    this.IsBusyTask = false;
                }
            });
        }

        private Command commandOk;

        /// <summary>
        /// Dismisses the OK alert and clears its message only when online; offline it shows the
        /// internet error again, so the alert stays up. CommandOkPop below dismisses the alert
        /// without this check.
        /// </summary>
        public Command CommandOk
        {
            get => commandOk = new Command(() =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        this.IsAlertOk = false;
                        this.DisplayAlertOkMessage = string.Empty;
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "CommandOk");
                }
                finally
                {
                    this.IsBusyTask = false;
                }
            });
        }

        private Command commandClose;

        /// <summary>
        /// Hides the add-item popup when online.
        /// </summary>
        public Command CommandClose
        {
            get => commandClose = new Command(() =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        this.IsVisiblePopUp = false;
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "CommandOk");
                }
                finally
                {
                    this.IsBusyTask = false;
                }
            });
        }

        private Command commandRemovePreferred;

        /// <summary>
        /// Row command for BuyItem entries, which removes the tapped row on the server and locally
        /// through RemoveProduct with code 1. ConfigureAwait(true) resumes on the captured context
        /// before finally clears IsBusyTask.
        /// </summary>
        public Command CommandRemovePreferred
        {
            get => commandRemovePreferred = new Command<object>(async(param) =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        var data = param as Prefered;
                        await RemoveProduct(data.IdPreferred, 1).ConfigureAwait(true);
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "CommandOk");
                }
                finally
                {
                    this.IsBusyTask = false;
                }
            });
        }

        private Command commandRemoveDontPreferred;

        /// <summary>
        /// Same as CommandRemovePreferred for DontByItem rows, using IdDontPreferred and code 2.
        /// </summary>
        public Command CommandRemoveDontPreferred
        {
            get => commandRemoveDontPreferred = new Command<object>(async(param) =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        var data = param as Prefered;
                        await RemoveProduct(data.IdDontPreferred, 2).ConfigureAwait(true);
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "PreferedVM", "CommandOk");
                }
                finally
                {
                    this.IsBusyTask = false;
                }
            });
        }

        private Command cMDRegister;

        /// <summary>
        /// Opens ProfileView when the stored "PageFlow" preference equals PageFlow.Done, otherwise
        /// SignUpView. A missing preference reads as 0.
        /// </summary>
        public Command CMDRegister
        {
            get => cMDRegister = new Command(async () =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (Preferences.Get("PageFlow", 0) == (int)SOLNERIO.Utilities.Utility.PageFlow.Done)
                        {
                            await PushAsync(new ProfileView()).ConfigureAwait(false);
                        }
                        else
                        {
                            await PushAsync(new SignUpView());
                        }
                    }
                    else
                    {
                        this.IsAlertOk = true;
                        this.DisplayAlertOkMessage = SOLNERIO.Resources.AppResource.InternetError;
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "SuccessfulScanResultVM", "CMDRegister");
                }
                finally
                {
                    this.IsBusyTask = false;

                }
            });
        }

        private Command commandOkPop;

        /// <summary>
        /// Dismisses the OK alert whatever the connection state.
        /// </summary>
        public Command CommandOkPop
        {
            get => commandOkPop = new Command(() =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    this.IsAlertOk = false;
                    this.DisplayAlertOkMessage = string.Empty;
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex);
                }
                finally
                {
                    this.IsBusyTask = false;

                }
            });
        }

        private Command commandParent;

        /// <summary>
        /// Highlights the parent choice and greys the brand choice, the same styling the
        /// constructor starts with; CommandBrand below does the reverse.
        /// </summary>
        public Command CommandParent
        {
            get => commandParent = new Command(() =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    this.ParentBorder = SOLNERIO.Resources.AppResource.CompanyBorder;
                    this.ParentBackGround = SOLNERIO.Resources.AppResource.CompanyBackground;
                    this.BrandBorder = SOLNERIO.Resources.AppResource.LightGray;
                    this.BrandBackground = SOLNERIO.Resources.AppResource.Gray;
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex);
                }
                finally
                {
                    this.IsBusyTask = false;

                }
            });
        }

        private Command commandBrand;

        public Command CommandBrand
        {
            get => commandBrand = new Command(() =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    this.ParentBorder = SOLNERIO.Resources.AppResource.LightGray;
                    this.ParentBackGround = SOLNERIO.Resources.AppResource.Gray;
                    this.BrandBorder = SOLNERIO.Resources.AppResource.CompanyBorder;
                    this.BrandBackground = SOLNERIO.Resources.AppResource.CompanyBackground;
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex);
                }
                finally
                {
                    this.IsBusyTask = false;

                }
            });
        }

        private Command suggestionsTapCommand;

        /// <summary>
        /// Handles a tap on a suggestion row: it fills Parent, ParentId and Brand from the row,
        /// opens the details panel, then loads the score and finally the saved state. IsLoader
        /// stays true across both server calls and is cleared in finally.
        /// </summary>
        public Command SuggestionsTapCommand
        {
            get => suggestionsTapCommand = new Command<object>(async (param) =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    this.IsLoader = true;
                    var data = param as SuggestionsModel;
                    if (data != null)
                    {
                        // IsSuggestionFlag has to be true before PreferSearchText is written;
                        // otherwise the setter would start another lookup for the chosen text when
                        // it has three or more characters. It is set back to false right after the
                        // write.
                        IsSuggestionFlag = true;
                        this.IsParentDetailsVisible = true;
                        this.PreferSearchText = data.SuggestionText.Trim();
                        this.IsSuggestionVisible = false;
                        this.IsSuggestionFlag = false;
                        // Type is compared lower-cased, so "Brand" and "brand" both match. Any
                        // other type sets no parent or brand but still reaches the saved-state
                        // check below.
                        switch (data.Type.ToLower())
                        {
                            case "brand":
                                // For a brand, Parent comes from the row's Parent_name and
                                // ParentId from its Parent_id, while Brand keeps the brand text
                                // for the saved-state check.
                                this.IsBrandVisible = true;
                                this.Brand = data.SuggestionText;
                                this.Parent = data.Parent_name.Trim();
                                this.ParentId = data.Parent_id.ToString();
                                await GetPreferredData(data.Type.ToLower(), data.Id);
                                break;
                            case "parent":
                                // For a parent, the row's own Id is used as the parent id, and
                                // Brand is emptied so no brand text is sent with the check.
                                this.Parent = data.SuggestionText.Trim();
                                this.ParentId = data.Id.ToString();
                                this.IsBrandVisible = false;
                                this.Brand = string.Empty;
                                await GetPreferredData(data.Type.ToLower(), data.Id);
                                break;
                            default:
                                break;
                        }
                        SOLNERIO.Utilities.Utility.HideKeyboard();
                        // Has to run after GetPreferredData, because that call replaces ParentId
                        // with the server's value, which this check sends.
                        await CheckPreferredOrDontPreferredData().ConfigureAwait(true);
                    }
                }
                catch (Exception ex)
                {
                    this.IsLoader = false;
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex);
                }
                finally
                {
                    this.IsLoader = false;
                    this.IsBusyTask = false;

                }
            });
        }

        private Command commandCloseParentPopup;

        /// <summary>
        /// Closes the details panel, which sets DisableMainGrid back to true, then reloads both
        /// lists through GetData so that saves or removals made in the panel show in them.
        /// </summary>
        public Command CommandCloseParentPopup
        {
            get => commandCloseParentPopup = new Command(() =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;
                    this.IsParentDetailsVisible = false;
                    GetData();
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex);
                }
                finally
                {
                    this.IsBusyTask = false;
                }
            });
        }
        /// <summary>
        /// Check toggle for the preferred state. With flag 0 or 2 it saves through
        /// checkprefered(0), which moves a not-preferred entry straight to preferred. With flag 1
        /// it removes the saved entry, but only when IsSavedInPreferedorDont is true.
        /// </summary>
        public Command CMDCheckedClick
        {
            get => cMDCheckedClick = new Command(async () =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;

                    if (PreferedOrDontPreferedFlag == 2 || PreferedOrDontPreferedFlag == 0)
                    {
                        await checkprefered(0);
                    }
                    else
                    {
                        if (IsSavedInPreferedorDont)
                        {
                            // Convert.ToInt32 throws for non-numeric ParentId text, and the catch
                            // logs it.
                            await RemoveProductFromPreferedorNot(Convert.ToInt32(this.ParentId));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex);
                }
                finally
                {
                    this.IsBusyTask = false;
                }
            });
        }
        private Command cMDDontPrefered;
        /// <summary>
        /// Cross toggle for the not-preferred state, the mirror of CMDCheckedClick: flag 0 or 1
        /// saves through DontCheckedClick(1), and flag 2 removes the entry when it is saved.
        /// </summary>
        public Command CMDDontPrefered
        {
            get => cMDDontPrefered = new Command(async () =>
            {
                try
                {
                    if (this.IsBusyTask)
                        return;
                    this.IsBusyTask = true;

                    if (PreferedOrDontPreferedFlag == 1 || PreferedOrDontPreferedFlag == 0)
                    {
                        await DontCheckedClick(1);
                    }
                    else
                    {
                        if (IsSavedInPreferedorDont)
                        {
                            await RemoveProductFromPreferedorNot(Convert.ToInt32(this.ParentId));
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.IsBusyTask = false;
                    SOLNERIO.Utilities.Utility.GlobalError(ex);
                }
                finally
                {
                    this.IsBusyTask = false;

                }
            });
        }

        private Command commandCart;
        
        /// <summary>
        /// Opens KidsWeeklyList for the last saved list kept in Preferences. A LastListId of 0,
        /// which is also what a missing entry reads as, does nothing.
        /// </summary>
        public Command CommandCart
        {
            get => commandCart = new Command(async () =>
           {
               try
               {
                   if (this.IsBusyTask)
                       return;
                   this.IsBusyTask = true;
                   if (Preferences.Get("LastListId", 0) != 0)
                   {
                       await PushAsync(new KidsWeeklyList(Preferences.Get("LastSavedListText", string.Empty), Preferences.Get("LastListId", 0)));
                   }
               }
               catch (Exception ex)
               {
                   this.IsBusyTask = false;
                   SOLNERIO.Utilities.Utility.GlobalError(ex);
               }
               finally
               {
                   this.IsBusyTask = false;

               }
           });
        }

        private Command commandHelp;

        public Command CommandHelp
        {
            // Opens the help page in the system browser only when CheckInternet passes. OpenAsync
            // is not awaited, so the command returns and clears IsBusyTask right away.
            get => commandHelp = new Command(() =>
            {
                if (this.IsBusyTask)
                    return;
                this.IsBusyTask = true;
                try
                {
                    if (CheckInternet())
                    {
                        Browser.OpenAsync("https://www.app-help.example/Help");
                    }
                }
                catch (Exception ex)
                {
                    SOLNERIO.Utilities.Utility.GlobalError(ex, "ListsViewModel", "CommandHelp");
                }
                finally
                {
                    this.IsBusyTask = false;

                }
            });
        }

        #endregion
    }
}
