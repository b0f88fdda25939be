/*
 * Checks the ground every user flow stands on: a compiled XAML view that finds its named elements
 * and binds to its context, the local SQLite suggestion table placed in the fixture's app-data
 * folder, and how GraphClient handles an expired or unknown access token. The token tests plant
 * tokens straight into the shared backend store and run a saved-list request through Wait, so the
 * main thread keeps turning while the request is pending.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using SOLNERIO.Api;
using SOLNERIO.Database;
using SOLNERIO.Models;
using SOLNERIO.Services;
using SOLNERIO.Utilities;
using SOLNERIO.Views;
using SOLNERIO.Views.PartialViews;
using Xunit;

namespace SOLNERIO.Tests
{
    /// <summary>What every job rests on: XAML loading, the local database, the backend setting and the token refresh.</summary>
    public class GroundTests : AppTest
    {
        public GroundTests(AppFixture fixture) : base(fixture) { }

        /// <summary>
        /// Gives the view only NewListName, starting at "Weekly", which makes a two-way binding
        /// visible in both directions.
        /// </summary>
        public sealed class ListName { public string NewListName { get; set; } = "Weekly"; }

        [Fact]
        public void XamlViewGetsItsNamedElementsAndBindings()
        {
            Launch();
            var context = new ListName();
            var view = new AddToListView { BindingContext = context };
            var entry = Assert.IsType<Entry>(view.FindByName("entrybox"));
            Assert.Equal("Weekly", entry.Text);
            entry.Text = "Party";
            Assert.Equal("Party", context.NewListName);
        }

        [Fact]
        public void SuggestionsAreKeptInTheAppDataFolder()
        {
            var db = Utility.SQLiteProvider.GetSQLitePath();
            // The fixture points XDG_DATA_HOME at its temporary folder, so the database file must
            // lie inside it.
            Assert.StartsWith(Fixture.AppData, db.DatabasePath);
            DataBaseMethods.Instance.InsertLatestSuggestions(new LatestSuggestion { Primary_id = 9001, Value = "Zebra Foods", Type = "parent" });
            // The lowercase term "zebra" still finds "Zebra Foods".
            Assert.Contains(DataBaseMethods.Instance.GetPreferred("zebra"), s => s.Primary_id == 9001);
            // A row stored with type "parent" is not returned when asking for type "brand".
            Assert.DoesNotContain(DataBaseMethods.Instance.LatestSuggetion("zebra", "brand"), s => s.Primary_id == 9001);
        }

        [Fact]
        public void ExpiredTokenIsRefreshed()
        {
            Launch();
            var store = Fixture.Api.Store;
            lock (store)
            {
                store.Customers["refresh@example.com"] = new Customer { Id = store.NextId(), Email = "refresh@example.com" };
                store.Tokens["expired-token"] = new TokenRec("refresh@example.com", store.Now.AddMinutes(-1));
            }
            Preferences.Set("AccessToken", "expired-token");

            var first = Wait(new GraphClient().FetcheSavedList<object>(Utility.FetchedSavedList()));

            // The first request fails with Unauthenticated, but the token is renewed while it
            // runs.
            Assert.Equal("Unauthenticated.", first.Errors[0].Message);
            var renewed = Preferences.Get("AccessToken", "");
            Assert.NotEqual("expired-token", renewed);
            Assert.True(Utility.RefereshTokkenhit);
            // The renewed token is kept in Preferences, so a second request goes through with no
            // errors.
            Assert.Empty(Wait(new GraphClient().FetcheSavedList<object>(Utility.FetchedSavedList())).Errors);
        }

        [Fact]
        public void UnknownTokenSignsOut()
        {
            Launch();
            Preferences.Set("AccessToken", "forged-token");
            Preferences.Set("PageFlow", 5);

            Wait(new GraphClient().FetcheSavedList<object>(Utility.FetchedSavedList()));
            Host.Settle();

            // A token the backend never issued signs out: PageFlow is removed, WFlag is set, and
            // the app returns to the home page.
            Assert.False(Preferences.ContainsKey("PageFlow"));
            Assert.True(Preferences.Get("WFlag", false));
            Assert.IsType<DashboatdScannerView>(((NavigationPage)Application.Current.MainPage).CurrentPage);
        }
    }
}
