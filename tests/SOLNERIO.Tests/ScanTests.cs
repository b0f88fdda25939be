/*
 * Drives the app through scan flows with text commands sent by Do (tap, scan, type, photo, say,
 * answer). Each test checks the screen text those commands return, the view model bound to the top
 * page, and what the fixture's API store recorded. Helpers set up state before Launch: SignIn
 * signs a customer in as subscribed or not, and Suggest writes suggestions into the device
 * database. Several tests sleep so that a short-lived message can close, and call Host.Settle
 * before asserting on work started outside Do.
 */
using BarcodeScanner.Mobile;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using SOLNERIO.Api;
using SOLNERIO.Database;
using SOLNERIO.Models;
using SOLNERIO.ViewModels;
using Xunit;

namespace SOLNERIO.Tests
{
    /// <summary>Scanning from the home page: the result page, missing and wrong products, preferences, lists, stores, voice.</summary>
    public class ScanTests : AppTest
    {
        /// <summary>
        /// Milk and Yogurt are products the store returns with names and brands; Unknown is a UPC
        /// with no product, which leads to the Product Missing page.
        /// </summary>
        const string Milk = "041500100012", Yogurt = "072300200015", Unknown = "000000000999";

        public ScanTests(AppFixture fixture) : base(fixture) { }

        // A registered customer (a trial subscriber when subscribed) signed in on this device.
        Customer SignIn(string email, bool subscribed = true)
        {
            var s = Fixture.Api.Store;
            var c = SignedIn(email);
            // A subscription is a trial from the store's Now to 30 days later, set under the
            // store's lock. The preference is written either way, so an unsubscribed sign-in
            // stores false.
            if (subscribed) lock (s) (c.TrialUsed, c.SubStart, c.SubEnd, c.ProductId) = (true, s.Now, s.Now.AddDays(30), "free_trial");
            Preferences.Set("IsSubscribed", subscribed);
            return c;
        }

        // The suggestions the device keeps since sign-up.
        static void Suggest(int id, string value, string type) =>
            DataBaseMethods.Instance.InsertLatestSuggestions(new LatestSuggestion { Primary_id = id, Value = value, Type = type });

        string Scan(string upc)
        {
            Do("tap Scan");
            return Do("scan " + upc);
        }

        /// <summary>
        /// Throws InvalidCastException when the top page is not bound to a SuccessfulScanResultVM,
        /// such as before any scan.
        /// </summary>
        SuccessfulScanResultVM Vm => (SuccessfulScanResultVM)Host.TopPage.BindingContext;
        /// <summary>
        /// Copies the matching events under the lock that guards the list, so assertions never
        /// enumerate the live list.
        /// </summary>
        List<ApiEvent> Events(string kind) { lock (Fixture.Api.Store.Events) return Fixture.Api.Store.Events.Where(e => e.Kind == kind).ToList(); }

        [Fact]
        public void ScanKnownProductShowsItAndKeepsTheSearch()
        {
            var c = SignIn("scan-known@example.com");
            Launch();
            var screen = Scan(Milk);
            Assert.StartsWith("SuccessfullScanResultView", screen);
            foreach (var text in new[] { "Sunny Farms Whole Milk 1 gal", "Sunny Farms", "Green Valley Foods", "Dairy", "\"84\"", "\"A\"", "Meadowbrook Creamery" })
                Assert.Contains(text, screen);
            Assert.DoesNotContain("#Lock", screen);
            Assert.Contains(c.Scans, s => s.Term == Milk);
        }

        [Fact]
        public void ScanWithoutAccountShowsLockAndStaysOnResult()
        {
            Launch();
            Do("tap Not now");
            var screen = Scan(Yogurt);
            Assert.StartsWith("SuccessfullScanResultView", screen);
            Assert.Contains("Meadowbrook Greek Yogurt Plain 32 oz", screen);
            Assert.Contains("#Lock", screen);
            Assert.DoesNotContain("\"80\"", screen);
        }

        [Fact]
        public void UnscoredProductShowsNotAvailableWithoutError()
        {
            SignIn("scan-unscored@example.com");
            Launch();
            // For a product without a score, the grade reads N/A and nothing is written as
            // [error].
            Scan("084100300024");
            Assert.Equal("N/A", Vm.Grade);
            Assert.DoesNotContain("[error]", Output.ToString());
        }

