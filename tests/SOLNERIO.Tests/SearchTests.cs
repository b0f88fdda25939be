/*
 * Exercises keyword search, the parent, brand, category and keyword result pages, and the
 * categories page, by issuing text commands and reading the returned screen text. List order is
 * checked by comparing the positions At finds for quoted names. SignIn launches the app once
 * before the customer is signed in and once after. WithMoreKeywords adds 21 keywords, products and
 * entities to the shared store data for one test, and removes them in a finally block so later
 * tests see the data unchanged.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Plugin.InAppBilling;
using SOLNERIO.Api;
using SOLNERIO.ViewModels;
using Xunit;

namespace SOLNERIO.Tests
{
    // Search, the result pages (parent, brand, category, keyword) and categories, from the home page as a person uses them.
    public class SearchTests : AppTest
    {
        public SearchTests(AppFixture fixture) : base(fixture) { }

        /// <summary>
        /// Besides reading data, the store object serves as the lock around changes to its lists.
        /// </summary>
        ApiStore Api => Fixture.Api.Store;

        // A customer signed in on this phone, whose sign-up page already filled the local suggestions from the backend.
        Customer SignIn(string email)
        {
            // The first launch and the Profile tap happen before sign-in. The second launch starts
            // the app again with the account present.
            Launch();
            Do("tap Profile");
            var c = SignedIn(email);
            Launch();
            return c;
        }

        string Search(string text)
        {
            // The search page is opened only when it is not already on top, so repeated searches
            // reuse the same page.
            if (!Screen.StartsWith("KeywordSearchView")) Do("tap Search");
            Do("type SearchBoxEntry " + text);
            // Pressing enter runs the search, and the resulting screen text is returned.
            return Do("enter SearchBoxEntry");
        }

        /// <summary>
        /// Searches for the name inside double quotes, so "Milk" is not found within "Whole Milk".
        /// Missing text gives -1, which fails the &gt; 0 checks.
        /// </summary>
        static int At(string screen, string text) => screen.IndexOf('"' + text + '"');

        // Twenty-one more Sunny Farms milk keywords, so the brand's, its parent's and Milk's keyword lists run to a second page.
        void WithMoreKeywords(Action test)
        {
            // Builds ids 901 to 921 named Kw 01 to Kw 21, each with 9532 as its last argument.
            var kws = Enumerable.Range(1, 21).Select(i => new Keyword(900 + i, $"Kw {i:00}", 9532)).ToList();
            // Each product code is 999 followed by the keyword id, for example 999901 for Kw 01.
            var ps = kws.Select(k => new Product("999" + k.Id, k.Name, 11, 9532, k.Id, 50, 1)).ToList();
            var es = kws.Select(k => new Entity("Keyword", k.Id, k.Name, 50, 0, "", 9532, "Milk", 1)).ToList();
            // All three lists change under the store lock in one step.
            lock (Api) { Api.Data.Keywords.AddRange(kws); Api.Data.Products.AddRange(ps); Api.Entities.AddRange(es); }
            try { test(); }
            finally { lock (Api) { kws.ForEach(k => Api.Data.Keywords.Remove(k)); ps.ForEach(p => Api.Data.Products.Remove(p)); es.ForEach(e => Api.Entities.Remove(e)); } }
        }

        [Fact]
        public void KeywordSearchSuggestsMatchesFiltersAndSorts()
        {
            SignIn("find@example.com");
            Do("tap Search");
            Do("type SearchBoxEntry mil");
            // Typing without pressing enter fills the Suggestions picker with matching names.
            Assert.Contains("Whole Milk", ((Picker)Host.Find("Suggestions")).Items);
            var s = Search("milk");
            Assert.Contains("Best matches", s);
            Assert.True(At(s, "Milk") > 0 && At(s, "Whole Milk") > 0);
            // A term with no match shows the empty-result message.
            Assert.Contains("No products match your search.", Search("zzqx"));
            Do("type SearchBoxEntry apex");
            s = Do("tap Company");
            Assert.True(At(s, "Apex Cola") > 0 && At(s, "Apex Consumer Group") > 0);
            s = Do("tap Sort by score");
            // Sorting by score puts Apex Consumer Group ahead of Apex Cola.
            Assert.True(At(s, "Apex Consumer Group") < At(s, "Apex Cola"));
            Do("type SearchBoxEntry milk");
            s = Do("tap Keyword");
            // The Keyword filter lists Oat Milk first, and after the second Sort by name tap Whole
            // Milk comes first.
            Assert.True(At(s, "Oat Milk") < At(s, "Whole Milk"));
            Do("tap Sort by name");
            s = Do("tap Sort by name");
            Assert.True(At(s, "Whole Milk") < At(s, "Oat Milk"));
        }

        [Fact]
        public void FilterThatMatchesNothingShowsTheAnswer()
        {
            SignIn("nothing@example.com");
            Search("milk");
            var s = Do("tap Company");
            // Filtering the milk results by company finds nothing, which shows both a dialog
            // message and the list's empty text.
            Assert.Contains("No record found.", s);
            Assert.Contains("No companies found.", s);
            Do("tap OK");
            Do("tap Keyword");
            Do("type SearchBoxEntry zzqx");
            // A new term entered inside the Keyword filter replaces the earlier results, so Whole
            // Milk is gone.
            s = Do("enter SearchBoxEntry");
            Assert.Contains("No keywords found.", s);
            Assert.DoesNotContain("Whole Milk", s);
        }

        [Fact]
        public void EachKindOfResultOpensItsPage()
        {
            SignIn("open@example.com");
            Search("farm");
            var s = Do("tap Sunny Farms");
            // A brand result opens BrandProductDetailsView, and its Category tab lists Milk.
            Assert.StartsWith("BrandProductDetailsView", s);
            Assert.Contains("Whole Milk", s);
            Assert.Contains("\"Milk\"", Do("tap Category"));
            Do("tap (GoBackArrow)");
            Search("green");
            // A parent result opens a page whose type name starts with ProductDetails.
            Assert.StartsWith("ProductDetails", Do("tap Green Valley Foods"));
            s = Do("tap Category");
            Assert.True(At(s, "Milk") < At(s, "Yogurt"));
            s = Do("tap Sort by V Score");
            // The default category order puts Milk first, and sorting by V Score puts Yogurt
            // first.
            Assert.True(At(s, "Yogurt") < At(s, "Milk"));
            Do("tap Sort by name");
            Do("tap Sort by name");
            var vm = (ProductDetailsVM)Host.TopPage.BindingContext;
            // After two name sorts, the bound list is the same object as the view model's saved
            // copy, compared by reference.
            Assert.Same(vm.ItemsSourcesBinderCopy, vm.ItemsSourcesBinder);
        }

        [Fact]
        public void KeywordPageOpensItsCategoryAndParent()
        {
            // The subscription end is moved a week ahead on the backend, and the next Launch
            // starts the app with that change.
            SignIn("links@example.com").SubEnd = DateTime.UtcNow.AddDays(7);
            Launch();
            Do("tap Search");
            Do("type SearchBoxEntry whole");
            Do("tap Keyword");
            var s = Do("tap Whole Milk");
            Assert.StartsWith("KeywordProductDetailsView", s);
            // Sorting by V Score on a keyword page shows the down sort icon.
            Assert.Contains("(downsorticon.png)", Do("tap V Score"));
            // The category link opens the category page, whose keyword entries lead back to a
            // keyword page.
            s = Do("tap Milk");
            Assert.StartsWith("CategoryProductDetatilsView", s);
            Assert.Contains("Oat Milk", s);
            s = Do("tap Whole Milk");
            Assert.StartsWith("KeywordProductDetailsView", s);
            Assert.Contains("Oat Milk", Do("tap Milk"));
            Do("tap (GoBackArrow)");
            Do("tap Parent");
            // The Parent tab lists the parent company, whose own page has a Yogurt category.
            Assert.StartsWith("ProductDetails", Do("tap Green Valley Foods"));
            Assert.Contains("Yogurt", Do("tap Category"));
        }

        [Fact]
        public void LoadMoreAddsTheNextPage() => WithMoreKeywords(() =>
        {
            SignIn("more@example.com");
            Do("tap Categories");
            // With the extra keywords, Milk's first page shows Kw 20 but not Whole Milk. Load More
            // appends the next page, bringing in Kw 01 and Whole Milk.
            var s = Do("pick Grocery Milk");
            Assert.Contains("Kw 20", s);
            Assert.DoesNotContain("Whole Milk", s);
            s = Do("tap Load More");
            Assert.Contains("Kw 01", s);
            Assert.Contains("Whole Milk", s);
        });

        [Fact]
        public void NonSubscriberIsOfferedPremiumThenPrefersFromPageOne() => WithMoreKeywords(() =>
        {
            var c = SignIn("prefer@example.com");
            Search("green");
            Do("tap Green Valley Foods");
            // Buy prompts a non-subscriber to upgrade, and Yes leads to the subscription choice.
            Assert.Contains("upgrade to the Premium", Do("tap Buy"));
            Do("answer Yes");
            Do("tap Premium");
            // The billing plugin's test purchase is set before Continue, so the purchase completes
            // with these fields and the app returns home.
            CrossInAppBilling.TestPurchase = new InAppBillingPurchase { Id = "GPA.7", ProductId = "veebs.monthly", PurchaseToken = "tok-7", TransactionDateUtc = DateTime.UtcNow, State = PurchaseState.Purchased };
            Assert.StartsWith("DashboatdScannerView", Do("tap Continue"));
            Search("green");
            Do("tap Green Valley Foods");
            Do("tap Keyword");
            // The keyword tab is loaded past its first page before Buy is tapped.
            Assert.Contains("Whole Milk", Do("tap Load More"));
            var s = Do("tap Buy");
            // After Buy the preference for parent 1 has type 0 and the screen shows Greek Yogurt.
            // A second Buy removes it, and Don't buy stores type 1.
            Assert.Equal(0, c.Prefs.Single(p => p.ParentId == 1).Type);
            Assert.Contains("Greek Yogurt", s);
            Do("tap Buy");
            Assert.Empty(c.Prefs);
            Do("tap Don't buy");
            Assert.Equal(1, c.Prefs.Single(p => p.ParentId == 1).Type);
        });

        [Fact]
        public void AddsToANewListThenToThatList()
        {
            var c = SignIn("lists@example.com");
            Search("whole");
            Do("tap Add to list");
            Do("tap Add to new list");
            Do("type entrybox Weekly");
            Assert.Contains("List created and item added.", Do("tap Submit"));
            // The new list holds the searched Whole Milk as its only item.
            Assert.Equal("Whole Milk", c.Lists.Single(l => l.Name == "Weekly").Items.Single().Keyword);
            Search("green");
            Do("tap Green Valley Foods");
            Do("tap Category");
            Do("tap Add to list");
            Do("tap Add to existing list");
            Do("tap Weekly");
            // The category row from the parent page joins the same list, making two items.
            Assert.Equal(2, c.Lists.Single().Items.Count);
        }

        [Fact]
        public void StoreChoiceIsSavedAndTheBrandReloadsFromPageOne() => WithMoreKeywords(() =>
        {
            var c = SignIn("store@example.com");
            Search("farm");
            Do("tap Sunny Farms");
            // The brand page is loaded past its first page before the store is changed.
            Assert.Contains("Whole Milk", Do("tap Load More"));
            Do("tap (location)");
            Do("tap Use All Stores");
            var s = Do("tap Submit");
            // Choosing all stores saves UseAllStore on the customer, shows All Stores, and the
            // reloaded list still shows Kw 01.
            Assert.Equal("UseAllStore", c.StoreType);
            Assert.Contains("All Stores", s);
            Assert.Contains("Kw 01", s);
        });

        [Fact]
        public void CategoriesOpenACategoryAndAKeywordShortcut()
        {
            Launch();
            Do("tap Categories");
            // pick takes a group and an item, and Grocery Cereal opens a category page without any
            // sign-in.
            var s = Do("pick Grocery Cereal");
            Assert.StartsWith("CategoryProductDetatilsView", s);
            Assert.Contains("Granola", s);
            Do("tap Brand");
            Do("tap Default");
            s = Do("tap A-Z");
            // After Default and then A-Z on the Brand tab, Harvest Table is listed before Golden
            // Oats.
            Assert.True(At(s, "Harvest Table") < At(s, "Golden Oats"));
            Do("tap (GoBackArrow)");
            s = Do("pick Hotels Luxury");
            // Hotels Luxury opens a keyword page directly.
            Assert.StartsWith("KeywordProductDetailsView", s);
            Assert.Contains("Crest Hotels", s);
            // Equal first and last indexes mean Bluebird Suites appears only once as a quoted
            // name.
            Assert.Equal(At(s, "Bluebird Suites"), s.LastIndexOf("\"Bluebird Suites\""));
        }

        [Fact]
        public void VoiceSearchShowsTheSpokenWordsSuggestions()
        {
            SignIn("voice@example.com");
            Do("tap Search");
            Do("say yogurt");
            var s = Do("tap Voice");
            Assert.Contains("Greek Yogurt", s);
            Assert.Contains("Greek Yogurt", Do("tap Greek Yogurt"));
            // Tapping a voice suggestion copies it into the search box.
            Assert.Equal("Greek Yogurt", ((Entry)Host.Find("SearchBoxEntry")).Text);
        }

        [Fact]
        public void HelpOpensThePagesHelpAddress()
        {
            SignIn("help@example.com");
            Search("green");
            Do("tap Help");
            Do("tap Green Valley Foods");
            Do("tap Help");
            // Help on the search page and on the parent page each open an address containing
            // Help-Search, so two such addresses are counted.
            Assert.Equal(2, DeviceHost.OpenedAddresses.Count(a => a.Contains("Help-Search")));
        }
    }
}
