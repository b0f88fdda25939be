using Microsoft.Maui;
using Microsoft.Maui.Storage;
using Plugin.InAppBilling;
using SOLNERIO.Api;
using SOLNERIO.ViewModels;
using Xunit;

namespace SOLNERIO.Tests
{
    // Sign-up, onboarding, profile and subscription, from the home page as a person goes through them.
    public class AccountTests : AppTest
    {
        public AccountTests(AppFixture fixture) : base(fixture) { }

        ApiStore Api => Fixture.Api.Store;
        /// <summary>
        /// Returns null when the backend has no customer under that email, which the delete-account
        /// test relies on.
        /// </summary>
        Customer Customer(string email) { lock (Api) return Api.Customers.GetValueOrDefault(email); }
        /// <summary>
        /// Looks for an event of that kind for that email among all the events the backend has
        /// logged so far in the run.
        /// </summary>
        bool Sent(string kind, string email) { lock (Api.Events) return Api.Events.Any(e => e.Kind == kind && e.Email == email); }

        /// <summary>
        /// Starts on the home page: Profile leads to the sign-up form, and the screen is returned
        /// after Send code so callers can check for either an error or the next page.
        /// </summary>
        string SendCode(string email, string mobile = "555-123-4567")
        {
            Do("tap Profile");
            Do("type EmailEntry " + email);
            Do("type MobileEntry " + mobile);
            return Do("tap Send code");
        }

        string TypeCode(string code)
        {
            // Puts one character in each box named Text1, Text2 and so on; "4821" types 4 into
            // Text1 and 1 into Text4. Only the screen after the last box is returned.
            for (int i = 0; i < code.Length; i++) Do($"type Text{i + 1} {code[i]}");
            return Screen;
        }

        // Signs in from the home page: email, the code from the backend's log, the terms ticked.
        string SignIn(string email)
        {
            Launch();
            SendCode(email);
            TypeCode(Api.CodeFor(email));
            // "[ ]" is how the unticked terms box is shown, so this ticks it.
            Do("check [ ]");
            return Do("tap Submit");
        }

        // A customer who finished sign-up on another phone.
        Customer Finished(string email, DateTime? subEnd)
        {
            // ValuePacks [2, 1] and Stores [105] stand for a finished onboarding, and TrialUsed is
            // already true. SubStart is one month before SubEnd, or null when SubEnd is null.
            var c = new Customer { Id = Api.NextId(), Email = email, Profile = true, Zip = "02139", Gender = "Female", BirthYear = "1985",
                ValuePacks = [2, 1], Stores = [105], TrialUsed = true, SubEnd = subEnd, SubStart = subEnd?.AddMonths(-1) };
            // The store keeps this same object, so a test can later change c and the backend will
            // answer with the new values.
            lock (Api) Api.Customers[email] = c;
            return c;
        }

        string WaitFor(string text, int seconds = 10)
        {
            // Gives ten rounds of main-thread work per second asked for, so 40 allows 400 rounds.
            // It returns the screen even if the text never appears, which lets the caller's assert
            // report the failure.
            for (int i = 0; i < seconds * 10 && !Screen.Contains(text); i++) DeviceHost.RunMainThread(100);
            return Screen;
        }

        [Fact]
        public void SignUpSendsCodeAndFillsSuggestions()
        {
            Launch();
            // An address without a top-level part is refused before the mobile number is checked,
            // so only the email message appears.
            var s = SendCode("bad@x");
            Assert.Contains("Please enter a valid email address.", s);
            Assert.DoesNotContain("mobile number", s);
            Assert.StartsWith("EmailVerifyView", SendCode("acct-signup@example.info"));
            Do("tap Terms of Service");
            // The [2] suffix picks the second "here" link. Together with the terms link that makes
            // two opened addresses, counted from the reset in the constructor.
            Do("tap here[2]");
            Assert.Equal(2, DeviceHost.OpenedAddresses.Count);
            Assert.Matches("^[0-9]{4}$", Api.CodeFor("acct-signup@example.info"));
            // Signing up also fills the local suggestion table, so a search with an empty term of
            // type "parent" returns rows.
            Assert.NotEmpty(Database.DataBaseMethods.Instance.LatestSuggetion("", "parent"));
        }

