/*
 * Code-behind for a product details page. The parameterized constructor stores its arguments,
 * passes them to the view model `vm`, and starts loading the existing list in the background. Each
 * time the page appears, a stored subscription flag sets score and rating visibility, and the
 * saved store selection is reloaded. The swipe handlers track the open SwipeView in
 * `vm.swipeViews` so that starting a new swipe closes the previous one.
 */
using CommunityToolkit.Maui.Alerts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SOLNERIO.Resources;
using SOLNERIO.Utilities;
using SOLNERIO.ViewModels;

namespace SOLNERIO.Views;

public partial class ProductDetails : ContentPage
{
    public string Productname { get; set; }
    public string Score { get; set; }
    public int ParentId { get; set; }
    public int PrimaryId { get; set; }
    public string Prefereed { get; set; }
    public string newscore = "0";
    public ProductDetails()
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
    public ProductDetails(string productname, string score, int parentId, int primaryId, string prefereed)
    {
        try
        {
            InitializeComponent();

            Productname = productname;
            Score = score;
            ParentId = parentId;
            PrimaryId = primaryId;
            Prefereed = prefereed;

            // `newscore` keeps its default "0" when Score equals AppResource.NotAvailable, so the
            // view model never receives that text as a score.
            if (Score != AppResource.NotAvailable)
            {
                newscore = Score;
            }
            vm.ManageFields(Productname, newscore, ParentId, PrimaryId, Prefereed);

            // The task is not awaited, so the constructor returns and the page can show before
            // FetchExistingList finishes.
            Task.Run(async () =>
            {
                await vm.FetchExistingList().ConfigureAwait(true);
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
            // When the stored flag is true, score and rating are shown and vm.IsSubscribed is
            // false; otherwise all three flip.
            if (Microsoft.Maui.Storage.Preferences.Get("IsSubscribed", false))
            {
                vm.IsVScoreVisible = true;
                vm.IsRatingVisible = true;
                vm.IsSubscribed = false;
            }
            else
            {
                vm.IsVScoreVisible = false;
                vm.IsRatingVisible = false;
                vm.IsSubscribed = true;
            }

            vm.SelectStore = Microsoft.Maui.Storage.Preferences.Get("StoreSelection", String.Empty);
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
            // If one swipe is still tracked, it is closed with animation and dropped before the
            // new swipe proceeds.
            if (vm.swipeViews.Count == 1)
            {
                vm.swipeViews[0].Close(true);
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
            // The cast assumes this handler is attached only to SwipeView controls.
            SwipeView currentswipeview = (SwipeView)sender;
            vm.swipeViews.Add(currentswipeview);
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }
}
