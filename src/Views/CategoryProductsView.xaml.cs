/*
 * Product list page for one category: the product name and id are handed to the page's view model
 * (vm), which loads the list. Each constructor sets shared flags on Utility, lets the view model
 * set up its fields with ManageFields, then starts FetchExistingList on a background task. The
 * four-argument constructor also resets the view model's sort, colour and suggestion state for
 * brand mode first. The swipe handlers use vm.swipeViews so that starting a new swipe closes the
 * row left open by the previous one.
 */
using CommunityToolkit.Maui.Alerts;
using SOLNERIO.Helper;
using SOLNERIO.ViewModels;

using SOLNERIO.Utilities;
using SOLNERIO.Resources;
using SOLNERIO.Models;

namespace SOLNERIO.Views;

public partial class CategoryProductDetatilsView : ContentPage
{
     public CategoryProductDetatilsView (string productname, int id)
     {
          try
          {
               InitializeComponent();
               // The sorting flag lives on Utility, not on this page, so it is set to false here
               // to stop a value left by another page from carrying over.
               Utility.CategoriesViewShorting = false;
               vm.ManageFields(productname, id);
               // The fetch is not awaited, so the constructor returns and the page can show before
               // the list has loaded.
               Task.Run(async () =>
               {
                    await vm.FetchExistingList().ConfigureAwait(false);
               });
          }
          catch (Exception ex)
          {
               Utility.GlobalError(ex);
          }
     }
     public CategoryProductDetatilsView(string productname, int id, Boolean Vscore)
     {
          try
          {
               InitializeComponent();
               // Same steps as the two-argument constructor, except the shared sorting flag takes
               // the caller's value instead of false.
               Utility.CategoriesViewShorting = Vscore;
               vm.ManageFields(productname, id);
               Task.Run(async () =>
               {
                    await vm.FetchExistingList().ConfigureAwait(false);
               });
          }
          catch (Exception ex)
          {
               Utility.GlobalError(ex);
          }
     }
     public CategoryProductDetatilsView(string productname, int id, Boolean Vscore, Boolean BrandActivate)
     {
          try
          {
               InitializeComponent();
               Utility.CategoriesViewShorting = Vscore;
               Utility.CategoriesViewBrand = BrandActivate;
               // These brand-mode settings run before ManageFields, so any field that ManageFields
               // also sets ends up with ManageFields' value.
               if (Utility.CategoriesViewBrand)
               {
                    vm.SortingName = AppResource.DefaultText;
                    vm.BrandBorder = AppResource.CompanyBorder;
                    vm.BrandBackGround = AppResource.CompanyBackground;
                    vm.ParendBorder = AppResource.LightGray;
                    vm.ParentBackGround = AppResource.Gray;
                    vm.KeywordBorder = AppResource.LightGray;
                    vm.KeywordBackground = AppResource.Gray;
                    vm.Flag = "brand";
                    vm.IsSuggestionsVisible = false;
                    vm.IsNoSuggestionVisble = true;
                    vm.swipeViews = new List<SwipeView>();
                    vm.IsSorted = 0;
                    vm.IsVSorted = 0;
                    vm.SortIcon = AppResource.DefaultSortIcon;
                    vm.SortingName = AppResource.DefaultText;
                    vm.SortVScoreIcon = AppResource.DefaultSortIcon;
                    var stackcount = Constants.MasterNavigationStackCount;
                    vm.IsParentBrandVisible = false;
                    vm.IsKeywordVisible = true;
                    vm.SuggestionHeading = "Brand";
                    vm.BackgroundColour = AppResource.BtnBackgrund;
               }
               vm.ManageFields(productname, id);
               Task.Run(async () =>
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
               // Runs every time the page appears, so a store chosen on another page shows up on
               // return; an empty string is used when nothing has been saved.
               vm.SelectStore = Microsoft.Maui.Storage.Preferences.Get("StoreSelection", string.Empty);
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
               // With one row recorded, that row is closed and removed before the new swipe goes
               // on; with an empty list nothing happens.
               if (vm.swipeViews.Count == 1)
               {
                    vm.swipeViews[0].Close(animated: true);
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
               // The sender is cast to SwipeView; if the cast fails, the error goes to
               // GlobalError.
               var swipeView = (SwipeView)sender;
               // The row is recorded here so that the next swipe start can close it.
               vm.swipeViews.Add(swipeView);
          }
          catch (Exception ex)
          {
               Utility.GlobalError(ex);
          }
     }

}
