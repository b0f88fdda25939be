/*
 * Drives a subscription sign-up screen: it builds a fixed table comparing premium and free
 * features, tracks which plan the user picked, and on Continue either checks for and buys a store
 * subscription or asks the server for a free trial. ManageSubscriptionPlan looks for an existing
 * store subscription. Only when none is active does it hand off to PurchaseSubscriptionn, which
 * buys one and reports it to the server through SubscriptionBuyedd. GetFreeTrail takes the free
 * path instead. The store and trial paths record their outcome in Preferences keys such as
 * IsSubscribed and SubExpirationDate, and finished paths set PageFlow to Done and pop to the root
 * page. Every command checks the shared IsBusyTask flag before acting.
 */
using System;
using Plugin.InAppBilling;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SOLNERIO.ViewModels
{
    /// <summary>
    /// This viewModel (VM: View Model) is used to configure the Subscription Page Properties (Design) and logic.
    /// </summary>
    public class SubscriptionVM : BaseViewModel
    {
        /// <summary>
        /// Indicates the name of the page.
        /// </summary>
        public const string PageName = nameof(SubscriptionVM);

        /// <summary>
        /// Indicates whether the premium option is selected.
        /// </summary>
        public bool IsPremiumSelected = false;

        /// <summary>
        /// Holds the list of Subscription Plan.
        /// </summary>
        ObservableCollection<SubscriptionModel> subscriptionList;

        /// <summary>
        /// Indicates Green check visibile for Premium.
        /// </summary>
        string isPremiumChecked;
        /// <summary>
        /// Indicates Green check visibile for Free.
        /// </summary>
        string isFreeChecked;

        /// <summary>
        /// Bound styling for the premium plan card; the constructor seeds both values from
        /// AppResource.
        /// </summary>
        string premiumBackGroundColor;
        string premiumBorderColor;

        /// <summary>
        /// Bound styling for the free plan card; the constructor sets both to the gray resource.
        /// </summary>
        string freeBackGroundColor;
        string freeBorderColor;

        /// <summary>
        /// To check the display alert is OK or Cancel.
        /// </summary>
        bool isAlertOk;

        /// <summary>
        /// Command to continue with the selected plan.
        /// </summary>
        Command commandContinue;

        /// <summary>
        /// Command to declare Preimum selected.
        /// </summary>
        Command commandCheckedPremium;

        /// <summary>
        /// Command to declare Free selected.
        /// </summary>
        Command commandCheckedFree;

        /// <summary>
        /// Command to Ok sticker.
        /// </summary>
        Command commandOkPop;

        /// <summary>
        /// Command to Open Terms and Condition.
        /// </summary>
        Command commandOpenTermsandConditions;

        /// <summary>
        /// Command to Open Privacy Policy.
        /// </summary>
        Command commandOpenPrivacyPolicy;

        /// <summary>
        /// Command to Open Help web page.
        /// </summary>
        Command commandHelp;

        /// <summary>
        /// Gets or sets the list of Subscription Plan.
        /// </summary>
        public ObservableCollection<SubscriptionModel> SubscriptionList
        {
            // Replacing the whole collection raises PropertyChanged so the view rebinds to the new
            // instance.
            get => subscriptionList;
            set
            {
                subscriptionList = value;
                OnPropertyChanged(nameof(SubscriptionList));
            }
        }
        /// <summary>
        /// Gets or sets a value for IsPremiumChecked Property.
        /// </summary>
        public string IsPremiumChecked
        {
            // Holds an icon or resource name rather than a bool; the constructor and the selection
            // commands swap it between a checked and a normal circle.
            get => isPremiumChecked;
            set
            {
                isPremiumChecked = value;
                OnPropertyChanged(nameof(IsPremiumChecked));
            }
        }
        /// <summary>
        /// Gets or sets a value for IsFreeChecked Property.
        /// </summary>
        public string IsFreeChecked
        {
            // The counterpart of IsPremiumChecked, always set to the opposite state by the
            // selection commands.
            get => isFreeChecked;
            set
            {
                isFreeChecked = value;
                OnPropertyChanged(nameof(IsFreeChecked));
            }
        }
        /// <summary>
        /// Only the constructor assigns this in the shown code; the plan selection commands leave
        /// the card colors unchanged.
        /// </summary>
        public string PremiumBackGroundColor
        {
            get => premiumBackGroundColor;
            set
            {
                premiumBackGroundColor = value;
                OnPropertyChanged(nameof(PremiumBackGroundColor));
            }
        }
        public string PremiumBorderColor
        {
            get => premiumBorderColor;
            set
            {
                premiumBorderColor = value;
                OnPropertyChanged(nameof(PremiumBorderColor));
            }
        }
        public string FreeBackGroundColor
        {
            get => freeBackGroundColor;
            set
            {
                freeBackGroundColor = value;
                OnPropertyChanged(nameof(FreeBackGroundColor));
            }
        }
        public string FreeBorderColor
        {
            get => freeBorderColor;
            set
            {
                freeBorderColor = value;
                OnPropertyChanged(nameof(FreeBorderColor));
            }
        }
        /// <summary>
        /// Gets or sets a value for IsAlertOk Property.
        /// </summary>
        public bool IsAlertOk
        {
            // Setting this true shows the OK alert together with DisplayAlertOkMessage;
            // CommandOkPop resets it to false.
            get => isAlertOk;
            set
            {
                isAlertOk = value;
                OnPropertyChanged(nameof(IsAlertOk));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionVM"/> class.
        /// </summary>
        public SubscriptionVM()
        {
            // Errors here are logged through Utility.GlobalError, so a failing resource lookup
            // leaves a partly set up view model instead of throwing to the caller.
            try
            {
                DisableMainGrid = true;
                SubscriptionList = new ObservableCollection<SubscriptionModel>();
                // Fills the feature table; the assignment on the line above is replaced again
                // inside this call.
                managesubscription();
                // The premium card starts selected: green check, premium colors, gray free card,
                // and IsPremiumSelected true, so Continue takes the store path unless the user
                // taps the free option.
                IsPremiumChecked = AppResource.GreenCheckIcon;
                IsFreeChecked = AppResource.NormalCircle;
                PremiumBackGroundColor = AppResource.PremiumBackgroundcolor;
                PremiumBorderColor = AppResource.PremiumBorderColor;

                FreeBackGroundColor = AppResource.Gray;
                FreeBorderColor = AppResource.Gray;

                IsPremiumSelected = true;
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, nameof(SubscriptionVM), "Constructor");
            }
        }

        /// <summary>
        /// Rebuilds the six-row comparison table in display order. The new collection raises the
        /// property change first, and each Add then raises a collection change on the new instance.
        /// Every row shows the green check for premium. FreeCheck decides what the free column
        /// shows: "Shopping Lists" and "Store-specific Filters" get the gray check, and the rest
        /// get the gray cross.
        /// </summary>
        public void managesubscription()
        {
            SubscriptionList = new ObservableCollection<SubscriptionModel>();
            SubscriptionList.Add(new SubscriptionModel { PackageName = "Values Based Scores", SubscriptionType = AppResource.Premium, PremiumCheck = AppResource.GreenCheckIcon, FreeCheck = AppResource.GrayCrossIcon });
            SubscriptionList.Add(new SubscriptionModel { PackageName = "Preferred Brands Filters", SubscriptionType = AppResource.Premium, PremiumCheck = AppResource.GreenCheckIcon, FreeCheck = AppResource.GrayCrossIcon });
            SubscriptionList.Add(new SubscriptionModel { PackageName = "Shopping Lists", SubscriptionType = AppResource.Free, PremiumCheck = AppResource.GreenCheckIcon, FreeCheck = AppResource.GrayCheckIcon });
            SubscriptionList.Add(new SubscriptionModel { PackageName = "Brand Substitutions", SubscriptionType = AppResource.Premium, PremiumCheck = AppResource.GreenCheckIcon, FreeCheck = AppResource.GrayCrossIcon });
            SubscriptionList.Add(new SubscriptionModel { PackageName = "Store-specific Filters", SubscriptionType = AppResource.Premium, PremiumCheck = AppResource.GreenCheckIcon, FreeCheck = AppResource.GrayCheckIcon });
            SubscriptionList.Add(new SubscriptionModel { PackageName = "Advanced Search", SubscriptionType = AppResource.Premium, PremiumCheck = AppResource.GreenCheckIcon, FreeCheck = AppResource.GrayCrossIcon });
        }

        public bool flag
        {
            get;
            set;
        }

        /// <summary>
        /// Manage the Subscription plan API.
        /// </summary>
        /// <returns>Returns Task.</returns>
        public async Task ManageSubscriptionPlan()
        {
            // An exception anywhere in the try marks the user unsubscribed. The finally
            // disconnects from the billing service on every exit, including the early return when
            // ConnectAsync fails or the internet check fails.
            try
            {
                if (CheckInternet())
                {
                    var productId = string.Empty;
                    // The product id depends on the runtime platform; on any platform other than
                    // iOS or Android it stays empty, and no purchase can then match it.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        productId = "YOUR_IOS_SUBSCRIPTION_PRODUCT_ID";
                    }
                    else if (Device.RuntimePlatform == "Android")
                    {
                        productId = "YOUR_ANDROID_SUBSCRIPTION_PRODUCT_ID";
                    }

                    var connected = await CrossInAppBilling.Current.ConnectAsync(true);

                    if (!connected)
                    {
                        return;

                    }
                    // foundStuff decides the outcome below: true means an active subscription was
                    // restored from the store, and false starts a new purchase.
                    IEnumerable<InAppBillingPurchase> purchases = null;

                    bool foundStuff = false;

                    //check subscription purchase for this user already or not
                    purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription);

                    // Any() has already proved at least one purchase matches, so indexing [0] on
                    // the filtered, ordered list cannot be out of range.
                    if (purchases != null && purchases.Any(p => p.ProductId == productId))
                    {
                        // Sorting by TransactionDateUtc descending makes element 0 the newest
                        // purchase of this product, so older renewals are ignored.
                        InAppBillingPurchase? purchase = purchases.Where(p => p.ProductId == productId).OrderByDescending(i => i.TransactionDateUtc).ToList()[0];
                        if (purchase != null)
                        {
                            // On Android any matching purchase counts as active. The expiry is
                            // derived by stepping the transaction date forward one month at a time
                            // until it passes the current UTC time. For example, a purchase two
                            // and a half months old is stepped three times and lands about half a
                            // month in the future.
                            if (DeviceInfo.Platform == DevicePlatform.Android)
                            {
                                foundStuff = true;

                                Preferences.Set("HasTippedSub", true);
                                Preferences.Set("CheckSubStatus", true);
                                DateTime expDate = purchase.TransactionDateUtc;
                                while (expDate < DateTime.UtcNow)
                                {
                                    expDate = expDate.AddMonths(1);
                                }
                                Preferences.Set("SubExpirationDate", expDate.ToString());
                                Preferences.Set("IsSubscribed", true);
                            }
                            else
                            {
                                // On iOS the purchase counts only if its transaction date plus one
                                // month is still in the future. A purchase five weeks old fails
                                // this test, so foundStuff stays false and a new purchase is
                                // offered.
                                if (purchase.TransactionDateUtc.AddMonths(1) > DateTime.UtcNow)
                                {
                                    foundStuff = true;
                                    Preferences.Set("HasTippedSub", true);
                                    Preferences.Set("CheckSubStatus", true);
                                    Preferences.Set("SubExpirationDate", (purchase.TransactionDateUtc.AddMonths(1)).ToString());
                                    Preferences.Set("IsSubscribed", true);
                                }
                            }

                            // On Android a found purchase that is not yet acknowledged is
                            // finalized with its token. A failure here is only logged, so the
                            // restore result above still stands.
                            if (DeviceInfo.Platform == DevicePlatform.Android)
                            {
                                if ((!purchase.IsAcknowledged).Value)
                                {
                                    try
                                    {
                                        await CrossInAppBilling.Current.FinalizePurchaseAsync(purchase.PurchaseToken);
                                    }
                                    catch (Exception ex)
                                    {
                                        Utility.GlobalError(ex);
                                    }
                                }
                            }
                        }
                    }

                    // With no active subscription found, the flag is cleared and the purchase flow
                    // starts. PurchaseSubscriptionn opens its own connection and disconnects in
                    // its own finally before this method's finally runs.
                    if (!foundStuff)
                    {
                        Preferences.Set("IsSubscribed", false);
                        await PurchaseSubscriptionn();
                    }
                    else
                    {
                        // The restore succeeded. The page flow is marked Done, and the navigation
                        // back to the root runs on the main thread, after FreshInstallApplication
                        // is set.
                        Preferences.Set("IsSubscribed", true);
                        Preferences.Set("PageFlow", (int)Utility.PageFlow.Done);
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Utility.FreshInstallApplication = true;
                            PopToRootAsync();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Preferences.Set("IsSubscribed", false);
                Utility.GlobalError(ex);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        /// <summary>
        /// Purchase for the Subscription plan..
        /// </summary>
        /// <returns>Returns Task.</returns>
        public async Task PurchaseSubscriptionn()
        {
            try
            {
                if (CheckInternet())
                {
                    // This uses the same per-platform product id as ManageSubscriptionPlan; the
                    // switch leaves it empty on other platforms.
                    string productId = "";
                    switch (Device.RuntimePlatform)
                    {
                        case "iOS":
                            productId = "YOUR_IOS_SUBSCRIPTION_PRODUCT_ID";
                            break;
                        case "Android":
                            productId = "YOUR_ANDROID_SUBSCRIPTION_PRODUCT_ID";
                            break;
                    }
                    var connected = await CrossInAppBilling.Current.ConnectAsync(true);

                    if (!connected)
                        return;

                    // Starts the store's purchase UI for the subscription, passing two empty
                    // optional strings. A null result returns without touching Preferences, and
                    // the finally still disconnects.
                    var purchase = await CrossInAppBilling.Current.PurchaseAsync(productId, ItemType.Subscription, string.Empty, string.Empty);
                    if (purchase == null)
                    {
                        return;
                    }
                    else if (purchase.State == PurchaseState.Purchased || purchase.State == PurchaseState.Restored)
                    {
                        // The expiry is taken as one month from now, not from the store
                        // transaction. The text sent to the server uses the fixed yyyy-MM-dd
                        // HH:mm:ss form, while Preferences gets the same instant in DateTime's
                        // default culture format.
                        var date = DateTime.UtcNow.AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                        Preferences.Set("SubExpirationDate", DateTime.UtcNow.AddMonths(1).ToString());
                        Preferences.Set("HasPurchasedSub", true);
                        Preferences.Set("CheckSubStatus", true);
                        Preferences.Set("IsSubscribed", true);

                        // On Android the purchase is finalized before it is reported to the
                        // server. An exception from finalizing skips the server report and
                        // navigation, and the catch below marks the user unsubscribed again.
                        if (DeviceInfo.Platform == DevicePlatform.Android)
                        {
                            //consume purchase for android.
                            await CrossInAppBilling.Current.FinalizePurchaseAsync(purchase.PurchaseToken);
                        }

                        // Reports the purchase: Id is sent as the order id, the transaction time
                        // in the same fixed format, and the status "Active". The AutoRenewing and
                        // IsAcknowledged flags are sent as lowercase text such as "true", and the
                        // one-month end date comes from above.
                        await SubscriptionBuyedd(purchase.Id, purchase.ProductId, purchase.TransactionDateUtc.ToString("yyyy-MM-dd HH:mm:ss"), "Active", purchase.PurchaseToken, purchase.Quantity, purchase.AutoRenewing.ToString().ToLower(), purchase.IsAcknowledged.ToString().ToLower(), Latitude, Longitude, date);

                        // Navigation happens after the server call returns, whatever that call
                        // reported, because SubscriptionBuyedd handles its own failures
                        // internally.
                        Preferences.Set("PageFlow", (int)Utility.PageFlow.Done);

                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Utility.FreshInstallApplication = true;
                            PopToRootAsync();
                        });
                    }
                    else
                    {
                        // Any state other than Purchased or Restored clears the flag and throws,
                        // so the catch below logs it through Utility.GlobalError.
                        Preferences.Set("IsSubscribed", false);
                        //Other states action  
                        throw new InAppBillingPurchaseException(PurchaseError.GeneralError);
                    }
                }
            }
            catch (Exception ex)
            {
                Preferences.Set("IsSubscribed", false);
                Utility.GlobalError(ex);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        /// <summary>
        /// Buy subscription.
        /// </summary>
        /// <returns>Returns the Task.</returns>
        public async Task SubscriptionBuyedd(string orderid, string productid, string purchasetimeinunix, string purchasestate, string purchasetoken, int quantity, string isautorenewing, string acknowleged, double latitude, double longitude, string enddate)
        {
            try
            {
                // A null IsAcknowledged turns into an empty string through ToString, so this
                // defaults it to "false" before sending.
                if (string.IsNullOrWhiteSpace(acknowleged))
                {
                    acknowleged = "false";
                }
                // Text values are wrapped in literal double quotes, while quantity, auto-renewing
                // and acknowledged go in unquoted. ConfigureAwait(false) means the code after this
                // await may continue off the UI thread.
                SubscriptionStatusResponseModel? data = await amd.BuySubscription<SubscriptionStatusResponseModel>(Utility.BuySubscription("\"" + orderid + "\"", "\"" + productid + "\"", "\"" + purchasetimeinunix + "\"", "\"" + purchasestate + "\"", "\"" + purchasetoken + "\"", quantity, isautorenewing, acknowleged, "\"" + latitude.ToString() + "\"", "\"" + longitude.ToString() + "\"", "\"" + enddate + "\"")).ConfigureAwait(false);
                if (data != null)
                {
                    // A response with no Data is retried through a recursive call when
                    // Utility.RefereshTokkenhit is set. The flag is cleared first, so a second
                    // empty response shows the server-issue alert unless the flag is set again
                    // during the call.
                    if (data.Data == null)
                    {
                        if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await SubscriptionBuyedd(orderid, productid, purchasetimeinunix, purchasestate, purchasetoken, quantity, isautorenewing, acknowleged, latitude, longitude, enddate);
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
                Utility.GlobalError(ex);
            }
        }

        /// <summary>
        /// Gets the free trial subscription for a new user.
        /// </summary>
        /// <returns>Returns the Task.</returns>
        public async Task GetFreeTrail()
        {
            try
            {
                // Longitude is passed before Latitude to Utility.GetFreeSubscriptionForNewUser,
                // each wrapped in literal double quotes.
                FreeSubscriptionForNewUser? data = await amd.GetFreeSubscriptionforNewUser<FreeSubscriptionForNewUser>(Utility.GetFreeSubscriptionForNewUser("\"" + Longitude.ToString() + "\"", "\"" + Latitude.ToString() + "\""));
                if (data != null)
                {
                    if (data.Data != null)
                    {
                        // Code 200 means a trial was granted, and 206 means the user is let
                        // through unsubscribed. Any other code shows the server's Comment in the
                        // OK alert and leaves the page in place.
                        if (data.Data.ActiveTrailSubscription.Code == 200)
                        {
                            // The End_Date text is parsed with Convert.ToDateTime, treated as New
                            // York local time, and converted to UTC. For example, an end time of
                            // 20:00 in New York during standard time becomes 01:00 UTC the next
                            // day.
                            var ss = data.Data.ActiveTrailSubscription.Details.End_Date;
                            var easternZone = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
                            var easternTime = TimeZoneInfo.ConvertTimeToUtc(Convert.ToDateTime(ss), easternZone);

                            // When the converted time's default text equals this fixed text, no
                            // expiry is written, but the trial flags below are still set.
                            if (easternTime.ToString() != "12/31/1969 7:00:00\u202FPM")
                            {
                                Preferences.Set("SubExpirationDate", easternTime.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            Preferences.Set("HasPurchasedSub", true);
                            Preferences.Set("IsSubscribed", true);

                            // These steps run in order: mark the flow done, set the flags read by
                            // the root page, including the trial popup flag, and then navigate.
                            Preferences.Set("PageFlow", (int)Utility.PageFlow.Done);
                            Utility.FreshInstallApplication = true;
                            Utility.NewUserFreeTrailPopMessage = true;
                            PopToRootAsync();
                        }
                        else if (data.Data.ActiveTrailSubscription.Code == 206)
                        {
                            // With code 206 the user continues to the app as a free user:
                            // IsSubscribed is false but PageFlow is still Done.
                            Preferences.Set("IsSubscribed", false);
                            Preferences.Set("PageFlow", (int)Utility.PageFlow.Done);
                            Utility.FreshInstallApplication = true;
                            PopToRootAsync();
                        }

                        else
                        {
                            IsAlertOk = true;
                            DisplayAlertOkMessage = data.Data.ActiveTrailSubscription.Comment;
                        }
                    }
                    else
                    {
                        // A response with no Data is retried once the same way as in
                        // SubscriptionBuyedd, and otherwise the first server error message or the
                        // generic server-issue text is shown.
                        if (Utility.RefereshTokkenhit)
                        {
                            Utility.RefereshTokkenhit = false;
                            await GetFreeTrail();
                        }
                        else
                        {
                            if (data.Errors.Count > 0)
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = data.Errors[0].Message;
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
        }

        /// <summary>
        /// Gets required command.
        /// </summary>
        public Command CommandContinue
        {
            // Each read of this property builds a new Command and stores it in the backing field.
            get
            {
                return commandContinue = new Command(async () =>
                {
                    // IsBusyTask makes repeated taps do nothing while a subscription or trial
                    // request is in progress.
                    if (IsBusyTask)
                    {
                        return;
                    }

                    IsBusyTask = true;

                    try
                    {
                        IsLoader = true;

                        // The flag set by the constructor or the selection commands chooses the
                        // path: premium goes through the store, and free goes through the trial
                        // API.
                        if (IsPremiumSelected)
                        {
                            await ManageSubscriptionPlan();
                        }
                        else
                        {
                            //hit API for Free User
                            await GetFreeTrail();
                        }
                    }
                    catch (Exception ex)
                    {
                        IsLoader = false;
                        IsBusyTask = false;
                        Utility.GlobalError(ex, PageName, nameof(CommandContinue));
                    }
                    finally
                    {
                        // The finally always clears the busy flag and the loader, so the button
                        // works again after success, failure, or an early return inside the called
                        // methods.
                        IsBusyTask = false;
                        IsLoader = false;
                    }
                });
            }
        }

        /// <summary>
        /// Gets required command.
        /// </summary>
        public Command CommandCheckedPremium
        {
            get
            {
                // Marks premium as selected and swaps the check icons. Busy is set and cleared
                // within the same synchronous call, so this only blocks while another command
                // holds the flag.
                return commandCheckedPremium = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }

                    IsBusyTask = true;

                    IsPremiumSelected = true;
                    IsPremiumChecked = "GeeenCircleChecked";
                    IsFreeChecked = "NormalCircle";
                    IsBusyTask = false;
                });
            }
        }
        /// <summary>
        /// Gets required command.
        /// </summary>
        public Command CommandCheckedFree
        {
            get
            {
                // Marks free as selected and swaps the icons, so the next Continue calls
                // GetFreeTrail instead of the store flow.
                return commandCheckedFree = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }

                    IsBusyTask = true;

                    IsPremiumSelected = false;
                    IsFreeChecked = "GeeenCircleChecked";
                    IsPremiumChecked = "NormalCircle";
                    IsBusyTask = false;

                });
            }
        }

        /// <summary>
        /// Gets required command.
        /// </summary>
        public Command CommandOkPop
        {
            get
            {
                // Hides the OK alert and clears its message, undoing what the failure branches set
                // in SubscriptionBuyedd and GetFreeTrail.
                return commandOkPop = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }

                    IsBusyTask = true;

                    IsAlertOk = false;
                    DisplayAlertOkMessage = string.Empty;
                    IsBusyTask = false;
                });
            }
        }

        /// <summary>
        /// Gets required Terms and Conditions command.
        /// </summary>
        public Command CommandOpenTermsandConditions
        {
            get
            {
                return commandOpenTermsandConditions = new Command(() =>
                {
                    try
                    {
                        if (IsBusyTask)
                        {
                            return;
                        }

                        IsBusyTask = true;
                        // The link opens only when CheckInternet passes. OpenAsync is not awaited,
                        // so the finally releases the busy flag right away.
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://www.shopperapp.example/terms");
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
        /// Gets required Privacy Policy command.
        /// </summary>
        public Command CommandOpennPrivacyPolicy
        {
            get
            {
                return commandOpenPrivacyPolicy = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }

                    IsBusyTask = true;

                    //Action to perform when command is executed
                    try
                    {
                        // Same pattern as the terms link: the internet check is done first, the
                        // open is not awaited, and the busy flag is released in the finally.
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://www.shopperapp.example/privacy-policy/");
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
        /// Gets required Help command.
        /// </summary>
        public Command CommandHelp
        {
            get
            {
                return commandHelp = new Command(() =>
                {
                    if (IsBusyTask)
                    {
                        return;
                    }

                    IsBusyTask = true;

                    //Action to perform when command is executed
                    try
                    {
                        // Opens the help page under the same internet check. The catch also clears
                        // the busy flag and logs with the page and command names.
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://www.shopperapp.example/Help-SubSignup");
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusyTask = false;
                        Utility.GlobalError(ex, PageName, nameof(CommandHelp));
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
