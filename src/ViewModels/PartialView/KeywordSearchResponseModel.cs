/*
 * Holds the state of a search panel with three mode buttons (keyword, category, company) and its
 * back and home commands. Each mode command reads its own border string to tell selected from
 * unselected. It then either highlights that button, greys the other two and sets SearchText and
 * the tap flags, or resets everything to the default. Both paths end by calling ManageViews, which
 * turns the flags into which of four sections is visible; the flags are plain fields, so
 * ManageViews must run after they change. Back and home pop the current page only when internet
 * access is reported.
 */
using System.Collections.ObjectModel;
using SOLNERIO.Models;

namespace SOLNERIO.ViewModels.PartialView
{
    public class KeywordSearchResponseModel : BaseViewModel
    {
        /// <summary>
        /// Replacing the whole collection raises CategoryListSource; adding or removing items is
        /// reported by the ObservableCollection itself.
        /// </summary>
        private ObservableCollection<CategoryListModel> categoryListSource;
        public ObservableCollection<CategoryListModel> CategoryListSource
        {
            get
            {
                return categoryListSource;
            }
            set
            {
                categoryListSource = value;
                OnPropertyChanged("CategoryListSource");
            }
        }

        private ObservableCollection<CompanyListModel> companyListSource;
        public ObservableCollection<CompanyListModel> CompanyListSource
        {
            get
            {
                return companyListSource;
            }
            set
            {
                companyListSource = value;
                OnPropertyChanged("CompanyListSource");
            }
        }

        private ObservableCollection<KeywordListModel> keywordListSource;
        public ObservableCollection<KeywordListModel> KeywordListSource
        {
            get
            {
                return keywordListSource;
            }
            set
            {
                keywordListSource = value;
                OnPropertyChanged("KeywordListSource");
            }
        }

        /// <summary>
        /// Border color kept as a string, which CommandCompany also compares: "LightGray" means
        /// unselected and "#deb248" selected, and any other value makes that command do nothing.
        /// </summary>
        private string companyBorder;
        public string CompanyBorder
        {
            get { return companyBorder; }
            set
            {
                companyBorder = value;
                OnPropertyChanged("CompanyBorder");
            }
        }

        /// <summary>
        /// Paired with CompanyBorder: "Gray" when unselected and "#0142a1" when selected; no
        /// command reads it back.
        /// </summary>
        private string companyBackGround;
        public string CompanyBackGround
        {
            get { return companyBackGround; }
            set
            {
                companyBackGround = value;
                OnPropertyChanged("CompanyBackGround");
            }
        }

        /// <summary>
        /// CommandCategory decides from this value alone whether to select or reset the category
        /// mode.
        /// </summary>
        private string categoryBorder;
        public string CategoryBorder
        {
            get { return categoryBorder; }
            set
            {
                categoryBorder = value;
                OnPropertyChanged("CategoryBorder");
            }
        }

        private string categoryBackGround;
        public string CategoryBackGround
        {
            get { return categoryBackGround; }
            set
            {
                categoryBackGround = value;
                OnPropertyChanged("CategoryBackGround");
            }
        }

        /// <summary>
        /// CommandKeyword decides from this value alone whether to select or reset the keyword
        /// mode.
        /// </summary>
        private string keywordBorder;
        public string KeywordBorder
        {
            get { return keywordBorder; }
            set
            {
                keywordBorder = value;
                OnPropertyChanged("KeywordBorder");
            }
        }

        private string keywordBackground;
        public string KeywordBackground
        {
            get { return keywordBackground; }
            set
            {
                keywordBackground = value;
                OnPropertyChanged("KeywordBackground");
            }
        }

        /// <summary>
        /// Label of the chosen mode, "Keyword", "Category" or "Company", or empty when none is
        /// chosen.
        /// </summary>
        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Default section, shown when IsKnownTapped is the only flag set.
        /// </summary>
        private bool isSearchVisible;
        public bool IsSearchVisible
        {
            get { return isSearchVisible; }
            set
            {
                isSearchVisible = value;
                OnPropertyChanged("IsSearchVisible");
            }
        }

        /// <summary>
        /// Set only by ManageViews, which makes at most one of the three mode sections visible at a
        /// time.
        /// </summary>
        private bool isKeywordSearchVisible;
        public bool IsKeywordSearchVisible
        {
            get { return isKeywordSearchVisible; }
            set
            {
                isKeywordSearchVisible = value;
                OnPropertyChanged("IsKeywordSearchVisible");
            }
        }

        private bool isCategorySearchVisible;
        public bool IsCategorySearchVisible
        {
            get { return isCategorySearchVisible; }
            set
            {
                isCategorySearchVisible = value;
                OnPropertyChanged("IsCategorySearchVisible");
            }
        }

