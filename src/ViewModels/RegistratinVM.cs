/*
 * Backs a registration screen that collects a zip code, a gender and a birth year, checks them as
 * the user edits and again on sign-up, and sends them to the registration service. The constructor
 * fills the gender and year pickers through manageGender, and the ZipCode setter rechecks the code
 * and recolours the sign-up button. CMDSignUp runs ValidateUserInput, then RegisterUser, which
 * uses GetValue for the gender text and then navigates on, shows an alert or retries once. The
 * commands share the base IsBusyTask flag, so taps are ignored while another command is running.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SOLNERIO.Models;
using SOLNERIO.Models.ResponseModels;
using SOLNERIO.Resources;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace SOLNERIO.ViewModels
{
    public class RegistratinVM : BaseViewModel
    {
        /// <summary>
        /// Tag passed to GlobalError so that logged exceptions identify this view model.
        /// </summary>
        public const string PageName = "RegistratinVM";
        /// <summary>
        /// Read once when the view model is created. RegisterUser sends the DeviceId preference
        /// rather than this field.
        /// </summary>
        public string deviceId = Utilities.Utility.GetDeviceid();
        private ObservableCollection<GenderModel> genderModelList;

        public ObservableCollection<GenderModel> GenderModelList
        {
            get { return genderModelList; }
            set
            {
                genderModelList = value;
                OnPropertyChanged(nameof(GenderModelList));
            }
        }

        /// <summary>
        /// Raw text from the entry. It is stored even when invalid, because the checks below only
        /// set error state and never reject the value.
        /// </summary>
        private string zipCode;
        /// <summary>
        /// Zip codes are between 00501 and 99951 and may begin with a zero  so the validation for zip should be((1 - 99999))
        /// </summary>
        public string ZipCode
        {
            get { return zipCode; }
            set
            {
                zipCode = value;
                OnPropertyChanged(nameof(ZipCode));


                // The checks are queued on the UI thread, so they run after the setter has
                // returned. They re-read ZipCode, so a newer value set in between is the one
                // checked.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (!string.IsNullOrEmpty(ZipCode))
                    {
                        // Accepts an optional leading minus followed by at least two digits. For
                        // example, "12345" and "-1234" match, while "12a45" and "7" fall to the
                        // InvalidZipCode branch.
                        Regex rgx = new Regex(@"^-?[0-9][0-9]+$");
                        if (rgx.IsMatch(ZipCode))
                        {
                            // A matching string of five characters clears the error. A matching
                            // string of any other length, such as "1234", shows DigitsZipError.
                            if (ZipCode.Length > 0 && ZipCode.Length == 5)
                            {
                                ZipErrorCode = null;
                                IsZipErrorVisible = false;
                                ErrorColor = AppResource.NormalColor;
                                if (1 <= Convert.ToInt32(ZipCode) || Convert.ToInt32(ZipCode) >= 99999)
                                {
                                    ZipErrorCode = null;
                                    IsZipErrorVisible = false;
                                    ErrorColor = AppResource.NormalColor;
                                }
                                else
                                {
                                    ZipErrorCode = AppResource.InvalidZipCode;
                                    IsZipErrorVisible = true;
                                    ErrorColor = AppResource.ErrorColorCode;
                                }
                            }
                            else if (zipCode.Length == 0)
                            {
                                ZipErrorCode = null;
                                IsZipErrorVisible = false;
                                ErrorColor = AppResource.NormalColor;
                            }
                            else
                            {
                                ZipErrorCode = AppResource.DigitsZipError;
                                IsZipErrorVisible = true;
                                ErrorColor = AppResource.ErrorColorCode;
                            }
                        }
                        else
                        {
                            ZipErrorCode = AppResource.InvalidZipCode;
                            IsZipErrorVisible = true;
                            ErrorColor = AppResource.ErrorColorCode;
                        }
                    }
                    else
                    {
                        ZipErrorCode = null;
                        IsZipErrorVisible = false;
                        ErrorColor = AppResource.NormalColor;
                    }

                    // The sign-up button colour is recomputed only here, so it turns to the
                    // success colour only when the zip code changes while a gender is already
                    // selected.
                    if (validateGender() && validateZipcode())
                    {
                        BackgroundColor = AppResource.BtnSuccessBackground;
                    }
                    else
                    {
                        BackgroundColor = AppResource.BtnBackgrund;
                    }
                });
            }
        }

        private GenderModel gender;
        public GenderModel GenderSex
        {
            get { return gender; }
            set
            {
                gender = value;
                OnPropertyChanged(nameof(GenderSex));
                // Clears only the gender error. Choosing a gender does not recolour the sign-up
                // button.
                if (GenderSex.Gender.Length > 0)
                {
                    GenderError = null;
                    IsGenderError = false;
                    ErrorColor = AppResource.NormalColor;

                }
            }
        }

        /// <summary>
        /// Birth-year choices for the picker. manageGender replaces the whole collection once it is
        /// sorted, so bindings pick up the new instance through OnPropertyChanged.
        /// </summary>
        private ObservableCollection<YearModel> dateOfBirth;
        public ObservableCollection<YearModel> DateOfBirth
        {
            get { return dateOfBirth; }
            set
            {
                dateOfBirth = value;
                OnPropertyChanged(nameof(DateOfBirth));
            }
        }

        private YearModel selectedYear;
        public YearModel SelectedDate
        {
            get { return selectedYear; }
            set
            {
                selectedYear = value;
                OnPropertyChanged(nameof(SelectedDate));
                // A year above zero clears the year error. Any other value leaves the existing
                // error state unchanged.
                if (!string.IsNullOrEmpty(Convert.ToString(SelectedDate.Year)) && SelectedDate.Year > 0)
                {
                    YearError = null;
                    IsYearError = false;
                    ErrorColor = AppResource.NormalColor;
                }
            }
        }

        private string dateErrorTextmyVar;
        public string DateErrorText
        {
            get { return dateErrorTextmyVar; }
            set
            {
                dateErrorTextmyVar = value;
                OnPropertyChanged(nameof(DateErrorText));
            }
        }

        private string genderError;
        public string GenderError
        {
            get { return genderError; }
            set
            {
                genderError = value;
                OnPropertyChanged(nameof(GenderError));
            }
        }

        private bool isGenderError;
        public bool IsGenderError
        {
            get { return isGenderError; }
            set
            {
                isGenderError = value;
                OnPropertyChanged(nameof(IsGenderError));
            }
        }

        private string zipErrorCode;
        public string ZipErrorCode
        {
            get { return zipErrorCode; }
            set
            {
                zipErrorCode = value;
                OnPropertyChanged(nameof(ZipErrorCode));
            }
        }


        private bool isZipErrorVisible;
        public bool IsZipErrorVisible
        {
            get { return isZipErrorVisible; }
            set
            {
                isZipErrorVisible = value;
                OnPropertyChanged(nameof(IsZipErrorVisible));
            }
        }


        /// <summary>
        /// One colour shared by the zip, gender and year errors, so whichever check wrote last
        /// decides the colour for all three.
        /// </summary>
        private string errorColor;
        public string ErrorColor
        {
            get { return errorColor; }
            set
            {
                errorColor = value;
                OnPropertyChanged(nameof(ErrorColor));
            }
        }


        private string yearError;
        public string YearError
        {
            get { return yearError; }
            set
            {
                yearError = value;
                OnPropertyChanged(nameof(YearError));
            }
        }


        private bool isYearError;
        public bool IsYearError
        {
            get { return isYearError; }
            set
            {
                isYearError = value;
                OnPropertyChanged(nameof(IsYearError));
            }
        }

        private string backgroundColor;
        public string BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                backgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        private string genderValue;
        public string GenderValue
        {
            get { return genderValue; }
            set
            {
                genderValue = value;
                OnPropertyChanged(nameof(GenderValue));
            }
        }

        /// <summary>
        /// Shows the shared OK alert whose text is DisplayAlertOkMessage. CommandOkPop hides it
        /// again.
        /// </summary>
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
                OnPropertyChanged(nameof(IsAlertOk));
            }
        }


        /// <summary>
        /// Failures here are only logged, so the page can still open with partly filled pickers.
        /// </summary>
        public RegistratinVM()
        {
            try
            {
                // The collections must exist before manageGender adds to them. ErrorColor is set
                // after manageGender because the SelectedDate setter may also write it.
                DisableMainGrid = true;

                IsGenderError = IsYearError = IsZipErrorVisible = false;
                GenderModelList = new ObservableCollection<GenderModel>();
                DateOfBirth = new ObservableCollection<YearModel>();
                BackgroundColor = AppResource.BtnBackgrund;
                manageGender();
                ErrorColor = AppResource.NormalColor;
            }

            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, PageName, "Constructor");
            }

        }

        /// <summary>
        /// Returns true only for a non-empty, five-character string that int.TryParse accepts. For
        /// example, "02134" gives true, while "2134" or a null value gives false. The result feeds
        /// only the button colour in the ZipCode setter.
        /// </summary>
        public Boolean validateZipcode()
        {
            Boolean isValidateZip = false;
            if (!string.IsNullOrEmpty(ZipCode))
            {
                if (ZipCode.Length == 5 && int.TryParse(ZipCode, out _))
                {
                    if (1 <= Convert.ToInt32(ZipCode) || Convert.ToInt32(ZipCode) >= 99999)
                    {
                        isValidateZip = true;
                    }
                    else
                    {
                        isValidateZip = false;
                    }
                }
                else
                {
                    isValidateZip = false;
                }
            }
            return isValidateZip;
        }

        /// <summary>
        /// True as soon as any gender item has been picked.
        /// </summary>
        public Boolean validateGender()
        {
            Boolean isValidateGender = false;
            if (GenderSex != null)
            {
                isValidateGender = true;
            }
            else
            {
                isValidateGender = false;
            }
            return isValidateGender;
        }

        /// <summary>
        /// Fills the gender and year pickers. Despite its name, it also sets the default birth
        /// year.
        /// </summary>
        public void manageGender()
        {
            try
            {
                SelectedDate = new YearModel();
                // Adds exactly two entries, in this order: the localized Male text, then the
                // localized Female text.
                for (int i = 0; i < 2; i++)
                {
                    GenderModel objGenderModel = new GenderModel();
                    if (i == 0)
                    {
                        objGenderModel.Gender = AppResource.Male;
                    }
                    else if (i == 1)
                    {
                        objGenderModel.Gender = AppResource.Female;
                    }
                    GenderModelList.Add(objGenderModel);
                }
                var date = DateTime.Now.Year.ToString();
                int current = Convert.ToInt32(date) - 30;

                // Covers the current year and the 100 years before it, 101 entries in all. If the
                // current year is Y, the list runs from Y-100 to Y.
                for (int i = DateTime.Now.Year - 100; i <= Convert.ToInt32(date); i++)
                {
                    DateOfBirth.Add(new YearModel { Year = i });
                }

                // Newest year first. The entry thirty years before the current year, Y-30, becomes
                // the default selection whenever it is found in the list.
                DateOfBirth = new ObservableCollection<YearModel>(DateOfBirth.OrderByDescending(x => x.Year));
                if (DateOfBirth.Where(x => x.Year == current).FirstOrDefault() is YearModel dateField)
                    SelectedDate = dateField;
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, PageName, nameof(manageGender));
            }
        }

        /// <summary>
        /// Checks the fields in a fixed order: zip code, then gender, then year. Only the first
        /// failing field gets its error text and flag, so the user sees one error at a time.
        /// </summary>
        public bool ValidateUserInput()
        {
            bool isValid = true;
            // This check tests only for five non-blank characters. The digit and range checks
            // happen in the ZipCode setter, which is why CMDSignUp also requires IsZipErrorVisible
            // to be false.
            if (string.IsNullOrEmpty(ZipCode) || string.IsNullOrWhiteSpace(ZipCode) || ZipCode.Length != 5)
            {
                isValid = false;
                ZipErrorCode = AppResource.ZipCodeErrorText;
                IsZipErrorVisible = true;
                ErrorColor = AppResource.ErrorColorCode;
            }
            else if (GenderSex == null)
            {
                isValid = false;
                GenderError = AppResource.GenderErrorText;
                IsGenderError = true;
                ErrorColor = AppResource.ErrorColorCode;
            }
            else if (SelectedDate == null)
            {
                isValid = false;
                YearError = AppResource.BirthYearErrorText;
                IsYearError = true;
                ErrorColor = AppResource.ErrorColorCode;
            }

            return isValid;
        }


        /// <summary>
        /// Converts the picked gender from the text shown in the current UI language to the same
        /// resource read with the invariant culture, so the value sent does not depend on the
        /// device language. Any other text yields an empty string.
        /// </summary>
        public void GetValue()
        {
            try
            {
                // If no gender is picked, this throws. The exception is logged and GenderValue
                // keeps its earlier value.
                switch (GenderSex.Gender)
                {
                    case var male when male == AppResource.Male:
                        {
                            GenderValue = AppResource.ResourceManager.GetString(nameof(AppResource.Male), CultureInfo.InvariantCulture);
                        }break;
                    case var female when female == AppResource.Female:
                        {
                            GenderValue = AppResource.ResourceManager.GetString(nameof(AppResource.Female), CultureInfo.InvariantCulture);
                        }
                        break;
                    default:
                        {
                            GenderValue = string.Empty;
                        }break;
                }
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, PageName, nameof(GetValue));
            }
        }

        /// <summary>
        /// Does nothing when CheckInternet fails. Otherwise it shows the loader for the whole call,
        /// and the finally block hides it even after an exception.
        /// </summary>
        public async Task RegisterUser()
        {
            try
            {
                if(CheckInternet())
                {
                    IsLoader = true;
                    GetValue();
                    
                    Utilities.Utility.EncryptString(deviceId);
                    // This local shadows the DateOfBirth property and stays empty. It is sent in
                    // quotes for three of the argument positions.
                    string DateOfBirth = string.Empty;
                    string IsolatedUserCode = AppResource.False;
                    // Every argument except IsolatedUserCode is wrapped in literal double quotes
                    // before UserRegistration builds the request. Because of
                    // ConfigureAwait(false), the code after this await may run off the UI thread.
                    var customerData = await amd.UserRegistration<UserRegistrationResponseModel>(Utilities.Utility.UserRegistration("\"" + DateOfBirth + "\"", "\"" + DateOfBirth + "\"", "\"" + Preferences.Get("EmailAddress", string.Empty) + "\"", "\"" + DateOfBirth + "\"", "\"" + SelectedDate.Year + "\"", "\"" + GenderValue + "\"", "\"" + ZipCode + "\"", IsolatedUserCode??"", "\"" + Preferences.Get("DeviceId", string.Empty) + "\"", "\"" + Preferences.Get("MobileNumber", string.Empty) + "\"")).ConfigureAwait(false);
                    if (customerData != null)
                    {
                        if (customerData.Data != null)
                        {
                            if (customerData.Data.CreateNewCustomer != null && customerData.Data.CreateNewCustomer.Customer != null && customerData.Data.CreateNewCustomer.Customer.Response != null)
                            {
                                // Only 200 and 202 are handled. Any other code leaves the page
                                // unchanged apart from hiding the loader.
                                switch (customerData.Data.CreateNewCustomer.Customer.Response.Code)
                                {
                                    case 200:
                                        {
                                            // Records the next step of the page flow before
                                            // navigating, so later launches can resume at
                                            // ValuesPack.
                                            Preferences.Set("PageFlow", (int)Utilities.Utility.PageFlow.ValuesPack);
                                            // Navigation is marshalled back to the UI thread
                                            // because this code may be running on a background
                                            // thread after the await above.
                                            MainThread.BeginInvokeOnMainThread(async () => {
                                                await PushAsync(new Views.ValuesPackView()).ConfigureAwait(false);
                                            });
                                        }break;
                                    case 202:
                                        {
                                            // Code 202 means the service rejected the email
                                            // address; the user stays on this page and sees the
                                            // EmailExist alert.
                                            DisplayAlertOkMessage = AppResource.EmailExist;
                                            IsAlertOk = true;
                                        }break;
                                }
                            }                           
                        }
                        else
                        {
                            // When the response carries no data and the Utility flag is set, the
                            // call is repeated once. Clearing the flag first keeps that retry from
                            // looping on its own; a second empty result shows the server-side
                            // message instead.
                            if (Utilities.Utility.RefereshTokkenhit)
                            {
                                Utilities.Utility.RefereshTokkenhit = false;
                                // The nested call runs its own finally block, so the loader is
                                // already hidden when control returns here.
                                await RegisterUser();
                            }
                            else
                            
                            {
                               
                                 IsAlertOk = true;
                                 DisplayAlertOkMessage = Utilities.Utility.ServerSideIssueMessage;

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, PageName, nameof(RegisterUser));
            }
            finally
            {
                IsLoader = false;
            }
        }




        /// <summary>
        /// Each read of the property below builds a new Command and stores it in this field.
        /// </summary>
        private Command floatingScannerCommand;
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
                        // Replaces the whole main page with a new navigation stack rooted at the
                        // scanner view, so Back cannot return to registration.
                        Application.Current.MainPage = new NavigationPage(new Views.DashboatdScannerView());
                    }
                    catch (Exception ex)
                    {
                        Utilities.Utility.GlobalError(ex);
                    }
                    finally
                    {
                        IsBusyTask = false;
                    }

                });
            }
        }

        private Command cMDSignUp;
        public Command CMDSignUp
        {
            get
            {
                // Runs as an async void delegate. IsBusyTask is held until RegisterUser finishes,
                // which blocks repeated sign-up taps during the request.
                return cMDSignUp = new Command(async () =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;

                    try
                    {
                        // Besides ValidateUserInput, this requires that the live zip check in the
                        // ZipCode setter is not currently showing an error.
                        if (ValidateUserInput() && IsZipErrorVisible == false)
                        {
                            await RegisterUser();
                        }
                    }
                    catch (Exception ex)
                    {
                        Utilities.Utility.GlobalError(ex, PageName, nameof(CMDSignUp));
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
                // Dismisses the shared OK alert and clears its text so that the next alert starts
                // empty.
                return commandOkPop = new Command(() =>
                {
                    if (IsBusyTask) return;
                    IsBusyTask = true;

                    try
                    {
                        IsAlertOk = false;
                        DisplayAlertOkMessage = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        Utilities.Utility.GlobalError(ex);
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
