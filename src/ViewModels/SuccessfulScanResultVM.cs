/*
 * Backs the screen shown after a product code is scanned. managerecord loads the product with its
 * score and grade, then, in that order, the related-product suggestions, a search-history record
 * and the saved prefer/don't-prefer status. Colour and icon properties are recomputed wherever the
 * preference state changes, so the header and the suggestion list agree. Other flows cover voice
 * search, photographing and reporting a missing or wrong product, adding the item to new or
 * existing lists, replacing a list item, and choosing the store scope for suggestions. Most server
 * calls retry by calling themselves again when Utility.RefereshTokkenhit is set and Data came back
 * null.
 */
using BarcodeScanner.Mobile;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Mopups.Services;
using Newtonsoft.Json;
using Plugin.Media;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using SOLNERIO.Helper;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;
using SOLNERIO.Views.PartialViews;

namespace SOLNERIO.ViewModels
{
    public partial class SuccessfulScanResultVM : BaseViewModel
    {
        /// <summary>
        /// Page tag passed to Utility.GlobalError so that logged exceptions can be traced to this
        /// view model and the method named beside it.
        /// </summary>
        public const string PageName = nameof(SuccessfulScanResultVM);
        /// <summary>
        /// The two sound-wave flags are flipped as a pair by the listen methods: Start is true and
        /// Stop false while the microphone is open, and the reverse once recognition finishes,
        /// whether it succeeded or failed.
        /// </summary>
        bool isSoundWaveStart, isSoundWaveStop;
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

        /// <summary>
        /// Set to -1 when listening begins and to 0 once recognition ends. It is always written
        /// together with IsAnimate, so the two describe the same listening state.
        /// </summary>
        int repeatCount;
        public int RepeatCount
        {
            get => repeatCount;
            set
            {
                repeatCount = value;
                OnPropertyChanged(nameof(RepeatCount));
            }
        }

        bool isAnimate;
        public bool IsAnimate
        {
            get => isAnimate;
            set
            {
                isAnimate = value;
                OnPropertyChanged(nameof(IsAnimate));
            }
        }
        #region LocalVariables
        /// <summary>
        /// popproductmissing becomes true only on the path where the scan query returns no usable
        /// product; nothing in this class resets it to false.
        /// </summary>
        bool isVoiceToSearchPopup, popproductmissing;
        string listName;
        /// <summary>
        /// Holds the last photo taken by ManageImageUpload as base64 text. UploadMissingImage sends
        /// whatever value is here, so the photo must be taken before the upload command runs.
        /// </summary>
        string encBase64Image;
        SuccessfulScanResultModel successfulScanResultModel;
        public bool IsVoiceToSearchPopup
        {
            get => isVoiceToSearchPopup;
            set
            {
                isVoiceToSearchPopup = value;
                OnPropertyChanged(nameof(IsVoiceToSearchPopup));
            }
        }
        public bool Popproductmissing
        {
            get => popproductmissing;
            set
            {
                popproductmissing = value;
                OnPropertyChanged(nameof(Popproductmissing));
            }
        }
        public string ListName
        {
            get => listName;
            set
            {
                listName = value;
                OnPropertyChanged(nameof(ListName));
            }
        }

        public string EncBase64Image
        {
            get => encBase64Image;
            set
            {
                encBase64Image = value;
                OnPropertyChanged(nameof(EncBase64Image));
            }
        }
        #endregion

        #region PublicProperties
        public SuccessfulScanResultModel SuccessfulScanResultModels
        {
            get => successfulScanResultModel;
            set
            {
                successfulScanResultModel = value;
                OnPropertyChanged(nameof(SuccessfulScanResultModels));
            }
        }

        
        /// <summary>
        /// A null skuCode has meaning here: managerecord, RemoveProductFromPreferedorNot and
        /// ManageStoreSelection all switch from a SKU lookup to a category-id lookup when it is
        /// null.
        /// </summary>
        string skuCode, vpScore, parent;
        int parentid;
        string brand;
        string section, category, categoryUid;
        string product, subSubCategory, grade, textColor, gradeTextColor, emojiIcon, frameBorderColor;
        string checkImageSource, dontCheckImageSource;
        ObservableCollection<RelateProductModel> itemsSourcesBinder;
        string vPScoreColourText, rsection, rCategory, rCateId, parentTextColor;
        bool isAlertOk, isNoSuggestionVisble, isReplacementVisible, isWrongItem;
        ImageSource profileImagePath, profilePic;
        string wrongSkuCode, wrongProductHeading, wrongProductDescription;
        string scoreColor;
        /// <summary>
        /// These two fields are static, so every instance of this view model shares them. A setter
        /// raises PropertyChanged only on the instance it was called through, and other instances
        /// see the new value only when they read the property again.
        /// </summary>
        static bool isCameraVisible, isRetakeVisible;
        bool isSavedInPreferedorDont;
        string selectStore;
        /// <summary>
        /// Holds an int cast of Utility.SetStatus: Prefered, Dontprefered or Cancel, where Cancel
        /// means no preference is saved. The preference commands read it to decide whether a tap
        /// saves or removes a preference.
        /// </summary>
        int preferedOrDontPreferedFlag;
        bool isAddtoListVisible, isExistingListVisible;
        string newListName, backgroundColour;
        ObservableCollection<ExistingListModel> existingListSource;
        string parentRelatedList, brandRelatedList;
        bool addtolistflag;
        bool isVScoreVisible,isSubscriped,isRatingVisible;
        int itemId;
        public string SkuCode
        {
            get => skuCode;
            set
            {
                skuCode = value;
                OnPropertyChanged(nameof(SkuCode));
            }
        }