        private bool isCompanySearchVisible;
        public bool IsCompanySearchVisible
        {
            get { return isCompanySearchVisible; }
            set
            {
                isCompanySearchVisible = value;
                OnPropertyChanged("IsCompanySearchVisible");
            }
        }

        /// <summary>
        /// True while a mode is selected; the reset branches of the mode commands hide it again.
        /// </summary>
        private bool isBackButtonVisible;
        public bool IsBackButtonVisible
        {
            get { return isBackButtonVisible; }
            set
            {
                isBackButtonVisible = value;
                OnPropertyChanged("IsBackButtonVisible");
            }
        }


        /// <summary>
        /// Plain fields, not notifying properties: changing them has no effect on screen until
        /// ManageViews runs.
        /// </summary>
        public bool IsCompanyTapped;

        public bool IsCategoryTapped;

        public bool IsKeywordTapped;

        /// <summary>
        /// Starts true so the first ManageViews call takes the default branch; each mode command
        /// leaves exactly one of the four flags true.
        /// </summary>
        public bool IsKnownTapped = true;

        /// <summary>
        /// Starts with all three buttons unselected and only the default section visible;
        /// ManageViews then takes its fourth branch, which sets the same visibility again.
        /// Exceptions are handed to Utility.GlobalError instead of propagating from here.
        /// </summary>
        public KeywordSearchResponseModel()
        {
            try
            {
                CompanyBorder = "LightGray";
                CompanyBackGround = "Gray";
                CategoryBorder = "LightGray";
                CategoryBackGround = "Gray";
                KeywordBorder = "LightGray";
                KeywordBackground = "Gray";
                SearchText = "";
                IsSearchVisible = true;
                IsKeywordSearchVisible = false;
                IsCategorySearchVisible = false;
                IsCompanySearchVisible = false;
                IsBackButtonVisible = false;
                ManageViews();
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex);
            }
        }

        /// <summary>
        /// Maps the four tap flags to the four visibility properties, and each branch needs exactly
        /// one flag true. Example: IsKeywordTapped true and the rest false leaves only
        /// IsKeywordSearchVisible true. Any other mix, such as no flag or two flags set, matches no
        /// branch and leaves visibility as it was.
        /// </summary>
        public void ManageViews()
        {
            try
            {
                if (IsKeywordTapped == true && IsCompanyTapped == false && IsCategoryTapped == false && IsKnownTapped == false)
                {
                    IsSearchVisible = false;
                    IsKeywordSearchVisible = true;
                    IsCategorySearchVisible = false;
                    IsCompanySearchVisible = false;
                }
                else if (IsKeywordTapped == false && IsCompanyTapped == true && IsCategoryTapped == false && IsKnownTapped == false)
                {
                    IsSearchVisible = false;
                    IsKeywordSearchVisible = false;
                    IsCategorySearchVisible = false;
                    IsCompanySearchVisible = true;
                }
                else if (IsKeywordTapped == false && IsCompanyTapped == false && IsCategoryTapped == true && IsKnownTapped == false)
                {
                    IsSearchVisible = false;
                    IsKeywordSearchVisible = false;
                    IsCategorySearchVisible = true;
                    IsCompanySearchVisible = false;
                }
                else if (IsKeywordTapped == false && IsCompanyTapped == false && IsCategoryTapped == false && IsKnownTapped == true)
                {
                    IsSearchVisible = true;
                    IsKeywordSearchVisible = false;
                    IsCategorySearchVisible = false;
                    IsCompanySearchVisible = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, "KeywordSearchResponseModel", "ManageViews");
            }
        }

