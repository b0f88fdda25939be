/*
 * Drives a categories screen: it holds the bindable state a view reads, reorders seventeen
 * category sections, runs a speech-to-text search and turns tapped labels into pushed detail
 * pages. Sorting is a three-step cycle keyed on SortIcon, and each Sorted call advances it one
 * step and rewrites every section position. Voice search runs from ListenWithNavigate into
 * ListenthatWithNavigate, which flips the wave and animation flags and hands recognized text to
 * SpeechShowSuggestions. Navigation methods compare the incoming label with fixed strings and push
 * a details view built with a matching number, sharing the IsLoader and IsBusyTask flags with the
 * base class.
 */
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Globalization;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Services;
using SOLNERIO.Utilities;
using SOLNERIO.Views;
using SOLNERIO.Views.PartialViews;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Media;

namespace SOLNERIO.ViewModels;
public partial class CategoriesViewModel : BaseViewModel
{
    /// <summary>
    /// Page label passed to Utility.GlobalError together with a method name by CMDRegisterMethod
    /// and CommandHelpMethod, so errors logged from those two handlers carry this class's label.
    /// </summary>
    public const string PageName = "CategoriesViewModel";

    #region Bindable Properties
    /// <summary>
    /// Backing field for the loading content; the constructor fills it with a fresh
    /// CategoriesLoadView, and nothing else in this class replaces it.
    /// </summary>
    private ContentView categoriesLoadView;
    /// <summary>
    /// Every setter in this region stores the value and raises OnPropertyChanged with a hard-coded
    /// name, even when the new value equals the old one. The string must match the property name
    /// exactly, so renaming a property without updating its literal leaves bindings listening for a
    /// name that is never raised.
    /// </summary>
    public ContentView CategoriesLoadView
    {
        get
        {
            return this.categoriesLoadView;
        }
        set
        {
            this.categoriesLoadView = value;
            this.OnPropertyChanged("CategoriesLoadView");
        }
    }

    /// <summary>
    /// Set true with IsSoundWaveStop false when a listening session starts, and flipped to false
    /// with IsSoundWaveStop true once ListenthatWithNavigate gets a result, successful or not.
    /// </summary>
    private bool isSoundWaveStart;
    public bool IsSoundWaveStart
    {
        get { return isSoundWaveStart; }
        set
        {
            isSoundWaveStart = value;
            this.OnPropertyChanged("IsSoundWaveStart");
        }
    }

    /// <summary>
    /// Counterpart of IsSoundWaveStart; in this class the voice methods write the two flags
    /// together and in opposite states.
    /// </summary>
    private bool isSoundWaveStop;
    public bool IsSoundWaveStop
    {
        get { return isSoundWaveStop; }
        set
        {
            isSoundWaveStop = value;
            this.OnPropertyChanged("IsSoundWaveStop");
        }
    }

    /// <summary>
    /// Starts false; the only assignment in this class is in CloseVoiceToSearchMethod, which sets
    /// it true when the voice popup is dismissed.
    /// </summary>
    private bool isVoiceToSearchEnabled = false;
    public bool IsVoiceToSearchEnabled
    {
        get { return isVoiceToSearchEnabled; }
        set
        {
            isVoiceToSearchEnabled = value;
            this.OnPropertyChanged("IsVoiceToSearchEnabled");
        }
    }

    /// <summary>
    /// Holds one of three AppResource icon values, and Sorted uses it as the current sort state as
    /// well as the picture shown. Any value other than DefaultSortIcon, UpSortIcon or DownSortIcon,
    /// including null, makes Sorted change nothing.
    /// </summary>
    private string sortIcon;
    public string SortIcon
    {
        get
        {
            return this.sortIcon;
        }
        set
        {
            this.sortIcon = value;
            this.OnPropertyChanged("SortIcon");
        }
    }

    /// <summary>
    /// First of seventeen integer position properties that Sorted rewrites together. In each of its
    /// three branches the seventeen receive the numbers 0 to 16 once each, so no two sections share
    /// a position within one ordering. Apparel gets 2 in the A to Z order, 14 in the reverse order
    /// and 16 in the default order.
    /// </summary>
    private int apparelGrid;
    public int ApparelGrid
    { 
        get
        {
            return this.apparelGrid;
        }
        set
        {
            this.apparelGrid = value;
            this.OnPropertyChanged("ApparelGrid");
        }
    }

    /// <summary>
    /// DepartmentStores gets 6 in the A to Z order, 10 in the reverse order and 15 in the default
    /// order.
    /// </summary>
    private int departmentStoresGrid;
    public int DepartmentStoresGrid
    {
        get
        {
            return this.departmentStoresGrid;
        }
        set
        {
            this.departmentStoresGrid = value;
            this.OnPropertyChanged("DepartmentStoresGrid");
        }
    }

    private int chainRestaurantsGrid;
    public int ChainRestaurantsGrid
    {
        get
        {
            return this.chainRestaurantsGrid;
        }
        set
        {
            this.chainRestaurantsGrid = value;
            this.OnPropertyChanged("ChainRestaurantsGrid");
        }
    }

    private int homeAppliancesGrid;
    public int HomeAppliancesGrid
    {
        get
        {
            return this.homeAppliancesGrid;
        }
        set
        {
            this.homeAppliancesGrid = value;
            this.OnPropertyChanged("HomeAppliancesGrid");
        }
    }

    /// <summary>
    /// PowerTools lacks the Grid suffix of its siblings, but Sorted treats it the same way: 15 in
    /// the A to Z order, 1 in the reverse order and 12 in the default order.
    /// </summary>
    private int powerTools;
    public int PowerTools
    {
        get
        {
            return this.powerTools;
        }
        set
        {
            this.powerTools = value;
            this.OnPropertyChanged("PowerTools");
        }
    }

    /// <summary>
    /// Children gets 5 in the A to Z order and 11 in both the reverse and default orders, so a Down
    /// to Default step leaves its position unchanged.
    /// </summary>
    private int childrenGrid;
    public int ChildrenGrid
    {
        get
        {
            return this.childrenGrid;
        }
        set
        {
            this.childrenGrid = value;
            this.OnPropertyChanged("ChildrenGrid");
        }
    }

    private int householdGrid;
    public int HouseholdGrid
    {
        get
        {
            return this.householdGrid;
        }
        set
        {
            this.householdGrid = value;
            this.OnPropertyChanged("HouseholdGrid");
        }
    }

    private int homeCleaningGrid;
    public int HomeCleaningGrid
    {
        get
        {
            return this.homeCleaningGrid;
        }
        set
        {
            this.homeCleaningGrid = value;
            this.OnPropertyChanged("HomeCleaningGrid");
        }
    }

    private int pharmacyGrid;
    public int PharmacyGrid
    {
        get
        {
            return this.pharmacyGrid;
        }
        set
        {
            this.pharmacyGrid = value;
            this.OnPropertyChanged("PharmacyGrid");
        }
    }

    private int petCareGrid;
    public int PetCareGrid
    {
        get
        {
            return this.petCareGrid;
        }
        set
        {
            this.petCareGrid = value;
            this.OnPropertyChanged("PetCareGrid");
        }
    }

    private int babyGrid;
    public int BabyGrid
    {
        get
        {
            return this.babyGrid;
        }
        set
        {
            this.babyGrid = value;
            this.OnPropertyChanged("BabyGrid");
        }
    }

    /// <summary>
    /// Health sits in the middle of seventeen, so it keeps 8 in both alphabetical directions and
    /// moves only in the default order, where it becomes 5.
    /// </summary>
    private int healthGrid;
    public int HealthGrid
    {
        get
        {
            return this.healthGrid;
        }
        set
        {
            this.healthGrid = value;
            this.OnPropertyChanged("HealthGrid");
        }
    }

    private int groceryGrid;
    public int GroceryGrid
    {
        get
        {
            return this.groceryGrid;
        }
        set
        {
            this.groceryGrid = value;
            this.OnPropertyChanged("GroceryGrid");
        }
    }

    /// <summary>
    /// Alcohol gets 1 in the A to Z order, 15 in the reverse order and 3 in the default order.
    /// </summary>
    private int alcoholGrid;
    public int AlcoholGrid
    {
        get
        {
            return this.alcoholGrid;
        }
        set
        {
            this.alcoholGrid = value;
            this.OnPropertyChanged("AlcoholGrid");
        }
    }

