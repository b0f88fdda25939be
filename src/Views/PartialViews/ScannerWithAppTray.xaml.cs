/*
 * Embeds the camera barcode scanner as a reusable view rather than a popup page. Each detection
 * event reduces its results to a single string and writes it to the shared
 * Helper.Constants.ScanText, where other code can read it. The view itself does not navigate; any
 * constructor-supplied ItemId is only stored.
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
using SOLNERIO.ViewModels.PartialView;
using static SOLNERIO.Utilities.Utility;

public partial class ScannerWithAppTray : ContentView
{
    private int flag;

    public ScannerWithAppTray()
    {
        this.InitializeComponent();
    }

    private void CameraView_OnDetected(object sender, OnDetectedEventArg e)
    {
        try
        {
            List<BarcodeResult> results = e.BarcodeResults;
            string resultstring = string.Empty;
            // As in the popup, every result overwrites the previous one, so the last detected
            // value wins and its newline characters are stripped.
            foreach (var result in results)
            {
                resultstring = result.DisplayValue.Replace("\n", "") ?? string.Empty;
            }

            Helper.Constants.ScanText = resultstring;
            MainThread.BeginInvokeOnMainThread(() =>
            {
            });
        }
        catch (Exception ex)
        {
            GlobalError(ex, "ScannerViewPopup", nameof(this.CameraView_OnDetected));
        }
    }

    /// <summary>
    /// Failures during initialisation are reported through GlobalError instead of propagating to
    /// the caller.
    /// </summary>
    public ScannerWithAppTray(int item_id)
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
}
