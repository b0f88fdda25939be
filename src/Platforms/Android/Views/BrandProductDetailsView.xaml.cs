/*
 * Code-behind for a MAUI page that binds to a new BrandProductDetailsVM and passes taps and speech
 * input to it. A tap disables the tapped view and starts the view model's scanning command. The
 * speak button toggles voice search: pressing it while idle starts Listen, which creates the
 * shared token source, and pressing it while listening cancels that token.
 */
using SOLNERIO.ViewModels;
using SOLNERIO.CustomControls;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SOLNERIO.Services.DbModels;
using SOLNERIO.Services;
using SOLNERIO.ApiModels.ListApiModels;
using CommunityToolkit.Maui.Platform;
using BarcodeScanner.Mobile.Maui;
using SOLNERIO.ApiModels.UserApiModels;
using System.Linq.Expressions;
using SOLNERIO.Activities;
using SOLNERIO.ApiModels.ScanInventory;
using SOLNERIO.ApiModels.BarcodeScanApi;
using Microsoft.Maui.Media;
using CommunityToolkit.Maui.Media;
using System.Globalization;

namespace SOLNERIO.Views;

/// <summary>
/// Specifies the <see cref="BrandProductDetailsView" />.
/// </summary>
public partial class BrandProductDetailsView : ContentPage
{
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="BrandProductDetailsView"/> class.
    /// </summary>
    public BrandProductDetailsView()
    {
        InitializeComponent();
        // The view model is created before it is set as the binding context.
        vm=new BrandProductDetailsVM();
        NavigationPage.SetHasNavigationBar(this, false);
       this.Title = "BrandProductDetailsView";
        this.BindingContext = vm;
       

    }
    #endregion



    /// <summary>
    /// The TapGestureRecognizer_Tapped.
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/>.</param>
    /// <param name="e">The e<see cref="TappedEventArgs"/>.</param>
    void TapGestureRecognizer_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        // Disabling the tapped view blocks repeat taps, but a sender that is not a View still
        // starts scanning.
        var img = sender as View;
        if (img != null)
            img.IsEnabled = false;
        vm.BeginScanningCommand.Execute(null);
    }
    /// <summary>
    /// Listen replaces this for each session, and the button handler cancels it to stop an active
    /// session.
    /// </summary>
    CancellationTokenSource cts;

    void OnSpeakNowButtonClicked(System.Object sender, System.EventArgs e)
    {
        if (SpeechToText.Default.IsListening)
        {
            cts.Cancel();
            return;
        }
        Listen();
    }
    async Task Listen()
    {
        // A new source is needed each time because a cancelled token cannot be reused.
        cts = new CancellationTokenSource();

        var isAuthorized = await SpeechToText.Default.RequestPermissions();

        if (isAuthorized)
        {
            try
            {
                SpeechToTextResult recognitionResult = await SpeechToText.Default.ListenAsync(
                    CultureInfo.CreateSpecificCulture("en-US"), new Progress<string>(partialText =>
                    {
                        // Progress callbacks may not arrive on the UI thread, so the bound text is
                        // set through the dispatcher.
                        Dispatcher.DispatchAsync(() => { vm.ListenToSearch = partialText; });
                    }), cts.Token);

                // A successful result becomes the applied search, closes the voice popup and runs
                // the product search.
                if (recognitionResult.IsSuccessful)
                {
                    vm.SeachApplied = recognitionResult.Text;
                    vm.IsVoiceToSearchPopup = false;
                    vm.CommandProductSearchResult.Execute(null);
                    vm.StoreDetailVM.DisableMainGrid = false;
                }
                else
                {
                    // Any unsuccessful result clears the applied search.
                    vm.SeachApplied = string.Empty;

                }
            }
            catch (Exception ex)
            {

            }
        }
        else
        {
            vm.ListenToSearch = "Failed to authorise request ";

        }
    }

  
}