        Command commandKeyword;
        /// <summary>
        /// Created on first read and reused afterwards. Trace: on the first tap the border is
        /// "LightGray", so it becomes "#deb248", SearchText becomes "Keyword", IsKeywordTapped
        /// alone is true, the back button shows and ManageViews shows only the keyword section. On
        /// a second tap the border is "#deb248", so all colors, SearchText and flags go back to the
        /// default and the default section shows.
        /// </summary>
        public Command CommandKeyword => commandKeyword ?? (commandKeyword = new Command(() =>
        {
            try
            {
                if (KeywordBorder == "LightGray")
                {
                    // Greying the other two buttons lets a single tap switch straight from
                    // category or company mode to keyword mode.
                    CompanyBorder = "LightGray";
                    CompanyBackGround = "Gray";
                    CategoryBorder = "LightGray";
                    CategoryBackGround = "Gray";
                    KeywordBorder = "#deb248";
                    KeywordBackground = "#0142a1";
                    SearchText = "Keyword";
                    IsKeywordTapped = true;
                    IsCategoryTapped = false;
                    IsCompanyTapped = false;
                    IsKnownTapped = false;
                    IsBackButtonVisible = true;
                    // Must come after the flag changes above, since ManageViews reads them.
                    ManageViews();
                }
                else if (KeywordBorder == "#deb248")
                {
                    CompanyBorder = "LightGray";
                    CompanyBackGround = "Gray";
                    CategoryBorder = "LightGray";
                    CategoryBackGround = "Gray";
                    KeywordBorder = "LightGray";
                    KeywordBackground = "Gray";
                    SearchText = "";
                    IsKeywordTapped = false;
                    IsCategoryTapped = false;
                    IsCompanyTapped = false;
                    IsKnownTapped = true;
                    IsBackButtonVisible = false;
                    ManageViews();
                }
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, "KeywordSearchResponseModel", "CommandKeyword");
            }
        }));

        Command commandCategory;
        /// <summary>
        /// Same select-or-reset toggle as CommandKeyword, keyed on CategoryBorder and setting
        /// SearchText to "Category".
        /// </summary>
        public Command CommandCategory => commandCategory ?? (commandCategory = new Command(() =>
        {
            try
            {
                if (CategoryBorder == "LightGray")
                {
                    CompanyBorder = "LightGray";
                    CompanyBackGround = "Gray";
                    CategoryBorder = "#deb248";
                    CategoryBackGround = "#0142a1";
                    KeywordBorder = "LightGray";
                    KeywordBackground = "Gray";
                    SearchText = "Category";
                    IsKeywordTapped = false;
                    IsCategoryTapped = true;
                    IsCompanyTapped = false;
                    IsKnownTapped = false;
                    IsBackButtonVisible = true;
                    ManageViews();
                }
                else if (CategoryBorder == "#deb248")
                {
                    CompanyBorder = "LightGray";
                    CompanyBackGround = "Gray";
                    CategoryBorder = "LightGray";
                    CategoryBackGround = "Gray";
                    KeywordBorder = "LightGray";
                    KeywordBackground = "Gray";
                    SearchText = "";
                    IsKeywordTapped = false;
                    IsCategoryTapped = false;
                    IsCompanyTapped = false;
                    IsKnownTapped = true;
                    IsBackButtonVisible = false;
                    ManageViews();
                }
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, "KeywordSearchResponseModel", "CommandCategory");
            }
        }));

        Command commandCompany;
        /// <summary>
        /// Same toggle keyed on CompanyBorder; the category button is greyed first here, but the
        /// end state matches the other commands.
        /// </summary>
        public Command CommandCompany => commandCompany ?? (commandCompany = new Command(() =>
        {
            try
            {
                if (CompanyBorder == "LightGray")
                {
                    CategoryBorder = "LightGray";
                    CategoryBackGround = "Gray";
                    CompanyBorder = "#deb248";
                    CompanyBackGround = "#0142a1";
                    KeywordBorder = "LightGray";
                    KeywordBackground = "Gray";
                    SearchText = "Company";
                    IsKeywordTapped = false;
                    IsCategoryTapped = false;
                    IsCompanyTapped = true;
                    IsKnownTapped = false;
                    IsBackButtonVisible = true;
                    ManageViews();
                }
                else if (CompanyBorder == "#deb248")
                {
                    CompanyBorder = "LightGray";
                    CompanyBackGround = "Gray";
                    CategoryBorder = "LightGray";
                    CategoryBackGround = "Gray";
                    KeywordBorder = "LightGray";
                    KeywordBackground = "Gray";
                    SearchText = "";
                    IsKeywordTapped = false;
                    IsCategoryTapped = false;
                    IsCompanyTapped = false;
                    IsKnownTapped = true;
                    IsBackButtonVisible = false;
                    ManageViews();
                }
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, "KeywordSearchResponseModel", "CommandCompany");
            }
        }));

        private Command cMDBackButton;
        /// <summary>
        /// IsBusyTask drops repeated taps while an earlier one is still awaiting, and the finally
        /// block clears it even after an exception. When internet access is reported the top page
        /// is popped; otherwise an alert is shown and the page stays.
        /// </summary>
        public Command CMDBackButton => cMDBackButton ?? (cMDBackButton = new Command(async () =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (Microsoft.Maui.Networking.Connectivity.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {

                    await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(false);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(Resources.AppResource.AlertText, Resources.AppResource.InternetError, Resources.AppResource.ok).ConfigureAwait(false);
                }

            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, "KeywordSearchResponseModel", "CMDBackButton");
            }
            finally
            {
                IsBusyTask = false;
            }
        }));

        private Command cMDHome;
        /// <summary>
        /// Runs the same steps as CMDBackButton: the busy guard, the internet check, then one
        /// PopAsync of the current page.
        /// </summary>
        public Command CMDHome => cMDHome ?? (cMDHome = new Command(async () =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {
                if (Microsoft.Maui.Networking.Connectivity.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {

                    await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(false);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(Resources.AppResource.AlertText, Resources.AppResource.InternetError, Resources.AppResource.ok).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Utilities.Utility.GlobalError(ex, "KeywordSearchResponseModel", "CMDHome");
            }
            finally
            {
                IsBusyTask = false;
            }
        }));

    }
}
