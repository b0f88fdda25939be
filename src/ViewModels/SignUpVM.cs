/*
 * Drives a sign-up screen that collects an email address and a mobile number, checks them as they
 * are typed, and asks the server for a one-time code before opening email verification. The
 * EmailAddress and PhoneNumber setters run ValidateEmail and ValidatePhoneNumber on every change;
 * these set the error texts, visibility flags, ErrorColor and the button BackgroundColor that the
 * view binds to. The constructor starts GetLatestSuggestions, which stores server suggestions in
 * the local database. CMDSignUp runs both validators and only then calls SendOTP, and this order
 * matters because ValidatePhoneNumber is what fills MobileNumber, which SendOTP encrypts and
 * sends. Server replies become IsAlertOk and DisplayAlertOkMessage, which CommandOkPop clears.
 */
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;
using static SOLNERIO.Utilities.Utility;

namespace SOLNERIO.ViewModels
{
    public partial class SignUpVM : BaseViewModel
    {
        /// <summary>
        /// Passed to Utility.GlobalError so logged errors can be traced to this view model;
        /// declared with new so it hides the base class member of the same name.
        /// </summary>
        public new const string PageName = "SignUpVM";
        /// <summary>
        /// Running total of the values returned by InsertLatestSuggestions, one added per
        /// suggestion row stored.
        /// </summary>
        private int counter;
        private bool isLoader;
        public bool IsLoader { get { return isLoader; } set { isLoader = value; OnPropertyChanged(nameof(IsLoader)); } }
        /// <summary>
        /// Dash-free copy of PhoneNumber, written only by ValidatePhoneNumber when it succeeds;
        /// SendOTP and GetUniqueDeviceID read it, so it stays null until validation has passed at
        /// least once.
        /// </summary>
        public string MobileNumber;
        /// <summary>
        /// Set once the server answers code 200 to a send request; nothing in this class resets it.
        /// </summary>
        public bool IsOtpSent;
        private string userNameErrorText;
        public string UserNameErrorText { get { return userNameErrorText; } set { userNameErrorText = value; OnPropertyChanged(nameof(UserNameErrorText)); } }
        private string mobileErrorText;
        public string MobileErrorText { get { return mobileErrorText; } set { mobileErrorText = value; OnPropertyChanged(nameof(MobileErrorText)); } }
        private bool usernameErrorVisible;
        public bool UsernameErrorVisible { get { return usernameErrorVisible; } set { usernameErrorVisible = value; OnPropertyChanged(nameof(UsernameErrorVisible)); } }
        private bool mobileErrorVisible;
        public bool MobileErrorVisible { get { return mobileErrorVisible; } set { mobileErrorVisible = value; OnPropertyChanged(nameof(MobileErrorVisible)); } }
        private string backgroundColor;
        public string BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; OnPropertyChanged(nameof(BackgroundColor)); } }
        private string phoneNumber;
        /// <summary>
        /// Bound to the mobile entry; each change re-validates and updates the error state and the
        /// button colour.
        /// </summary>
        public string PhoneNumber
        {
            get => phoneNumber;
            set
            {
                phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
              
                // An empty value shows the "enter mobile number" message at once without running
                // ValidatePhoneNumber, so the button colour is left as it was.
                if (!string.IsNullOrEmpty(PhoneNumber))
                {
                    // Any value containing a dot is treated as missing and gets the same message
                    // as an empty field.
                    if(PhoneNumber.Contains("."))
                    {
                        MobileErrorText = "Please enter mobile number.";
                        MobileErrorVisible = true;
                        ErrorColor = "Red";
                    }
                    else
                    {
                        MobileErrorText = string.Empty;
                        MobileErrorVisible = false;
                        ErrorColor = "#01093a";
                        // The button turns to the success colour only when both fields pass; for
                        // example, a valid number with an empty email still leaves the default
                        // colour and sets ErrorColor to "Red".
                        if (ValidatePhoneNumber() && ValidateEmail(EmailAddress))
                        {
                            BackgroundColor = AppResource.BtnSuccessBackground;
                            ErrorColor = "#01093a";
                        }
                        else
                        {
                            BackgroundColor = AppResource.BtnBackgrund;
                            ErrorColor = "Red";
                        }
                    }                   
                }
                else
                {
                    // Reached when the field is null or empty, such as after the user clears it.
                    MobileErrorText = "Please enter mobile number.";
                    MobileErrorVisible = true;
                    ErrorColor = "Red";
                }
            }
        }
        private string errorColor;
        /// <summary>
        /// Colour string shared by the email and phone checks: "Red" for an error and "#01093a"
        /// otherwise; whichever setter ran last decides the value.
        /// </summary>
        public string ErrorColor
        {
            get => errorColor;
            set
            {
                errorColor = value;
                OnPropertyChanged(nameof(ErrorColor));
            }
        }

        /// <summary>
        /// Filled by GetUniqueDeviceID just before each send request and passed on to the
        /// verification page.
        /// </summary>
        private string DeviceId;
        private bool isAlertOk;
        public bool IsAlertOk
        {
            get => isAlertOk;
            set
            {
                isAlertOk = value;
                OnPropertyChanged(nameof(IsAlertOk));
            }
        }
        private string emailAddress;
        /// <summary>
        /// Bound to the email entry; the same pattern as PhoneNumber but only the email check
        /// decides the button colour, so a valid email turns the button to the success colour even
        /// when the phone number is still invalid.
        /// </summary>
        public string EmailAddress
        {
            get => emailAddress;
            set
            {
                emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
                // A non-empty value first clears the error, then ValidateEmail may set it again
                // with a format message.
                if (!string.IsNullOrEmpty(EmailAddress))
                {
                    EmailErrorText = string.Empty;
                    IsEmailErrorVisible = false;
                    ErrorColor = "#01093a";
                    if (ValidateEmail(EmailAddress))
                    {
                        BackgroundColor = AppResource.BtnSuccessBackground;
                        ErrorColor = "#01093a";
                    }
                    else
                    {
                        BackgroundColor = AppResource.BtnBackgrund;
                        ErrorColor = "Red";
                    }
                }
                else
                {
                    EmailErrorText = "Please enter email address.";
                    IsEmailErrorVisible = true;
                    ErrorColor = "Red";
                }
            }
        }
        private string emailErrorText;
        public string EmailErrorText { get { return emailErrorText; } set { emailErrorText = value; OnPropertyChanged(nameof(EmailErrorText)); } }
        private bool emailErrorVisible;
        public bool IsEmailErrorVisible { get { return emailErrorVisible; } set { emailErrorVisible = value; OnPropertyChanged(nameof(IsEmailErrorVisible)); } }
        /// <summary>
        /// Account code returned by the server on a successful send; it is stored in preferences
        /// and passed to EmailVerifyView.
        /// </summary>
        private string OTP;


        /// <summary>
        /// Disables the main grid, starts the suggestion download and sets the neutral starting
        /// colours; any exception is logged instead of thrown.
        /// </summary>
        public SignUpVM()
        {
            try
            {
                DisableMainGrid = true;
                // The task is not awaited, so the constructor returns before the download ends,
                // and an error inside it is handled by GetLatestSuggestions' own catch.
                GetLatestSuggestions().ConfigureAwait(true);
                UsernameErrorVisible = MobileErrorVisible = false;

                BackgroundColor = AppResource.BtnBackgrund;
                ErrorColor = "#01093a";
            }
            catch (System.Exception ex)
            {
                Utility.GlobalError(ex, PageName, "Constructor");
            }
        }

        /// <summary>
        /// Downloads suggestions without a token and inserts each one into the local database, and
        /// only when CheckInternet reports a connection.
        /// </summary>
        public async Task GetLatestSuggestions()
        {
            try
            {
                if (CheckInternet())
                {
                    var latestSuggestionsResponse = await amd.GetLatestSuggestionWithoutTokken<GetLatestSuggestionsResponseModel>(Utility.GetLatestSuggestions()).ConfigureAwait(false);
                    if (latestSuggestionsResponse != null)
                    {
                        if (latestSuggestionsResponse.Data != null)
                        {
                            // Rows are stored only when the inner result has code 200 and at least
                            // one detail; otherwise its Comment is shown in the OK alert.
                            if (latestSuggestionsResponse.Data.LatestSuggestions != null && latestSuggestionsResponse.Data.LatestSuggestions.Code == 200 && latestSuggestionsResponse.Data.LatestSuggestions.Details.Count > 0)
                            {
                                foreach (var GetLatestSuggestionsList in latestSuggestionsResponse.Data.LatestSuggestions.Details)
                                {
                                    LatestSuggestion LatestSuggestionList = new LatestSuggestion();
                                    LatestSuggestionList.Primary_id = GetLatestSuggestionsList.primary_id;
                                    LatestSuggestionList.Upc_count = GetLatestSuggestionsList.UpcCount;
                                    LatestSuggestionList.Value = GetLatestSuggestionsList.Value;
                                    LatestSuggestionList.Type = GetLatestSuggestionsList.Type;
                                    LatestSuggestionList.parent_name = GetLatestSuggestionsList.parent_name;
                                    // Each server detail is mapped field by field into a
                                    // LatestSuggestion and inserted one row at a time.
                                    counter += Database.DataBaseMethods.Instance.InsertLatestSuggestions(LatestSuggestionList);
                                }
                            }
                            else
                            {
                                IsAlertOk = true;
                                DisplayAlertOkMessage = latestSuggestionsResponse.Data.LatestSuggestions.Comment;
                            }
                        }
                        else
                        {
                            // A reply with no Data is retried at most once: the flag is cleared
                            // before the recursive call, so a second empty reply shows the
                            // server-side error message.
                            if (Utility.RefereshTokkenhit)
                            {
                                Utility.RefereshTokkenhit = false;
                                await GetLatestSuggestions();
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
            catch (System.Exception exp)
            {
                Utility.GlobalError(exp);
            }
        }
        /// <summary>
        /// Returns true only for a non-blank address in the expected format, and sets
        /// EmailErrorText and IsEmailErrorVisible to match the result; the check reads the
        /// EmailAddress property.
        /// </summary>
        private bool ValidateEmail(string email)
        {
            bool b;      
            // Whitespace-only input is treated like an empty field and gets the "enter" message
            // instead of the format message.
            if (string.IsNullOrEmpty(EmailAddress) || string.IsNullOrWhiteSpace(EmailAddress))
            {
                EmailErrorText = AppResource.EnterUsernameError;
                IsEmailErrorVisible = true;
                b = false;
            }
            else
            {
                var regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
                var match = regex.Match(EmailAddress);
                if (!match.Success)
                {
                    EmailErrorText = AppResource.InvalidUsernameFormat;
                    IsEmailErrorVisible = true;
                    b = false;
                }
                else
                {
                    EmailErrorText = string.Empty;
                    IsEmailErrorVisible = false;
                    b = true;
                }
            }
            return b;
        }
        /// <summary>
        /// Returns true only for a non-empty value with no dot that is at least 12 characters long,
        /// dashes included. On success it clears the phone error and fills MobileNumber.
        /// </summary>
        public bool ValidatePhoneNumber()
        {
            bool flag = false;
            if (string.IsNullOrEmpty(PhoneNumber))
            {
                MobileErrorText = AppResource.MobileNumberErrorText;
                MobileErrorVisible = true;
            }
            else if(!PhoneNumber.Contains("."))
            {
                // The length includes dashes, so "123-456-7890" has exactly 12 characters and
                // passes, while "1234567890" has 10 and fails.
                if (PhoneNumber.Length < 12)
                {
                    MobileErrorText = AppResource.MobileNumberErrorText;
                    MobileErrorVisible = true;
                    flag = false;
                }
                else
                {
                    MobileErrorText = string.Empty;
                    MobileErrorVisible = false;
                    // Strips the dashes, so "123-456-7890" is stored as "1234567890".
                    MobileNumber = PhoneNumber.Replace("-", "");
                    flag = true;
                }
            }
            return flag;
        }
        /// <summary>
        /// Reads the device id and saves it, together with the current MobileNumber, to
        /// preferences; errors are logged rather than thrown.
        /// </summary>
        public void GetUniqueDeviceID()
        {
            try
            {
                DeviceId=Utility.GetDeviceid();
                Preferences.Set("DeviceId", DeviceId);
                Preferences.Set("MobileNumber",MobileNumber);
            }
            catch (Exception exp)
            {
                Utility.GlobalError(exp);
            }
}

/// <summary>
/// The toolkit source generator builds a SendOTPCommand from this method, in addition to CMDSignUp
/// calling it directly.
/// </summary>
[RelayCommand]
        public async Task SendOTP()
        {
            try
            {
                if(CheckInternet())
                {
                    // Shows the loader and disables the grid for the length of the request; the
                    // finally block below always restores both.
                    IsLoader = true;
                    DisableMainGrid = false;
                    GetUniqueDeviceID();
                    // The email is lower-cased before encryption, and the same lower-cased form is
                    // saved to preferences on success, so both sides see one casing.
                    string encryptEmailAddress = Utility.EncryptString(EmailAddress.ToLower());
                    string encryptMobileNumber = Utility.EncryptString(MobileNumber);
                    string encryptDeviceID = Utility.EncryptString(DeviceId);
                    // Each encrypted value is wrapped in double quotes before being passed to
                    // Utility.SendOTP to build the request.
                    var sendOTP = await amd.SendOTPData<SendOtpResponseModel>(Utility.SendOTP("\"" + encryptDeviceID + "\"", "\"" + encryptMobileNumber + "\"", "\"" + encryptEmailAddress + "\""));
                    if (sendOTP != null)
                    {
                        if (sendOTP.Data != null)
                        {
                            // Each handled code maps to one alert text from AppResource, and only
                            // 200 moves on to verification; 505 and any unlisted code show the
                            // server's own Comment.
                            switch (sendOTP.Data.GenerateCodeWithEmail.Customer.Code)
                            {
                                case 200:
                                    OTP = sendOTP.Data.GenerateCodeWithEmail.Customer.Account_code;
                                    IsOtpSent = true;
                                    // Preferences and navigation run on the main thread because
                                    // this method may resume on a background thread after the
                                    // awaited call.
                                    MainThread.BeginInvokeOnMainThread(
                                   async () =>
                                   {
                                       Preferences.Set("EmailAddress", EmailAddress.ToLower());
                                       Preferences.Set("DeviceId", DeviceId);
                                       Preferences.Set("MobileNumber", MobileNumber);
                                       Preferences.Set("currentOTP", OTP);
                                       await PushAsync(new EmailVerifyView(DeviceId, MobileNumber, OTP));
                                   });
                                    break;                                
                                case 204:
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = AppResource.DailyOTPLimit;
                                    break;
                                case 401:
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = AppResource.EmailNotAsociated;
                                    break;
                                 case 402:
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = AppResource.EmailAlreadyAssociate;
                                    break;
                                 case 500:
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = AppResource.InputValidModelNumber;
                                    break;
                                case 505:
                                default:
                                    IsAlertOk = true;
                                    DisplayAlertOkMessage = sendOTP.Data.GenerateCodeWithEmail.Customer.Comment;
                                    break;
                            }
                        }
                        else
                        {
                            // Same single-retry rule as GetLatestSuggestions: the flag is cleared
                            // first, so at most one recursive send follows a reply with no Data.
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
            catch (System.Exception exp)
            {
                Utility.GlobalError(exp);
            }
            finally
            {
                IsLoader = false;
                DisableMainGrid = true;
            };
        }
        /// <summary>
        /// Each read of this property builds a new Command and stores it in the backing field; the
        /// command replaces the app's main page with a scanner page inside a new NavigationPage.
        /// </summary>
        public Command FloatingScannerCommand
        {
            get
            {
                return floatingScannerCommand = new Command(() =>
                {
                    // IsBusyTask is the shared guard for every command here, so a tap while
                    // another command is running is ignored.
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
                    }
                    catch (System.Exception ex)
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
        private Command floatingScannerCommand;
        /// <summary>
        /// Sign-up button: runs both validators and sends the code only when both pass.
        /// </summary>
        public Command CMDSignUp
        {
            get
            {
                return cMDSignUp = new Command(async () =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        // The email check runs first and the && skips the phone check when it
                        // fails, so MobileNumber keeps its previous value in that case.
                        if (ValidateEmail(EmailAddress) && ValidatePhoneNumber())
                        {
                            await SendOTP().ConfigureAwait(false);
                            MobileErrorText = string.Empty;
                            MobileErrorVisible = false;
                            ErrorColor = "#01093a";
                        }
                        else if (!IsEmailErrorVisible)
                        {
                            // Reached only when the email is valid and the phone check failed, so
                            // the mobile field shows the input prompt in red.
                            MobileErrorText = AppResource.InputMobile;
                            MobileErrorVisible = true;
                            ErrorColor = "Red";
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, "CMDSignUp");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        private Command cMDSignUp;
        /// <summary>
        /// Opens the privacy-policy page in the system browser; OpenAsync is not awaited, so the
        /// busy flag clears right away.
        /// </summary>
        public Command CommandToPrivacyPolicy
        {
            get
            {
                return commandToPrivacyPolicy = new Command(() =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        Browser.OpenAsync("https://www.shopscan-app.example/privacy-policy/");
                    }
                    catch (System.Exception ex)
                    {
                        Utility.GlobalError(ex, PageName, "CMDSignUp");
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }
                });
            }
        }
        private Command commandToPrivacyPolicy;
        /// <summary>
        /// Closes the OK alert by clearing its visibility flag and message text.
        /// </summary>
        public Command CommandOkPop
        {
            get
            {
                return commandOkPop = new Command(() =>
                {
                    if (IsBusyTask)
                        return;
                    IsBusyTask = true;
                    try
                    {
                        IsAlertOk = false;
                        DisplayAlertOkMessage = string.Empty;
                    }
                    catch (System.Exception ex)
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
        private Command commandOkPop;
    }
}
