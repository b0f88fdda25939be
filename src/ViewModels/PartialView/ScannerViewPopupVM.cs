/*
 * Provides the close command for a scanner popup. CMDBack removes the top Mopups popup and then
 * pops the page beneath it from the main page's navigation stack, so one tap leaves both.
 */
using CommunityToolkit.Maui.Core;
using Mopups.Services;
using SOLNERIO.Utilities;

namespace SOLNERIO.ViewModels.PartialView
{
    public class ScannerViewPopupVM
    {
        private readonly IPopupService popupService;

        public ScannerViewPopupVM()
        {
            
        }

        private Command cMDBack;
        public Command CMDBack => cMDBack ?? (cMDBack = new Command(async () =>
        {
            try
            {
                await MopupService.Instance.PopAsync(true);
                await Application.Current.MainPage.Navigation.PopAsync(true);
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "ScannerViewPopupVM", "CMDBack");
            }
        }));
    }
}
