using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using SOLNERIO.Services;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO
{
    /// <summary>
    /// The main application class for the SOLNERIO application.
    /// This class represents the entry point of the application and handles the application lifecycle events.
    /// </summary>
    public partial class App : Application
    {
        protected readonly GraphClient _client = new GraphClient();

        public App()
        {
            try
            {
                InitializeComponent();
                // Forces the light theme whatever the device setting is.
                Current!.UserAppTheme = AppTheme.Light;

                // set the pages
                MainPage = new NavigationPage(new DashboatdScannerView());
            }
            catch (Exception ex)
            {
                // A failure while building the first page is reported here, not thrown.
                Utility.GlobalError(ex, nameof(App), nameof(App));
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            try
            {
                // Per-launch state is cleared on every start, so no list, list id or note from the
                // previous session carries over.
                Preferences.Set("IsApplicationLaunched", true);
                Preferences.Set("LastSavedListText", string.Empty);
                Preferences.Set("LastListId", 0);
                Preferences.Set("LastNote", string.Empty);

                Utility.ManageFlowData();

                // The subscription check runs only for a returning client, and it is not awaited.
                if (Preferences.Get("ClientExistUser", false))
                {
                    Utility.CheckSubscriptionFromAdmin();
                }

                // App Center starts only after the steps above; if any of them throws, it is
                // skipped.
                AppCenter.Start("android={android-app-secret};" +
                                "ios={ios-app-secret}",
                    typeof(Analytics), typeof(Crashes));
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, nameof(App), nameof(OnStart));
            }
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