        public string VpScore
        {
            get => vpScore;
            set
            {
                vpScore = value;
                OnPropertyChanged(nameof(VpScore));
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

        public int Parentid
        {
            get => parentid;
            set
            {
                parentid = value;
                OnPropertyChanged(nameof(Parentid));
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

        public string Section
        {
            get => section;
            set
            {
                section = value;
                OnPropertyChanged(nameof(Section));
            }
        }

        public string Category
        {
            get => category;
            set
            {
                category = value;
                OnPropertyChanged(nameof(Category));
            }
        }
        /// <summary>
        /// Protected, unlike its neighbours. It holds the Uid of the categories entry at the
        /// Category level, stored as base64 text of a decimal number. Callers decode it with
        /// FromBase64String, then UTF-8, then Convert.ToInt32, so decoded text "42" gives category
        /// id 42. A null or non-numeric value throws inside those callers, and their catch blocks
        /// handle it.
        /// </summary>
        protected string CategoryUid
        {
            get => categoryUid;
            set
            {
                categoryUid = value;
                OnPropertyChanged(nameof(CategoryUid));
            }
        }
        public string Product
        {
            get => product;
            set
            {
                product = value;
                OnPropertyChanged(nameof(Product));
            }
        }

        public string SubSubCategory
        {
            get => subSubCategory;
            set
            {
                subSubCategory = value;
                OnPropertyChanged(nameof(SubSubCategory));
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

        public string TextColor
        {
            get => textColor;
            set
            {
                textColor = value;
                OnPropertyChanged(nameof(TextColor));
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

        public string EmojiIcon
        {
            get => emojiIcon;
            set
            {
                emojiIcon = value;
                OnPropertyChanged(nameof(EmojiIcon));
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

        public ObservableCollection<RelateProductModel> ItemsSourcesBinder
        {
            get => itemsSourcesBinder;
            set
            {
                itemsSourcesBinder = value;
                OnPropertyChanged(nameof(ItemsSourcesBinder));
            }
        }

        public string VPScoreColourText
        {
            get => vPScoreColourText;
            set
            {
                vPScoreColourText = value;
                OnPropertyChanged(nameof(VPScoreColourText));
            }
        }

        public string RSection
        {
            get => rsection;
            set
            {
                rsection = value;
                OnPropertyChanged(nameof(RSection));
            }
        }

        public string RCategory
        {
            get => rCategory;
            set
            {
                rCategory = value;
                OnPropertyChanged(nameof(RCategory));
            }
        }

        public string RCateId
        {
            get => rCateId;
            set
            {
                rCateId = value;
                OnPropertyChanged(nameof(RCateId));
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

        public bool IsAlertOk
        {
            get => isAlertOk;
            set
            {
                isAlertOk = value;
                OnPropertyChanged(nameof(IsAlertOk));
                // Opening the OK alert sets DisableMainGrid to false and closing it sets it to
                // true. IsWrongItem, IsAddtoListVisible and IsExistingListVisible follow the same
                // rule, so when several of them are set in a row the last setter decides
                // DisableMainGrid.
                if (IsAlertOk)
                    DisableMainGrid = false;
                else
                    DisableMainGrid = true;
            }
        }

        public bool IsNoSuggestionVisble
        {
            get => isNoSuggestionVisble;
            set
            {
                isNoSuggestionVisble = value;
                OnPropertyChanged(nameof(IsNoSuggestionVisble));
            }
        }

        public bool IsReplacementVisible
        {
            get => isReplacementVisible;
            set
            {
                isReplacementVisible = value;
                OnPropertyChanged(nameof(IsReplacementVisible));
            }
        }

        public bool IsWrongItem
        {
            get => isWrongItem;
            set
            {
                isWrongItem = value;
                OnPropertyChanged(nameof(IsWrongItem));
                // Same DisableMainGrid rule as IsAlertOk. The constructor's chained assignment
                // therefore leaves DisableMainGrid true at start-up.
                if (IsWrongItem)
                    DisableMainGrid = false;
                else
                    DisableMainGrid = true;
            }
        }

        /// <summary>
        /// ManageImageUpload assigns the photo's file path, a string, to this property through the
        /// implicit string-to-ImageSource conversion in MAUI, which produces a file-based image
        /// source.
        /// </summary>
        public ImageSource ProfileImagePath
        {
            get => profileImagePath;
            set
            {
                profileImagePath = value;
                OnPropertyChanged(nameof(ProfileImagePath)); 
            }
        }

        /// <summary>
        /// Built from a stream factory over the captured photo, so the image is read from the
        /// photo's stream each time the view loads it rather than from the saved path.
        /// </summary>
        public ImageSource ProfilePic
        {
            get => profilePic;
            set
            {
                profilePic = value;
                OnPropertyChanged(nameof(ProfilePic));
            }
        }

        public string WrongSkuCode
        {
            get => wrongSkuCode;
            set
            {
                wrongSkuCode = value;
                OnPropertyChanged(nameof(WrongSkuCode));
            }
        }

        public string WrongProductHeading
        {
            get => wrongProductHeading;
            set
            {
                wrongProductHeading = value;
                OnPropertyChanged(nameof(WrongProductHeading));
            }
        }

        public string WrongProductDescription
        {
            get => wrongProductDescription;
            set
            {
                wrongProductDescription = value;
                OnPropertyChanged(nameof(WrongProductDescription));
            }
        }
        public string ScoreColor
        {
            get => scoreColor;
            set
            {
                scoreColor = value;
                OnPropertyChanged(nameof(ScoreColor));
            }
        }

        /// <summary>
        /// Reads and writes the shared static field. The value starts true from the constructor and
        /// becomes false after a photo is taken, when IsRetakeVisible takes over.
        /// </summary>
        public bool IsCameraVisible
        {
            get => isCameraVisible;
            set
            {
                isCameraVisible = value;
                OnPropertyChanged(nameof(IsCameraVisible));
            }
        }

        public bool IsRetakeVisible
        {
            get => isRetakeVisible;
            set
            {
                isRetakeVisible = value;
                OnPropertyChanged(nameof(IsRetakeVisible));
            }
        }

        /// <summary>
        /// True only after a successful save in checkprefered or DontCheckedClick, or after the
        /// status check returns 202. The CMDCheckedClick and CMDDontPrefered commands read it to
        /// decide whether a second tap should remove the saved preference.
        /// </summary>
        public bool IsSavedInPreferedorDont
        {
            get => isSavedInPreferedorDont;
            set
            {
                isSavedInPreferedorDont = value;
                OnPropertyChanged(nameof(IsSavedInPreferedorDont));
            }
        }
        public string SelectStore
        {
            get => selectStore;
            set
            {
                selectStore = value;
                OnPropertyChanged(nameof(SelectStore));
            }
        }

        /// <summary>
        /// Compared against the (int) values of Utility.SetStatus in the command handlers, so it
        /// must only ever hold one of those casts.
        /// </summary>
        public int PreferedOrDontPreferedFlag
        {
            get => preferedOrDontPreferedFlag;
            set
            {
                preferedOrDontPreferedFlag = value;
                OnPropertyChanged(nameof(PreferedOrDontPreferedFlag));
            }
        }
        public bool IsAddtoListVisible
        {
            get => isAddtoListVisible;
            set
            {
                isAddtoListVisible = value;
                OnPropertyChanged(nameof(IsAddtoListVisible));
                if (IsAddtoListVisible)
                    DisableMainGrid = false;
                else
                    DisableMainGrid = true;

            }
        }
        public bool IsExistingListVisible
        {
            get => isExistingListVisible;
            set
            {
                isExistingListVisible = value;
                OnPropertyChanged(nameof(IsExistingListVisible));
                if (IsExistingListVisible)
                    DisableMainGrid = false;
                else
                    DisableMainGrid = true;

            }
        }

        public string NewListName
        {
            get => newListName;
            set
            {
                newListName = value;
                OnPropertyChanged(nameof(NewListName));
                // The add-list button colour follows the text as it is typed: any non-empty name
                // gives BtnSuccessBackground, and empty or null gives BtnBackgrund. For example,
                // typing "A" switches to the success colour, and clearing the field, or the reset
                // CommandSubmit does after saving, switches it back.
                if (!string.IsNullOrEmpty(NewListName))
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
                OnPropertyChanged(nameof(BackgroundColour));
            }
        }

        public ObservableCollection<ExistingListModel> ExistingListSource
        {
            get => existingListSource;
            set
            {
                existingListSource = value;
                OnPropertyChanged(nameof(ExistingListSource));
            }
        }

        /// <summary>
        /// Set by CommandAddtolistRelated from the tapped suggestion. When Addtolistflag is true,
        /// SaveNewList uses these in place of Parent and Brand.
        /// </summary>
        public string ParentRelatedList
        {
            get => parentRelatedList;
            set
            {
                parentRelatedList = value;
                OnPropertyChanged(nameof(ParentRelatedList));
            }
        }

        public string BrandRelatedList
        {
            get => brandRelatedList;
            set
            {
                brandRelatedList = value;
                OnPropertyChanged(nameof(BrandRelatedList));
            }
        }

        /// <summary>
        /// false means the list actions target the scanned product, and true means they target a
        /// related product chosen from the suggestions. CommandListTap and CommandSubmit branch on
        /// it.
        /// </summary>
        public bool Addtolistflag
        {
            get => addtolistflag;
            set
            {
                addtolistflag = value;
                OnPropertyChanged(nameof(Addtolistflag));
            }
        }


        public bool IsVScoreVisible
        {
            get => isVScoreVisible;
            set
            {
                isVScoreVisible = value;
                OnPropertyChanged(nameof(IsVScoreVisible));
            }
        }
        /// <summary>
        /// Inverse of IsVScoreVisible: it is true when the stored IsSubscribed preference is false.
        /// It is set the same way per suggestion item in relatedproducts.
        /// </summary>
        public bool IsSubscriped
        {
            get => isSubscriped;
            set
            {
                isSubscriped = value;
                OnPropertyChanged(nameof(IsSubscriped));
            }
        }
        public bool IsRatingVisible
        {
            get => isRatingVisible;
            set
            {
                isRatingVisible = value;
                OnPropertyChanged(nameof(IsRatingVisible));
            }
        }

        /// <summary>
        /// A non-zero ItemId makes CommandAddtoList replace an existing list item through
        /// ReplaceItem instead of opening the add-to-list popup; zero takes the add path.
        /// </summary>
        public int ItemId
        {
            get => itemId;
            set
            {
                itemId = value;
                OnPropertyChanged(nameof(ItemId));
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Sets up the initial screen state. The score and rating are visible only when the stored
        /// IsSubscribed preference is true, the list collections are created empty before any
        /// background load can add to them, and the image-upload callback is registered.
        /// </summary>
        public SuccessfulScanResultVM()
        {
            // The main grid starts enabled. Later popup setters flip DisableMainGrid as dialogs
            // open and close.
            DisableMainGrid = true;
            if (Preferences.Get("IsSubscribed", false))
            {
                IsVScoreVisible = true;
                IsRatingVisible = true;
                IsSubscriped = false;
            }
            else
            {
                IsVScoreVisible = false;
                IsRatingVisible= false;
                IsSubscriped = true;
            }
            IsSorteddata = 0;
            ExistingListSource = new ObservableCollection<ExistingListModel>();
            ItemsSourcesBinder = new ObservableCollection<RelateProductModel>();
            // Started on the thread pool without being awaited, so the constructor returns before
            // the favourite lists load, and any exception from GetFavoriteLists is not observed
            // here.
            _ = Task.Run(async () => { await GetFavoriteLists(); });
            // SkuCode is taken from Constants.ScanText while IsScanning is held true and released
            // right after. The value is read once, at construction, so this instance keeps the
            // code that was current when it was created.
            IsScanning = true;
            SkuCode = Constants.ScanText;
            IsScanning = false;
            SortText = AppResource.AscendingOrderText;
            FrameBorderColor = AppResource.WhiteColor;
            CheckImageSource = AppResource.NormalCheck;
            DontCheckImageSource = AppResource.WrongIcon;
            BackgroundColour = AppResource.BtnBackgrund;
            ParentTextColor = AppResource.WhiteColor;
            IsNoSuggestionVisble = false;
            // Chained assignment runs right to left, so IsWrongItem = false runs first, and its
            // setter leaves DisableMainGrid true. IsRetakeVisible is then set to false.
            IsRetakeVisible= IsWrongItem = false;
            // Because the backing field is static, this resets camera visibility for every
            // instance, not only this one.
            IsCameraVisible = true;
            // Appends this instance's callback to whatever handlers Utility.GetInvoked already
            // holds. When that delegate is invoked, CallBackForImageUpload runs for each instance
            // that subscribed.
            Utility.GetInvoked = (Action)Delegate.Combine(Utility.GetInvoked, new Action(CallBackForImageUpload));
        }
#endregion
        #region ListenWithNavigate
        /// <summary>
        /// The CommunityToolkit.Mvvm source generator turns this method into a
        /// ListenWithNavigateCommand property, which is why the class is declared partial. The
        /// method prepares the voice popup and then starts listening.
        /// </summary>
        [RelayCommand]
        public async Task ListenWithNavigate()
        {
            Dispose();
            // The popup is shown with an empty search text and the waveform running before the
            // recognizer starts, so the user sees the listening state at once.
            RepeatCount = -1;
            IsAnimate = true;
            SearchPopText = string.Empty;
            DisableMainGrid = false;
            IsVoiceToSearchPopup = true;
            IsSoundWaveStop = false;
            IsSoundWaveStart = true;
            // CancellationToken.None means this listen cannot be cancelled by a token; it ends
            // only when recognition completes or fails.
            await ListenthatWithNavigate(CancellationToken.None);
        }
        /// <summary>
        /// Runs one speech-recognition session. It stops any earlier session, asks for the
        /// microphone permission, listens in en-US, and passes the final text to
        /// SpeechShowSuggestions. The animation flags are reset on both the success and the failure
        /// result.
        /// </summary>
        public async Task ListenthatWithNavigate(CancellationToken cancellationToken)
        {
            try
            {
                Vibrate();
                RepeatCount = -1;
                IsAnimate = true;
                SearchPopText = string.Empty;
                // Stopping first ensures a session left running by an earlier tap is ended before
                // ListenAsync starts a new one.
                await SpeechToText.StopListenAsync(default);
                SpeekIsOn = true;
                // If permission is refused, a toast is shown and the method returns early. The
                // finally block still clears IsLoader.
                bool isGranted = await SpeechToText.RequestPermissions(cancellationToken);
                if (!isGranted)
                {
                    await Toast.Make("Permission not granted").Show(cancellationToken);
                    return;
                }

                // Recognition is fixed to the en-US culture. Each partial result is appended to
                // RecognitionTextSpeech as it arrives.
                SpeechToTextResult recognitionResult = await SpeechToText.ListenAsync(CultureInfo.GetCultureInfo("en-US"),
                    new Progress<string>(partialText =>
                    {
                        // Each fragment gets a trailing space, so the partial results "red" and
                        // then "apple" build "red apple " with a space at the end.
                        RecognitionTextSpeech += partialText + " ";
                    }), cancellationToken);
                if (recognitionResult.IsSuccessful)
                {
                    RepeatCount = 0;
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    IsAnimate = false;
                    SearchPopText = recognitionResult.Text;
                    // Only the final recognized text is used for suggestions. The empty second
                    // argument goes to SpeechShowSuggestions unchanged.
                    await SpeechShowSuggestions(recognitionResult.Text,string.Empty);
                }
                else
                {
                    IsSoundWaveStop = true;
                    IsSoundWaveStart = false;
                    RepeatCount = 0;
                    IsAnimate = false;
                    // The recognizer's exception message is shown when there is one; otherwise the
                    // fixed fallback text is shown.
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
        #region CallBackForImageUpload
        /// <summary>
        /// Invoked through Utility.GetInvoked. ManageImageUpload is async void, so this returns as
        /// soon as the camera flow reaches its first await.
        /// </summary>
        private void CallBackForImageUpload()
        {
            Dispose();
            ManageImageUpload();
        }
        #endregion
        #region ManageRecords
        /// <summary>
        /// Loads the scanned product by SKU and current coordinates and fills the header fields. It
        /// then awaits the related products, the history record and the preference check in
        /// sequence. If the device is offline nothing happens and no alert is shown.
        /// </summary>
        public async Task managerecord(string skucodes)
        {
            try
            {
               
                    if (CheckInternet())
                    {
                        Dispose();
                        IsLoader = true;
                        // Latitude and Longitude are wrapped in double-quote characters before
                        // being handed to the query builder. ConfigureAwait(false) lets the rest
                        // of the method resume off the UI thread, including the property changes
                        // it raises.
                        SuccessfulScanResponseModel getres = await amd.ScanQuery<SuccessfulScanResponseModel>(Utility.SuccessfulScanQuery(skucodes,"\""+Latitude.ToString()+"\"","\""+Longitude.ToString()+"\"")).ConfigureAwait(false);


                        if (getres != null)
                        {
                            if (getres.Data != null)
                            {
                                // A product is accepted only when Items is non-empty and Code is
                                // 200. Any other case drops to the missing-product popup.
                                if (getres.Data.Products.Items != null && getres.Data.Products.Items.Count > 0 && getres.Data.Products.Code == 200)
                                {
                                    // Only the first returned item is used, even if the query
                                    // matched several.
                                    var getitems = getres.Data.Products.Items.FirstOrDefault();
                                    if (getitems != null)
                                    {
                                        // A score of exactly 0 is treated as not available, and
                                        // both the score and the grade show the NotAvailable text
                                        // and colour.
                                        if (getitems.Score == 0)
                                        {
                                            VpScore = AppResource.NotAvailable;
                                            TextColor = AppResource.NotAvailableColour;
                                            Grade = AppResource.NotAvailable;
                                            GradeTextColor = AppResource.NotAvailableColour;
                                        }
                                        else
                                        {
                                            // The displayed score is rounded, so a Score of 72.6
                                            // shows "73". ManageGrading and Managesearchcolour
                                            // receive the unrounded value converted to decimal.
                                            VpScore = Math.Round(getitems.Score).ToString();
                                            Grade = ManageGrading(Convert.ToDecimal(getitems.Score));
                                            TextColor = GradeTextColor = Managesearchcolour(Convert.ToDecimal(getitems.Score));
                                        }
                                        // Parent, Brand and Name are trimmed here because
                                        // relatedproducts later compares Brand against suggestion
                                        // brand names.
                                        Parent = getitems.Parent.Parent.Trim();
                                        Brand = getitems.Brand.Brand.Trim();
                                        Product = getitems.Name.Trim();
                                        Parentid = getitems.Parent.Parent_id;
                                        // Categories are matched by level, and the level arrives
                                        // as a string. Each entry's Level is compared with the int
                                        // value of a Utility.Category member turned into text. If
                                        // the Category member were 2, only Level "2" would match.
                                        // A later entry at the same level overwrites an earlier
                                        // one.
                                        if (getitems.Categories != null && getitems.Categories.Count > 0)
                                        {
                                            foreach (CategoryScanResponse item in getitems.Categories)
                                            {
                                                // The Category-level entry also supplies
                                                // CategoryUid, the only source of the id that the
                                                // category-based related-product lookups decode.
                                                if (item.Level == Convert.ToInt32(Utility.Category.Category).ToString())
                                                {
                                                    Category = item.Name.Trim();
                                                    CategoryUid = item.Uid;
                                                }
                                                else if (item.Level == Convert.ToInt32(Utility.Category.SubCategory).ToString())
                                                    Section = item.Name.Trim();
                                                else if (item.Level == Convert.ToInt32(Utility.Category.CatUid).ToString())
                                                    SubSubCategory = item.Name.Trim();
                                            }
                                        }
                                        // On the usual path SkuCode holds the scanned code, so
                                        // suggestions are looked up by SKU with category id 0. A
                                        // null SkuCode switches to the category-id lookup.
                                        if (SkuCode != null)
                                            await relatedproducts(SkuCode ?? "", 0).ConfigureAwait(true);
                                        else
                                        {
                                            
                                            // The Uid's base64 text is decoded to UTF-8 and parsed
                                            // as an int. A malformed Uid throws here, and the
                                            // catch below logs it.
                                            var bytes = Convert.FromBase64String(CategoryUid);
                                            var decodedString = Convert.ToInt32(Encoding.UTF8.GetString(bytes));
                                            await relatedproducts(string.Empty, decodedString).ConfigureAwait(true);
                                        }
                                        // The preference check runs after VpScore and Grade are
                                        // filled, because its 200 case recomputes the grade and
                                        // colours from VpScore.
                                        await StoreHistroyAsync().ConfigureAwait(true);
                                        await CheckPreferredOrDontPreferredData();
                                    }
                                }
                                else
                                {
                                    // Reached when no product item came back. The wrong-item popup
                                    // is reused with the missing-product heading, and the scanned
                                    // SKU is shown.
                                    Popproductmissing = true;
                                    IsWrongItem = true;
                                    WrongSkuCode = SkuCode;
                                    WrongProductHeading = "Product Missing";
                                    WrongProductDescription = "We seems to be missing this product from our database.";
                                }
                            }
                            else
                            {
                                // With Data null, the method clears the refresh flag and calls
                                // itself again with the same SKU. The retry repeats only if the
                                // flag is set again during it; otherwise the server-side message
                                // is shown.
                                if (Utility.RefereshTokkenhit)
                                {
                                    Utility.RefereshTokkenhit = false;
                                    await managerecord(skucodes);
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
                            // A null response sends the app back to a fresh scanner page. The page
                            // swap is posted to the main thread because this code may be running
                            // off it after ConfigureAwait(false).
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                            });
                        }
                    }
                   
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(managerecord));
            }
            finally
            {
                // Cleared here so the loader is hidden whichever path the method leaves by,
                // including the early offline exit.
                IsLoader = false;
            }
        }
        #endregion
        #region RelatedProducts
        /// <summary>
        /// Fetches replacement suggestions by SKU, or by category id when Sku is empty. It builds
        /// one RelateProductModel per result whose brand differs from the current Brand, with
        /// rounded score, colours and preference icon, and replaces ItemsSourcesBinder with the new
        /// list.
        /// </summary>
        public async Task relatedproducts(string Sku,int CategoryId)
        {
            try
            {
               
                    if (CheckInternet())
                    {
                        Dispose();
                        IsLoader = true;
                        // Sku is wrapped in double quotes, so an empty Sku is sent as two quote
                        // characters. CategoryId is passed unquoted, and callers use 0 when
                        // searching by SKU.
                        RelatedProductResponseModel getres = await amd.RelatedProductsQuery<RelatedProductResponseModel>(Utility.RelatedProducts("\"" + Sku + "\"", CategoryId)).ConfigureAwait(false);

                        if (getres != null)
                        {
                            if (getres.Data != null)
                            {
                                // When details come back, the replacement section is shown even if
                                // the brand filter below removes every row and the list ends up
                                // empty.
                                if (getres.Data.GetRelatedParent.Details != null && getres.Data.GetRelatedParent.Details.Count > 0)
                                {
                                    IsNoSuggestionVisble = false;
                                    IsReplacementVisible = true;
                                    GetRelatedParentRelated GetRelatedParentRelated = getres.Data.GetRelatedParent;
                                    ObservableCollection<RelateProductModel> relatedproductsList = new ObservableCollection<RelateProductModel>();
                                    foreach (DetailRelated item in GetRelatedParentRelated.Details)
                                    {
                                        // Results from the product's own brand are skipped. The
                                        // comparison is exact and case-sensitive against the
                                        // trimmed Brand.
                                        if (item.Brand_name != Brand)
                                        {
                                            RelateProductModel relateProductModel = new RelateProductModel();
                                            relateProductModel.Name = item.Brand_name.Trim();
                                            relateProductModel.Parent = item.Parent_name.Trim();
                                            relateProductModel.ParentId = item.Parent_id;
                                            relateProductModel.Brand = item.Brand_name.Trim();
                                            relateProductModel.Score = item.Score;
                                            // Related scores arrive as strings, and only the exact
                                            // text "0" counts as not available. A value such as
                                            // "0.0" goes through the rounding branch instead.
                                            if (relateProductModel.Score == "0")
                                            {
                                                relateProductModel.Score = AppResource.NotAvailable;
                                            }
                                            else
                                            {
                                                // Rounds a numeric score, so "64.7" becomes "65".
                                                // Text that is not numeric would throw in
                                                // Convert.ToDecimal.
                                                relateProductModel.Score = Math.Round(Convert.ToDecimal(item.Score)).ToString();
                                            }
                                            // A not-available score is coloured as score 0. Every
                                            // branch of the switch below replaces that with "Gray"
                                            // anyway, so this colour only matters for scored
                                            // items.
                                            var color = string.Empty;
                                            if (relateProductModel.Score == AppResource.NotAvailable)
                                                color = Managesearchcolour(Convert.ToDecimal("0"));
                                            else
                                                color = Managesearchcolour(Convert.ToDecimal(item.Score));
                                            relateProductModel.IsPreferredOrNotCompany = item.Preferred;
                                            relateProductModel.RSection = getres.Data.GetRelatedParent.Subcategory1.Trim();
                                            relateProductModel.RCateId = getres.Data.GetRelatedParent.Category_id;
                                            relateProductModel.RCategory = getres.Data.GetRelatedParent.Subcategory2.Trim();
                                            // The subscription preference is applied to each item
                                            // and repeated on the view model for every row. The
                                            // view model's IsVScoreVisible is only ever set to
                                            // true here, never back to false.
                                            if(Preferences.Get("IsSubscribed", false))
                                            {
                                                relateProductModel.IsSubscriped = false;
                                                relateProductModel.IsVScoreVisible = true;
                                                IsSubscriped= false;
                                                IsVScoreVisible = true;
                                            }
                                            else
                                            {
                                                relateProductModel.IsSubscriped = true;
                                                IsSubscriped = true;
                                                relateProductModel.IsVScoreVisible = false;
                                            }
                                            // The item's Preferred value selects the icon and name
                                            // colour: a check for preferred, a red cross for
                                            // don't-prefer, and no icon with white text otherwise.
                                            // A not-available score is grey in all three cases.
                                            switch (relateProductModel.IsPreferredOrNotCompany)
                                            {

                                                case (int)Utility.SetStatus.Prefered:
                                                    relateProductModel.SourcePreferedOrNot = AppResource.CheckIcon;
                                                    relateProductModel.RelatedNameColor = AppResource.PreferredColor;
                                                    if (relateProductModel.Score == AppResource.NotAvailable)
                                                    {

                                                        relateProductModel.ScoreColor = "Gray";
                                                    }
                                                    else
                                                    {
                                                        relateProductModel.ScoreColor = color;
                                                    }
                                                    break;
                                                case (int)Utility.SetStatus.Dontprefered:
                                                    relateProductModel.SourcePreferedOrNot = AppResource.RedCrossIcon;
                                                    relateProductModel.RelatedNameColor = AppResource.DontPreferedColor;
                                                    if (relateProductModel.Score == AppResource.NotAvailable)
                                                    {

                                                        relateProductModel.ScoreColor = "Gray";
                                                    }
                                                    else
                                                    {
                                                        relateProductModel.ScoreColor = color;
                                                    }
                                                    break;
                                                default:
                                                    relateProductModel.SourcePreferedOrNot = string.Empty;
                                                    relateProductModel.RelatedNameColor = AppResource.WhiteColor;
                                                    if (relateProductModel.Score == AppResource.NotAvailable)
                                                    {

                                                        relateProductModel.ScoreColor = "Gray";
                                                    }
                                                    else
                                                    {
                                                        relateProductModel.ScoreColor = color;
                                                    }
                                                    break;
                                            }
                                            relatedproductsList.Add(relateProductModel);
                                        }

                                    }
                                    // The whole collection is swapped in one assignment, so the
                                    // view receives a single property change rather than one
                                    // notification per added row.
                                    ItemsSourcesBinder = relatedproductsList;
                                }
                                else
                                {
                                    // No details at all shows the no-suggestion message and hides
                                    // the replacement section.
                                    IsNoSuggestionVisble = true;
                                    IsReplacementVisible = false;
                                }
                            }
                            else
                            {
                                // Same refresh-retry pattern as managerecord, repeating with the
                                // original Sku and CategoryId.
                                if (Utility.RefereshTokkenhit)
                                {
                                    Utility.RefereshTokkenhit = false;
                                    await relatedproducts(Sku, CategoryId);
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
                        // Unlike the other lookups, being offline here shows an alert, and the
                        // alert uses the server-side message.
                        IsAlertOk = true;
                        DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                    }
                
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(relatedproducts));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region CheckedClick
        /// <summary>
        /// Saves the current parent as preferred, sending preference flag "0" with the coordinates.
        /// On success it turns the header, border and matching suggestion rows to the preferred
        /// colour and check icon.
        /// </summary>
        public async Task checkprefered()
        {
            try
            {
               
                    if (CheckInternet())
                    {
                        Dispose();
                        IsLoader = true;
                        // Parentid is sent as quoted text. The flag "0" pairs with Type "0" in
                        // CheckPreferredOrDontPreferredData, which the status check maps back to
                        // Prefered.
                        SavePreferedListModel getres = await amd.SavePreferedList<SavePreferedListModel>(Utility.SavePreferedData(("\"" + Parentid.ToString() + "\""), "0","\""+Latitude.ToString()+"\"","\""+Longitude.ToString()+"\"")).ConfigureAwait(false);

                        if (getres != null)
                        {
                            if (getres.Data != null)
                            {
                                if (getres.Data.CreatePreference != null && getres.Data.CreatePreference.Preference != null && getres.Data.CreatePreference.Preference.Code == 200)
                                {
                                    IsSavedInPreferedorDont = true;
                                    PreferedOrDontPreferedFlag = (int)Utility.SetStatus.Prefered;
                                    CheckImageSource = AppResource.CheckIcon;
                                    DontCheckImageSource = AppResource.WrongIcon;
                                    // The chained assignment runs right to left, setting
                                    // TextColor, then GradeTextColor, then ParentTextColor, each
                                    // raising its own change. State keeps the colour for the frame
                                    // border.
                                    var State = ParentTextColor = GradeTextColor = TextColor = AppResource.PreferredColor;
                                    FrameBorderColor = State;
                                    // Updates the suggestion rows for the same parent in place,
                                    // without reloading them from the server.
                                    ManageReplacementSuggestionIcons(AppResource.CheckIcon, AppResource.PreferredColor);



                                }
                                else
                                {
                                    // The server's comment is shown as the reason the save was
                                    // refused.
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = getres.Data.CreatePreference.Preference.Comment;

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
                Utility.GlobalError(ex, PageName, nameof(checkprefered));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region DontCheckedClick
        /// <summary>
        /// Mirror of checkprefered for don't-prefer. It sends flag "1", which pairs with Type "1"
        /// in the status check, and applies the red-cross icon and the don't-prefer colour.
        /// </summary>
        public async Task DontCheckedClick()
        {
            try
            {
               
                    if (CheckInternet())
                    {
                        Dispose();
                        IsLoader = true;
                        SavePreferedListModel getres = await amd.SavePreferedList<SavePreferedListModel>(Utility.SavePreferedData(("\"" + Parentid.ToString() + "\""), "1","\""+Latitude.ToString()+"\"","\""+Longitude.ToString()+"\"")).ConfigureAwait(false);

                        if (getres != null)
                        {
                            if(getres.Data!= null)
                            {  
                            if (getres.Data.CreatePreference != null && getres.Data.CreatePreference.Preference != null && getres.Data.CreatePreference.Preference.Code == 200)
                            {
                                IsSavedInPreferedorDont = true;
                                PreferedOrDontPreferedFlag = (int)Utility.SetStatus.Dontprefered;
                                CheckImageSource = AppResource.NormalCheck;
                                DontCheckImageSource = AppResource.RedCrossIcon;
                                var State = ParentTextColor = GradeTextColor = TextColor = AppResource.DontPreferedColor;
                                FrameBorderColor = State;
                                ManageReplacementSuggestionIcons(AppResource.RedCrossIcon, AppResource.DontPreferedColor);
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = getres.Data.CreatePreference.Preference.Comment;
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
                Utility.GlobalError(ex, PageName, nameof(DontCheckedClick));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region RemoveProductFromPreferedOrNot
        /// <summary>
        /// Deletes the saved preference for the given id; the commands pass Parentid. It restores
        /// neutral colours, recomputes the grade from VpScore, and reloads the suggestions so their
        /// icons reflect the server again.
        /// </summary>
        public async Task RemoveProductFromPreferedorNot(int Id)
        {
            try
            {
                
                    if (CheckInternet())
                    {
                        Dispose();
                        IsLoader = true;
                        RemoveFromPreferedornotResponseModel getResult = await amd.RemoveProductsFromPreferedorNot<RemoveFromPreferedornotResponseModel>(Utility.RemoveProductsFromPreferedOrNot(Id)).ConfigureAwait(false);

                        if (getResult != null)
                        {
                            if(getResult.Data != null)
                            {
                                // This response's Code is compared as the string "200", whereas
                                // the preference-save responses use an int.
                                if (getResult.Data.RemovePreferredItem != null && getResult.Data.RemovePreferredItem.Code == "200")
                                {
                                    IsSavedInPreferedorDont = false;
                                    PreferedOrDontPreferedFlag = (int)Utility.SetStatus.Cancel;
                                    CheckImageSource = AppResource.NormalCheck;
                                    DontCheckImageSource = AppResource.WrongIcon;
                                    ParentTextColor = FrameBorderColor = AppResource.WhiteColor;
                                    TextColor = "#ddaf48";
                                    // VpScore holds either NotAvailable or a rounded whole number
                                    // such as "73", so Convert.ToDecimal gets numeric text here.
                                    if (VpScore != AppResource.NotAvailable)
                                    {
                                        Grade = ManageGrading(Convert.ToDecimal(VpScore));
                                        TextColor = GradeTextColor = Managesearchcolour(Convert.ToDecimal(VpScore));
                                    }
                                    else
                                    {
                                        Grade = AppResource.NotAvailable;
                                        TextColor = GradeTextColor = AppResource.NotAvailableColour;
                                    }
                                    // relatedproducts is run through Task.Run and its rows are
                                    // rebuilt from the server's Preferred values.
                                    // ManageReplacementSuggestionIcons is not used on this path.
                                    if (SkuCode != null)
                                        await Task.Run(() => { return relatedproducts(SkuCode ?? "",0); }).ConfigureAwait(false);
                                    else
                                    {
                                        
                                        var bytes = Convert.FromBase64String(CategoryUid);
                                        var decodedString = Convert.ToInt32(Encoding.UTF8.GetString(bytes));
                                        await Task.Run(() => { return relatedproducts(string.Empty, decodedString); }).ConfigureAwait(false);
                                    }


                                }
                                else
                                {
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = getResult.Data.RemovePreferredItem.Comment;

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
                Utility.GlobalError(ex, PageName, "BuyItems");
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region CheckPreferredorNotAsync
        /// <summary>
        /// Asks the server whether a preference exists for the current Parentid and Brand, and sets
        /// the header state from the result. Code 200 means none is saved, 202 means one is saved
        /// with its Type, and any other code shows the server comment.
        /// </summary>
        public async Task CheckPreferredOrDontPreferredData()
        {
            try
            {
                
                    if (CheckInternet())
                    {
                        Dispose();
                        IsLoader = true;

                        DataExistsResponseModel getResult = await amd.CheckDataExistOrNot<DataExistsResponseModel>(Utility.CheckDataExists(("\"" + Parentid.ToString() + "\""),
                            ("\"" + Brand + "\""))).ConfigureAwait(false);

                        if (getResult != null)
                        {
                            if (getResult.Data != null)
                            {
                            var getstatus = getResult.Data.PreferencesValidate.Records;
                                // 200 resets to the neutral state and recomputes the grade. 202
                                // reads Type: "0" is preferred and "1" is don't-prefer. Any other
                                // Type leaves the current state unchanged.
                                switch (getstatus.Code)
                                {
                                    case 200:
                                        IsSavedInPreferedorDont = false;
                                        PreferedOrDontPreferedFlag = (int)Utility.SetStatus.Cancel;
                                        CheckImageSource = AppResource.NormalCheck;
                                        DontCheckImageSource = AppResource.WrongIcon;
                                        FrameBorderColor = AppResource.WhiteColor;
                                        ParentTextColor = "#ffffff";
                                        // A not-available score keeps its grey texts. Otherwise
                                        // the grade and colours are recomputed from the rounded
                                        // VpScore.
                                        if (VpScore == AppResource.NotAvailable)
                                        {
                                            VpScore = AppResource.NotAvailable;
                                            TextColor = AppResource.NotAvailableColour;
                                            Grade = AppResource.NotAvailable;
                                            GradeTextColor = AppResource.NotAvailableColour;
                                        }
                                        else
                                        {
                                            Grade = ManageGrading(Convert.ToDecimal(VpScore));
                                            TextColor = GradeTextColor = Managesearchcolour(Convert.ToDecimal(VpScore));
                                        }
                                        break;
                                    case 202:
                                        switch (getstatus.Type)
                                        {
                                            case "0":
                                                IsSavedInPreferedorDont = true;
                                                PreferedOrDontPreferedFlag = (int)Utility.SetStatus.Prefered;
                                                CheckImageSource = AppResource.CheckIcon;
                                                DontCheckImageSource = AppResource.WrongIcon;
                                                FrameBorderColor = AppResource.PreferredColor;
                                                TextColor= AppResource.PreferredColor;
                                                ParentTextColor= AppResource.PreferredColor;
                                                GradeTextColor = AppResource.PreferredColor;
                                                // The preferred and don't-prefer branches also set
                                                // ScoreColor, which the 200 branch leaves untouched.
                                                ScoreColor = AppResource.PreferredColor;
                                                break;
                                            case "1":
                                                IsSavedInPreferedorDont = true;
                                                PreferedOrDontPreferedFlag = (int)Utility.SetStatus.Dontprefered;
                                                CheckImageSource = AppResource.NormalCheck;
                                                DontCheckImageSource = AppResource.RedCrossIcon;
                                                FrameBorderColor = AppResource.DontPreferedColor;
                                                TextColor = AppResource.DontPreferedColor;
                                                ParentTextColor = AppResource.DontPreferedColor;
                                                GradeTextColor = AppResource.DontPreferedColor;
                                                ScoreColor = AppResource.DontPreferedColor;
                                                break;

                                        }
                                        break;
                                    default:
                                        IsAlertOk = true;
                                        DisplayAlertOkMessage = getResult.Data.PreferencesValidate.Records.Comment;
                                        break;

                                }
                            }
                            else
                            {
                                // If Data is null and no refresh is pending, the method ends
                                // silently without an alert.
                                if (Utility.RefereshTokkenhit)
                                {
                                    Utility.RefereshTokkenhit = false;
                                    await CheckPreferredOrDontPreferredData();
                                }
                            }
                        }
                        
                    }
               
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, "CheckPreferredData");
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region StoreHistory
        /// <summary>
        /// Records this scan in the user's search history with the SKU and the device platform
        /// name. An alert is raised only when the server answers with a code other than 200.
        /// </summary>
        public async Task StoreHistroyAsync()
        {
            try
            {
              
                    if (CheckInternet())
                    {
                        Dispose();
                        IsLoader = true;
                    // DeviceInfo.Platform is turned into its text name, for example "Android", and
                    // sent in quotes.
                    var getDevice = DeviceInfo.Platform.ToString();
                    StoreHistoryResponseModel storeResult = await amd.StoreHistory<StoreHistoryResponseModel>(Utility.StoreHistory
                            ("\"" + SkuCode + "\"", "\"" + getDevice + "\"", "\"111111\"", "1")).ConfigureAwait(false);

                        if (storeResult != null)
                        {
                            if (storeResult.Data != null && storeResult.Data.CreateCustomerSearch.Code != 200)
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = storeResult.Data.CreateCustomerSearch.Comment;
                            }
                        }
                    }
                
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(StoreHistroyAsync));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region REALTEDPRODUCTS TAP
        /// <summary>
        /// Switches the header to a tapped suggestion. It copies the suggestion's fields, reloads
        /// suggestions for the category, and re-checks the preference, which recomputes the grade
        /// and colours for a scored item.
        /// </summary>
        public async Task RelatedProductTapped(RelateProductModel relateProductModel)
        {
            try
            {
                Dispose();
                IsLoader = true;
                if (relateProductModel.Score == AppResource.NotAvailable)
                {
                    VpScore = AppResource.NotAvailable;
                    TextColor = AppResource.NotAvailableColour;
                    Grade = AppResource.NotAvailable;
                    GradeTextColor = AppResource.NotAvailableColour;
                }
                else
                {
                    // Only VpScore is copied for a scored item. Grade and the colours are left to
                    // the 200 branch of CheckPreferredOrDontPreferredData, awaited below.
                    VpScore = relateProductModel.Score;
                }
                Parent = relateProductModel.Parent;
                Parentid= relateProductModel.ParentId;
                Brand = relateProductModel.Brand;
                Section = relateProductModel.RCategory;
                Category = relateProductModel.RSection;
                // SkuCode is set to null first, so a change notification is raised even when the
                // new value matches the old one.
                SkuCode = null;
                SkuCode = relateProductModel.SkuCode;
                // CategoryUid is not updated by a tap, so the lookup uses the category id decoded
                // from the Uid stored by the last managerecord.
                var bytes = Convert.FromBase64String(CategoryUid);
                var decodedString = Convert.ToInt32(Encoding.UTF8.GetString(bytes));
                await relatedproducts(string.Empty, decodedString).ConfigureAwait(false);
                await CheckPreferredOrDontPreferredData();


            }
            catch (Exception ex)
            {
                // IsLoader is cleared in the catch and again in finally.
                IsLoader = false;
                Utility.GlobalError(ex, PageName, nameof(RelatedProductTapped));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region ManageReplacementSuggestionIcons
        /// <summary>
        /// Sets the given icon and name colour on every suggestion row whose parent matches the
        /// current one. The collection itself is not replaced, and scores and score colours are
        /// left as they were.
        /// </summary>
        public void ManageReplacementSuggestionIcons(string ImageName, string Color)
        {
            try
            {
                Dispose();

                if (ItemsSourcesBinder != null && ItemsSourcesBinder.Count > 0)
                {
                    foreach (RelateProductModel item in ItemsSourcesBinder)
                    {
                        // Parents are compared case-insensitively through ToUpper, so "Acme Foods"
                        // matches "ACME FOODS". A row with a null Parent throws, and the catch
                        // below logs it.
                        if (item.Parent.ToUpper().Equals(Parent.ToUpper()))
                        {
                            item.SourcePreferedOrNot = ImageName;
                            item.RelatedNameColor = Color;
                        }
                    }
                }
            }
            catch(Exception ex) 
            { 
                Utility.GlobalError(ex,PageName,nameof(ManageReplacementSuggestionIcons));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region Upload Missing_Products
        /// <summary>
        /// Sends a missing-product report: the brand id chosen in the suggestions popup, the
        /// scanned SKU, the base64 photo and the coordinates. On success it shows the saved message
        /// and closes the wrong-item popup.
        /// </summary>
        public async Task UploadMissingImage()
        {
            try
            {
              
                    if (CheckInternet())
                    {
                        IsLoader = true;
                        Dispose();
                        // SelectedBrandNameId comes from OptionScheduleRecurring and
                        // EncBase64Image from ManageImageUpload, so the photo and the brand choice
                        // must both be made before this runs.
                        ImageUploadResponseModel uploadimage = await amd.UploadImage<ImageUploadResponseModel>(Utility.UploadImage(SelectedBrandNameId
                            , ("\"" + SkuCode + "\""), ("\"" + EncBase64Image + "\""), "\""+Latitude.ToString()+"\"", "\""+Longitude.ToString()+"\"")).ConfigureAwait(false);

                        if (uploadimage != null)
                        {
                            if (uploadimage.Data != null)
                            {
                                // Code is compared as the string "200" for this response.
                                if (uploadimage.Data.MissingProducts.Code == "200")
                                {
                                    DisplayAlertOkMessage = AppResource.InformationSaved;
                                    IsAlertOk = true;
                                    // Both setters drive DisableMainGrid, and this one runs after
                                    // IsAlertOk = true, so DisableMainGrid ends up true.
                                    IsWrongItem = false;
                                    // ClosePopUp only schedules a reset two seconds later, so this
                                    // await returns immediately.
                                    await ClosePopUp().ConfigureAwait(true);
                                }
                                else
                                {
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = uploadimage.Data.MissingProducts.Comment;
                                }
                            }
                            else
                            {
                                if (Utility.RefereshTokkenhit)
                                {
                                    Utility.RefereshTokkenhit = false;
                                    await UploadMissingImage();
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
                Utility.GlobalError(ex, PageName, nameof(UploadMissingImage));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region ManageImageUpload
        /// <summary>
        /// async void: callers cannot await it or see its exceptions, so failures are handled in
        /// the catch below. It takes a photo, shows it, and stores its bytes as base64 in
        /// EncBase64Image.
        /// </summary>
        public async void ManageImageUpload()
        {
            try
            {
               
                    Dispose();
                    // The photo is taken only when the camera and all three media capabilities are
                    // reported, including video picking. Otherwise a camera alert is shown and
                    // nothing is stored.
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported || !CrossMedia.Current.IsPickPhotoSupported
                        || !CrossMedia.Current.IsPickVideoSupported)
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResource.CameraAlert, AppResource.CamearMessage, AppResource.ok).ConfigureAwait(true);
                        return;
                    }
                    // The photo is limited to 500 pixels on its longest side at 50 percent JPEG
                    // quality and is not added to the photo album. This keeps the base64 payload
                    // small.
                    var photo = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions()
                    {
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight,
                        Directory = "Selnoto_Picture",
                        Name = "Missing_Product.jpg",
                        SaveToAlbum = false,
                        CompressionQuality = 50,
                        CustomPhotoSize = 35,
                        MaxWidthHeight = 500
                    }).ConfigureAwait(true);
                    // A null photo means the user cancelled. The earlier photo, its preview and
                    // its base64 text are kept.
                    if (photo == null)
                        return;

                    // The file path string becomes a file image source, and ProfilePic below
                    // reopens the photo stream each time the image is loaded.
                    ProfileImagePath = photo.Path;
                    ProfilePic = ImageSource.FromStream(() => { return photo.GetStream(); });

                    if(ProfilePic!= null)
                    {
                        IsCameraVisible = false;
                        IsRetakeVisible = true;

                    }
                    else
                    {
                        IsCameraVisible= true;
                        IsRetakeVisible= false;
                    }

                    // The whole stream is read into one buffer sized to its Length and encoded.
                    // Base64 turns every 3 bytes into 4 characters, so a 300 KB photo becomes
                    // about 400 KB of text.
                    Stream savestream = photo.GetStream();
                    var bytes = new byte[savestream.Length];
                    await savestream.ReadAsync(bytes, 0, (int)savestream.Length);
                    EncBase64Image = Convert.ToBase64String(bytes);

               
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, nameof(ManageImageUpload));
            }
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region FetchExistingList
        /// <summary>
        /// Loads the user's saved lists into ExistingListSource, giving each entry the list-tap
        /// command. The existing entries are cleared only when the server returns at least one list
        /// with code 200.
        /// </summary>
        public async Task FetchExistingList()
        {
            try
            {
               
                    if (CheckInternet())
                    {
                        Dispose();

                        // No loader is shown for this fetch, unlike most other calls. The finally
                        // block still clears IsLoader.
                        FetchSavedListResponseModel getresult = await amd.FetcheSavedList<FetchSavedListResponseModel>(Utility.FetchedSavedList()).ConfigureAwait(false);

                        if (getresult != null)
                        {
                            if(getresult.Data != null)
                            {
                                if (getresult.Data.CustomerList != null && getresult.Data.CustomerList.Code == 200 && 
                                    getresult.Data.CustomerList.Details != null && getresult.Data.CustomerList.Details.Count > 0)
                                {
                                    // The collection changes are posted to the main thread because
                                    // this code may resume off it after ConfigureAwait(false). The
                                    // posts run in the order queued, so the Clear runs before the
                                    // Adds.
                                    if (ExistingListSource != null && ExistingListSource.Count > 0)
                                    {
                                        MainThread.BeginInvokeOnMainThread(() =>
                                        {
                                            ExistingListSource.Clear();
                                        });
                                    }
                                    foreach (DetailSavelist item in getresult.Data.CustomerList.Details)
                                    {
                                        ExistingListModel existingListModel = new ExistingListModel();
                                        existingListModel.Name = item.Name;
                                        existingListModel.Id = item.List_id;
                                        // Each read of CommandListTap creates a new Command, so
                                        // every list entry gets its own instance with the same
                                        // behaviour.
                                        existingListModel.CommandListTap = CommandListTap;
                                        MainThread.BeginInvokeOnMainThread(() =>
                                        {
                                            ExistingListSource.Add(existingListModel);
                                        });

                                    }
                                }
                            }
                            else
                            {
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
            finally
            {
                IsLoader = false;
            }
        }
        #endregion
        #region SaveNewList 
        /// <summary>
        /// Creates a list, when newlistname is set, or adds the item to the list given by list_id.
        /// The product fields are sent with the screen tag ("scan" or "list_scanner"), the
        /// coordinates and the upc. The response code chooses the confirmation text.
        /// </summary>
        public async Task SaveNewList(string brand, string parent, string keyword,string category,string newlistname,string list_id,string add_Screen,string upc)
        {
            try
            {
                if (CheckInternet())
                {
                    Dispose();
                    IsLoader = true;

                    // Most arguments are wrapped in plain double quotes. The new list name instead
                    // goes through JsonConvert.SerializeObject, which quotes and escapes it, so My
                    // "Best" list becomes "My \"Best\" list", and null becomes an empty quoted
                    // string.
                    SaveListResponseModel getresult = await amd.SaveNewList<SaveListResponseModel>(Utility.SaveNewList(("\"" + brand + "\""), 
                        ("\"" + parent + "\""), ("\"" + keyword + "\""),
                        ("\"" + category + "\""), JsonConvert.SerializeObject(newlistname ?? string.Empty),
                        ("\"" + list_id + "\""), ("\"" + add_Screen + "\""),"\""+Latitude.ToString()+"\"","\""+Longitude.ToString()+"\"",
                        ("\"" + upc +"\""))).ConfigureAwait(false);


                    if (getresult != null)
                    {
                        // The keyboard is hidden as soon as any response arrives, before the code
                        // is examined.
                        Utility.HideKeyboard();
                        // A response with Data but a non-empty Errors list takes the same branch
                        // as a null Data, which leads to the refresh retry or the server-side
                        // alert.
                        if (getresult.Data is not null && (getresult.Errors?.Count ?? 0) == 0)
                        {
                            if (getresult.Data.SaveListItems != null)
                            {
                                // MasterListId is non-zero only when an existing list was tapped,
                                // so the go-to-list button is offered for additions to existing
                                // lists but not for newly created ones.
                                if(MasterListId != 0)
                                {
                                    IsGotoListVisible = true;
                                }
                                else
                                    IsGotoListVisible = false;
                                // All list popups are hidden and the OK popup is shown before the
                                // code is examined. The default case reverses this.
                                IsAddListVisible = false;
                                IsAddtoListVisible = false;
                                IsExistingListVisible = false;
                                IsAddtoListOkPopupVisible = true;
                                switch (getresult.Data.SaveListItems.Code)
                                {
                                    
                                    case 200:
                                        {
                                            // Code 200 means a new list was created, so the list
                                            // picker is reloaded to include it before the
                                            // confirmation text is set.
                                            await FetchExistingList().ConfigureAwait(false);
                                            ItemAddToListSavedMessage = AppResource.ListCreated;
                                        }
                                        break;
                                    case 201:
                                        {
                                            // Code 201 names the list the item was added to.
                                            // ListName is filled by CommandListTap, so this text
                                            // is only meaningful after a list tap.
                                            ItemAddToListSavedMessage = AppResource.ItemAdded + " " + ListName; 
                                        }
                                        break;
                                    case 204:
                                        {
                                            ItemAddToListSavedMessage = AppResource.ItemAdded; 
                                        }
                                        break;
                                    case 206:
                                        {
                                            ItemAddToListSavedMessage = AppResource.ListAlreadyExist; 
                                        }
                                        break;
                                    case 208:
                                        {
                                            ItemAddToListSavedMessage = AppResource.ItemAlreadyExist; 
                                        }
                                        break;

                                    // Any other code reopens the add-to-list and existing-list
                                    // popups and hides the OK popup, so the user can try again.
                                    default:
                                        {
                                            IsAddListVisible = false;
                                            IsAddtoListVisible = true;
                                            IsExistingListVisible = true;
                                            IsAddtoListOkPopupVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Same refresh-retry pattern, repeating the call with all eight
                            // original arguments.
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
                // Runs on every exit, including failure and offline, to schedule the two-second
                // reset of the OK popup.
                await ClosePopUp().ConfigureAwait(true);
                IsLoader = false;
            }
        }
        #endregion
        #region ReplaceItem
        /// <summary>
        /// Swaps the list item identified by ItemId for the current product, then returns to a new
        /// scanner page after a short pause. Code 201 shows the replaced message and 208 shows the
        /// already-replaced message.
        /// </summary>
        public async Task ReplaceItem() 
        { 
            try
            {
                if (CheckInternet())
                {
                    Dispose();
                    // ItemId goes unquoted, while the other fields and the SKU are quoted. The
                    // screen tag is fixed to "scan".
                    var replaceItemResponse = await amd.ReplaceItem<ReplaceItemResponseModel>(Utility.ReplaceItem("\"" + Parent + "\"",
                        "\"" + Brand + "\"", "\"" + Category + "\"", "\"" + Section + "\"", ItemId.ToString() ?? "", "\"scan\"", 
                        "\""+Latitude.ToString()+"\"","\""+Longitude.ToString()+"\"","\""+SkuCode+"\"")).
                        ConfigureAwait(false);
                    if (replaceItemResponse != null)
                    {
                        if (replaceItemResponse.Data!= null)
                        {
                            if (replaceItemResponse.Data.ReplaceListItem is not null)
                            {
                                // The alert is opened for any ReplaceListItem response. A code
                                // other than 201 or 208 shows whatever DisplayAlertOkMessage
                                // already held.
                                IsAlertOk = true;
                                if (replaceItemResponse.Data.ReplaceListItem.Code == 201)
                                {
                                    DisplayAlertOkMessage = AppResource.ItemReplaced;
                                }
                                else if (replaceItemResponse.Data.ReplaceListItem.Code == 208)
                                {
                                    DisplayAlertOkMessage = AppResource.AlreadyReplaced;
                                }
                                await ClosePopUp().ConfigureAwait(true);
                                // The 1.5-second delay keeps the alert visible before the page is
                                // replaced. The replacement is posted to the main thread.
                                await Task.Delay(1500).ConfigureAwait(true);
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                                });
                            }

                        }
                        else
                        {
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await ReplaceItem();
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
#region ClosePopUp
        /// <summary>
        /// Returns an already completed task, so awaiting it does not wait. The OK popup and its
        /// message are cleared once, two seconds later, on the timer.
        /// </summary>
        public Task ClosePopUp()
        {
           Device.StartTimer(TimeSpan.FromSeconds(2), () =>
           {
               IsAddtoListOkPopupVisible = false;
               ItemAddToListSavedMessage = String.Empty;
               // Returning false stops the timer after its first tick, so the reset happens only
               // once.
               return false;
           });
            return Task.CompletedTask;

        }
        #endregion
        #region ManageStoreSelection
        /// <summary>
        /// Saves the chosen store scope. On code 200 it maps the selection key to its display
        /// label, stores the label under "StoreSelection", and reloads the suggestions for the new
        /// scope.
        /// </summary>
        public async Task ManageStoreSelection()
        {
            try
            {
                if(CheckInternet())
                {
                    Dispose();
                    IsLoader = true;
                    // SelectedStores holds the key ("UseAllStore", "FavoriteStore" or a specific
                    // store) and SelectedStoresId the store id, which is empty for the two fixed
                    // scopes.
                    SaveFavouriteStoreResponseModel getresult = await amd.SaveFavouriteStore<SaveFavouriteStoreResponseModel>(Utility.SaveFavoutireStore(("\"" + SelectedStores + "\""), "\"" + SelectedStoresId + "\"")).
                        ConfigureAwait(false);

                    if (getresult != null)
                    {
                        if(getresult.Data != null)
                        {
                            if (getresult.Data.SaveDefaultStore != null)
                            {
                                if (getresult.Data.SaveDefaultStore.Code == 200)
                                {
                                    IsSelectFavouriteStores = false;
                                    // The two fixed keys become "My Favorite Stores" and "All
                                    // Stores". Any other key shows the single store name held in
                                    // SelectedStoress.
                                    switch (SelectedStores)
                                    {
                                        case "FavoriteStore":
                                            SelectStore = "My Favorite Stores";
                                            break;
                                        case "UseAllStore":
                                            SelectStore = "All Stores";
                                            break;
                                        default:
                                            SelectStore = SelectedStoress;
                                            break;
                                    }
                                    // The label is stored, not the key. OpenFavouriteStoreList
                                    // later switches on this text to restore the radio icons.
                                    Preferences.Set("StoreSelection", SelectStore);
                                    // Suggestions are rebuilt through the same SKU or category-id
                                    // choice as managerecord.
                                    if (SkuCode != null)
                                        await Task.Run(() => { return relatedproducts(SkuCode ?? "",0); }).ConfigureAwait(false);
                                    else
                                    {
                                        
                                        var bytes = Convert.FromBase64String(CategoryUid);
                                        var decodedString = Convert.ToInt32(Encoding.UTF8.GetString(bytes));
                                        await Task.Run(() => { return relatedproducts(string.Empty, decodedString); }).ConfigureAwait(false);
                                    }
                                }
                                else
                                {
                                    // A non-200 code shows the server comment. A null
                                    // SaveDefaultStore leaves the screen unchanged.
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = getresult.Data.SaveDefaultStore.Comment;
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
        #region OptionScheduleRecurring
        /// <summary>
        /// Callback handed to SuggestionsView. It records the chosen suggestion's text and id,
        /// which UploadMissingImage later sends as the brand. A null choice leaves the earlier
        /// selection in place.
        /// </summary>
        public void OptionScheduleRecurring(SuggestionsModel suggestionsModel)
        {
            try
            {
                Dispose();
                if (suggestionsModel != null)
                {
                    SelectedBrandName = suggestionsModel.SuggestionText;
                    SelectedBrandNameId = suggestionsModel.Id;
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
        #region Commands
        /// <summary>
        /// These fields receive each newly built command but are not read anywhere in this class.
        /// Each property getter below builds a new Command on every read.
        /// </summary>
        Command floatingScannerCommand, cMDBackButton, closeVoiceToSearch, cMDHome, cMDCheckedClick, cMDDontPrefered, cMDReScan,
            cMDRegister, cMDReplacementSuggestions, cMDWrongItem, commandOk, cMDPopPage, imageUploadCommand, commandOkPop,
            suggestionsVisbleCommand, openFavouriteStoreList, normalAllCircle, normalSelectOneCircle, normalFavCircle,
            commandSaveSelection, commandListTap, commandSubmit, commandAddtoNewList, commandClosePopUp, commandExistingList,
            closeAddtonewlistpopupCommand, commandAddtoList, commandAddtolistRelated, listCloseCommand, commandCart, commandHelp;
        /// <summary>
        /// The pattern used by most commands here: return when IsBusyTask is already set, otherwise
        /// set it and clear it in finally. This drops taps made while another guarded command is
        /// running.
        /// </summary>
        public Command FloatingScannerCommand
        {
            get
            {
                return floatingScannerCommand = new Command(() =>
                {
                    if (IsBusyTask) return;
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
        /// Returns to the scanner page only when Connectivity reports internet access. Otherwise
        /// the internet-error alert is shown. Its errors are logged under the keyword-search page
        /// tag.
        /// </summary>
        public Command CMDBackButton
        {
            get
            {
                return cMDBackButton = new Command(() =>
                {

                    try
                    {

                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            if (IsBusyTask) return;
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
                        Utility.GlobalError(ex, "KeyWordSearchVM", nameof(CMDBackButton));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Hides the voice-search popup and re-enables the main grid. It does not stop a listening
        /// session that is still running.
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
                });
            }
        }
        /// <summary>
        /// Unlike the other navigation commands, this one does not check IsBusyTask before
        /// replacing the page, though it still clears the flag.
        /// </summary>
        public Command CMDHome
        {
            get
            {
                return cMDHome = new Command(() =>
                {
                    try
                    {
                        Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CMDHome));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });

            }
        }

        /// <summary>
        /// For subscribers, a tap toggles the preferred state. From don't-prefer or none it saves
        /// preferred; from a saved preferred state it removes the preference. Non-subscribers who
        /// are existing clients get an upgrade prompt.
        /// </summary>
        public Command CMDCheckedClick
        {
            get
            {
                return cMDCheckedClick = new Command(async () =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {
                        if (Preferences.Get("IsSubscribed", false))
                        {
                            // A saved don't-prefer counts as switching, so tapping the check while
                            // the cross is set saves preferred directly without removing first.
                            if (PreferedOrDontPreferedFlag == (int)Utility.SetStatus.Dontprefered ||
                                PreferedOrDontPreferedFlag == (int)Utility.SetStatus.Cancel)
                                await Task.Run(() => { return checkprefered(); });
                            else if (IsSavedInPreferedorDont)
                                await RemoveProductFromPreferedorNot(Parentid).ConfigureAwait(true);
                        }
                        else
                        {
                            // Non-subscribers without the ClientExistUser preference get no
                            // response at all. Answering yes pushes the resubscription page.
                            if (Preferences.Get("ClientExistUser", false))
                            {
                                var res = await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, "Would you like to upgrade to the Premium $0.99/mo. subscription and take advantage of visible Brand scores, customizable Buy/Don't Buy Lists, Replacement suggestions, and Advanced Search engine?", "Yes", "No");
                                if (res)
                                {
                                    await PushAsync(new ReSubscriptionView());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CMDCheckedClick));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }

                });
            }
        }
        /// <summary>
        /// Mirror of CMDCheckedClick for don't-prefer. From preferred or none it saves
        /// don't-prefer; from a saved don't-prefer it removes the preference.
        /// </summary>
        public Command CMDDontPrefered
        {
            get
            {
                return cMDDontPrefered = new Command(async () =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {
                        if (Preferences.Get("IsSubscribed", false))
                        {
                            if (PreferedOrDontPreferedFlag == (int)Utility.SetStatus.Prefered ||
                                PreferedOrDontPreferedFlag == (int)Utility.SetStatus.Cancel)
                                await DontCheckedClick();
                            else if (IsSavedInPreferedorDont)
                                await RemoveProductFromPreferedorNot(Parentid).ConfigureAwait(true);
                        }
                        else
                        {
                            if (Preferences.Get("ClientExistUser", false))
                            {
                                var res = await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, "Would you like to upgrade to the Premium $0.99/mo. subscription and take advantage of visible Brand scores, customizable Buy/Don't Buy Lists, Replacement suggestions, and Advanced Search engine?", "Yes", "No");
                                if (res)
                                {
                                    await PushAsync(new ReSubscriptionView());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CMDDontPrefered));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }

                });
            }
        }
        /// <summary>
        /// Starts a new scan by replacing the whole navigation stack with a new scanner page.
        /// </summary>
        public Command CMDReScan
        {
            get
            {
                return cMDReScan = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
                        Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CMDReScan));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Opens the profile page when the stored PageFlow is Subscription, and the sign-up page
        /// otherwise, including when no PageFlow is stored.
        /// </summary>
        public Command CMDRegister
        {
            get
            {
                return cMDRegister = new Command(async () =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {
                        if (Preferences.Get("PageFlow", (int)Utility.PageFlow.none) == (int)Utility.PageFlow.Subscription)
                        {
                            await PushAsync(new ProfileView()).ConfigureAwait(false);
                        }
                        else
                        {
                            await PushAsync(new SignUpView()).ConfigureAwait(false);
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
                });

            }
        }
        /// <summary>
        /// The parameter is the tapped suggestion row. It is cast to RelateProductModel and passed
        /// to RelatedProductTapped.
        /// </summary>
        public Command CMDReplacementSuggestions
        {
            get
            {
                return cMDReplacementSuggestions = new Command(async (e) =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {
                        var selectedRelatedProduct = e as RelateProductModel;
                        await RelatedProductTapped(selectedRelatedProduct);
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CMDReplacementSuggestions));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });

            }
        }
        /// <summary>
        /// The wrong-item popup opens only when SkuCode is non-empty. After a suggestion is tapped,
        /// SkuCode comes from that row, and a row without a SKU shows the replacement alert
        /// instead.
        /// </summary>
        public Command CMDWrongItem
        {
            get
            {
                return cMDWrongItem = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
                        if (!string.IsNullOrEmpty(SkuCode))
                        {
                            IsWrongItem = true;
                            WrongSkuCode = SkuCode;
                            WrongProductHeading = AppResource.WrongProduct;
                            WrongProductDescription = AppResource.WrongProductDescription;
                        }
                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = AppResource.WrongItemReplacementMessage;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CMDWrongItem));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });

            }
        }
        /// <summary>
        /// Closes the alert and also leaves the page for a new scanner page. CommandOkPop only
        /// closes the alert.
        /// </summary>
        public Command CommandOk
        {
            get
            {
                return commandOk = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
                        IsAlertOk = false;
                        DisplayAlertOkMessage = string.Empty;
                        Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CommandOk));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });

            }
        }

        public Command CMDPopPage
        {
            get
            {
                return cMDPopPage = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
                        Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CMDPopPage));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Starts the camera flow. ManageImageUpload is async void, so the busy flag is cleared as
        /// soon as the camera opens, not when the photo is stored.
        /// </summary>
        public Command CameraCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
                        ManageImageUpload();
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CameraCommand));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Awaits the whole missing-product upload, so the busy flag stays set until the server
        /// answers.
        /// </summary>
        public Command ImageUploadCommand
        {
            get
            {
                return imageUploadCommand = new Command(async () =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {
                        await UploadMissingImage();
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(ImageUploadCommand));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        /// <summary>
        /// Closes the alert and clears its message while staying on this page.
        /// </summary>
        public Command CommandOkPop
        {
            get
            {
                return commandOkPop = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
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
                });

            }
        }
        /// <summary>
        /// Opens the suggestions popup on the main thread, animated, with OptionScheduleRecurring
        /// as the selection callback. Both branches push the same popup whatever the popup stack
        /// size.
        /// </summary>
        public Command SuggestionsVisbleCommand
        {
            get
            {
                return suggestionsVisbleCommand = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;

                        SuggestionsModel suggestionsModel = new SuggestionsModel();

                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            if (MopupService.Instance.PopupStack.ToArray().Length >= 2)
                            {
                                await MopupService.Instance.PushAsync(new SuggestionsView(OptionScheduleRecurring, suggestionsModel),true);
                            }
                            else
                            {
                                await MopupService.Instance.PushAsync(new SuggestionsView(OptionScheduleRecurring, suggestionsModel), true);
                            }
                        });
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
        /// Opens the store-scope selector and restores its radio icons from the label saved under
        /// "StoreSelection". If the current SelectStore matches a known store name, that name is
        /// preselected.
        /// </summary>
        public Command OpenFavouriteStoreList
        {
            get
            {
                return openFavouriteStoreList = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
                        IsSelectFavouriteStores = true;
                        var storenames = SelectStore;
                        if (StoreItemSource is not null && StoreItemSource.Count > 0)
                        {
                            var favouritestoresitem = StoreItemSource.FirstOrDefault(x => x.StoreName == storenames);
                            if (favouritestoresitem != null)
                                SelectedStoress = favouritestoresitem.StoreName.ToString();
                        }
                        // The two fixed labels tick their own circle and reset the single-store
                        // name to the placeholder. Any other saved value, including an empty one,
                        // ticks the single-store circle.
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
                                // The saved label is used as the single-store name only when the
                                // current label is neither fixed scope.
                                if (SelectStore != "All Stores" && SelectStore != "My Favorite Stores")
                                {
                                    SelectedStoress = Preferences.Get("StoreSelection", string.Empty);
                                }
                                break;
                        }
                        // SelectStore is reloaded from the saved label, so any unsaved change made
                        // earlier is discarded when the selector opens.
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
                });
            }
        }
        /// <summary>
        /// Selects all stores. The key is "UseAllStore", there is no store id, and the single-store
        /// name goes back to the placeholder.
        /// </summary>
        public Command NormalAllCircle
        {
            get
            {
                return normalAllCircle = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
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

                });
            }
        }
        /// <summary>
        /// Ticks the single-store circle and opens the store picker popup. The key and id are not
        /// set here.
        /// </summary>
        public Command NormalSelectOneCircle
        {
            get
            {
                return normalSelectOneCircle = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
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

                });

            }
        }
        /// <summary>
        /// Selects favourite stores. The key is "FavoriteStore", there is no store id, and the
        /// single-store name goes back to the placeholder.
        /// </summary>
        public Command NormalFavCircle
        {
            get
            {
                return normalFavCircle = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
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


                });
            }
        }
        /// <summary>
        /// Saves the selection only when it is complete: single-store requires a name other than
        /// the placeholder, and the all and favourite circles need nothing more. Otherwise the tap
        /// does nothing.
        /// </summary>
        public Command CommandSaveSelection
        {
            get
            {
                return commandSaveSelection = new Command(async () =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {

                        if (SelectNormalCircle == AppResource.GreenCheckIcon && SelectedStoress != AppResource.SelectOneStore)
                        {
                            await ManageStoreSelection().ConfigureAwait(true);
                        }
                        else if (AllNormalCircle == AppResource.GreenCheckIcon)
                        {
                            await ManageStoreSelection().ConfigureAwait(true);
                        }
                        else if (FavNormalCircle == AppResource.GreenCheckIcon)
                        {
                            await ManageStoreSelection().ConfigureAwait(true);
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
        /// Adds an item to the tapped saved list. MasterListId is set first so SaveNewList can
        /// offer go-to-list, and ListName is kept for the 201 message.
        /// </summary>
        public Command CommandListTap
        {
            get
            {
                return commandListTap = new Command(async param =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {

                        var existingData = param as ExistingListModel;
                        ListName = existingData.Name;
                        if (existingData != null)
                        {
                            MasterListId = existingData.Id;
                            // Addtolistflag picks the target. When false it sends the scanned
                            // product with the "scan" tag and its SKU; when true it sends the
                            // stored related brand and parent with the "list_scanner" tag and no
                            // upc. Section is passed as the keyword in both cases.
                            if (!Addtolistflag)
                                await SaveNewList(Brand, Parent, Section, Category, string.Empty, existingData.Id.ToString(), "scan",SkuCode).ConfigureAwait(false);
                            else
                                await SaveNewList(BrandRelatedList, ParentRelatedList, Section, Category, string.Empty, existingData.Id.ToString(), "list_scanner",string.Empty).ConfigureAwait(false);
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
        /// Creates a new list named NewListName for the scanned or related product, with the same
        /// flag rule as CommandListTap. An empty name shows an alert instead.
        /// </summary>
        public Command CommandSubmit
        {
            get
            {
                return commandSubmit = new Command(async () =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {
                        if (!Addtolistflag)
                        {
                            // MasterListId is reset to 0 so SaveNewList hides the go-to-list
                            // button for a newly created list.
                            MasterListId = 0;
                            if (!string.IsNullOrEmpty(NewListName))
                            {
                                await SaveNewList(Brand, Parent, Section, Category, NewListName, string.Empty, "scan",SkuCode).ConfigureAwait(false);
                                // Clearing the name after the save also resets BackgroundColour
                                // through the NewListName setter.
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
                        else
                        {
                            MasterListId = 0;
                            if (!string.IsNullOrEmpty(NewListName))
                            {
                                await SaveNewList(BrandRelatedList, ParentRelatedList, Section, Category, NewListName, string.Empty, "list_scanner",string.Empty).ConfigureAwait(false);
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
         /// Moves from the add-to-list chooser to the new-list form and closes any open alert.
         /// </summary>
         public Command CommandAddtoNewList
        {
            get
            {
                return commandAddtoNewList = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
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


                });
            }
        }
        /// <summary>
        /// Closes the existing-lists popup and returns to the add-to-list chooser.
        /// </summary>
        public Command CommandClosePopUp
        {
            get
            {
                return commandClosePopUp = new Command(() =>
                {
                    try
                    {

                        if (IsBusyTask) return;
                        IsBusyTask = true;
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
                });
            }
        }
        /// <summary>
        /// Opens the existing-lists popup only when at least one saved list is loaded. Otherwise
        /// the tap does nothing.
        /// </summary>
        public Command CommandExistingList
        {
            get
            {
                return commandExistingList = new Command(() =>
                {
                    try
                    {

                        if (IsBusyTask) return;
                        IsBusyTask = true;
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
                });
            }
        }
        /// <summary>
        /// Closes the add-to-list chooser. The IsAddtoListVisible setter re-enables the main grid,
        /// and the keyboard is hidden.
        /// </summary>
        public Command CloseAddtonewlistpopupCommand
        {
            get
            {
                return closeAddtonewlistpopupCommand = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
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
                });
            }
        }
        /// <summary>
        /// Decides whether the existing-lists option is shown from the loaded lists. A non-zero
        /// ItemId then means the product replaces a list item; otherwise the add-to-list chooser
        /// opens for the scanned product.
        /// </summary>
        public Command CommandAddtoList
        {
            get
            {
                return commandAddtoList = new Command(async () =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {
                        // Reads ExistingListSource.Count directly. The collection is created in
                        // the constructor, so it is never null here.
                        if (ExistingListSource.Count > 0)
                            IsExistingDataListVisible = true;
                        else
                            IsExistingDataListVisible = false;
                        if (ItemId != 0)
                        {
                            await ReplaceItem().ConfigureAwait(true);
                        }
                        else
                        {
                            Addtolistflag = false;
                            IsAddtoListVisible = true;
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
        /// Opens the add-to-list chooser for a tapped suggestion. It sets Addtolistflag and keeps
        /// the row's parent and brand for SaveNewList. A parameter that is not a RelateProductModel
        /// sets the flag but opens nothing.
        /// </summary>
        public Command CommandAddtolistRelated
        {
            get
            {
                return commandAddtolistRelated = new Command(param =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
                        if (ExistingListSource.Count > 0)
                            IsExistingDataListVisible = true;
                        else
                            IsExistingDataListVisible = false;
                        Addtolistflag = true;
                        var relateproductdata = param as RelateProductModel;
                        if (relateproductdata != null)
                        {
                            ParentRelatedList = relateproductdata.Parent;
                            BrandRelatedList = relateproductdata.Brand;
                            IsAddtoListVisible = true;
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
        /// Goes back from the new-list form to the add-to-list chooser.
        /// </summary>
        public Command ListCloseCommand
        {
            get
            {
                return listCloseCommand = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask) return;
                        IsBusyTask = true;
                        IsAddtoListVisible = true;
                        IsAddListVisible = false;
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
        /// Opens the last saved list, by its stored id and name, only when LastListId is non-zero.
        /// A zero id means no list has been saved yet.
        /// </summary>
        public Command CommandCart
        {
            get
            {
                return commandCart = new Command(async () =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {
                        if (Preferences.Get("LastListId", 0) != 0)
                            await PushAsync(new KidsWeeklyList(Preferences.Get("LastSavedListText", string.Empty), Preferences.Get("LastListId", 0)));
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
        /// Opens the help page in the system browser when online. OpenAsync is not awaited, so the
        /// busy flag clears before the browser has opened.
        /// </summary>
        public Command CommandHelp
        {
            get
            {
                return commandHelp = new Command(() =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;
                    try
                    {
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://www.scanhelp.example/Help-ScanResult");
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, nameof(CommandHelp));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        #endregion
    }
}