    /// <summary>
    /// RentalCars is last in the A to Z order at 16, first in the reverse order at 0 and third in
    /// the default order at 2.
    /// </summary>
    private int rentalCarsGrid;
    public int RentalCarsGrid
    {
        get
        {
            return this.rentalCarsGrid;
        }
        set
        {
            this.rentalCarsGrid = value;
            this.OnPropertyChanged("RentalCarsGrid");
        }
    }

    /// <summary>
    /// Hotels gets 11 in the A to Z order, 5 in the reverse order and 1 in the default order, right
    /// after Airlines.
    /// </summary>
    private int hotelsGrid;
    public int HotelsGrid
    {
        get
        {
            return this.hotelsGrid;
        }
        set
        {
            this.hotelsGrid = value;
            this.OnPropertyChanged("HotelsGrid");
        }
    }

    private string expenderOne;
    public string ExpenderOne
    {
        get
        {
            return this.expenderOne;
        }
        set
        {
            this.expenderOne = value;
            this.OnPropertyChanged("ExpenderOne");
        }
    }

    /// <summary>
    /// Airlines is 0 in both the A to Z and default orders and 16 in the reverse order, so the Down
    /// to Default step moves it from last to first.
    /// </summary>
    private int airlinesGrid;
    public int AirlinesGrid
    {
        get
        {
            return this.airlinesGrid;
        }
        set
        {
            this.airlinesGrid = value;
            this.OnPropertyChanged("AirlinesGrid");
        }
    }

    /// <summary>
    /// Set to -1 alongside IsAnimate true when listening begins and back to 0 alongside IsAnimate
    /// false when recognition finishes; the voice methods change the two in step.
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
    private bool isAnimate;
    public bool IsAnimate
    {
        get
        {
            return isAnimate;
        }
        set
        {
            isAnimate = value;
            OnPropertyChanged("IsAnimate");
        }
    }

    /// <summary>
    /// ListenWithNavigate sets this true and CloseVoiceToSearchMethod sets it false;
    /// ListenthatWithNavigate leaves it unchanged on both success and failure.
    /// </summary>
    private bool isVoiceToSearchPopup = false;
    public bool IsVoiceToSearchPopup
    {
        get
        {
            return this.isVoiceToSearchPopup;
        }
        set
        {
            this.isVoiceToSearchPopup = value;
            this.OnPropertyChanged("IsVoiceToSearchPopup");
        }
    }

    /// <summary>
    /// Replacing the whole collection raises a change for this property, while adding or removing
    /// items in an existing ObservableCollection raises the collection's own events and does not
    /// pass through this setter.
    /// </summary>
    private ObservableCollection<DetailsList> categoriesViewItems;
    public ObservableCollection<DetailsList> CategoriesViewItems
    {
        get
        {
            return categoriesViewItems;
        }
        set
        {
            categoriesViewItems = value;
            OnPropertyChanged("CategoriesViewItems");
        }
    }
    #endregion

    /// <summary>
    /// Public nullable field rather than a property, so assigning it raises no change notification
    /// and a binding on it does not refresh.
    /// </summary>
    public string? KeywordValue;

    /// <summary>
    /// Order matters here: SortIcon is set to DownSortIcon first so that the Sorted call below,
    /// which advances one step, leaves the screen on DefaultSortIcon with the default section order
    /// rather than on one of the alphabetical ones.
    /// </summary>
    public CategoriesViewModel()
    {
        SortIcon = AppResource.DownSortIcon;

        // Each view model builds its own CategoriesLoadView instance here.
        CategoriesLoadView = new CategoriesLoadView();
        Sorted();
    }

    #region Page Navigation Commands
    /// <summary>
    /// Each read of this getter builds a new Command and stores it in cMDRegister, so a binding
    /// gets a fresh instance per read. Command runs the async lambda without awaiting it, so errors
    /// have to be handled inside CMDRegisterMethod, whose IsBusyTask check also drops taps while a
    /// push is in progress.
    /// </summary>
    public Command CMDRegister
    {
        get
        {
            return cMDRegister = new Command(async () => await CMDRegisterMethod());
        }
    }

    /// <summary>
    /// Same pattern as CMDRegister: a new Command per read, saved in commandCart, running
    /// CommandCartMethod through an async lambda that the Command does not await.
    /// </summary>
    public Command CommandCart
    {
        get
        {
            commandCart = new Command(async () => await CommandCartMethod());
            return commandCart;
        }
    }

    /// <summary>
    /// Synchronous handler; a new Command is built on each read and saved in commandHelp.
    /// </summary>
    public Command CommandHelp
    {
        get
        {
            return commandHelp = new Command(() => CommandHelpMethod());
        }
    }

    /// <summary>
    /// Each read creates a new Command wired to CloseVoiceToSearchMethod and saves it in
    /// closeVoiceToSearch.
    /// </summary>
    public Command CloseVoiceToSearch
    {
        get
        {
            closeVoiceToSearch = new Command(() => CloseVoiceToSearchMethod());
            return closeVoiceToSearch;
        }
    }

    /// <summary>
    /// Each read creates a new Command wired to FloatingScannerMethod, which swaps the
    /// application's root page.
    /// </summary>
    public Command FloatingScanner
    {
        get
        {
            floatingScanner = new Command(() => FloatingScannerMethod());
            return floatingScanner;
        }
    }

    #endregion

    /// <summary>
    /// The RelayCommand attribute makes the MVVM Toolkit generate a SortedCommand property that
    /// calls this method. Each call moves one step around the cycle Default to Up to Down to
    /// Default and writes all seventeen positions for the new state. Up gives the A to Z order of
    /// the property names, Down the exact reverse, so each section's Up and Down positions add up
    /// to 16, and Default a fixed order that is not alphabetical.
    /// </summary>
    [RelayCommand]
    public void Sorted()
    {
        try
        {
            // Only one branch runs per call because the chain is else-if: the branch that changes
            // SortIcon is not followed by a second test against the new value, so one tap never
            // skips a state.
            if (SortIcon == AppResource.DefaultSortIcon)
            {
                // Moving from Default to Up applies the ascending order, for example Airlines 0,
                // Alcohol 1, Apparel 2, and so on through RentalCars 16.
                SortIcon = AppResource.UpSortIcon;

                AirlinesGrid = 0;
                AlcoholGrid = 1;
                ApparelGrid = 2;
                BabyGrid = 3;
                ChainRestaurantsGrid = 4;
                ChildrenGrid = 5;
                DepartmentStoresGrid = 6;
                GroceryGrid = 7;
                HealthGrid = 8;
                HomeAppliancesGrid = 9;
                HomeCleaningGrid = 10;
                HotelsGrid = 11;
                HouseholdGrid = 12;
                PetCareGrid = 13;
                PharmacyGrid = 14;
                PowerTools = 15;
                RentalCarsGrid = 16;
            }
            else if (SortIcon == AppResource.UpSortIcon)
            {
                // Moving from Up to Down applies the reverse: each value here is 16 minus the
                // value the same section gets in the branch above, so RentalCars goes from 16 to 0
                // and Airlines from 0 to 16.
                SortIcon = AppResource.DownSortIcon;

                RentalCarsGrid = 0;
                PowerTools = 1;
                PharmacyGrid = 2;
                PetCareGrid = 3;
                HouseholdGrid = 4;
                HotelsGrid = 5;
                HomeCleaningGrid = 6;
                HomeAppliancesGrid = 7;
                HealthGrid = 8;
                GroceryGrid = 9;
                DepartmentStoresGrid = 10;
                ChildrenGrid = 11;
                ChainRestaurantsGrid = 12;
                BabyGrid = 13;
                ApparelGrid = 14;
                AlcoholGrid = 15;
                AirlinesGrid = 16;
            }
            else if (SortIcon == AppResource.DownSortIcon)
            {
                // Moving from Down back to Default applies a fixed order, starting with Airlines,
                // Hotels and RentalCars at 0, 1 and 2 and ending with Apparel at 16. This is also
                // the order the constructor leaves on screen.
                SortIcon = AppResource.DefaultSortIcon;

                AirlinesGrid = 0;
                HotelsGrid = 1;
                RentalCarsGrid = 2;
                AlcoholGrid = 3;
                GroceryGrid = 4;
                HealthGrid = 5;
                BabyGrid = 6;
                PetCareGrid = 7;
                PharmacyGrid = 8;
                HomeCleaningGrid = 9;
                HouseholdGrid = 10;
                ChildrenGrid = 11;
                PowerTools = 12;
                HomeAppliancesGrid = 13;
                ChainRestaurantsGrid = 14;
                DepartmentStoresGrid = 15;
                ApparelGrid = 16;

            }
        }
        catch (Exception ex)
        {
            // Any exception is passed to Utility.GlobalError without being rethrown. SortIcon is
            // written before the positions, so after a failure the icon may already show the new
            // state while some positions still hold the old ones.
            Utility.GlobalError(ex);
        }
    }
    /// <summary>
    /// Entry point for the voice button. The generated ListenWithNavigateCommand is an async relay
    /// command, which by the toolkit's default rejects a new execution while one is still running.
    /// It opens the popup and sets the listening visuals, then hands over to ListenthatWithNavigate
    /// with CancellationToken.None, so nothing on this path can cancel the listening session.
    /// </summary>
    [RelayCommand]
    public async Task ListenWithNavigate()
    {
        // The base Dispose is called before the popup state is set up, while the navigation
        // methods call Dispose(true) in their finally blocks instead.
        Dispose();

        RepeatCount = -1;
        IsAnimate = true;
        SearchPopText = string.Empty;
        // DisableMainGrid goes false while the popup opens; CloseVoiceToSearchMethod sets it back
        // to true.
        DisableMainGrid = false;
        IsVoiceToSearchPopup = true;
        IsSoundWaveStop = false;
        IsSoundWaveStart = true;
        await ListenthatWithNavigate(CancellationToken.None);
        
    }