        [Fact]
        public void UnknownProductIsReportedWithPhotoAndBrand()
        {
            Suggest(11, "Sunny Farms", "Brand");
            Launch();
            // Submit checks the photo first and then the brand; each warning is closed with OK
            // before the missing field is filled.
            Assert.Contains("Product Missing", Scan(Unknown));
            Assert.Contains("Please take a photo of the product.", Do("tap Submit"));
            Do("tap OK");
            Do("photo " + WriteImage());
            Do("tap Here");
            Assert.Contains("Please pick the product's brand.", Do("tap Submit"));
            Do("tap OK");
            Do("tap BrandPicker");
            Do("type BrandSearch sunny");
            Do("tap Sunny Farms");
            Assert.Contains("Thank you! Your information has been saved.", Do("tap Submit"));
            // The report reaches the API with the unknown UPC and the id that Suggest gave the
            // brand above.
            Assert.Contains(Events("missingProducts"), e => $"{e.Args["upc"]}" == Unknown && $"{e.Args["brand_id"]}" == "11");
        }

        [Fact]
        public void WrongProductIsReported()
        {
            Suggest(12, "Meadowbrook Creamery", "Brand");
            Launch();
            Scan(Milk);
            Assert.Contains("Wrong Product?", Do("tap Wrong Product"));
            Do("photo " + WriteImage());
            Do("tap Here");
            Do("tap BrandPicker");
            Do("type BrandSearch meadow");
            Do("tap Meadowbrook Creamery");
            Assert.Contains("Thank you! Your information has been saved.", Do("tap Submit"));
            Assert.Contains(Events("missingProducts"), e => $"{e.Args["upc"]}" == Milk && $"{e.Args["brand_id"]}" == "12");
        }

        [Fact]
        public void PreferDontPreferAndRemove()
        {
            var c = SignIn("scan-prefer@example.com");
            Launch();
            Scan(Milk);
            Do("tap Prefer");
            // Prefer toggles: the first tap stores one preference of type 0 and checks the icon,
            // and the second removes it; DontPrefer then stores type 1 with the red cross.
            Assert.Equal(0, Assert.Single(c.Prefs).Type);
            Assert.Equal("checkicon.png", Vm.CheckImageSource);
            Do("tap Prefer");
            Assert.Empty(c.Prefs);
            Assert.Equal("normalcheck.png", Vm.CheckImageSource);
            Do("tap DontPrefer");
            Assert.Equal(1, Assert.Single(c.Prefs).Type);
            Assert.Equal("redcrossicon.png", Vm.DontCheckImageSource);
        }

        [Fact]
        public void NonSubscriberIsOfferedTheSubscription()
        {
            var c = SignIn("scan-free@example.com", subscribed: false);
            Launch();
            Scan(Milk);
            // For a non-subscriber, Prefer asks to upgrade; answering Yes opens the subscription
            // page and no preference is stored.
            Assert.Contains("upgrade", Do("tap Prefer"));
            Assert.StartsWith("ReSubscriptionView", Do("answer Yes"));
            Assert.Empty(c.Prefs);
        }