        [Fact]
        public void CodeNeedsAllFourDigitsTermsAndTheRightNumber()
        {
            const string email = "acct-verify@example.com";
            Launch();
            SendCode(email);
            var code = Api.CodeFor(email);
            // Picks a code that cannot be the real one: if the real code is 1111, 2222 is used
            // instead.
            var wrong = code == "1111" ? "2222" : "1111";
            // The boxes are not checked while typing; the message only comes on Submit.
            Assert.DoesNotContain("Please fill in all fields.", TypeCode(wrong));
            // Empties the fourth box so that Submit meets an incomplete code.
            Do("type Text4 ");
            Do("check [ ]");
            Assert.Contains("Please fill in all fields.", Do("tap Submit"));
            Do("type Text4 " + wrong[3]);
            Assert.Contains("Invalid activation code.", Do("tap Submit"));
            Do("tap OK");
            // "[x]" is the ticked box, so this unticks the terms in order to test the terms check
            // with a correct code.
            Do("check [x]");
            TypeCode(code);
            Assert.Contains("Please accept the Terms", Do("tap Submit"));
            Do("tap OK");
            Do("check [ ]");
            Assert.StartsWith("RegistrationView", Do("tap Submit"));
            // PageFlow 1 marks that the code step is done; later steps raise it to 2, 3, 4 and 5.
            Assert.Equal(1, Preferences.Get("PageFlow", 0));
            Assert.True(Sent("saveVersion", email));
        }

        [Fact]
        public void ResendAfterCountdownSendsNewCode()
        {
            const string email = "acct-resend@example.com";
            Launch();
            SendCode(email);
            var first = Api.CodeFor(email);
            // The resend button only replaces the countdown after 30 seconds, so 40 seconds are
            // allowed.
            WaitFor("Resend Activation Code", 40); // the 30 s countdown
            Assert.Contains("New Activation Code was sent", Do("tap Resend Activation Code"));
            var second = Api.CodeFor(email);
            // Each code sent is logged with the email, so the first and the resent code make two
            // lines.
            Assert.Equal(2, Api.Log.Count(l => l.Contains(email)));
            Do("tap OK");
            TypeCode(second);
            Do("check [ ]");
            Assert.StartsWith("RegistrationView", Do("tap Submit"));
        }

        [Fact]
        public void RegistrationChecksEachFieldThenGoesToValuesPacks()
        {
            const string email = "acct-reg@example.com";
            Assert.StartsWith("RegistrationView", SignIn(email));
            Assert.Contains("Please enter a 5 digit zip code.", Do("tap Continue"));
            // The zip is checked as it is typed, so the message comes without tapping Continue.
            Assert.Contains("Please enter a valid zip code.", Do("type ZipEntry 12a45"));
            Assert.StartsWith("RegistrationView", Do("tap Continue"));
            Do("type ZipEntry 02139");
            Assert.Contains("Please select your gender.", Do("tap Continue"));
            // The gender check comes after the zip check, so it shows only once the zip is valid.
            Do("pick GenderPicker Female");
            Assert.Contains("Please enter a valid zip code.", Do("type ZipEntry 0213a"));
            // Changing the zip after a gender was picked must not make the app write anything with
            // "error" in it to the host output.
            Assert.DoesNotContain("error", Output.ToString());
            Do("type ZipEntry 02139");
            Do("pick YearPicker 1985");
            Assert.StartsWith("ValuesPackView", Do("tap Continue"));
            Assert.Equal(2, Preferences.Get("PageFlow", 0));
            // The backend must hold what was entered on the form, not only the phone.
            Assert.Equal(("02139", "1985"), (Customer(email).Zip, Customer(email).BirthYear));
        }