    /// <summary>
    /// Runs one recognition session: it vibrates, clears the shown text, stops any session still
    /// running, asks for speech permissions and then listens in en-US. Partial text streams into
    /// RecognitionTextSpeech through a Progress callback. The final result either goes to
    /// SpeechShowSuggestions or is reported in a toast, and the wave and animation flags are reset
    /// in both outcomes.
    /// </summary>
    public async Task ListenthatWithNavigate(CancellationToken cancellationToken)
    {
        try
        {
            Vibrate();
            // These repeat what ListenWithNavigate already set, so the method starts from the same
            // state when called directly with its own token.
            RepeatCount = -1;
            IsAnimate = true;
            SearchPopText = string.Empty;

            // Any earlier session is stopped before a new one starts; this stop uses
            // CancellationToken.None, so the caller's token cannot cut it short.
            await SpeechToText.StopListenAsync(CancellationToken.None);
            SpeekIsOn = true;

            // When permission is refused, a short toast reports it and the method returns; the
            // finally block still runs and clears IsLoader.
            if (!await SpeechToText.RequestPermissions(cancellationToken))
            {
                await Toast.Make("Permission not granted", CommunityToolkit.Maui.Core.ToastDuration.Short).Show(cancellationToken);
                return;
            }

            // Listening is fixed to the en-US culture whatever the device language is. The call
            // reports failure through IsSuccessful and Exception on the returned result, which is
            // why the outcome is checked below rather than relying on the catch block.
            var recognitionResult = await SpeechToText.ListenAsync(CultureInfo.GetCultureInfo("en-US"), new Progress<string>(partialText =>
            {
                // Each partial piece is appended with a trailing space rather than replacing the
                // text, and nothing in this method clears RecognitionTextSpeech first, so pieces
                // from this session add to whatever it already held.
                RecognitionTextSpeech += partialText + " ";
            }), cancellationToken);

            if (recognitionResult.IsSuccessful)
            {
                // On success the wave and animation flags switch to their stopped state before the
                // suggestions call is awaited, so the visuals stop even if SpeechShowSuggestions
                // takes time.
                RepeatCount = 0;
                IsSoundWaveStop = true;
                IsSoundWaveStart = false;
                IsAnimate = false;
                // The final recognized text, not the accumulated partial pieces, is what reaches
                // SearchPopText and SpeechShowSuggestions; the second argument there is an empty
                // string.
                SearchPopText = recognitionResult.Text;
                await SpeechShowSuggestions(recognitionResult.Text, String.Empty);
            }
            else
            {
                IsSoundWaveStop = true;
                IsSoundWaveStart = false;
                RepeatCount = 0;
                IsAnimate = false;
                // The toast shows the exception message from the result when there is one,
                // otherwise a fixed fallback text; the null-conditional access keeps a missing
                // Exception from throwing.
                await Toast.Make(recognitionResult.Exception?.Message ?? "Unable to recognize speech", CommunityToolkit.Maui.Core.ToastDuration.Short).Show(cancellationToken);
            }
        }
        catch (Exception ex)
        {
            // Errors are logged through Utility.GlobalError and not rethrown, so the awaiting
            // command sees a completed task.
            Utility.GlobalError(ex);
        }
        finally
        {
            // IsLoader is cleared on every exit path of this method, including the early return
            // after a refused permission.
            IsLoader = false;
        }
    }


