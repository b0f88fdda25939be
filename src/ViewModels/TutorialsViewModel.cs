/*
 * Opens a fixed video playlist in the external browser as soon as it is constructed, without
 * awaiting the call. Its two commands replace the app's root page with a new NavigationPage around
 * DashboatdScannerView, the back command only when the device reports internet access.
 */
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.ViewModels;

public class TutorialsViewModel : ListsViewModel
{

    public TutorialsViewModel()
    {
        Browser.OpenAsync("https://www.youtube.com/playlist?list=EXAMPLE_PLAYLIST_ID");
    }

    /// <summary>
    /// Plain backing field with no change notification, so bindings do not see later assignments.
    /// </summary>
    private string veebsYouTube;

    public string VeebsYouTube
    {
        get { return veebsYouTube; }
        set { veebsYouTube = value; }
    }

    private Command floatingScannerCommand;
    public Command FloatingScannerCommand
    {
        get => floatingScannerCommand = new Command(() =>
        {
            if (IsBusyTask) { return; }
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

        });
    }

    private Command cMDBackButton;
    public Command CMDBackButton
    {
        get => cMDBackButton = new Command(() =>
        {
            try
            {
                // The internet check runs before the busy guard, so an offline tap shows the alert
                // even while another command is running. The page swap is posted to the main
                // thread, and the finally block clears IsBusyTask right after posting, not after
                // the swap.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    IsAlertOk = true;
                    DisplayAlertOkMessage = AppResource.InternetError;
                    return;
                }
                if (IsBusyTask) { return; }
                IsBusyTask = true;
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());

                });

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
        });
    }

}