        [Fact]
        public void AddToNewAndExistingList()
        {
            var c = SignIn("scan-list@example.com");
            Launch();
            Scan(Milk);
            Do("tap Add to List");
            Do("tap Add to new list");
            Assert.Contains("Please enter list name.", Do("tap Submit"));
            Do("tap OK");
            Do("type entrybox Weekly");
            Assert.Contains("List created and item added.", Do("tap Submit"));
            Do("tap Back");
            Scan(Yogurt);
            Do("tap Add to List");
            Do("tap Add to existing list");
            Assert.Contains("Item added to list Weekly", Do("tap Weekly"));
            Assert.Equal(new[] { Milk, Yogurt }, Assert.Single(c.Lists).Items.Select(i => i.Upc));
            Thread.Sleep(2100); // the message above closes
            Do("tap Add to List");
            Do("tap Add to new list");
            Do("type entrybox Weekly");
            // A new list with an existing name is refused, while a name containing a quote is
            // accepted.
            Assert.Contains("A list with this name already exists.", Do("tap Submit"));
            Thread.Sleep(2100);
            Do("tap Add to List");
            Do("tap Add to new list");
            Do("type entrybox 12\" Pizza Night");
            Assert.Contains("List created and item added.", Do("tap Submit"));
            Assert.Contains(c.Lists, l => l.Name == "12\" Pizza Night");
            Thread.Sleep(2100);
            Do("tap Add to List");
            Do("tap Add to new list");
            Do("type entrybox Soup");
            var vm = (SOLNERIO.ViewModels.SuccessfulScanResultVM)Host.TopPage.BindingContext;
            var said = new List<string>();
            vm.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(vm.ItemAddToListSavedMessage)) said.Add(vm.ItemAddToListSavedMessage); };
            // These Execute calls bypass Do, so Settle runs before counting; the assert expects
            // exactly one success message for the three taps.
            for (var i = 0; i < 3; i++) vm.CommandSubmit.Execute(null); // three quick taps before the first answer
            Host.Settle();
            Assert.Equal(new[] { "List created and item added." }, said);
        }

        [Fact]
        public void BarcodeHeldInViewOpensOneResultPage()
        {
            Launch();
            Do("tap Scan");
            var camera = All(Host.TopPage).OfType<CameraView>().Single();
            // Two detections of the same code, as from consecutive frames, must push exactly one
            // result page.
            camera.Detect(Milk);
            camera.Detect(Milk); // the next frame still sees it
            Host.Settle();
            Assert.Single(Application.Current.MainPage.Navigation.NavigationStack.OfType<SOLNERIO.Views.SuccessfullScanResultView>());
        }

        static IEnumerable<Element> All(Element e) => e.LogicalChildren.SelectMany(All).Prepend(e);

        [Fact]
        public void ScanReplacesListItem()
        {
            var c = SignIn("scan-replace@example.com");
            var list = new ShopList { Id = Fixture.Api.Store.NextId(), Name = "Groceries" };
            // The list is seeded in the store before launch, so the app loads it from there.
            list.Items.Add(new SOLNERIO.Api.ListItem { Id = Fixture.Api.Store.NextId(), Brand = "Sunny Farms", Parent = "Green Valley Foods", Category = "Dairy", Keyword = "Milk", Upc = Milk, Score = 84 });
            c.Lists.Add(list);
            Launch();
            Do("tap My lists");
            Do("tap Groceries");
            Do("tap Replace");
            Do("scan 072300200022");
            // The replace scan uses a different UPC; adding then swaps the single item, whose
            // brand becomes Meadowbrook Creamery.
            Assert.Contains("Item replaced.", Do("tap Add to List"));
            Assert.Equal("Meadowbrook Creamery", Assert.Single(list.Items).Brand);
            // Waits for the replace message to close, after which the app is back on the scanner
            // home page.
            Thread.Sleep(1600);
            Host.Settle();
            Assert.StartsWith("DashboatdScannerView", Screen);
        }

        [Fact]
        public void StoreChoiceIsSaved()
        {
            var c = SignIn("scan-store@example.com");
            Launch();
            Scan(Milk);
            Do("tap Store");
            Do("tap My Favorite Stores");
            Assert.Contains("\"My Favorite Stores\"", Do("tap Submit"));
            Assert.Equal("FavoriteStore", c.StoreType);
            Do("tap Store");
            Do("tap Select One Store");
            Do("tap Harbor Foods");
            Do("tap Submit");
            // A single store is saved as a type on the customer and by name in the device
            // preferences, and the result page then has items to show.
            Assert.Equal(("SelectOneStore", "Harbor Foods"), (c.StoreType, Preferences.Get("StoreSelection", "")));
            Assert.NotEmpty(Vm.ItemsSourcesBinder);
        }

        [Fact]
        public void VoiceSearchShowsSuggestions()
        {
            Suggest(33, "Greek Yogurt", "Keyword");
            Launch();
            Scan(Milk);
            Do("say greek yogurt");
            // The spoken text is set before the Voice tap; the screen then shows it quoted, with
            // the suggestion from the device database as a button.
            var screen = Do("tap Voice");
            Assert.Contains("\"greek yogurt\"", screen);
            Assert.Contains("SfButton \"Greek Yogurt\"", screen);
        }

        static string WriteImage()
        {
            // A small fixed file in the temp folder is enough for the photo command, and each call
            // overwrites it.
            var path = Path.Combine(Path.GetTempPath(), "scan-product.jpg");
            File.WriteAllBytes(path, [0xFF, 0xD8, 0xFF, 0xD9]);
            return path;
        }
    }
}
