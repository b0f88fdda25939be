/*
 * Backs a profile screen. On construction it queues a load of the user's profile from the server,
 * then fills bindable properties and two observable lists from the reply. It also exposes commands
 * for navigation, external pages, subscription restore and account deletion. ManageUserProfile and
 * DeleteAccount share one pattern: check for internet, raise IsLoader, call the amd client with a
 * payload built by Utility, and walk the nested reply; when the reply has no Data and
 * Utility.RefereshTokkenhit is set, they call themselves once more. Alerts go through two flags,
 * IsAlertOk for connectivity and IsAlertOkPop for server messages, both paired with
 * DisplayAlertOkMessage. Every command checks the shared IsBusyTask flag to turn away taps while
 * another command body holds it, and releases the flag in a finally block.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        bool isAlertOk;
		/// <summary>
		/// Public field rather than a property, so it raises no change notification and a binding
		/// to it does not update when it changes.
		/// </summary>
		public string UseruniqueId;

		string userEmail;
        /// <summary>
        /// Each property below raises OnPropertyChanged with a literal name string, so renaming a
        /// property also requires changing that string or bindings stop updating.
        /// </summary>
        public bool IsAlertOk
        {
            get
            {
                return this.isAlertOk;
            }

            set
            {
                this.isAlertOk = value;
                OnPropertyChanged("IsAlertOk");
            }
        }

        public string UserEmail
        {
            get
            {
                return this.userEmail;
            }

            set
            {
                this.userEmail = value;
                OnPropertyChanged("UserEmail");
            }
        }

        string mobileNumber;
        /// <summary>
        /// Holds the formatted form (XXX)XXX-XXXX built in ManageUserProfile, not the raw decrypted
        /// digits.
        /// </summary>
        public string MobileNumber
        {
            get
            {
                return this.mobileNumber;
            }

            set
            {
                this.mobileNumber = value;
                OnPropertyChanged("MobileNumber");
            }
        }

        string zipCode;
        public string ZipCode
        {
            get
            {
                return this.zipCode;
            }

            set
            {
                this.zipCode = value;
                OnPropertyChanged("ZipCode");
            }
        }

        string birthYear;
        public string BirthYear
        {
            get
            {
                return this.birthYear;
            }

            set
            {
                this.birthYear = value;
                OnPropertyChanged("BirthYear");
            }
        }


        string gender;
        public string Gender
        {
            get
            {
                return this.gender;
            }

            set
            {
                this.gender = value;
                OnPropertyChanged("Gender");
            }
        }

        /// <summary>
        /// Replaced with a new empty collection on each profile load; items arrive afterwards
        /// through queued main-thread adds, so a binding first sees an empty list.
        /// </summary>
        ObservableCollection<SelectedValuesPackModel> valuesItemSource;
        public ObservableCollection<SelectedValuesPackModel> ValuesItemSource
        {
            get
            {
                return this.valuesItemSource;
            }

            set
            {
                this.valuesItemSource = value;
                OnPropertyChanged("ValuesItemSource");
            }
        }

        /// <summary>
        /// Filled the same way as ValuesItemSource: a fresh collection, then one queued add per
        /// favourite store in the reply.
        /// </summary>
        ObservableCollection<SelectedFavouriteStores> favouriteItemSource;
        public ObservableCollection<SelectedFavouriteStores> FavouriteItemSource
        {
            get
            {
                return this.favouriteItemSource;
            }

            set
            {
                this.favouriteItemSource = value;
                OnPropertyChanged("FavouriteItemSource");
            }
        }

        string appVersion;
        public string AppVersion
        {
            get
            {
                return this.appVersion;
            }

            set
            {
                this.appVersion = value;
                OnPropertyChanged("AppVersion");
            }
        }

        bool isAlertOkPop;
        /// <summary>
        /// Popup flag for server-side messages; cleared by CommandOkPop and by the Timer callback,
        /// while IsAlertOk is used for connectivity errors.
        /// </summary>
        public bool IsAlertOkPop
        {
            get
            {
                return isAlertOkPop;
            }

            set
            {
                isAlertOkPop = value;
                OnPropertyChanged("IsAlertOkPop");
            }
        }

        public ProfileViewModel()
        {
            try
            {
                this.DisableMainGrid = true;

                // The load is queued on the main thread, so the constructor returns before any
                // data arrives; this try block only covers the queuing, and exceptions inside
                // ManageUserProfile are handled by its own catch.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    AppVersion = "v-24.07.24.7";

                    await ManageUserProfile();
                });
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }

        public async Task ManageUserProfile()
        {
            try
            {
                // With no internet the server call is skipped, and IsAlertOk, not IsAlertOkPop,
                // shows the resource error text.
                if (Microsoft.Maui.Networking.Connectivity.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    IsLoader = true;

                    // ConfigureAwait(false) lets the rest of the method continue off the UI
                    // thread, which is why the list additions below are sent back with
                    // BeginInvokeOnMainThread.
                    var responseobj = await amd.GetUserProfileData<GetUserProfileResponseModel>(Utility.GetUserProfileData()).ConfigureAwait(false);
                    
                    if (responseobj != null)
                    {
                        if (responseobj.Data != null)
                        {
                            // If CustomerProfile or Details is null while Data is present, no
                            // branch matches, so the screen is left unchanged and no alert is
                            // shown.
                            if (responseobj.Data.CustomerProfile != null && responseobj.Data.CustomerProfile.Details != null)
                            {
                                if (responseobj.Data.CustomerProfile.Code == 200)
                                {
                                    string emailurlsafe = Utility.DecryptString(responseobj.Data.CustomerProfile.Details.profiledata1);
                                    this.UserEmail = emailurlsafe;

                                    var mb = Utility.DecryptString(responseobj.Data.CustomerProfile.Details.profiledata2);

                                    // Takes the first ten characters one by one. A decrypted value
                                    // shorter than ten characters makes Substring throw
                                    // ArgumentOutOfRangeException, which the outer catch sends to
                                    // Utility.GlobalError before any later field is set.
                                    // Characters past the tenth are dropped.
                                    string str1 = mb.Substring(0, 1);
                                    string str2 = mb.Substring(1, 1);
                                    string str3 = mb.Substring(2, 1);
                                    string str4 = mb.Substring(3, 1);
                                    string str5 = mb.Substring(4, 1);
                                    string str6 = mb.Substring(5, 1);
                                    string str7 = mb.Substring(6, 1);
                                    string str8 = mb.Substring(7, 1);
                                    string str9 = mb.Substring(8, 1);
                                    string str10 = mb.Substring(9, 1);

                                    // Example: 5551234567 becomes (555)123-4567, with no space
                                    // after the closing parenthesis.
                                    this.MobileNumber = "(" + str1 + str2 + str3 + ")" + str4 + str5 + str6 + "-" + str7 + str8 + str9 + str10;

                                    this.ZipCode = responseobj.Data.CustomerProfile.Details.Zip_code;
                                    this.BirthYear = responseobj.Data.CustomerProfile.Details.Birth_year;
                                    this.Gender = responseobj.Data.CustomerProfile.Details.Gender;

                                    // The new collection is assigned before the loop so the
                                    // binding resets first; a null Value_packs makes the foreach
                                    // throw NullReferenceException into the outer catch.
                                    this.ValuesItemSource = new ObservableCollection<SelectedValuesPackModel>();
                                  
                                    foreach (var item in responseobj.Data.CustomerProfile.Details.Value_packs)
                                    {
                                        SelectedValuesPackModel selectedValuesPackModel = new SelectedValuesPackModel();

                                        selectedValuesPackModel.ValuePackId = item.Values_pack_id;
                                        selectedValuesPackModel.ValuePackName = item.Values_pack_name;

                                        // Each add is queued rather than run now, so the
                                        // collection fills after this loop finishes. The model is
                                        // declared inside the loop, so each queued lambda captures
                                        // its own instance.
                                        MainThread.BeginInvokeOnMainThread(() =>
                                        {
                                            this.ValuesItemSource.Add(selectedValuesPackModel);
                                        });
                                    }

                                    this.FavouriteItemSource = new ObservableCollection<SelectedFavouriteStores>();
                                    
                                    // Same pattern as the value packs; Sequence is copied as
                                    // received, and nothing here sorts the stores by it.
                                    foreach (var item in responseobj.Data.CustomerProfile.Details.Favourite_store)
                                    {
                                        SelectedFavouriteStores selectedFavouriteStores = new SelectedFavouriteStores();

                                        selectedFavouriteStores.Bannerid = item.Banner_id;
                                        selectedFavouriteStores.Bannername = item.Banner_name;
                                        selectedFavouriteStores.Sequence = item.Sequence;

                                        MainThread.BeginInvokeOnMainThread(() =>
                                        {
                                            this.FavouriteItemSource.Add(selectedFavouriteStores);
                                        });
                                    }
                                }
                                else
                                {

                                    // Any code other than 200 shows the server's Comment text in
                                    // the popup instead of filling the fields.
                                    this.IsAlertOkPop = true;
                                    this.DisplayAlertOkMessage = responseobj.Data.CustomerProfile.Comment;
                                }
                            }
                        }
                        else
                        {
                            // A reply without Data triggers a retry when the flag is set. The flag
                            // is cleared before the recursive call, so the method retries only
                            // once unless the flag is set again during that call.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await ManageUserProfile();
                            }
                            else
                            {
                                this.IsAlertOkPop = true;
                                this.DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }

                        }
                    }
                }
                else
                {
                    this.IsAlertOk = true;
                    this.DisplayAlertOkMessage = Resources.AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                // IsLoader is also reset in finally, so the loader is cleared on every exit path,
                // including returns from the nested retry.
                this.IsLoader = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                this.IsLoader = false;
            }
        }

        public async Task DeleteAccount()
        {
            try
            {
                if (Microsoft.Maui.Networking.Connectivity.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    IsLoader = true;

                    // Latitude and Longitude are wrapped in literal double quote characters before
                    // Utility.DeleteAccount builds the payload; a latitude of 12.5 is passed as
                    // the text "12.5" with the quotes included.
                    var responseobj = await amd.DeleteAccount<DeleteAccountResponseModel>(Utility.DeleteAccount("\"" + Latitude + "\"", "\"" + Longitude + "\"")).ConfigureAwait(false);

                    if (responseobj != null)
                    {
                        if (responseobj.Data != null)
                        {
                            if (responseobj.Data.DeleteCustomer != null)
                            {
                                if (responseobj.Data.DeleteCustomer.Code == 200)
                                {
                                    // The loader is cleared here rather than only in finally,
                                    // because the method then waits three seconds while the
                                    // success popup is visible.
                                    this.IsLoader = false;
                                    this.IsAlertOkPop = true;
                                    this.DisplayAlertOkMessage = "Your account has been deleted.";
                                    // Timer and the three-second delay run side by side, so the
                                    // popup is cleared at about the time the delay ends and
                                    // navigation begins.
                                    Timer();

                                    await Task.Delay(3000);

                                    this.IsRegistered = false;
                                    // Clear wipes every stored preference, including the
                                    // subscription and list values read by the commands below.
                                    // WFlag and ClientExistUser are set after it, because setting
                                    // them first would have them erased.
                                    Preferences.Clear();
                                    Preferences.Set("WFlag", true);
                                    Preferences.Set("ClientExistUser", false);

                                    MainThread.BeginInvokeOnMainThread(() =>
                                    {
                                        // Replaces the whole navigation stack with a new scanner
                                        // page, dispatched to the main thread because the code
                                        // after ConfigureAwait(false) may be running on a worker
                                        // thread.
                                        App.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                                    });
                                }
                                else
                                {
                                    // A non-200 reply uses IsAlertOk here, unlike
                                    // ManageUserProfile, which shows server comments through the
                                    // popup flag.
                                    this.IsAlertOk = true;
                                    this.DisplayAlertOkMessage = responseobj.Data.DeleteCustomer.Comment;
                                }
                            }
                        }
                        else
                        {
                            // Same single retry on a missing Data block as in ManageUserProfile,
                            // except the final error uses IsAlertOk.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await DeleteAccount();
                            }
                            else
                            {
                                IsAlertOk = true;
                                this.DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }
                        }
                    }
                }
                else
                {
                    this.IsAlertOk = true;
                    this.DisplayAlertOkMessage = Resources.AppResource.InternetError;
                }
            }
            catch (Exception ex)
            {
                this.IsLoader = false;
                Utility.GlobalError(ex);
            }
            finally
            {
                this.IsLoader = false;
            }
        }
        public void Timer()
        {
            // Returning true keeps the callback scheduled, so it repeats every three seconds
            // rather than running once, and each call to Timer starts another such timer.
            Device.StartTimer(new TimeSpan(0, 0, 3), () =>
            {
                this.IsAlertOkPop = false;
                this.DisplayAlertOkMessage = string.Empty;
                return true;
            });
        }

        //Command
        Command floatingScannerCommand;
        /// <summary>
        /// Each read of the property builds a new Command and stores it in the field, so the field
        /// holds only the latest instance.
        /// </summary>
        public Command FloatingScannerCommand
        {
            get
            {
                return floatingScannerCommand = new Command(() =>
                {
                    // Returns before touching the flag when another command body holds it; here
                    // the check is outside try, so the finally below does not run for a
                    // turned-away tap.
                    if (IsBusyTask)
                    { return; }

                    IsBusyTask = true;

                    try
                    {
                        // Resets the navigation stack to a new scanner page rather than pushing
                        // onto it, so back navigation cannot return to this profile page.
                        App.Current.MainPage = new NavigationPage(new DashboatdScannerView());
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

        Command cMDBackButton;
        public Command CMDBackButton
        {
            get
            {
                return cMDBackButton = new Command(() =>
                {
                    try
                    {
                        // The internet check comes before the busy check, so without internet the
                        // alert is shown even while another command holds IsBusyTask.
                        if (Microsoft.Maui.Networking.Connectivity.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                        {
                            // This return sits inside try, so the finally still runs and clears
                            // IsBusyTask even though this tap did not set it.
                            if (IsBusyTask)
                            { return; }
                            IsBusyTask = true;

                            // The page change is only queued; finally clears IsBusyTask right
                            // after queuing, before the new page is shown.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                App.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                            });
                        }
                        else
                        {
                            this.IsAlertOk = true;
                            this.DisplayAlertOkMessage = Resources.AppResource.InternetError;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        // Passes KeyWordSearchVM and CMDBackButton as the context names reported
                        // with the error.
                        Utility.GlobalError(ex, nameof(KeyWordSearchVM), "CMDBackButton");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }

        Command commandReEditValuePack;
        public Command CommandReEditValuePack
        {
            get
            {
                return commandReEditValuePack = new Command(async(param) =>
                {
                    if (IsBusyTask)
                    { return; }
                    IsBusyTask = true;
                    try
                    {

                        // Acts only when the parameter is an ObservableCollection of
                        // SelectedValuesPackModel; a null or differently typed parameter does
                        // nothing. The page constructor receives that collection reference itself.
                        if (param is ObservableCollection<SelectedValuesPackModel> selectedValuesPackModels)
                        {
                            var navigationParameter = new ReEditValuesPacks(selectedValuesPackModels);
                            // IsBusyTask stays set until the push completes, so taps during the
                            // navigation are ignored.
                            await this.PushAsync(navigationParameter).ConfigureAwait(false);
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

        Command commandReEditFavouriteStore;
        public Command CommandReEditFavouriteStore
        {
            get
            {
                return commandReEditFavouriteStore = new Command(async(param) =>
                {
                    if (IsBusyTask)
                    { return; }
                    IsBusyTask = true;
                    try
                    {

                        // Same rule as the value pack command: only a collection of
                        // SelectedFavouriteStores opens the edit page, and the flag is held until
                        // the push completes.
                        if (param is ObservableCollection<SelectedFavouriteStores> selectedFavouriteStores)
                        {
                            var navigationParameter = new ReEditFavouriteStores(selectedFavouriteStores);
                            await this.PushAsync(navigationParameter).ConfigureAwait(false);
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

        private Command commandPrivacyPolicy;
        public Command CommandPrivacyPolicy
        {
            get
            {
                return commandPrivacyPolicy = new Command(() =>
                {
                    try
                    {
                        // As in CMDBackButton, this return is inside try, so finally clears
                        // IsBusyTask even when this tap was turned away.
                        if (IsBusyTask)
                        { return; }
                        IsBusyTask = true;

                        // OpenAsync is not awaited, so the flag is released as soon as the launch
                        // starts, and an exception from the returned task does not reach this
                        // catch.
                        Browser.OpenAsync("https://www.shopvalues.example/privacy-policy/");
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

        private Command commandRestoreSubscription;
        public Command CommandRestoreSubscription
        {
            get
            {
                return commandRestoreSubscription = new Command(async() =>
                {
                    if (IsBusyTask)
                    { return; }
                    IsBusyTask = true;
                    try
                    {

                        // If SubExpirationDate was never stored, the default text is not a date
                        // and Convert.ToDateTime throws FormatException, which the catch reports;
                        // the IsSubscribed value read next is discarded.
                        _ = Convert.ToDateTime(Preferences.Get("SubExpirationDate", "defultvalue"));
                        _ = Preferences.Get("IsSubscribed", false);

                        // RestorePurchases runs only when the stored expiry is earlier than the
                        // current UTC time; a future expiry date makes the tap do nothing.
                        if (Convert.ToDateTime(Preferences.Get("SubExpirationDate", "defultvalue")) < DateTime.UtcNow)
                        {
                            await RestorePurchases();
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

        private Command commandCart;
        public Command CommandCart
        {
            get
            {
                return commandCart = new Command(async() =>
                {
                    if (IsBusyTask)
                    { return; }
                    IsBusyTask = true;
                    try
                    {

                        // A LastListId of 0, which is also the default when nothing is stored,
                        // means there is no saved list, so the tap does nothing.
                        if (Preferences.Get("LastListId", 0) != 0)
                        {
                            // Opens KidsWeeklyList with the saved list text and id, reading
                            // LastListId a second time for the constructor argument.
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
                });
            }
        }

        private Command commandContactSelnoto;
        public Command CommandContactSelnoto
        {
            get
            {
                return commandContactSelnoto = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                        { return; }
                        IsBusyTask = true;

                        // Same unawaited launch as the privacy policy command, with the busy check
                        // inside try.
                        Browser.OpenAsync("https://www.shopvalues.example/contact/");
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

        private Command commandHelp;
        public Command CommandHelp
        {
            get
            {
                return commandHelp = new Command(() =>
                {
                    if (IsBusyTask)
                    { return; }

                    IsBusyTask = true;

                    try
                    {
                        // Unlike the other link commands, this one opens its page only when
                        // CheckInternet() returns true, and its busy check sits outside try.
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://www.shopvalues.example/help-account");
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

        private Command commandDeleteAccount;
        public Command CommandDeleteAccount
        {
            get
            {
                return commandDeleteAccount = new Command(async() =>
                {
                    if (IsBusyTask)
                    { return; }
                    IsBusyTask = true;
                    try
                    {
                        
                        // The busy flag is held across the confirmation dialog and the whole
                        // DeleteAccount call, including its three-second wait, so other commands
                        // are ignored until it ends.
                        if (await Application.Current.MainPage.DisplayAlert("Alert", "Are you sure you want to delete your account?", "Yes", "No"))
                        {
                            await DeleteAccount();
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

        private Command commandOkPop;
        public Command CommandOkPop
        {
            get
            {
                return commandOkPop = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                        { return; }
                        IsBusyTask = true;

                        // Closes only the server-message popup; IsAlertOk and
                        // DisplayAlertOkMessage are left as they are.
                        this.IsAlertOkPop = false;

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

    }
}
