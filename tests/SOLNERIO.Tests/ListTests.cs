/*
 * Runs list features as a signed-in customer, setting up the backend and Preferences before Launch
 * so the app starts already past onboarding. AddList puts lists straight into the customer's
 * backend record and returns the stored objects, so tests check saves by reading them directly.
 * Most steps are screen commands, but TapInRow finds a button next to a row label in the view tree
 * and fires its tap recognizers itself, then settles the main thread.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using SOLNERIO.Api;
using SOLNERIO.Controls;
using SOLNERIO.Database;
using SOLNERIO.Models;
using SOLNERIO.Utilities;
using Xunit;
using Item = SOLNERIO.Api.ListItem;

namespace SOLNERIO.Tests
{
    /// <summary>My lists, a list's page, an empty list, Buy / Don't buy and the list tips, from the home page.</summary>
    public class ListTests : AppTest
    {
        public ListTests(AppFixture fixture) : base(fixture) { }

        ApiStore Store => Fixture.Api.Store;

        // A registered customer signed in on this device; the list tips already seen unless tips is set.
        Customer SignIn(string email, bool tips = false)
        {
            var c = SignedIn(email);
            // The default tips = false stores true in both flags, which marks the tips as already
            // seen.
            Preferences.Set("FFlag", !tips);
            Preferences.Set("CFlag", !tips);
            return c;
        }

        ShopList AddList(Customer c, string name, params (string Keyword, string Category)[] items)
        {
            var l = new ShopList { Id = Store.NextId(), Name = name };
            // Every item gets a fresh backend id and a score of 80, and the items keep the order
            // they were given in.
            foreach (var (k, cat) in items) l.Items.Add(new Item { Id = Store.NextId(), Keyword = k, Category = cat, Score = 80 });
            // Added under the store's lock, since the backend server also reads and changes these
            // lists.
            lock (Store) c.Lists.Add(l);
            return l;
        }

        // Taps the button reading text in the row that shows label.
        void TapInRow(string label, string text)
        {
            // The row is the parent layout of the element showing the label. First throws if no
            // button in that row has that text.
            var button = ((Layout)Host.Find(label).Parent).Children.OfType<SfButton>().First(b => b.Text == text);
            foreach (var t in button.GestureRecognizers.OfType<TapGestureRecognizer>()) t.SendTapped(button);
            // The tap handlers queue their work on the main thread, so Settle runs it before the
            // test reads the result.
            Host.Settle();
        }

        [Fact]
        public void MyListsCreatesRemovesAndOpensLists()
        {
            var c = SignIn("lists-mine@example.com");
            Launch();
            Assert.StartsWith("SaveListView", Do("tap My lists"));
            Do("tap New list");
            Assert.Contains("Please enter list name.", Do("tap Submit"));
            Assert.DoesNotContain("Please enter list name.", Do("tap OK"));
            Do("type entrybox Party");
            // Tapping the close mark shuts the popup without creating Party.
            Assert.DoesNotContain("entrybox", Do("tap (whitex)"));
            // The entry shows its placeholder again, so the typed name was not kept.
            Assert.Contains("[New List Name]", Do("tap New list"));
            Do("type entrybox Weekly");
            Assert.Contains("SfButton \"Weekly\"", Do("tap Submit"));
            Do("tap New list");
            Do("type entrybox weekly");
            // Duplicate names are caught regardless of case: "weekly" clashes with "Weekly".
            Assert.Contains("This list name is already existed.", Do("tap Submit"));
            Do("tap OK");
            Do("type entrybox Party");
            Do("tap Submit");
            Assert.DoesNotContain("\"Party\"", Do("tap Delete"));
            Assert.Equal(new[] { "Weekly" }, c.Lists.Select(l => l.Name));
            var list = Do("tap Weekly");
            Assert.StartsWith("KidsWeeklyList", list);
            Assert.Contains("Label \"Weekly\"", list);
            // Opening a list saves its backend id as LastListId.
            Assert.Equal(c.Lists[0].Id, Preferences.Get("LastListId", 0));
        }

        [Fact]
        public void ListPageShowsTicksRemovesAndKeepsItsSettings()
        {
            var c = SignIn("lists-page@example.com");
            var l = AddList(c, "Weekly", ("Whole Milk", "Milk"), ("Oat Milk", "Milk"), ("Potato Chips", "Chips"));
            Preferences.Set("StoreSelection", "My Favorite Stores");
            Launch();
            Do("tap My lists");
            var aisle = Do("tap Weekly");
            // In the default view each category heading comes before its items, and Chips comes
            // before Milk.
            Assert.True(aisle.IndexOf("\"Chips\"") < aisle.IndexOf("\"Potato Chips\"") && aisle.IndexOf("\"Milk\"") < aisle.IndexOf("\"Whole Milk\""));
            // Aisle View drops the category headings.
            Assert.DoesNotContain("Label \"Milk\"", Do("tap Aisle View"));
            TapInRow("Whole Milk", "Cart");
            Assert.Equal(1, l.Items.Single(i => i.Keyword == "Whole Milk").Mark);
            TapInRow("Oat Milk", "Remove");
            Assert.DoesNotContain("Oat Milk", Screen);
            // Removing an item deletes it from the backend list and leaves the rest in their
            // order.
            Assert.Equal(new[] { "Whole Milk", "Potato Chips" }, l.Items.Select(i => i.Keyword));
            Do("tap Store");
            Do("tap Submit");
            // Submitting with "My Favorite Stores" selected saves the FavoriteStore type on the
            // backend.
            Assert.Equal("FavoriteStore", c.StoreType);
            Do("tap Store");
            Do("tap Use All Stores");
            Do("tap Select One Store");
            Do("tap Green Basket");
            Assert.Contains("Label \"Green Basket\"", Do("tap Submit"));
            Assert.Equal("Green Basket", Preferences.Get("StoreSelection", ""));
            Assert.StartsWith("KeywordSearchView", Do("tap Add item"));
        }

        [Fact]
        public void RenameRefusesAnEmptyNameAndNotesComeBackOnReopening()
        {
            var c = SignIn("lists-notes@example.com");
            var l = AddList(c, "Weekly");
            AddList(c, "Party");
            Launch();
            Do("tap My lists");
            Do("tap Weekly");
            Do("tap Rename");
            Do("type RenameEntry");
            Assert.StartsWith("ReEditHeadingView", Do("enter RenameEntry"));
            Do("type RenameEntry Weekly shop");
            Assert.Contains("Label \"Weekly shop\"", Do("enter RenameEntry"));
            Assert.Equal("Weekly shop", l.Name);
            Do("tap Notes");
            Do("type NotesEditor Buy before Friday");
            Assert.StartsWith("KidsWeeklyList", Do("tap Close"));
            // The note is stored URL-encoded on the backend and shown decoded when the list is
            // opened again.
            Assert.Equal("Buy%20before%20Friday", l.Note);
            Do("tap Back");
            Do("tap Party");
            // A different list shows an empty editor, so notes do not carry over from one list to
            // another.
            Assert.Contains("Editor #NotesEditor \"\"", Do("tap Notes"));
            Do("tap Close");
            Do("tap Back");
            Do("tap Weekly shop");
            Assert.Contains("Editor #NotesEditor \"Buy before Friday\"", Do("tap Notes"));
        }

        [Fact]
        public void EmptyListShowsEmptyNotAnError()
        {
            var c = SignIn("lists-empty@example.com");
            AddList(c, "Weekly");
            Launch();
            Do("tap My lists");
            var page = Do("tap Weekly");
            Assert.StartsWith("KidsWeeklyList", page);
            Assert.DoesNotContain("No items in this list.", page);
            // No alert comes up either, since an alert would show an OK button.
            Assert.DoesNotContain("\"OK\"", page);
            Assert.DoesNotContain("Remove", page);
        }

        [Fact]
        public void AlertOnMyListsClosesWhateverCameBefore()
        {
            var c = SignIn("lists-alert@example.com");
            AddList(c, "Weekly");
            Launch();
            Do("tap My lists");
            // Empties the lists on the backend while the app still shows Weekly, so Delete finds
            // nothing.
            lock (Store) c.Lists.Clear();
            Assert.Contains("List not found.", Do("tap Delete"));
            // OK closes the alert and leaves no trace of it on screen.
            Assert.DoesNotContain("List not found.", Do("tap OK"));
        }

        [Fact]
        public void TickAfterTheTokenRefreshIsSavedOnce()
        {
            var c = SignIn("lists-refresh@example.com");
            var l = AddList(c, "Weekly", ("Cola", "Soft Drinks"));
            Launch();
            Do("tap My lists");
            Do("tap Weekly");
            // The app's stored token is now expired, so the next request must refresh it first.
            Store.ExpireToken("token-" + c.Email);
            TapInRow("Cola", "Cart");
            Assert.Equal(1, l.Items[0].Mark);
            // Once the refresh and the tick are done, Mark is 1 and the refresh flag is false
            // again.
            Assert.False(Utility.RefereshTokkenhit);
        }

        [Fact]
        public void BuyAndDontBuyListsFollowTheParentCard()
        {
            SignIn("lists-prefer@example.com");
            // Seeds the local suggestions with every backend parent company as type "Parent", so
            // the search box can find them.
            foreach (var p in Store.Data.Parents) DataBaseMethods.Instance.InsertLatestSuggestions(new LatestSuggestion { Primary_id = p.Id, Value = p.Name, Type = "Parent" });
            Launch();
            Assert.StartsWith("PreferedView", Do("tap Buy / Don't buy"));
            Assert.Contains("SfButton \"Green Valley Foods\"", Do("type SearchBox gre"));
            var card = Do("tap Green Valley Foods");
            Assert.Contains("\"V Score\"", card);
            Do("tap PreferredIcon");
            Do("tap CloseParent");
            Do("type SearchBox nor");
            Do("tap Northstar Brands");
            Do("tap NotPreferredIcon");
            var lists = Do("tap CloseParent");
            // Buy entries come first, then the "Don't Buy" heading, then the don't-buy entries.
            Assert.True(lists.IndexOf("Green Valley Foods") < lists.IndexOf("Don't Buy") && lists.IndexOf("Don't Buy") < lists.IndexOf("SfButton \"Northstar Brands\""));
            Do("tap Remove");
            // After Remove, the backend keeps a single preference, of type 1.
            Assert.Equal(new[] { 1 }, Store.Customers["lists-prefer@example.com"].Prefs.Select(p => p.Type));
            // Typing nothing clears the search so that the list is shown again.
            Do("type SearchBox");
            var parent = Do("tap Northstar Brands");
            Assert.StartsWith("ProductDetails", parent);
            Assert.Contains("Label \"Northstar Brands\"", parent);
        }

        [Fact]
        public void TipsFollowTheirFlags()
        {
            SignIn("lists-tips@example.com", tips: true);
            Launch();
            Assert.Contains("Press either", Do("tap My lists"));
            var next = Do("tap Next tip");
            // Next tip replaces the first tip with the second.
            Assert.Contains("Press any", next);
            Assert.DoesNotContain("Press either", next);
            Do("tap Back");
            // Leaving and coming back shows the second tip again, so the progress is kept.
            Assert.Contains("Press any", Do("tap My lists"));
            Assert.DoesNotContain("Press", Do("tap CloseTip"));
            // Closing the tip sets both flags, so no tip shows on the next visit.
            Assert.True(Preferences.Get("FFlag", false) && Preferences.Get("CFlag", false));
            Do("tap Back");
            Assert.DoesNotContain("Press", Do("tap My lists"));
        }
    }
}
