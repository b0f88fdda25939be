/*
 * Drives a screen where the user types a four-character verification code into four separate
 * boxes, with a countdown before they may ask for a new code. Each box setter checks all four
 * boxes and, when all are filled, joins them into OneTimePassword and switches the button colour
 * and error text. The constructor starts a 30-second timer whose ticks lower Count and call
 * ManageOTPResend, which swaps the "wait" and "resend" controls; the resend command works only
 * after that timer has run out and then calls SendOTP. The validate command needs all four boxes
 * filled and the terms accepted before ValidateOTP sends the code, stores the returned session and
 * subscription data in Preferences, and picks the next page. Commands share the IsBusyTask guard,
 * and IsAlertOk drives a popup whose state is mirrored into DisableMainGrid.
 */
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;
namespace SOLNERIO.ViewModels
{
    public class EmailVerifyViewModel : BaseViewModel
    {
        /// <summary>
        /// Passed to Utility.GlobalError from the constructor and from ValidateOTP so that logged
        /// errors carry the view model's name.
        /// </summary>
        public const string PageName = nameof(EmailVerifyViewModel);
        /// <summary>
        /// Not assigned in this class, so it must be set from outside before SendOTP or ValidateOTP
        /// run; both encrypt it and send it with the email and device id.
        /// </summary>
        public string Mobilenumber;
        /// <summary>
        /// Loaded from the "currentOTP" preference in the constructor and replaced on the UI thread
        /// after a successful resend returns a new account code.
        /// </summary>
        public string currentOTP;
        bool isTermsAccepted;
        /// <summary>
        /// Read only by CommandValidateOTP, which refuses to call the server and shows the terms
        /// alert while this is false.
        /// </summary>
        public bool IsTermsAccepted
        {
            get { return isTermsAccepted; }
            set
            {
                isTermsAccepted = value;
                base.OnPropertyChanged(nameof(IsTermsAccepted));
            }
        }
        string oneTimePassword1;
        /// <summary>
        /// Runs the same check as the other three box setters, so whichever box is filled last
        /// triggers the join. Example: boxes "1", "2", "3" and an empty fourth give the
        /// FillAllFields error and "Red"; typing "4" into the fourth box sets OneTimePassword to
        /// "1234", the success background and the hex error colour. Because every box starts null
        /// and nothing is assigned in the constructor, the error appears only after the first
        /// keystroke.
        /// </summary>
        public string OneTimePassword1
        {
            get { return oneTimePassword1; }
            set
            {
                oneTimePassword1 = value;
                base.OnPropertyChanged(nameof(OneTimePassword1));
                if (!string.IsNullOrEmpty(OneTimePassword1) &&
                             !string.IsNullOrEmpty(OneTimePassword2) &&
                             !string.IsNullOrEmpty(OneTimePassword3) &&
                             !string.IsNullOrEmpty(OneTimePassword4))
                {
                    // Assigning OneTimePassword runs its own setter first, which makes its own
                    // length check before the lines below set the success state.
                    OneTimePassword = OneTimePassword1 + OneTimePassword2 + OneTimePassword3 + OneTimePassword4;
                    BackgroundColor = AppResource.BtnSuccessBackground;
                    OTPErrorText = string.Empty;
                    OTPErrorVisible = false;
                    ErrorColor = "#01093a";
                }
                else
                {
                    // Clearing a box shows the error but leaves OneTimePassword at its last joined
                    // value; ValidateOTPBusiness checks the boxes again, so that old value is not
                    // sent while a box is empty.
                    OTPErrorText = AppResource.FillAllFields;
                    OTPErrorVisible = true;
                    // Here i revert the Background color..
                    BackgroundColor = AppResource.BtnBackgrund;
                    ErrorColor = "Red";
                }
            }
        }
        string oneTimePassword2;
        /// <summary>
        /// Same check as the first box; only the backing field it writes differs.
        /// </summary>
        public string OneTimePassword2
        {
            get { return oneTimePassword2; }
            set
            {
                oneTimePassword2 = value;
                base.OnPropertyChanged(nameof(OneTimePassword2));
                if (!string.IsNullOrEmpty(OneTimePassword1) &&
                             !string.IsNullOrEmpty(OneTimePassword2) &&
                             !string.IsNullOrEmpty(OneTimePassword3) &&
                             !string.IsNullOrEmpty(OneTimePassword4))
                {
                    OneTimePassword = OneTimePassword1 + OneTimePassword2 + OneTimePassword3 + OneTimePassword4;
                    BackgroundColor = AppResource.BtnSuccessBackground;
                    OTPErrorText = string.Empty;
                    OTPErrorVisible = false;
                    ErrorColor = "#01093a";
                }
                else
                {
                    OTPErrorText = AppResource.FillAllFields;
                    OTPErrorVisible = true;
                    // Here i revert the Background color..
                    BackgroundColor = AppResource.BtnBackgrund;
                    ErrorColor = "Red";
                }
            }
        }
        string oneTimePassword3;
        public string OneTimePassword3
        {
            get { return oneTimePassword3; }
            set
            {
                oneTimePassword3 = value;
                base.OnPropertyChanged(nameof(OneTimePassword3));
                if (!string.IsNullOrEmpty(OneTimePassword1) &&
                             !string.IsNullOrEmpty(OneTimePassword2) &&
                             !string.IsNullOrEmpty(OneTimePassword3) &&
                             !string.IsNullOrEmpty(OneTimePassword4))
                {
                    OneTimePassword = OneTimePassword1 + OneTimePassword2 + OneTimePassword3 + OneTimePassword4;
                    BackgroundColor = AppResource.BtnSuccessBackground;
                    OTPErrorText = string.Empty;
                    OTPErrorVisible = false;
                    ErrorColor = "#01093a";
                }
                else
                {
                    OTPErrorText = AppResource.FillAllFields;
                    OTPErrorVisible = true;
                    // Here i revert the Background color..
                    BackgroundColor = AppResource.BtnBackgrund;
                    ErrorColor = "Red";
                }
            }
        }
        string oneTimePassword4;
        public string OneTimePassword4
        {
            get { return oneTimePassword4; }
            set
            {
                oneTimePassword4 = value;
                base.OnPropertyChanged(nameof(OneTimePassword4));
                if (!string.IsNullOrEmpty(OneTimePassword1) &&
                             !string.IsNullOrEmpty(OneTimePassword2) &&
                             !string.IsNullOrEmpty(OneTimePassword3) &&
                             !string.IsNullOrEmpty(OneTimePassword4))
                {
                    OneTimePassword = OneTimePassword1 + OneTimePassword2 + OneTimePassword3 + OneTimePassword4;
                    BackgroundColor = AppResource.BtnSuccessBackground;
                    OTPErrorText = string.Empty;
                    OTPErrorVisible = false;
                    ErrorColor = "#01093a";
                }
                else
                {
                    OTPErrorText = AppResource.FillAllFields;
                    OTPErrorVisible = true;
                    // Here i revert the Background color..
                    BackgroundColor = AppResource.BtnBackgrund;
                    ErrorColor = "Red";
                }
            }
        }
        string oneTimePassword;
        /// <summary>
        /// Holds the joined code that ValidateOTP sends to the server without encrypting it, unlike
        /// the other fields it sends.
        /// </summary>
        public string OneTimePassword
        {
            get { return oneTimePassword; }
            set
            {
                oneTimePassword = value;
                base.OnPropertyChanged(nameof(OneTimePassword));
                // A length of exactly four gives the success state; with one character per box,
                // that is the case once the last box is filled.
                if (OneTimePassword.Length == 4 && !string.IsNullOrEmpty(OneTimePassword))
                {
                    OTPErrorText = string.Empty;
                    OTPErrorVisible = false;
                    BackgroundColor = AppResource.BtnSuccessBackground;
                    ErrorColor = "#01093a";
                }
                else
                {
                    OTPErrorText = AppResource.FillAllFields;
                    OTPErrorVisible = true;
                    // Here i revert the Background color..
                    BackgroundColor = AppResource.BtnBackgrund;
                    ErrorColor = "Red";
                }
            }
        }
        string backgroundColor;
        /// <summary>
        /// Switches between AppResource.BtnBackgrund, set in the constructor and on errors, and
        /// AppResource.BtnSuccessBackground once all four boxes hold a value.
        /// </summary>
        public string BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                backgroundColor = value;
                base.OnPropertyChanged(nameof(BackgroundColor));
            }
        }
        string oTPErrorText;
        /// <summary>
        /// Set together with OTPErrorVisible: empty and hidden on success, FillAllFields and shown
        /// on failure.
        /// </summary>
        public string OTPErrorText
        {
            get { return oTPErrorText; }
            set
            {
                oTPErrorText = value;
                base.OnPropertyChanged(nameof(OTPErrorText));
            }
        }
        bool oTPErrorVisible;
        public bool OTPErrorVisible
        {
            get { return oTPErrorVisible; }
            set
            {
                oTPErrorVisible = value;
                base.OnPropertyChanged(nameof(OTPErrorVisible));
            }
        }
        string errorColor;
        /// <summary>
        /// Holds either the hex colour string used for the normal state or "Red" while the error is
        /// shown.
        /// </summary>
        public string ErrorColor
        {
            get { return errorColor; }
            set
            {
                errorColor = value;
                base.OnPropertyChanged(nameof(ErrorColor));
            }
        }
        bool isAlertOk;
        /// <summary>
        /// Shows the message popup; the setter writes the opposite value into DisableMainGrid on
        /// every assignment, so showing the popup sets it false and hiding it sets it true.
        /// </summary>
        public bool IsAlertOk
        {
            get { return isAlertOk; }
            set
            {
                isAlertOk = value;
                base.OnPropertyChanged(nameof(IsAlertOk));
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
        string countDown;
        /// <summary>
        /// Text shown by the countdown, such as "30s", written by the timer callback before Count
        /// is lowered.
        /// </summary>
        public string CountDown
        {
            get { return countDown; }
            set
            {
                countDown = value;
                base.OnPropertyChanged(nameof(CountDown));
            }
        }
        string resendOTPText;
        public string ResendOTPText
        {
            get { return resendOTPText; }
            set
            {
                resendOTPText = value;
                base.OnPropertyChanged(nameof(ResendOTPText));
            }
        }
        bool isCountDownVisible;
        /// <summary>
        /// This flag and the three below are set together by ManageOTPResend and are always
        /// opposite pairs: waiting and countdown visible versus resend visible and timer stopped.
        /// </summary>
        public bool IsCountDownVisible
        {
            get { return isCountDownVisible; }
            set
            {
                isCountDownVisible = value;
                base.OnPropertyChanged(nameof(IsCountDownVisible));
            }
        }
        bool isTimerStoped;
        /// <summary>
        /// CommandToResendOTP reads this and sends a new code only when it is true, which
        /// ManageOTPResend sets once Count has dropped below zero.
        /// </summary>
        public bool IsTimerStoped
        {
            get { return isTimerStoped; }
            set
            {
                isTimerStoped = value;
                base.OnPropertyChanged(nameof(IsTimerStoped));
            }
        }
        bool isResendOtpVisible;
        public bool IsResendOtpVisible
        {
            get { return isResendOtpVisible; }
            set
            {
                isResendOtpVisible = value;
                base.OnPropertyChanged(nameof(IsResendOtpVisible));
            }
        }
        bool isWaitForVisible;
        public bool IsWaitForVisible
        {
            get { return isWaitForVisible; }
            set
            {
                isWaitForVisible = value;
                base.OnPropertyChanged(nameof(IsWaitForVisible));
            }
        }
        /// <summary>
        /// Receives the account code from a successful SendOTP response before it is copied into
        /// currentOTP on the UI thread.
        /// </summary>
        string OTP;
        /// <summary>
        /// Set true by ValidateOTP on a 200 result and false on any other code; IsValidateOTP
        /// returns it.
        /// </summary>
        public bool ValidatedCode;
        /// <summary>
        /// Field initializers run before the constructor body, so the device id is read once per
        /// instance and reused by SendOTP and ValidateOTP.
        /// </summary>
        public string DeviceId = Utility.GetDeviceid();
        /// <summary>
        /// These backing fields are overwritten each time the matching command property is read,
        /// because every getter builds a new Command.
        /// </summary>
        Command floatingScannerCommand;
        Command commandOpenPrivacyPolicy;
        Command commandOpenTermsandConditions;
        Command commandValidateOTP;
        Command commandToResendOTP;
        Command commandOk;
        Command commandOkPop;
        Command commandContactSelnoto;
        Command goBackToLogin;
        /// <summary>
        /// TimerMethod sets Count to 30 before ManageOTPResend runs, so the wait state and
        /// countdown are visible at once instead of only after the first tick.
        /// </summary>
        public EmailVerifyViewModel()
        {
            try
            {
                DisableMainGrid = true;
                TimerMethod();
                BackgroundColor = AppResource.BtnBackgrund;
                currentOTP = Preferences.Get("currentOTP", string.Empty);
                ErrorColor = "#01093a";
                ManageOTPResend();
            }
            catch (Exception ex)
            {
                // Any exception during setup is passed to the shared error handler, and the page
                // keeps whatever state was set before the failure.
                Utility.GlobalError(ex, PageName, "Constructor");
            }
        }
        /// <summary>
        /// Count is shared with the timer callback. Trace at the end of the countdown: the tick
        /// with Count 0 shows "0s", lowers Count to -1 and calls this method, which switches to the
        /// resend state; the next tick sees -1 and stops the timer.
        /// </summary>
        public void ManageOTPResend()
        {
            if (Count >= 0)
            {

                IsWaitForVisible = true;
                IsResendOtpVisible = false;
                IsTimerStoped = false;
                IsCountDownVisible = true;
            }
            else
            {
                IsWaitForVisible = false;
                IsResendOtpVisible = true;
                IsTimerStoped = true;
                IsCountDownVisible = false;
            }
        }
        /// <summary>
        /// Applies the same four-box emptiness check as the setters, but only sets the error text
        /// and flag, not the colours, and tells CommandValidateOTP whether to go on.
        /// </summary>
        public bool ValidateOTPBusiness()
        {
            bool check;
            // For EmailOtp and MagicOtp verify
            if (!string.IsNullOrEmpty(OneTimePassword1) &&
                    !string.IsNullOrEmpty(OneTimePassword2) &&
                    !string.IsNullOrEmpty(OneTimePassword3) &&
                    !string.IsNullOrEmpty(OneTimePassword4))
            {
                OTPErrorText = string.Empty;
                OTPErrorVisible = false;
                check = true;
            }
            else
            {
                // Display error message
                OTPErrorText = AppResource.FillAllFields;
                OTPErrorVisible = true;
                check = false;
            }
            return check;
        }
        /// <summary>
        /// Asks the server for a new code. The stored email is lower-cased and then encrypted, and
        /// the email, phone and device id are each wrapped in double-quote characters before
        /// Utility.SendOTP receives them.
        /// </summary>
        public async Task SendOTP()
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    // Set false while the request runs; the finally block puts it back to true
                    // whether the call succeeds, fails or throws.
                    DisableMainGrid = false;
                    string EmailAddress = Utility.EncryptString(Preferences.Get("EmailAddress", string.Empty).ToLower());
                    string contact_number = Utility.EncryptString(Mobilenumber);
                    string deviceId = Utility.EncryptString(DeviceId);
                    var response = await amd.SendOTPData<SendOtpResponseModel>(Utility.SendOTP($"\"{deviceId}\"", $"\"{contact_number}\"", $"\"{EmailAddress}\""));
                    if (response != null)
                    {
                        if (response.Data != null)
                        {
                            // A 200 code with a customer record stores the returned account code;
                            // 204 shows the daily-limit message; any other code shows the server's
                            // own comment.
                            if (response.Data.GenerateCodeWithEmail != null && response.Data.GenerateCodeWithEmail.Customer != null && response.Data.GenerateCodeWithEmail.Customer.Code == 200)
                            {
                                OTP = response.Data.GenerateCodeWithEmail.Customer.Account_code;
                                // currentOTP is written through the main thread dispatcher, so it
                                // may change slightly after this method returns.
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    currentOTP = OTP;
                                });
                            }
                            else if (response.Data.GenerateCodeWithEmail.Customer.Code == 204)
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = AppResource.DailyOTPLimit;
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = response.Data.GenerateCodeWithEmail.Customer.Comment;
                            }
                        }
                        else
                        {
                            // A null Data part retries once when Utility.RefereshTokkenhit is set.
                            // The flag is cleared before the recursive call, so a second null Data
                            // shows the server-side message instead of retrying again.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await SendOTP();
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
                // Exceptions go to the global handler; the finally block then clears the loader
                // and resets DisableMainGrid whatever the result.
                Utility.GlobalError(ex);
            }
            finally
            {
                IsLoader = false;
                DisableMainGrid = true;
            }
        }
        // API
        // API CALL
        public async Task ValidateOTP()
        {
            try
            {
                if (CheckInternet())
                {
                    IsLoader = true;
                    string EmailAddress = Utility.EncryptString(Preferences.Get("EmailAddress", string.Empty).ToLower());
                    string contact_number = Utility.EncryptString(Mobilenumber);
                    string deviceId = Utility.EncryptString(DeviceId);
                    var response = await amd.OTPValidatewithemail<ValidateGeneratedOTPResponseModel>(Utility.ValidatewithEmailOTP($"\"{OneTimePassword}\"", $"\"{deviceId}\"", $"\"{contact_number}\"", $"\"{EmailAddress}\"", $"\"{DeviceInfo.Platform}\"")).ConfigureAwait(false);
                    if (response != null)
                    {
                        // With no Data, the first returned error message is shown, or the generic
                        // server-side message if the error list is empty.
                        if (response.Data == null)
                        {
                            if (response.Errors.Count > 0)
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = response.Errors[0].Message;
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = Utility.ServerSideIssueMessage;
                            }
                        }
                        else
                        {
                            // If the verification object is missing, no alert is shown and only
                            // the loader is cleared in the finally block.
                            if (response.Data.OtpVerifiCationLatest != null)
                            {
                                // Validated
                                if (response.Data.OtpVerifiCationLatest.Code == 200)
                                {
                                    ValidatedCode = true;
                                    // Already Exit user
                                    if (response.Data.OtpVerifiCationLatest.Old_user)
                                    {
                                        Preferences.Set("ClientExistUser", true);
                                        Preferences.Set("IsApplicationLaunched", true);
                                        // These properties are stored in Preferences to know already subscribed user or not
                                        // and everytime we need to check the first time that user purchased subscription or not
                                        // Let's handle here the new subscription expiration date
                                        var subEndDate = response.Data.OtpVerifiCationLatest.Subscription_details.End_date.ToString("yyyy-MM-dd HH:mm:ss");
                                        var currentServerDate = DateTime.UtcNow;
                                        // If this zone id cannot be found on the device, the
                                        // exception reaches the catch block below, and none of the
                                        // preferences after this point are written.
                                        TimeZoneInfo timeZInfo = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
                                        var subExpDate = TimeZoneInfo.ConvertTimeToUtc(Convert.ToDateTime($"{subEndDate}"), timeZInfo); ;
                                        if (subExpDate > currentServerDate) // Sub is alive
                                        {
                                            Preferences.Set("IsSubscribed", true);
                                        }
                                        else // Sub Got expired
                                        {
                                            Preferences.Set("IsSubscribed", false);
                                        }
                                        // Store the Sub Expiration Date
                                        Preferences.Set("SubExpirationDate", subExpDate.ToString("yyyy-MM-dd HH:mm:ss"));

                                        Preferences.Set("HasPurchasedSub", true);
                                        Preferences.Set("AccessToken", response.Data.OtpVerifiCationLatest.Access_token);
                                        // Awaited before the page flow is chosen; GetVersionNumber
                                        // also clears IsLoader in its own finally block, before
                                        // this method's finally runs.
                                        await GetVersionNumber();
                                        var is_subscribed = response.Data.OtpVerifiCationLatest.Is_subscribed;
                                        var isCustomerProfileFilled = response.Data.OtpVerifiCationLatest.CustomerProfile;
                                        var isValuePack = response.Data.OtpVerifiCationLatest.ValuePack;
                                        var isFavoriteStore = response.Data.OtpVerifiCationLatest.FavoriteStore;
                                        Utility.FreshInstallApplication = true;
                                        // Flows
                                        if (!isCustomerProfileFilled && !isValuePack && !isFavoriteStore && !is_subscribed)
                                        {
                                            Preferences.Set("PageFlow", (int)Utility.PageFlow.Registration);
                                        }
                                        else if (isCustomerProfileFilled && !isValuePack && !isFavoriteStore && !is_subscribed)
                                        {
                                            Preferences.Set("PageFlow", (int)Utility.PageFlow.ValuesPack);
                                        }
                                        else if (isCustomerProfileFilled && isValuePack && !isFavoriteStore && !is_subscribed)
                                        {
                                            Preferences.Set("PageFlow", (int)Utility.PageFlow.FavouriteStores);
                                        }
                                        else if (isCustomerProfileFilled && isValuePack && isFavoriteStore && !is_subscribed)
                                        {
                                            Preferences.Set("PageFlow", (int)Utility.PageFlow.Subscription);
                                        }
                                        else
                                        {
                                            Preferences.Set("PageFlow", (int)Utility.PageFlow.Done);
                                        }
                                        // Called after PageFlow has been saved, and it is not
                                        // awaited here, so the store selection below does not wait
                                        // for it.
                                        ManageFlowAsync(is_subscribed);
                                        // Two server values are turned into display text; any
                                        // other store type is stored exactly as the server sent
                                        // it.
                                        switch (response.Data.OtpVerifiCationLatest.Store_type)
                                        {
                                            case "FavoriteStore":
                                                Preferences.Set("StoreSelection", "My Favorite Stores");
                                                break;
                                            case "UseAllStore":
                                                Preferences.Set("StoreSelection", "All Stores");
                                                break;
                                            default:
                                                Preferences.Set("StoreSelection", response.Data.OtpVerifiCationLatest.Store_type);
                                                break;
                                        }
                                    }
                                    // New user
                                    else
                                    {
                                        Preferences.Set("ClientExistUser", true);

                                        // These properties are stored in Preferences to know already subscribed user or not
                                        // and everytime we need to check the first time that user purchased subscription or not
                                        // Let's handle here the new subscription expiration date
                                        var subEndDate = response.Data.OtpVerifiCationLatest.Subscription_details.End_date.ToString("yyyy-MM-dd HH:mm:ss");
                                        var currentServerDate = DateTime.UtcNow;

                                        TimeZoneInfo timeZInfo = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
                                        var subExpDate = TimeZoneInfo.ConvertTimeToUtc(Convert.ToDateTime($"{subEndDate}"), timeZInfo); ;
                                        Preferences.Set("SubExpirationDate", subExpDate.ToString("yyyy-MM-dd HH:mm:ss"));

                                        if (subExpDate > currentServerDate) // Sub is alive
                                        {
                                            Preferences.Set("IsSubscribed", true);
                                        }
                                        else // Sub Got expired
                                        {
                                            Preferences.Set("IsSubscribed", false);
                                        }
                                        Preferences.Set("HasPurchasedSub", true);
                                        Preferences.Set("MagicOTPFlag", response.Data.OtpVerifiCationLatest.Magicotp);
                                        Preferences.Set("AccessToken", response.Data.OtpVerifiCationLatest.Access_token);
                                        Utility.FreshInstallApplication = true;
                                        Preferences.Set("PageFlow", (int)Utility.PageFlow.Registration);
                                        await GetVersionNumber();
                                        // Navigation must happen on the UI thread because the
                                        // earlier ConfigureAwait(false) may have left this code on
                                        // a worker thread.
                                        MainThread.BeginInvokeOnMainThread(async () =>
                                        {
                                            await PushAsync(new RegistrationView()).ConfigureAwait(false);
                                        });
                                    }
                                    // Set for both returning and new users, but only on the 200
                                    // path.
                                    IsRegistered = true;
                                }
                                else
                                {
                                    // Any non-200 code clears ValidatedCode and shows the
                                    // invalid-code alert; the popup state flips DisableMainGrid
                                    // through the IsAlertOk setter.
                                    ValidatedCode = false;
                                    DisplayAlertOkMessage = AppResource.InvalidOTP;
                                    IsAlertOk = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, PageName, "ValidateOTP");
            }
            finally
            {
                // Only the loader is reset here; DisableMainGrid changes in this method only
                // through IsAlertOk.
                IsLoader = false;
            }
        }
        /// <summary>
        /// Returns ValidatedCode as it is, so it stays false until ValidateOTP has seen a 200
        /// result.
        /// </summary>
        public bool IsValidateOTP()
        {
            bool isvalidate = false;
            if (ValidatedCode)
            {
                isvalidate = true;
            }
            else
            {
                isvalidate = false;
            }
            return isvalidate;
        }
        /// <summary>
        /// Written by TimerMethod and its callback and read by ManageOTPResend; a value below zero
        /// means the countdown has finished.
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// Resets Count to 30 and starts a one-second repeating timer that keeps running while its
        /// callback returns true. The method returns false in every case; the result does not
        /// depend on the timer.
        /// </summary>
        public bool TimerMethod()
        {
            bool isvalidate = false;
            Count = 30;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (Count >= 0)
                {
                    // The text is set before Count is lowered, so the display goes "30s", "29s" …
                    // "0s" over 31 ticks.
                    CountDown = Count.ToString() + "s";
                    Count--;
                    ManageOTPResend();
                    return true;
                }
                else
                {
                    return false;
                }
            });
            return isvalidate;
        }
        /// <summary>
        /// Reports the app version, the base class's Latitude and Longitude, and the device's OS
        /// version to the server, each wrapped in quote characters; the response is not read.
        /// </summary>
        public async Task GetVersionNumber()
        {
            try
            {
                if (CheckInternet())
                {
                    // DeviceInfo.Current.Version is the operating system version of the device,
                    // not the app version.
                    var vn = DeviceInfo.Current.Version;
                    var response = await amd.StoreVersionNumber<StoreVersionResponseModel>(Utility.StoreVersionNumber($"\"{"24.07.24.7"}\"", $"\"{Latitude.ToString()}\"", $"\"{Longitude.ToString()}\"", $"\"{vn}\"")).ConfigureAwait(false);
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
        public Command FloatingScannerCommand
        {
            get
            {
                // Each command returns at once while IsBusyTask is set by another command, so
                // repeated taps are ignored until the running one resets it.
                return floatingScannerCommand = new Command(delegate ()
                 {
                     if (IsBusyTask)
                         return;
                     IsBusyTask = true;
                     try
                     {
                         // Replacing MainPage with a new NavigationPage throws away the current
                         // navigation stack instead of pushing onto it.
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
        public Command CommandOpennPrivacyPolicy
        {
            get
            {
                return commandOpenPrivacyPolicy = new Command(delegate ()
                 {
                     if (IsBusyTask)
                         return;
                     IsBusyTask = true;
                     try
                     {
                         if (CheckInternet())
                         {
                             // The task returned by Browser.OpenAsync is not awaited, so the busy
                             // flag is released as soon as the open starts, and failures inside
                             // that task do not reach this catch block.
                             Browser.OpenAsync("https://www.product-site.example/privacy-policy/");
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
        public Command CommandOpenTermsandConditions
        {
            get
            {
                return commandOpenTermsandConditions = new Command(delegate ()
                {
                    try
                    {
                        if (IsBusyTask)
                            return;
                        IsBusyTask = true;
                        if (CheckInternet())
                        {
                            Browser.OpenAsync("https://www.product-site.example/terms");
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
        public Command CommandValidateOTP
        {
            get
            {
                // The busy flag is released only after the checks and the awaited server call
                // finish; ValidateOTP catches its own exceptions, so the reset at the end still
                // runs.
                return commandValidateOTP = new Command(async delegate ()
                 {
                     if (IsBusyTask)
                         return;
                     IsBusyTask = true;
                     if (ValidateOTPBusiness())
                     {
                         if (IsTermsAccepted)
                         {
                             // The keyboard is hidden only when a request will actually be sent.
                             Utility.HideKeyboard();
                             // ConfigureAwait(true) resumes on the UI context, so the busy flag is
                             // reset there after validation.
                             await ValidateOTP().ConfigureAwait(true);
                         }
                         else
                         {
                             IsAlertOk = true;
                             DisplayAlertOkMessage = AppResource.TermsandConditionsAlert;
                         }
                     }
                     IsBusyTask = false;
                 });
            }
        }
        public Command CommandToResendOTP
        {
            get
            {
                // A new code can be requested only after the countdown has passed zero; before
                // that, the wait message is shown.
                return commandToResendOTP = new Command(async delegate ()
                 {
                     if (IsBusyTask)
                         return;
                     IsBusyTask = true;
                     if (IsTimerStoped)
                     {
                         // The countdown restarts before the request, so the wait state is shown
                         // again while SendOTP runs.
                         TimerMethod();
                         await SendOTP().ConfigureAwait(true);
                         // The confirmation is set after SendOTP returns and replaces any message
                         // that SendOTP put in the popup.
                         IsAlertOk = true;
                         DisplayAlertOkMessage = "New Activation Code was sent. If you see two Code messages, use the most recent Code";
                     }
                     else
                     {
                         IsAlertOk = true;
                         DisplayAlertOkMessage = "Please wait until countdown timer has reached 0s before sending a new Code";
                     }
                     IsBusyTask = false;
                 });
            }
        }
        public Command CommandOk
        {
            get
            {
                // Hides the popup and clears its text; through the IsAlertOk setter this also sets
                // DisableMainGrid back to true.
                return commandOk = new Command(delegate ()
                 {
                     if (IsBusyTask)
                         return;
                     IsBusyTask = true;
                     IsAlertOk = false;
                     DisplayAlertOkMessage = string.Empty;
                     IsBusyTask = false;
                 });
            }
        }
        public Command CommandOkPop
        {
            get
            {
                // Does the same as CommandOk; neither command moves to another page.
                return commandOkPop = new Command(delegate ()
                 {
                     if (IsBusyTask)
                         return;
                     IsBusyTask = true;
                     IsAlertOk = false;
                     DisplayAlertOkMessage = string.Empty;
                     IsBusyTask = false;
                 });
            }
        }
        public Command CommandContactSelnoto
        {
            get
            {
                return commandContactSelnoto = new Command(delegate ()
                 {
                     if (IsBusyTask)
                         return;
                     IsBusyTask = true;
                     try
                     {
                         if (CheckInternet())
                         {
                             // Not awaited, as in the other browser commands, so the busy flag is
                             // released as soon as the open starts.
                             Browser.OpenAsync("https://www.product-site.example/contact/");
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

        public Command GoBackToLogin
        {
            get
            {
                return goBackToLogin = new Command(async delegate ()
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        // Pushes a new sign-up page onto the navigation stack instead of popping
                        // back to an earlier one.
                        await PushAsync(new SignUpView()).ConfigureAwait(true);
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
    }
}
