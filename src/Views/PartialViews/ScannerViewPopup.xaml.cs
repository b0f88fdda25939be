/*
 * Hosts a camera barcode scanner in a popup page and turns the first non-empty detection into
 * navigation. Each detection event flattens its results into one string and stores it in the
 * shared Constants.ScanText. On the main thread it pushes a SuccessfullScanResultView carrying
 * ItemId and that string. The flag field keeps this to one push per appearance, and OnAppearing
 * clears it.
 */
namespace SOLNERIO.Views.PartialViews;

using System;
using System.Collections.Generic;
using BarcodeScanner.Mobile;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using SOLNERIO.Helper;
using SOLNERIO.ViewModels.PartialView;
using static SOLNERIO.Utilities.Utility;

public partial class ScannerViewPopup : PopupPage
{
    /// <summary>
    /// Holds 0 while no result page has been pushed during the current appearance, and 1 after one
    /// has, which blocks further pushes.
    /// </summary>
    private int flag;

    public ScannerViewPopup()
    {
        try
        {
            this.InitializeComponent();
        }
        catch (Exception ex)
        {
            GlobalError(ex, "ScannerViewPopup", nameof(this.InitializeComponent));
        }
    }

    private void CameraView_OnDetected(object sender, OnDetectedEventArg e)
    {
        try
        {
            List<BarcodeResult> results = e.BarcodeResults;
            string resultstring = string.Empty;
            // Each pass overwrites the string, so only the last result survives, with its newlines
            // removed: results "A" then "B\n1" yield "B1".
            foreach (var result in results)
            {
                resultstring = result.DisplayValue.Replace("\n", "") ?? string.Empty;
            }

            Constants.ScanText = resultstring;
            // The flag is checked and set inside the same main-thread callback, so detections
            // queued before the first push runs cannot push a second page.
            MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (!string.IsNullOrEmpty(resultstring) && this.flag == 0)
                    {
                        this.flag = 1;
                        await Application.Current.MainPage.Navigation.PushAsync(new SuccessfullScanResultView(this.ItemId, resultstring)).ConfigureAwait(false);
                    }
                });
        }
        catch (Exception ex)
        {
            GlobalError(ex, "ScannerViewPopup", nameof(this.CameraView_OnDetected));
        }
    }

    /// <summary>
    /// The item_id given here is passed on to SuccessfullScanResultView together with the scanned
    /// text.
    /// </summary>
    public ScannerViewPopup(int item_id)
    {
        try
        {
            this.InitializeComponent();
            this.ItemId = item_id;
        }
        catch (Exception ex)
        {
            GlobalError(ex, "ScannerViewPopup", nameof(this.InitializeComponent));
        }
    }

    public int ItemId { get; set; }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Clearing the flag whenever the popup reappears lets the next scan navigate again.
        this.flag = 0;
    }
}