        [Fact]
        public void ValuesPacksLoadAndThreeAreSaved()
        {
            const string email = "acct-packs@example.com";
            SignIn(email);
            Do("type ZipEntry 02139");
            Do("pick GenderPicker Male");
            // Continue loads the values packs from the backend, Animal Welfare among them.
            Assert.Contains("Animal Welfare", Do("tap Continue"));
            Assert.Contains("Please select at least one values pack.", Do("tap Select Favorite Stores"));
            Do("tap OK");
            // Each drag moves the pack whose name starts with the first word into the section
            // named by the second.
            Do("drag Environment --Mandatory--");
            Do("drag Fair --Optional--");
            Do("drag Local --Optional--");
            Assert.StartsWith("FavoriteStoresView", Do("tap Select Favorite Stores"));
            Assert.Equal(3, Preferences.Get("PageFlow", 0));
            // The backend keeps the ids of the three dragged packs, compared in this exact order.
            Assert.Equal([2, 1, 7], Customer(email).ValuePacks);
        }

        [Fact]
        public void FavouriteStoresAreRankedSortedAndSaved()
        {
            const string email = "acct-stores@example.com";
            SignIn(email);
            Do("type ZipEntry 02139");
            Do("pick GenderPicker Male");
            Do("tap Continue");
            Do("drag Environment --Mandatory--");
            Assert.Contains("Corner Pantry", Do("tap Select Favorite Stores"));
            Do("drag Harbor --Mandatory--");
            var sorted = Do("tap Sort");
            // Sort puts the names in alphabetical order: City Market before FreshMart and Sunrise
            // before Value Grocer.
            Assert.True(sorted.IndexOf("City Market") < sorted.IndexOf("FreshMart") && sorted.IndexOf("Sunrise") < sorted.IndexOf("Value Grocer"));
            Do("drag FreshMart --Optional--");
            Assert.StartsWith("SubscritionView", Do("tap Finish setup"));
            Assert.Equal(4, Preferences.Get("PageFlow", 0));
            // One mandatory and one optional store are saved, in this order.
            Assert.Equal([105, 101], Customer(email).Stores);
        }

        [Fact]
        public void FreeTrialIsGrantedOnceAndUnpaidPremiumIsNot()
        {
            const string email = "acct-free@example.com";
            var c = Finished(email, null);
            // The trial has not been used yet, so Free can grant it.
            c.TrialUsed = false;
            Assert.StartsWith("SubscritionView", SignIn(email));
            Do("tap Premium");
            Assert.StartsWith("SubscritionView", Do("tap Continue"));
            // Premium with no test purchase set buys nothing. The default of true means only a
            // stored false passes the check.
            Assert.False(Preferences.Get("IsSubscribed", true));
            Do("tap Free");
            Assert.StartsWith("DashboatdScannerView", Do("tap Continue"));
            Assert.Equal(5, Preferences.Get("PageFlow", 0));
            Assert.True(Preferences.Get("IsSubscribed", false));
            // A free trial runs for about 30 days; the one-day margin either side absorbs clock
            // drift.
            Assert.InRange(DateTime.Parse(Preferences.Get("SubExpirationDate", "")), DateTime.UtcNow.AddDays(29), DateTime.UtcNow.AddDays(31));
            c.SubEnd = DateTime.UtcNow.AddDays(-1);
            // Clears the phone's state, as a new phone would be, while the backend keeps the used
            // trial and the expired end.
            Preferences.Clear();
            Assert.StartsWith("SubscritionView", SignIn(email));
            Do("tap Free");
            Assert.StartsWith("DashboatdScannerView", Do("tap Continue"));
            // The trial was already used, so Free now leads home without making the person
            // subscribed.
            Assert.False(Preferences.Get("IsSubscribed", true));
        }