    /// <summary>
    /// Maps a category label to a CategoryProductDetatilsView built from that label, a fixed number
    /// and true, and pushes it; through the generated CategoriesDetailsNavigateCommand the label
    /// arrives as the command parameter. Matching is case-sensitive whole-string equality, so a
    /// label with different spacing or case matches nothing and a null label falls through every
    /// test. When nothing matches, no page is pushed, but the finally block still clears IsLoader
    /// and calls Dispose(true).
    /// </summary>
    [RelayCommand]
    public async Task CategoriesDetailsNavigate(string NavigateToCategoryDetails)
	{
		try
		{
            // IsLoader is raised before the comparison chain and lowered in finally, so it covers
            // page construction and the push.
            IsLoader = true;

            // The label itself, unchanged, becomes the page's first argument; only the number
            // passed depends on which branch matches.
            if (NavigateToCategoryDetails == "Beer")
            {
                CategoryProductDetatilsView beerpage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9418,true);
                await PushAsync(beerpage);
            }
            else if (NavigateToCategoryDetails == "Light Beer")
            {
                CategoryProductDetatilsView lightBeerpage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10336,true);
                await PushAsync(lightBeerpage);
            }
            else if (NavigateToCategoryDetails == "Spirits")
            {
                CategoryProductDetatilsView spiritsBeerpage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9481,true);
                await PushAsync(spiritsBeerpage);
            }
            else if (NavigateToCategoryDetails == "Wine")
            {
                CategoryProductDetatilsView wineBeerpage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9427,true);
                await PushAsync(wineBeerpage);
            }
            else if (NavigateToCategoryDetails == "Hard Drinks")
            {
                CategoryProductDetatilsView hardBeerpage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9413,true);
                await PushAsync(hardBeerpage);
            }
            else if (NavigateToCategoryDetails == "Mixed Cocktails")
            {
                CategoryProductDetatilsView mixedBeerpage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13480,true);
                await PushAsync(mixedBeerpage);
            }
            else if (NavigateToCategoryDetails == "Non-Alcoholic Beer")
            {
                CategoryProductDetatilsView nonAlcoholicpage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10335,true);
                await PushAsync(nonAlcoholicpage);
            }
            else if (NavigateToCategoryDetails == "Hair Care")
            {
                CategoryProductDetatilsView nonhairCarepage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9692,true);
                await PushAsync(nonhairCarepage);
            }
            else if (NavigateToCategoryDetails == "Beauty Products")
            {
                CategoryProductDetatilsView beautprodpage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9657,true);
                await PushAsync(beautprodpage);
            }
            else if (NavigateToCategoryDetails == "Body Care")
            {
                CategoryProductDetatilsView bodyCarepage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9896,true);
                await PushAsync(bodyCarepage);
            }
            else if (NavigateToCategoryDetails == "Facial Care")
            {
                CategoryProductDetatilsView facialCarepage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9646,true);
                await PushAsync(facialCarepage);
            }
            else if (NavigateToCategoryDetails == "Oral Hygiene")
            {
                CategoryProductDetatilsView oralCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9577,true);
                await PushAsync(oralCarePage);
            }
            else if (NavigateToCategoryDetails == "Shaving Products")
            {
                CategoryProductDetatilsView shavingCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13601,true);
                await PushAsync(shavingCarePage);
            }
            else if (NavigateToCategoryDetails == "Hand Soap")
            {
                CategoryProductDetatilsView handSoapPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9956,true);
                await PushAsync(handSoapPage);
            }
            else if (NavigateToCategoryDetails == "Ear Care")
            {
                CategoryProductDetatilsView earCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10919,true);
                await PushAsync(earCarePage);
            }
            else if (NavigateToCategoryDetails == "Eye Care")
            {
                // Eye Care passes 10919, the same number as Ear Care above, so the two labels open
                // details views that differ only in their label text.
                CategoryProductDetatilsView eyeCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10919,true);
                await PushAsync(eyeCarePage);
            }
            else if (NavigateToCategoryDetails == "Foot Care")
            {
                CategoryProductDetatilsView footCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9494,true);
                await PushAsync(footCarePage);
            }
            else if (NavigateToCategoryDetails == "Feminine Care")
            {
                CategoryProductDetatilsView feminineCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9685,true);
                await PushAsync(feminineCarePage);
            }
            else if (NavigateToCategoryDetails == "Adult Care")
            {
                CategoryProductDetatilsView adultCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9686,true);
                await PushAsync(adultCarePage);
            }
            else if (NavigateToCategoryDetails == "Baby Food")
            {
                CategoryProductDetatilsView babyfoodPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10337, true);
                await PushAsync(babyfoodPage);
            }
            else if (NavigateToCategoryDetails == "Baby Drink")
            {
                CategoryProductDetatilsView babydrinkPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10913, true);
                await PushAsync(babydrinkPage);
            }
            else if (NavigateToCategoryDetails == "Baby Clothes")
            {
                CategoryProductDetatilsView babyclothsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10631, true);
                await PushAsync(babyclothsPage);
            }
            else if (NavigateToCategoryDetails == "Baby Accessories")
            {
                CategoryProductDetatilsView babyAccesoriesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11367, true);
                await PushAsync(babyAccesoriesPage);
            }
            else if (NavigateToCategoryDetails == "Baby Diapers")
            {
                CategoryProductDetatilsView babydiaperPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10915, true);
                await PushAsync(babydiaperPage);
            }
            else if (NavigateToCategoryDetails == "Baby Wipes")
            {
                CategoryProductDetatilsView babyWipePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9898, true);
                await PushAsync(babyWipePage);
            }
            else if (NavigateToCategoryDetails == "Baby Medications")
            {
                CategoryProductDetatilsView babymedicationPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11810, true);
                await PushAsync(babymedicationPage);
            }
            else if (NavigateToCategoryDetails == "Baby Hygiene")
            {
                CategoryProductDetatilsView babyHygienePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9894, true);
                await PushAsync(babyHygienePage);
            }
            else if (NavigateToCategoryDetails == "Pain Relief")
            {
                CategoryProductDetatilsView painReliefPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9515, true);
                await PushAsync(painReliefPage);
            }
            else if (NavigateToCategoryDetails == "Cold & Flu")
            {
                CategoryProductDetatilsView coldflughPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9520, true);
                await PushAsync(coldflughPage);
            }
            else if (NavigateToCategoryDetails == "Allergy & Sinus")
            {
                CategoryProductDetatilsView allargyPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9518, true);
                await PushAsync(allargyPage);
            }
            else if (NavigateToCategoryDetails == "Digestive Care")
            {
                CategoryProductDetatilsView digestiveCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9638, true);
                await PushAsync(digestiveCarePage);
            }
            else if (NavigateToCategoryDetails == "First Aid")
            {
                CategoryProductDetatilsView firstAidPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9487, true);
                await PushAsync(firstAidPage);
            }
            else if (NavigateToCategoryDetails == "Pregnancy Care")
            {
                CategoryProductDetatilsView pregnancyCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11134, true);
                await PushAsync(pregnancyCarePage);
            }
            else if (NavigateToCategoryDetails == "Sleep Aids")
            {
                CategoryProductDetatilsView sleepaidsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9519, true);
                await PushAsync(sleepaidsPage);
            }
            else if (NavigateToCategoryDetails == "Cat Supplies")
            {
                CategoryProductDetatilsView catsupplyPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13502, true);
                await PushAsync(catsupplyPage);
            }
            else if (NavigateToCategoryDetails == "Dog Supplies")
            {
                CategoryProductDetatilsView dogsupplyPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9471, true);
                await PushAsync(dogsupplyPage);
            }
            else if (NavigateToCategoryDetails == "Pet Supplies")
            {
                CategoryProductDetatilsView petSupplyPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13169, true);
                await PushAsync(petSupplyPage);
            }
            else if (NavigateToCategoryDetails == "Laundry")
            {
                CategoryProductDetatilsView laundryPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13079, true);
                await PushAsync(laundryPage);
            }
            else if (NavigateToCategoryDetails == "Baby Laundry")
            {
                CategoryProductDetatilsView babylaundryfPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11100, true);
                await PushAsync(babylaundryfPage);
            }
            else if (NavigateToCategoryDetails == "Dish Detergents")
            {
                CategoryProductDetatilsView dishDetergentsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9597, true);
                await PushAsync(dishDetergentsPage);
            }
            else if (NavigateToCategoryDetails == "Cleaning Supplies")
            {
                CategoryProductDetatilsView cliningsiplliPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9596, true);
                await PushAsync(cliningsiplliPage);
            }
            else if (NavigateToCategoryDetails == "Paper Goods")
            {
                CategoryProductDetatilsView paperGoodsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9790, true);
                await PushAsync(paperGoodsPage);
            }
            else if (NavigateToCategoryDetails == "Trash Bags & Liners")
            {
                CategoryProductDetatilsView trasBagLinerPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11392, true);
                await PushAsync(trasBagLinerPage);
            }
            else if (NavigateToCategoryDetails == "Air Fresheners")
            {
                CategoryProductDetatilsView airFreshenPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11279, true);
                await PushAsync(airFreshenPage);
            }
            else if (NavigateToCategoryDetails == "Foils & Wraps")
            {
                CategoryProductDetatilsView foilAndWrapsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11622, true);
                await PushAsync(foilAndWrapsPage);
            }
            else if (NavigateToCategoryDetails == "Food Storage")
            {
                CategoryProductDetatilsView foodStoragePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11394, true);
                await PushAsync(foodStoragePage);
            }
            else if (NavigateToCategoryDetails == "Containers")
            {
                CategoryProductDetatilsView containersPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10220, true);
                await PushAsync(containersPage);
            }
            else if (NavigateToCategoryDetails == "Plastic Goods")
            {
                CategoryProductDetatilsView plaasticGoodsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11080, true);
                await PushAsync(plaasticGoodsPage);
            }
            else if (NavigateToCategoryDetails == "Tapes & Adhesives")
            {
                CategoryProductDetatilsView tapesAndAdhesivesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11107, true);
                await PushAsync(tapesAndAdhesivesPage);
            }
            else if (NavigateToCategoryDetails == "Insect & Rodent")
            {
                CategoryProductDetatilsView insectRodenPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11772, true);
                await PushAsync(insectRodenPage);
            }
            else if (NavigateToCategoryDetails == "Batteries")
            {
                CategoryProductDetatilsView batteriesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11125, true);
                await PushAsync(batteriesPage);
            }
            else if (NavigateToCategoryDetails == "Light Bulbs")
            {
                CategoryProductDetatilsView lightBulbPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11626, true);
                await PushAsync(lightBulbPage);
            }
            else if (NavigateToCategoryDetails == "Lights")
            {
                CategoryProductDetatilsView lightPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11239, true);
                await PushAsync(lightPage);
            }
            else if (NavigateToCategoryDetails == "Car Care")
            {
                CategoryProductDetatilsView caraCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9942, true);
                await PushAsync(caraCarePage);
            }
            else if (NavigateToCategoryDetails == "Shoe Care")
            {
                CategoryProductDetatilsView shoeCarePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 12009, true);
                await PushAsync(shoeCarePage);
            }
            else if (NavigateToCategoryDetails == "Pans")
            {
                CategoryProductDetatilsView pansPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10695, true);
                await PushAsync(pansPage);
            }
            else if (NavigateToCategoryDetails == "Stationary & Writing")
            {
                CategoryProductDetatilsView stationaryWritingPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 12257, true);
                await PushAsync(stationaryWritingPage);
            }
            else if (NavigateToCategoryDetails == "Other Household")
            {
                CategoryProductDetatilsView otherHoseholdPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9976, true);
                await PushAsync(otherHoseholdPage);
            }
            else if (NavigateToCategoryDetails == "Milk")
            {
                // Equality rather than prefix matching keeps this branch from catching
                // Lactose-Free Milk, Milk Products or Milk Alternatives, each of which has its own
                // branch below.
                CategoryProductDetatilsView milkkPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9532, true);
                await PushAsync(milkkPage);
            }
            else if (NavigateToCategoryDetails == "Eggs")
            {
                CategoryProductDetatilsView eggssPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11204, true);
                await PushAsync(eggssPage);
            }
            else if (NavigateToCategoryDetails == "Butters")
            {
                CategoryProductDetatilsView buttersPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10568, true);
                await PushAsync(buttersPage);
            }
            else if (NavigateToCategoryDetails == "Yogurt")
            {
                CategoryProductDetatilsView yogurrtPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9498, true);
                await PushAsync(yogurrtPage);
            }
            else if (NavigateToCategoryDetails == "Butter Substitutes")
            {
                CategoryProductDetatilsView buttertSubstitutesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10509, true);
                await PushAsync(buttertSubstitutesPage);
            }
            else if (NavigateToCategoryDetails == "Lactose-Free Milk")
            {
                CategoryProductDetatilsView lactoseFreeMilkPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9550, true);
                await PushAsync(lactoseFreeMilkPage);
            }
            else if (NavigateToCategoryDetails == "Milk Products")
            {
                CategoryProductDetatilsView milkProductsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9534, true);
                await PushAsync(milkProductsPage);
            }
            else if (NavigateToCategoryDetails == "Milk Alternatives")
            {
                CategoryProductDetatilsView milkAlternativesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9672, true);
                await PushAsync(milkAlternativesPage);
            }
            else if (NavigateToCategoryDetails == "Yogurt Alternatives")
            {
                CategoryProductDetatilsView yogurtAlternativesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9505, true);
                await PushAsync(yogurtAlternativesPage);
            }
            else if (NavigateToCategoryDetails == "Sour Cream")
            {
                CategoryProductDetatilsView sourCreamPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9543, true);
                await PushAsync(sourCreamPage);
            }
            else if (NavigateToCategoryDetails == "Cream Cheese")
            {
                CategoryProductDetatilsView creamCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10566, true);
                await PushAsync(creamCheesePage);
            }
            else if (NavigateToCategoryDetails == "Cottage Cheese")
            {
                CategoryProductDetatilsView cottageCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9549, true);
                await PushAsync(cottageCheesePage);
            }
            else if (NavigateToCategoryDetails == "Packaged Cheese")
            {
                CategoryProductDetatilsView packagedCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9680, true);
                await PushAsync(packagedCheesePage);
            }
            else if (NavigateToCategoryDetails == "Sliced Cheese")
            {
                CategoryProductDetatilsView slicedCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9876, true);
                await PushAsync(slicedCheesePage);
            }
            else if (NavigateToCategoryDetails == "String Cheese")
            {
                CategoryProductDetatilsView stringCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10555, true);
                await PushAsync(stringCheesePage);
            }
            else if (NavigateToCategoryDetails == "Shredded Cheese")
            {
                CategoryProductDetatilsView shreddedCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9878, true);
                await PushAsync(shreddedCheesePage);
            }
            else if (NavigateToCategoryDetails == "Parmesan Cheese")
            {
                CategoryProductDetatilsView parmesanCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10347, true);
                await PushAsync(parmesanCheesePage);
            }
            else if (NavigateToCategoryDetails == "Cheese Sticks")
            {
                CategoryProductDetatilsView cheeseSticksPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10675, true);
                await PushAsync(cheeseSticksPage);
            }
            else if (NavigateToCategoryDetails == "Artisan Cheese")
            {
                CategoryProductDetatilsView artisanCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9678, true);
                await PushAsync(artisanCheesePage);
            }
            else if (NavigateToCategoryDetails == "Crumbled Cheese")
            {
                CategoryProductDetatilsView crumbledCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9677, true);
                await PushAsync(crumbledCheesePage);
            }
            else if (NavigateToCategoryDetails == "Spreadable Cheese")
            {
                CategoryProductDetatilsView spreadableCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9674, true);
                await PushAsync(spreadableCheesePage);
            }
            else if (NavigateToCategoryDetails == "Grated Cheese")
            {
                CategoryProductDetatilsView gratedCheesePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10352, true);
                await PushAsync(gratedCheesePage);
            }
            else if (NavigateToCategoryDetails == "Coffee Creamers")
            {
                CategoryProductDetatilsView coffeeCreamersPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9673, true);
                await PushAsync(coffeeCreamersPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Pizza")
            {
                CategoryProductDetatilsView frozenPizzaPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9721, true);
                await PushAsync(frozenPizzaPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Breakfast")
            {
                CategoryProductDetatilsView frozenBreakfastPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9568, true);
                await PushAsync(frozenBreakfastPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Meals")
            {
                CategoryProductDetatilsView frozenMealPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10056, true);
                await PushAsync(frozenMealPage);
            }
            else if (NavigateToCategoryDetails == "Ice Cream")
            {
                CategoryProductDetatilsView iceCreamPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10300, true);
                await PushAsync(iceCreamPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Treats")
            {
                CategoryProductDetatilsView frozenTreatsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10366, true);
                await PushAsync(frozenTreatsPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Desserts")
            {
                CategoryProductDetatilsView frozendessertPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9855, true);
                await PushAsync(frozendessertPage);
            }
            else if (NavigateToCategoryDetails == "Lactose-Free Ice Cream")
            {
                CategoryProductDetatilsView lactosefrozenCreamPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10587, true);
                await PushAsync(lactosefrozenCreamPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Meats")
            {
                CategoryProductDetatilsView frozenMeatPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10255, true);
                await PushAsync(frozenMeatPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Seafood")
            {
                CategoryProductDetatilsView frozenSeaFoodPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11316, true);
                await PushAsync(frozenSeaFoodPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Sides")
            {
                CategoryProductDetatilsView frozenSidesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9622, true);
                await PushAsync(frozenSidesPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Fruits")
            {
                CategoryProductDetatilsView frozenFruitsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11493, true);
                await PushAsync(frozenFruitsPage);
            }
            else if (NavigateToCategoryDetails == "Frozen Vegetables")
            {
                CategoryProductDetatilsView frozenVegetablesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10464, true);
                await PushAsync(frozenVegetablesPage);
            }
            else if (NavigateToCategoryDetails == "Meat Alternatives")
            {
                CategoryProductDetatilsView meatAlternativesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9756, true);
                await PushAsync(meatAlternativesPage);
            }
            else if (NavigateToCategoryDetails == "Chicken Alternatives")
            {
                CategoryProductDetatilsView chickenAlternativesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11094, true);
                await PushAsync(chickenAlternativesPage);
            }
            else if (NavigateToCategoryDetails == "Fish Alternatives")
            {
                CategoryProductDetatilsView fishAlternativesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11354, true);
                await PushAsync(fishAlternativesPage);
            }
            else if (NavigateToCategoryDetails == "Fruit")
            {
                CategoryProductDetatilsView fruitsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11473, true);
                await PushAsync(fruitsPage);
            }
            else if (NavigateToCategoryDetails == "Vegetables")
            {
                CategoryProductDetatilsView vegetablesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 12173, true);
                await PushAsync(vegetablesPage);
            }
            else if (NavigateToCategoryDetails == "Potato Chips")
            {
                CategoryProductDetatilsView potatoChipPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10264, true);
                await PushAsync(potatoChipPage);
            }
            else if (NavigateToCategoryDetails == "Tortilla Chips")
            {
                CategoryProductDetatilsView tortillaChipPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10267, true);
                await PushAsync(tortillaChipPage);
            }
            else if (NavigateToCategoryDetails == "Chips")
            {
                // Chips comes after Potato Chips and Tortilla Chips, but since every test is
                // whole-string equality the order does not matter; a label of exactly Chips
                // reaches only this branch.
                CategoryProductDetatilsView typesChipPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9847, true);
                await PushAsync(typesChipPage);
            }
            else if (NavigateToCategoryDetails == "Pretzels")
            {
                CategoryProductDetatilsView pretzalsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10125, true);
                await PushAsync(pretzalsPage);
            }
            else if (NavigateToCategoryDetails == "Nuts")
            {
                CategoryProductDetatilsView nutsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10137, true);
                await PushAsync(nutsPage);
            }
            else if (NavigateToCategoryDetails == "Popcorn")
            {
                CategoryProductDetatilsView popcornPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9495, true);
                await PushAsync(popcornPage);
            }
            else if (NavigateToCategoryDetails == "Crackers")
            {
                CategoryProductDetatilsView crackersPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9593, true);
                await PushAsync(crackersPage);
            }
            else if (NavigateToCategoryDetails == "Bars & Seeds")
            {
                CategoryProductDetatilsView bars_and_SeedsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9893, true);
                await PushAsync(bars_and_SeedsPage);
            }
            else if (NavigateToCategoryDetails == "Jerky")
            {
                CategoryProductDetatilsView jerkyPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10783, true);
                await PushAsync(jerkyPage);
            }
            else if (NavigateToCategoryDetails == "Fruit Snacks")
            {
                CategoryProductDetatilsView fruit_SnacksPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9822, true);
                await PushAsync(fruit_SnacksPage);
            }
            else if (NavigateToCategoryDetails == "Assorted Packaged")
            {
                CategoryProductDetatilsView assortedPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11410, true);
                await PushAsync(assortedPage);
            }
            else if (NavigateToCategoryDetails == "Pasta")
            {
                CategoryProductDetatilsView pastaPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9697, true);
                await PushAsync(pastaPage);
            }
            else if (NavigateToCategoryDetails == "Grains")
            {
                CategoryProductDetatilsView grainPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9514, true);
                await PushAsync(grainPage);
            }
            else if (NavigateToCategoryDetails == "Instant Rice")
            {
                CategoryProductDetatilsView instantPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13119, true);
                await PushAsync(instantPage);
            }
            else if (NavigateToCategoryDetails == "Packaged Meals")
            {
                CategoryProductDetatilsView packagePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9808, true);
                await PushAsync(packagePage);
            }
            else if (NavigateToCategoryDetails == "Sweet Snacks")
            {
                CategoryProductDetatilsView sweetSnacksPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10749, true);
                await PushAsync(sweetSnacksPage);
            }
            else if (NavigateToCategoryDetails == "Cupcakes")
            {
                CategoryProductDetatilsView cupcakesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 12969, true);
                await PushAsync(cupcakesPage);
            }
            else if (NavigateToCategoryDetails == "Bread")
            {
                CategoryProductDetatilsView breadPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9850, true);
                await PushAsync(breadPage);
            }
            else if (NavigateToCategoryDetails == "Rolls")
            {
                CategoryProductDetatilsView rollsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9857, true);
                await PushAsync(rollsPage);
            }
            else if (NavigateToCategoryDetails == "Buns")
            {
                CategoryProductDetatilsView bunsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10004, true);
                await PushAsync(bunsPage);
            }
            else if (NavigateToCategoryDetails == "Wraps")
            {
                CategoryProductDetatilsView wrapsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10422, true);
                await PushAsync(wrapsPage);
            }
            else if (NavigateToCategoryDetails == "Bagels")
            {
                CategoryProductDetatilsView bagelsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10204, true);
                await PushAsync(bagelsPage);
            }
            else if (NavigateToCategoryDetails == "Specialty Cakes")
            {
                CategoryProductDetatilsView specialtyCakePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 12974, true);
                await PushAsync(specialtyCakePage);
            }
            else if (NavigateToCategoryDetails == "Pie")
            {
                CategoryProductDetatilsView pieePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 12992, true);
                await PushAsync(pieePage);
            }
            else if (NavigateToCategoryDetails == "Cake")
            {
                CategoryProductDetatilsView cakePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 12971, true);
                await PushAsync(cakePage);
            }
            else if (NavigateToCategoryDetails == "Cereal")
            {
                CategoryProductDetatilsView cerealPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9820, true);
                await PushAsync(cerealPage);
            }
            else if (NavigateToCategoryDetails == "Oatmeal")
            {
                CategoryProductDetatilsView oatmealPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 12862, true);
                await PushAsync(oatmealPage);
            }
            else if (NavigateToCategoryDetails == "Pancakes")
            {
                CategoryProductDetatilsView pancakesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9845, true);
                await PushAsync(pancakesPage);
            }
            else if (NavigateToCategoryDetails == "English Muffins")
            {
                CategoryProductDetatilsView engMuffinPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10454, true);
                await PushAsync(engMuffinPage);
            }
            else if (NavigateToCategoryDetails == "Muffins")
            {
                CategoryProductDetatilsView muffinsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10175, true);
                await PushAsync(muffinsPage);
            }
            else if (NavigateToCategoryDetails == "Pastries")
            {
                CategoryProductDetatilsView pastriesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9844, true);
                await PushAsync(pastriesPage);
            }
            else if (NavigateToCategoryDetails == "Doughnuts")
            {
                CategoryProductDetatilsView donutsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11264, true);
                await PushAsync(donutsPage);
            }
            else if (NavigateToCategoryDetails == "Granola")
            {
                CategoryProductDetatilsView granolaPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11954, true);
                await PushAsync(granolaPage);
            }
            else if (NavigateToCategoryDetails == "Bacon")
            {
                CategoryProductDetatilsView baconPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13669, true);
                await PushAsync(baconPage);
            }
            else if (NavigateToCategoryDetails == "Hot Dogs")
            {
                CategoryProductDetatilsView hotdogPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13658, true);
                await PushAsync(hotdogPage);
            }
            else if (NavigateToCategoryDetails == "Deli Meat")
            {
                CategoryProductDetatilsView deliMeatPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9861, true);
                await PushAsync(deliMeatPage);
            }
            else if (NavigateToCategoryDetails == "Packaged Meat")
            {
                CategoryProductDetatilsView packagedMeatPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9910, true);
                await PushAsync(packagedMeatPage);
            }
            else if (NavigateToCategoryDetails == "Canned & Packaged Fruit")
            {
                CategoryProductDetatilsView CannedPackagedFruitPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9931, true);
                await PushAsync(CannedPackagedFruitPage);
            }
            else if (NavigateToCategoryDetails == "Canned & Packaged Vegetables")
            {
                CategoryProductDetatilsView CannedPackagedVegetablerPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10104, true);
                await PushAsync(CannedPackagedVegetablerPage);
            }
            else if (NavigateToCategoryDetails == "Canned & Packaged Meat")
            {
                CategoryProductDetatilsView CannedPackagedMeatPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10614, true);
                await PushAsync(CannedPackagedMeatPage);
            }
            else if (NavigateToCategoryDetails == "Canned & Packaged Seafood")
            {
                CategoryProductDetatilsView CannedPackagedSeaFoodPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10606, true);
                await PushAsync(CannedPackagedSeaFoodPage);
            }
            else if (NavigateToCategoryDetails == "Tuna Fish")
            {
                CategoryProductDetatilsView TunaFishPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13651, true);
                await PushAsync(TunaFishPage);
            }
            else if (NavigateToCategoryDetails == "Soups")
            {
                CategoryProductDetatilsView soupPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9828, true);
                await PushAsync(soupPage);
            }
            else if (NavigateToCategoryDetails == "Pasta Sauces")
            {
                CategoryProductDetatilsView pastaSaucePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10279, true);
                await PushAsync(pastaSaucePage);
            }
            else if (NavigateToCategoryDetails == "Tomato Sauce")
            {
                CategoryProductDetatilsView TomatoSaucePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10896, true);
                await PushAsync(TomatoSaucePage);
            }
            else if (NavigateToCategoryDetails == "Peanut Butter")
            {
                CategoryProductDetatilsView peanutButtonPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9511, true);
                await PushAsync(peanutButtonPage);
            }
            else if (NavigateToCategoryDetails == "Almond Butter")
            {
                CategoryProductDetatilsView almandButtonPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 13660, true);
                await PushAsync(almandButtonPage);
            }
            else if (NavigateToCategoryDetails == "Jellies")
            {
                CategoryProductDetatilsView jellyPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10548, true);
                await PushAsync(jellyPage);
            }
            else if (NavigateToCategoryDetails == "Salsa")
            {
                CategoryProductDetatilsView salsaPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9752, true);
                await PushAsync(salsaPage);
            }
            else if (NavigateToCategoryDetails == "Queso")
            {
                CategoryProductDetatilsView quesoPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10679, true);
                await PushAsync(quesoPage);
            }
            else if (NavigateToCategoryDetails == "Hummus")
            {
                CategoryProductDetatilsView hummusPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10049, true);
                await PushAsync(hummusPage);
            }
            else if (NavigateToCategoryDetails == "Assorted Dip")
            {
                CategoryProductDetatilsView assortedDipePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9548, true);
                await PushAsync(assortedDipePage);
            }
            else if (NavigateToCategoryDetails == "Spreads")
            {
                CategoryProductDetatilsView spreadPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11461, true);
                await PushAsync(spreadPage);
            }
            else if (NavigateToCategoryDetails == "Gravy")
            {
                CategoryProductDetatilsView gravyPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11143, true);
                await PushAsync(gravyPage);
            }
            else if (NavigateToCategoryDetails == "Chili")
            {
                CategoryProductDetatilsView chilliPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9736, true);
                await PushAsync(chilliPage);
            }
            else if (NavigateToCategoryDetails == "Condiments")
            {
                CategoryProductDetatilsView condimentsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11064, true);
                await PushAsync(condimentsPage);
            }
            else if (NavigateToCategoryDetails == "Salt")
            {
                CategoryProductDetatilsView saltPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11045, true);
                await PushAsync(saltPage);
            }
            else if (NavigateToCategoryDetails == "Pepper")
            {
                // Pepper passes 11045, the same number as Salt above, so both labels lead to
                // details views built with identical numbers.
                CategoryProductDetatilsView pepperPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11045, true);
                await PushAsync(pepperPage);
            }
            else if (NavigateToCategoryDetails == "Herbs & Spices")
            {
                CategoryProductDetatilsView herbsSpicesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9486, true);
                await PushAsync(herbsSpicesPage);
            }
            else if (NavigateToCategoryDetails == "Olive Oil")
            {
                CategoryProductDetatilsView oliveOilPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 12811, true);
                await PushAsync(oliveOilPage);
            }
            else if (NavigateToCategoryDetails == "Oils")
            {
                CategoryProductDetatilsView oilsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10152, true);
                await PushAsync(oilsPage);
            }
            else if (NavigateToCategoryDetails == "Vinegars")
            {
                CategoryProductDetatilsView vineGarPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11421, true);
                await PushAsync(vineGarPage);
            }
            else if (NavigateToCategoryDetails == "Salad Dressing")
            {
                CategoryProductDetatilsView saladDressingPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9826, true);
                await PushAsync(saladDressingPage);
            }
            else if (NavigateToCategoryDetails == "Low Fat Salad Dressing")
            {
                CategoryProductDetatilsView LowfatsaladDressingPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11742, true);
                await PushAsync(LowfatsaladDressingPage);
            }
            else if (NavigateToCategoryDetails == "Flours")
            {
                CategoryProductDetatilsView floursPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11433, true);
                await PushAsync(floursPage);
            }
            else if (NavigateToCategoryDetails == "Broths")
            {
                CategoryProductDetatilsView bratthsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10617, true);
                await PushAsync(bratthsPage);
            }
            else if (NavigateToCategoryDetails == "Sauces")
            {
                CategoryProductDetatilsView saucesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9848, true);
                await PushAsync(saucesPage);
            }
            else if (NavigateToCategoryDetails == "Sugars")
            {
                CategoryProductDetatilsView sugarsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11605, true);
                await PushAsync(sugarsPage);
            }
            else if (NavigateToCategoryDetails == "Syrups")
            {
                CategoryProductDetatilsView syrupsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10459, true);
                await PushAsync(syrupsPage);
            }
            else if (NavigateToCategoryDetails == "Honey")
            {
                CategoryProductDetatilsView honeyPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10448, true);
                await PushAsync(honeyPage);
            }
            else if (NavigateToCategoryDetails == "Marinades")
            {
                CategoryProductDetatilsView marinadesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10386, true);
                await PushAsync(marinadesPage);
            }
            else if (NavigateToCategoryDetails == "Sweeteners")
            {
                CategoryProductDetatilsView sweetenersPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10408, true);
                await PushAsync(sweetenersPage);
            }
            else if (NavigateToCategoryDetails == "Pastes")
            {
                CategoryProductDetatilsView pastesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9724, true);
                await PushAsync(pastesPage);
            }
            else if (NavigateToCategoryDetails == "Baking Mixes")
            {
                CategoryProductDetatilsView bakingMixesPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9557, true);
                await PushAsync(bakingMixesPage);
            }
            else if (NavigateToCategoryDetails == "Baking Ingredients")
            {
                CategoryProductDetatilsView bakingIngriedientsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11619, true);
                await PushAsync(bakingIngriedientsPage);
            }
            else if (NavigateToCategoryDetails == "Cooking Ingredients")
            {
                CategoryProductDetatilsView cookingIngriedientsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10452, true);
                await PushAsync(cookingIngriedientsPage);
            }
            else if (NavigateToCategoryDetails == "Hispanic Cuisine")
            {
                CategoryProductDetatilsView hispanicCuisinePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10821, true);
                await PushAsync(hispanicCuisinePage);
            }
            else if (NavigateToCategoryDetails == "Asian Cuisine")
            {
                CategoryProductDetatilsView asianCuisinePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 10440, true);
                await PushAsync(asianCuisinePage);
            }
            else if (NavigateToCategoryDetails == "Indian Cuisine")
            {
                CategoryProductDetatilsView indianCuisinePage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 11422, true);
                await PushAsync(indianCuisinePage);
            }
            else if (NavigateToCategoryDetails == "Vitamins & Supplements")
            {
                // Last entry in the chain; any label not listed up to here leaves the chain
                // without navigation.
                CategoryProductDetatilsView vitaminsAndSupplementsPage = new CategoryProductDetatilsView(NavigateToCategoryDetails, 9614, true);
                await PushAsync(vitaminsAndSupplementsPage);
            }
        }
        catch (Exception ex)
        {
            // Any failure while building or pushing the page is logged through Utility.GlobalError
            // and swallowed.
            Utility.GlobalError(ex);
        }
        finally
        {
            IsLoader = false;
            // Dispose(true) runs after every attempt, whether a page was pushed, nothing matched
            // or an exception was logged, and it comes after IsLoader is cleared.
            Dispose(true);
        }
    }

    /// <summary>
    /// Same shape as CategoriesDetailsNavigate, but for keyword labels: each match builds a
    /// KeywordProductDetailsView with the label, a number, a group name, the same number as a
    /// string and two true flags, then pushes it. Unknown labels push nothing, and the finally
    /// block clears IsLoader and calls Dispose(true) in every case.
    /// </summary>
    [RelayCommand]
    public async Task KeyWordDetailsNavigate(string keyWord)
    {
        try
        {
            IsLoader = true;
            if (keyWord == "Luxury")
            {
                // The fourth argument is the decimal text of the second, as in 13746 and "13746".
                // Every branch in this method keeps that pairing, so changing one number means
                // changing its string twin too.
                KeywordProductDetailsView luxuryPage = new KeywordProductDetailsView(keyWord, 13746 ,"Hotels","13746",true,true);
                await PushAsync(luxuryPage);
            }
            else if (keyWord == "Premier")
            {
                KeywordProductDetailsView premierPage = new KeywordProductDetailsView(keyWord, 13747, "Hotels", "13747", true, true);
                await PushAsync(premierPage);
            }
            else if (keyWord == "Midscale")
            {
                KeywordProductDetailsView midScalePage = new KeywordProductDetailsView(keyWord, 13748, "Hotels", "13748", true, true);
                await PushAsync(midScalePage);
            }
            else if (keyWord == "Resorts & Spas")
            {
                KeywordProductDetailsView resortandSpaPage = new KeywordProductDetailsView(keyWord, 13750, "Hotels", "13750", true, true);
                await PushAsync(resortandSpaPage);
            }
            else if (keyWord == "Extended Stay")
            {
                KeywordProductDetailsView extendStayPage = new KeywordProductDetailsView(keyWord, 13751, "Hotels", "13751", true, true);
                await PushAsync(extendStayPage);
            }
            else if (keyWord == "Domestic Airlines (USA)")
            {
                // The domestic, regional and international entries share the group name Airlines
                // and take 13752 to 13754 in sequence.
                KeywordProductDetailsView domesticPage = new KeywordProductDetailsView(keyWord, 13752, "Airlines", "13752", true, true);
                await PushAsync(domesticPage);
            }
            else if (keyWord == "Regional Airlines (USA)")
            {
                KeywordProductDetailsView regionalPage = new KeywordProductDetailsView(keyWord, 13753, "Airlines", "13753", true, true);
                await PushAsync(regionalPage);
            }
            else if (keyWord == "International Airlines (non-USA)")
            {
                KeywordProductDetailsView internationalPage = new KeywordProductDetailsView(keyWord, 13754, "Airlines", "13754", true, true);
                await PushAsync(internationalPage);
            }
            else if (keyWord == "Daily/Weekly")
            {
                // Daily/Weekly uses the group Rental Cars, while the next branch passes its own
                // label Rideshare/App as the group.
                KeywordProductDetailsView dailyWeeklyPage = new KeywordProductDetailsView(keyWord, 13755, "Rental Cars", "13755", true, true);
                await PushAsync(dailyWeeklyPage);
            }
             else if (keyWord == "Rideshare/App")
            {
                // The name dailyWeeklyPage repeats the one above, which compiles because each if
                // block has its own scope.
                KeywordProductDetailsView dailyWeeklyPage = new KeywordProductDetailsView(keyWord, 13756, "Rideshare/App", "13756", true, true);
                await PushAsync(dailyWeeklyPage);
            }
            else if (keyWord == "Economy")
            {
                // Economy is tested last yet carries 13749, which falls between Midscale's 13748
                // and Resorts & Spas' 13750; its group argument is Economy, not Hotels.
                KeywordProductDetailsView economyPage = new KeywordProductDetailsView(keyWord, 13749, "Economy", "13749", true, true);
                await PushAsync(economyPage);
            }
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
        finally
        {
            // Runs whichever branch matched, including none, with the same cleanup order as
            // CategoriesDetailsNavigate.
            IsLoader = false;
            Dispose(true);
        }
    }
    /// <summary>
    /// Handles a separate set of labels, of which only Toys is listed, and passes a fourth true to
    /// the CategoryProductDetatilsView constructor. Unlike the other two navigation methods, it
    /// neither sets IsLoader nor calls Dispose(true), so the loader state is left as it was.
    /// </summary>
    [RelayCommand] 
    public async Task CategoriesDetailsNavigateNP3(string NavigateToCategoryDetailsNP3)
    {
        try
        {
            // Same equality test as the other navigation methods; any other label, including null,
            // does nothing.
            if (NavigateToCategoryDetailsNP3 == "Toys")
            {
                CategoryProductDetatilsView ToybeerPage = new CategoryProductDetatilsView(NavigateToCategoryDetailsNP3, 13572,true,true);
                await PushAsync(ToybeerPage);
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and swallowed, as in the other navigation methods.
            Utility.GlobalError(ex);
        }
    }
    /// <summary>
    /// Backing field for CMDRegister, overwritten on every read of that property.
    /// </summary>
    private Command? cMDRegister;

    /// <summary>
    /// Backing fields for the other command properties; like cMDRegister, each is replaced with a
    /// new Command whenever its getter runs, so none holds a stable instance.
    /// </summary>
    private Command commandCart, commandHelp, closeVoiceToSearch, floatingScanner, cMDBackButton;


    #region CMD Methods
    /// <summary>
    /// Opens either the profile page or the sign-up page depending on a stored flow marker.
    /// IsBusyTask acts as a re-entry guard shared with the other handlers: a second tap while a
    /// push is pending returns at once, and the finally block releases the guard.
    /// </summary>
    async Task CMDRegisterMethod()
    {
        if (IsBusyTask)
            return;
        IsBusyTask = true;
        try
        {
            // PageFlow is read from Preferences with 0 as the fallback, so when nothing is stored
            // the value is 0, which leads to SignUpView unless Utility.PageFlow.Done is itself 0.
            int value = Preferences.Get("PageFlow", 0);
            // The stored integer is compared with the enum member cast to int, so the preference
            // must hold the enum's numeric value, not its name.
            if (value == (int)Utility.PageFlow.Done)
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
            // Passes PageName and the command name, so the log shows where the error came from.
            Utility.GlobalError(ex, PageName, "CMDRegister");
        }
        finally
        {
            IsBusyTask = false;
        }
    }

    

    

    /// <summary>
    /// Opens the last saved list when one is recorded. LastListId falls back to 0, and only a
    /// nonzero id leads to navigation, so with nothing saved the tap does nothing. Otherwise the
    /// stored text, empty if absent, and the id go to KidsWeeklyList, with the id read from
    /// Preferences a second time for the constructor.
    /// </summary>
    async Task CommandCartMethod()
    {
        if (IsBusyTask)
            return;
        IsBusyTask = true;
        try
        {
            if (Preferences.Get("LastListId",0)!=0)
            {
                await PushAsync(new KidsWeeklyList(Preferences.Get("LastSavedListText", string.Empty), Preferences.Get("LastListId", 0)));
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
    }

    /// <summary>
    /// Opens the help page in the system browser when CheckInternet reports a connection, and does
    /// nothing otherwise. It shares the IsBusyTask guard and returns at once if another handler
    /// holds it.
    /// </summary>
    void CommandHelpMethod()
    {
        if (IsBusyTask)
            return;
        IsBusyTask = true;
        try
        {
            if (CheckInternet())
            {
               Browser.OpenAsync("https://www.brandhelp.example/Help-SearchBrand");
            }            
        }
        catch (Exception ex)
        {
            IsBusyTask = false;
            Utility.GlobalError(ex, PageName, "CommandHelp");
        }
        finally
        {
            IsBusyTask = false;
        }      
    }

    /// <summary>
    /// Dismisses the voice popup and reverses the flags ListenWithNavigate set: DisableMainGrid
    /// returns to true, the popup closes and IsVoiceToSearchEnabled becomes true. It does not stop
    /// the speech session or reset the sound-wave flags.
    /// </summary>
    void CloseVoiceToSearchMethod()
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
    }

    /// <summary>
    /// Replaces the application's root page with a new NavigationPage around DashboatdScannerView.
    /// This discards the current navigation stack, including this page, instead of pushing onto it.
    /// It is guarded by IsBusyTask like the other handlers.
    /// </summary>
    void FloatingScannerMethod()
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
    }

    

    /// <summary>
    /// Same per-read construction as the other commands, saved in cMDBackButton.
    /// </summary>
    public Command CMDBackButton
    {
        get
        {
            cMDBackButton = new Command(() => CMDBackButtonMethod());
            return cMDBackButton;
        }
    }

    /// <summary>
    /// Goes to the scanner dashboard the same way FloatingScannerMethod does, but only when
    /// Connectivity reports internet access; otherwise it raises the shared OK alert with the
    /// InternetError text. The IsBusyTask check sits inside the connected branch, so an offline tap
    /// shows the alert even while another handler is busy.
    /// </summary>
    void CMDBackButtonMethod()
    {
        try
        {
            // Only NetworkAccess.Internet passes; Unknown, None, Local and ConstrainedInternet all
            // take the else branch and show the alert.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (IsBusyTask)
                    return;
                IsBusyTask = true;
                Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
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
    }
    #endregion
}
