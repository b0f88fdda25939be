/*
 * Drives a plan-choice screen that offers a premium and a free plan, shows a fixed feature
 * comparison list, and starts the store subscription flow when premium is chosen. The constructor
 * fills the comparison list and starts with premium selected. The premium and free commands flip
 * IsPremiumSelected and the icon strings bound to the view. CommandContinue reads that flag:
 * premium runs ManageSubscriptionPlan, which asks the billing service for the newest subscription
 * to this platform's product, stores subscription state and an expiry date in Preferences, and
 * then either returns to the root page or calls PurchaseSubscription. Most commands use IsBusyTask
 * to ignore overlapping taps, and offline cases raise an alert through DisplayAlertOkMessage and
 * IsAlertOk, which CommandOkPop clears.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Plugin.InAppBilling;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SOLNERIO.Models;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;
namespace SOLNERIO.ViewModels
{
    public class ReSubscriptionVM : BaseViewModel
    {
        private ObservableCollection<SubscriptionModel> subscriptionList;
        /// <summary>
        /// A public field rather than a notifying property, so the view is not told when it
        /// changes; CommandContinue reads it to choose between the purchase flow and the free path.
        /// </summary>
        public bool IsPremiumSelected = false;

        public ObservableCollection<SubscriptionModel> SubscriptionList
        {
            get => subscriptionList;
            set
            { subscriptionList = value; OnPropertyChanged(); }
        }
        private string isPremiumChecked;
        public string IsPremiumChecked
        {
            get => isPremiumChecked;
            set
            {
                isPremiumChecked = value;
                OnPropertyChanged();
            }
        }
        private string isFreeChecked;
        public string IsFreeChecked
        {
            get => isFreeChecked;
            set
            {
                isFreeChecked = value;
                OnPropertyChanged();
            }
        }
        private string premiumBackGroundColor;
        public string PremiumBackGroundColor
        {
            get => premiumBackGroundColor;
            set
            {
                premiumBackGroundColor = value;
                OnPropertyChanged();
            }
        }
        private string premiumBorderColor;
        public string PremiumBorderColor
        {
            get => premiumBorderColor;
            set
            {
                premiumBorderColor = value;
                OnPropertyChanged();
            }
        }
        private string freeBackGroundColor;
        public string FreeBackGroundColor
        {
            get => freeBackGroundColor;
            set
            {
                freeBackGroundColor = value;
                OnPropertyChanged();
            }
        }
        private string freeBorderColor;
        public string FreeBorderColor
        {
            get => freeBorderColor;
            set
            {
                freeBorderColor = value;
                OnPropertyChanged();
            }
        }
        private bool isAlertOk;
        public bool IsAlertOk
        {
            get
            {
                return isAlertOk;
            }
            set
            {
                isAlertOk = value;
                OnPropertyChanged();
            }
        }

        public ReSubscriptionVM()
        {
            // managesubscription is called before the check and color values are set, so the
            // comparison rows exist before the selection state is first shown.
            DisableMainGrid = true;
            SubscriptionList = new ObservableCollection<SubscriptionModel>();
            managesubscription();
            IsPremiumChecked = AppResource.GreenCheckIcon;
            IsFreeChecked = AppResource.NormalCircle;
            PremiumBackGroundColor = AppResource.PremiumBackgroundcolor;
            PremiumBorderColor = AppResource.PremiumBorderColor;
            FreeBackGroundColor = AppResource.Gray;
            FreeBorderColor = AppResource.Gray;
            IsPremiumSelected = true;
            var accessToken = Preferences.Get("AccessToken", string.Empty);
            
        }
        /// <summary>
        /// Builds the six feature rows of the comparison table. Every row shows the green check in
        /// the premium column, and FreeCheck decides the free column: "Shopping Lists" and
        /// "Store-specific Filters" get a gray check, the rest a gray cross.
        /// </summary>
        public void managesubscription()
        {
            try
            {
                // Assigning a new collection, rather than clearing the old one, runs the
                // SubscriptionList setter, which raises one change notification, and repeated
                // calls do not duplicate rows.
                SubscriptionList = new ObservableCollection<SubscriptionModel>();
                SubscriptionList.Add(new SubscriptionModel
                {
                    PackageName = "Values Based Scores",
                    SubscriptionType = AppResource.Premium,
                    PremiumCheck = AppResource.GreenCheckIcon,
                    FreeCheck = AppResource.GrayCrossIcon
                });
                SubscriptionList.Add(new SubscriptionModel
                {
                    PackageName = "Preferred Brands Filters",
                    SubscriptionType = AppResource.Premium,
                    PremiumCheck = AppResource.GreenCheckIcon,
                    FreeCheck = AppResource.GrayCrossIcon
                });
                SubscriptionList.Add(new SubscriptionModel
                {
                    PackageName = "Shopping Lists",
                    SubscriptionType = AppResource.Free,
                    PremiumCheck = AppResource.GreenCheckIcon,
                    FreeCheck = AppResource.GrayCheckIcon
                });
                SubscriptionList.Add(new SubscriptionModel
                {
                    PackageName = "Brand Substitutions",
                    SubscriptionType = AppResource.Premium,
                    PremiumCheck = AppResource.GreenCheckIcon,
                    FreeCheck = AppResource.GrayCrossIcon
                });
                SubscriptionList.Add(new SubscriptionModel
                {
                    PackageName = "Store-specific Filters",
                    SubscriptionType = AppResource.Premium,
                    PremiumCheck = AppResource.GreenCheckIcon,
                    FreeCheck = AppResource.GrayCheckIcon
                });
                SubscriptionList.Add(new SubscriptionModel
                {

                    PackageName = "Advanced Search",
                    SubscriptionType = AppResource.Premium,
                    PremiumCheck = AppResource.GreenCheckIcon,
                    FreeCheck = AppResource.GrayCrossIcon
                });
                
                
            }
            catch (Exception ex)
            {
                // An exception is logged, and any rows added before it stay in the list.
                Utility.GlobalError(ex, nameof(ReSubscriptionVM), nameof(managesubscription));
            }
        }

        /// <summary>
        /// Looks for an existing subscription before buying. It sets foundStuff when a current one
        /// is found, records IsSubscribed, SubExpirationDate and related flags in Preferences, and
        /// reports the state through UpdateSubscriberStatus. It then pops to the root page, or
        /// starts PurchaseSubscription when nothing current was found.
        /// </summary>
        public async Task ManageSubscriptionPlan()
        {
            try
            {
                // On a platform that is neither iOS nor Android, productId stays empty. No
                // purchase then matches, and the flow falls through to PurchaseSubscription.
                string productId = "";
                if (Device.RuntimePlatform == "iOS")
                    productId = "<ios-subscription-product-id>";
                else if (Device.RuntimePlatform == "Android")
                    productId = "<android-subscription-product-id>";

                // A failed connection returns without changing IsSubscribed, and the finally block
                // still runs DisconnectAsync.
                if (!await CrossInAppBilling.Current.ConnectAsync(true))
                    return;

                // Decides the final branch: true means a current subscription was recognized,
                // false means a new purchase is started.
                var foundStuff = false;

                
                var purchased = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription);

                if (purchased != null && purchased.Any(p => p.ProductId == productId))
                {
                    // Purchases are sorted newest first by TransactionDateUtc. The Any check above
                    // guarantees at least one match, so index 0 exists and is the most recent
                    // purchase.
                    var purchasedList = purchased.Where(p => p.ProductId == productId).OrderByDescending(i => i.TransactionDateUtc).ToList<Plugin.InAppBilling.InAppBillingPurchase>();
                    InAppBillingPurchase recentSub = purchasedList[0];

             
                    if (recentSub != null)
                    {
                        // On Android, any matching purchase returned by the store counts as
                        // current. The expiry is derived by stepping forward in whole months from
                        // the transaction date.
                        if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                        {
                            foundStuff = true;
                            Preferences.Set("HasTippedSub", true);
                            Preferences.Set("CheckSubStatus", true);
                            var startDate = recentSub.TransactionDateUtc;
                            // Adds months until the date passes now. For example, a purchase made
                            // 40 days ago gives a date about 10 days in the past after one step,
                            // so a second step gives about 20 days ahead, and that becomes the
                            // stored expiry.
                            while (startDate < DateTime.UtcNow)
                            {
                                startDate = startDate.AddMonths(1);
                            }

                            Preferences.Set("SubExpirationDate", startDate.ToString("yyyy-MM-dd HH:mm:ss"));

                            Preferences.Set("IsSubscribed", true);
                            // The fallback is only a format pattern. SubExpirationDate was written
                            // just above, so the stored date is what gets sent.
                            await UpdateSubscriberStatus("Active", Preferences.Get("SubExpirationDate", "yyyy-MM-dd HH:mm:ss"));

                            PopToRootAsync();
                            

                        }
                        else
                        {
                            // Off Android, the purchase counts as current only within one month of
                            // its transaction. A purchase 20 days old gives an expiry about 10
                            // days ahead and sets foundStuff. A purchase 40 days old sets nothing,
                            // so the flow goes on to PurchaseSubscription.
                            if (recentSub.TransactionDateUtc.AddMonths(1) > DateTime.UtcNow)
                            {
                                foundStuff = true;
                                Preferences.Set("HasTippedSub", true);
                                Preferences.Set("CheckSubStatus", true);
                                Preferences.Set("SubExpirationDate", recentSub.TransactionDateUtc.AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss"));

                                Preferences.Set("IsSubscribed", true);
                                await UpdateSubscriberStatus("Active", Preferences.Get("SubExpirationDate", "yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                        if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                        {
                            // Android purchases that are not yet acknowledged are finalized with
                            // their PurchaseToken. A failure here is logged and swallowed, so the
                            // subscription state already saved is kept.
                            if (recentSub.IsAcknowledged == false)
                            {

                                try
                                {
                                    await CrossInAppBilling.Current.FinalizePurchaseAsync(recentSub.PurchaseToken);
                                }
                                catch (Exception ex)
                                {
                                    Utility.GlobalError(ex);
                                }
                            }
                        }
                    }
                }

                if (!foundStuff)
                //IF THE SUBSCRIPTION HAS NOT BEEN INITIALIZED
                {
                    // IsSubscribed is cleared before the purchase attempt, so a cancelled or
                    // failed purchase leaves the user recorded as not subscribed.
                    Preferences.Set("IsSubscribed", false);

                    await PurchaseSubscription();
                }
                else
                {
                    Preferences.Set("IsSubscribed", true);
                    PopToRootAsync();
                }
            }
            catch (InAppBillingPurchaseException pEx)
            {
                // A billing purchase error clears IsSubscribed and shows the store's message in an
                // alert. Any other error clears it and is only logged.
                Preferences.Set("IsSubscribed", false);
                await App.Current.MainPage.DisplayAlert(string.Empty, $"Did not purchase: {pEx.Message}", "OK");
            }
            catch (Exception ex)
            {
                Preferences.Set("IsSubscribed", false);
                Utility.GlobalError(ex);
            }
            finally
            {
                // Runs on every path, including the early return after a failed connection, so the
                // billing connection opened above is always closed.
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }
        #region FloatingScannerCommand
        /// <summary>
        /// Every read of the property builds a new Command and stores it in the backing field.
        /// Executing it replaces MainPage with a fresh navigation stack rooted at the scanner view,
        /// so earlier pages are no longer reachable by back navigation.
        /// </summary>
        public Command FloatingScannerCommand
        {
            get
            {
                return floatingScannerCommand = new Command(async () =>
                {
                    // Taps that arrive while another guarded command is running are ignored; the
                    // finally block resets the flag even when navigation throws.
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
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
        #endregion
        Command floatingScannerCommand;

        #region CMDRegister
        /// <summary>
        /// Online, this opens the profile page when the stored PageFlow is MyProfile, and the
        /// sign-up page in every other case. Offline, it shows the internet error alert instead.
        /// </summary>
        public Command CMDRegister
        {
            get
            {

                return cMDRegister = new Command(async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            // PageFlow is kept in Preferences as an int, so it is compared through
                            // enum casts. When nothing is stored it defaults to OptionIn, which
                            // leads to the sign-up page.
                            var source = Preferences.Get("PageFlow", (int)PageFlow.OptionIn);

                            if (source == (int)PageFlow.MyProfile)
                                await PushAsync(new ProfileView()).ConfigureAwait(false);
                            else
                                await PushAsync(new SignUpView());

                        }
                        else
                        {
                            // The return inside try still runs the finally block, so IsBusyTask is
                            // cleared after the alert is raised.
                            IsAlertOk = true;
                          
                            DisplayAlertOkMessage = AppResource.InternetError;
                            return;
                        }

                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(SuccessfulScanResultVM), nameof(CMDRegister));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        #endregion
        Command cMDRegister;

        #region Command Frequency
        Command commandContinue;
        public Command CommandContinue
        {
            get

            {
                // The continue action. Online, premium selection runs ManageSubscriptionPlan, and
                // free selection records IsSubscribed as false and returns to the root page. The
                // loader is shown only while one of these runs.
                return commandContinue = new Command(async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {


                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            IsLoader = true;

                            if (IsPremiumSelected)
                                await ManageSubscriptionPlan().ConfigureAwait(true);
                            else
                            {
                                // Choosing the free plan skips billing entirely and only stores
                                // the unsubscribed state.
                                Preferences.Set("IsSubscribed", false);

                                PopToRootAsync();
                            }
                        }
                        else
                        {
                            DisplayAlertOkMessage = AppResource.InternetError;
                            IsAlertOk = true;
                            return;
                        }


                    }
                    catch (Exception ex)
                    {
                        // IsLoader is cleared here and again in finally, so the loader is hidden
                        // whether or not the flow throws.
                        IsLoader = false;
                        Utility.GlobalError(ex, nameof(SubscriptionVM), nameof(CommandContinue));
                    }
                    finally
                    {
                        IsLoader = false;
                        IsBusyTask = false;
                    }
                });
            }
        }
        #endregion

        #region CommandCheckedPremium
        Command commandCheckedPremium;
        public Command CommandCheckedPremium
        {
            get

            {
                // Selects premium by setting the flag CommandContinue reads and swapping the two
                // indicator strings. These are literal names, not the AppResource values the
                // constructor uses. Offline, the selection is left unchanged and the internet
                // alert is raised.
                return commandCheckedPremium = new Command(async () =>
                {
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            IsPremiumSelected = true;
                            IsPremiumChecked = "GeeenCircleChecked";
                            IsFreeChecked = "NormalCircle";
                        }
                        else
                        {
                            DisplayAlertOkMessage = AppResource.InternetError;
                            IsAlertOk = true;
                            return;
                        }
                    }

                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(SubscriptionVM), nameof(CommandCheckedPremium));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        #endregion

        #region CommandCheckedFree
        Command commandCheckedFree;
        public Command CommandCheckedFree
        {
            get

            {
                // Mirror of CommandCheckedPremium: it clears IsPremiumSelected, so CommandContinue
                // takes the free path, and swaps the indicator strings. Offline, it leaves the
                // selection as it was.
                return commandCheckedFree = new Command(async () =>
                {
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            IsPremiumSelected = false;
                            IsFreeChecked = "GeeenCircleChecked";
                            IsPremiumChecked = "NormalCircle";
                        }
                        else
                        {
                            DisplayAlertOkMessage = AppResource.InternetError;
                            IsAlertOk = true;
                            return;
                        }
                    }

                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(SubscriptionVM), nameof(CommandCheckedFree));
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        #endregion

        #region CommandOkPop
        Command commandOkPop;
        public Command CommandOkPop
        {
            get

            {
                // Dismisses the alert raised by the offline branches by hiding it and emptying its
                // message.
                return commandOkPop = new Command(async () =>
                {
                    try
                    {
                        IsAlertOk = false;
                        DisplayAlertOkMessage = string.Empty;
                    }

                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex);
                    }

                });
            }
        }
        #endregion

        #region Help
        Command commandHelp;
        public Command CommandHelp
        {
            get
            {
                // A synchronous lambda: the help page is opened in the browser only when
                // CheckInternet succeeds. The browser task is not awaited, so IsBusyTask is reset
                // as soon as the call has been issued.
                return commandHelp = new Command(() =>
                {

                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        if (CheckInternet())
                            Browser.OpenAsync(new Uri($"https://www.help-portal.example/Help-SubSignup"));


                    }
                    catch (Exception ex)
                    {
                        Utility.GlobalError(ex, nameof(ListsViewModel), nameof(CommandHelp));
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