        [Fact]
        public void PaidPremiumIsReportedAndHoldsUntilItsEnd()
        {
            const string email = "acct-premium@example.com";
            Finished(email, null);
            SignIn(email);
            Do("tap Premium");
            // Set before Continue, so the billing stub reports this purchase as completed.
            CrossInAppBilling.TestPurchase = new InAppBillingPurchase { Id = "GPA.1", ProductId = "veebs.monthly.test", PurchaseToken = "tok-1", TransactionDateUtc = DateTime.UtcNow, State = PurchaseState.Purchased };
            Assert.StartsWith("DashboatdScannerView", Do("tap Continue"));
            Assert.True(Sent("savePurchase", email));
            Assert.True(Preferences.Get("IsSubscribed", false));
            // While the saved expiration date lies ahead, the check keeps the subscription.
            new BaseViewModel().CheckSubscriptionIsValidOrnot();
            Assert.True(Preferences.Get("IsSubscribed", false));
            // Moves the stored expiration one minute into the past, in the format the check reads.
            Preferences.Set("SubExpirationDate", DateTime.UtcNow.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            new BaseViewModel().CheckSubscriptionIsValidOrnot();
            Assert.False(Preferences.Get("IsSubscribed", true));
        }

        [Fact]
        public void ProfileShowsAndReEditsTheCustomer()
        {
            const string email = "acct-profile@example.com";
            var c = Finished(email, DateTime.UtcNow.AddDays(10));
            (c.StoreType, c.BannerId) = ("SelectOneStore", "106");
            Assert.StartsWith("DashboatdScannerView", SignIn(email));
            Assert.Equal("Sunrise Supermarket", Preferences.Get("StoreSelection", ""));
            var s = Do("tap Profile");
            Assert.Contains(email, s);
            // The mobile "555-123-4567" that SendCode typed is shown formatted as (555)123-4567.
            Assert.Contains("(555)123-4567", s);
            Assert.Contains("02139", s);
            Assert.Contains("Fair Labor", Do("tap Values Packs"));
            Do("drag Animal --Optional--");
            Assert.StartsWith("DashboatdScannerView", Do("tap Update Values Packs"));
            // The dragged pack is added after the two packs the customer already had.
            Assert.Equal([2, 1, 3], Customer(email).ValuePacks);
            Do("tap Profile");
            Assert.Contains("Harbor Foods", Do("tap Favorites Stores"));
            // This drag leaves no store selected, so the update is refused.
            Do("drag Harbor Corner");
            Assert.Contains("Please choose at least one store.", Do("tap Update favorite stores"));
            Do("tap OK");
            Do("drag Harbor --Mandatory--");
            Do("drag City --Optional--");
            Assert.StartsWith("DashboatdScannerView", Do("tap Update favorite stores"));
            Assert.Equal([105, 104], Customer(email).Stores);
            Do("tap Profile");
            Do("tap Privacy Policy");
            Do("tap Contact Selnoto");
            Do("tap Help");
            // The three profile links each open an address; none was opened earlier in this test.
            Assert.Equal(3, DeviceHost.OpenedAddresses.Count);
            Do("tap Delete Account");
            Do("answer Yes");
            // Deleting finishes off the main thread, so the test waits for the home page to
            // appear.
            Assert.StartsWith("DashboatdScannerView", WaitFor("DashboatdScannerView"));
            Assert.Null(Customer(email));
            // With PageFlow gone from the phone, Get returns its default 0.
            Assert.Equal(0, Preferences.Get("PageFlow", 0));
        }

        [Fact]
        public void LockedFeatureOffersResubscription()
        {
            Launch();
            Do("tap Scan");
            // There is no sign-in here; the scan leads to a product card with locked features.
            Do("scan 041500100012");
            Do("tap Lock");
            Assert.StartsWith("ReSubscriptionView", Do("answer Yes"));
            Do("tap Premium");
            Assert.StartsWith("ReSubscriptionView", Do("tap Continue"));
            Assert.False(Preferences.Get("IsSubscribed", true));
            Do("tap Free");
            Assert.StartsWith("DashboatdScannerView", Do("tap Continue"));
            // Neither choice makes someone subscribed on this path.
            Assert.False(Preferences.Get("IsSubscribed", true));
        }

        [Fact]
        public void AppStartAppliesTheBackendsSubscription()
        {
            const string email = "acct-expiry@example.com";
            var c = Finished(email, DateTime.UtcNow.AddDays(5));
            SignIn(email);
            Assert.True(Preferences.Get("IsSubscribed", false));
            // The backend now reports that the subscription ended yesterday, while the phone still
            // believes it is active.
            c.SubEnd = DateTime.UtcNow.AddDays(-1);
            Launch();
            // Waiting half a second and then settling lets the new launch's subscription check
            // return and be applied before the asserts run.
            Thread.Sleep(500);
            Host.Settle();
            Assert.False(Preferences.Get("IsSubscribed", true));
            Assert.True(DateTime.Parse(Preferences.Get("SubExpirationDate", "")) < DateTime.UtcNow);
        }
    }
}
