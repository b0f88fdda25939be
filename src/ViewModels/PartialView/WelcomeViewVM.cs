/*
 * Backs the welcome view's register button. With internet access it stores true under the "WFlag"
 * preference and pushes the sign-up page through the base view model's PushAsync. Without access
 * it shows the localized internet error alert instead.
 */
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.ViewModels.PartialView
{
    public class WelcomeViewVM : BaseViewModel
    {
        public WelcomeViewVM()
        {
        }

        private Command commandRegister;
        public Command CommandRegister => commandRegister ?? (commandRegister = new Command(async () =>
        {
            try
            {
                if (Microsoft.Maui.Networking.Connectivity.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    // The flag is saved before the navigation starts, so it stays set even if the
                    // push fails.
                    Microsoft.Maui.Storage.Preferences.Set("WFlag", true);

                    await PushAsync(new SignUpView()).ConfigureAwait(false);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.InternetError, AppResource.ok).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "WelcomeViewVM", "CommandRegister");
            }
        }));
    }
}
