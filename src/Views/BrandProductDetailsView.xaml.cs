/*
 * Shows a product's details: the parameterized constructor stores the values, turns an unavailable
 * score into "0", passes them to vm.ManageFields and then queues vm.FetchExistingList on the main
 * thread. Each time the page appears, the saved subscription flag sets which fields vm shows, and
 * the saved store selection is copied into vm. The swipe handlers keep at most one tracked swipe
 * view open. Exceptions are routed to Utility.GlobalError, except in the tap handler.
 */
using Microsoft.Maui.Controls;
using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using System.Collections.Generic;
using SOLNERIO.ViewModels;
using SOLNERIO.Utilities;
using SOLNERIO.Resources;

namespace SOLNERIO.Views;

[XamlFilePath("Views\\BrandProductDetailsView.xaml")]
public partial class BrandProductDetailsView : ContentPage
{
	public string Productname { get; set; }
	public string Score { get; set; }

	public string ParentName { get; set; }
	public int ParentId { get; set; }
	public int PrimaryId { get; set; }
	public string Prefereed { get; set; }

	/// <summary>
	/// vm receives this "0" whenever Score equals AppResource.NotAvailable.
	/// </summary>
	public string newscore = "0";

    public BrandProductDetailsView()
	{
        try
        {
            InitializeComponent();
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }
	public BrandProductDetailsView(string productname, string score, string parent, int parentId, int primaryId, string prefereed)
	{
        try
        {
            InitializeComponent();
            Productname = productname;
            Score = score;
            ParentName = parent;
            ParentId = parentId;
            PrimaryId = primaryId;
            Prefereed = prefereed;
            if (Score != AppResource.NotAvailable)
            {
                newscore = Score;
            }

            vm.ManageFields(Productname, ParentName, newscore, ParentId, PrimaryId, Prefereed);
            // The fetch is queued, not awaited, so the constructor returns before the list loads,
            // and an exception inside the lambda escapes the surrounding catch.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await vm.FetchExistingList().ConfigureAwait(false);
            });
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            if (Preferences.Get("IsSubscribed", false))
            {
                vm.IsVScoreVisible = true;
                vm.IsRatingVisible = true;
                // IsSubscriped always takes the opposite value of the two visibility flags.
                vm.IsSubscriped = false;
            }
            else
            {
                vm.IsVScoreVisible = false;
                vm.IsRatingVisible = false;
                vm.IsSubscriped = true;
            }
            vm.SelectStore = Preferences.Get("StoreSelection", string.Empty);
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }

    private void SwipeView_SwipeStarted(object sender, SwipeStartedEventArgs e)
    {
        try
        {
            // With exactly one tracked entry, starting a new swipe closes and forgets the earlier
            // one, and SwipeEnded then adds the new one.
            if (vm.swipeViews.Count == 1)
            {
                vm.swipeViews[0].Close();
                vm.swipeViews.Remove(vm.swipeViews[0]);
            }
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }

    private void SwipeView_SwipeEnded(object sender, SwipeEndedEventArgs e)
    {
        try
        {
            var swipeView = (SwipeView)sender;
            vm.swipeViews.Add(swipeView);
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Setting a new root NavigationPage drops the current stack, so Back cannot return to this
        // page.
        Application.Current.MainPage = new NavigationPage(new DashboatdScannerView());
    }
}
