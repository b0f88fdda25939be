using Microsoft.Maui;
using Microsoft.Maui.Storage;
using Mopups.Services;
using SOLNERIO.Api;
using SOLNERIO.Phone;
using Xunit;

namespace SOLNERIO.Tests
{
    /// <summary>Each test starts the app on the device host, as stubs/Phone does, with a clean device.</summary>
    [Collection("app")]
    public abstract class AppTest
    {
        protected readonly AppFixture Fixture;
        protected readonly StringWriter Output = new();
        protected PhoneHost Host;

        protected AppTest(AppFixture fixture)
        {
            Fixture = fixture;
            // Device state is static and outlives a test, so it is reset here, with any popups
            // left open popped after it.
            DeviceHost.Reset();
            Preferences.Clear();
            while (MopupService.Instance.PopupStack.Count > 0) MopupService.Instance.PopAsync().Wait();
        }

        protected void Launch(bool cameraAllowed = true)
        {
            // When cameraAllowed is false, the permission stays as Reset left it.
            if (cameraAllowed) DeviceHost.CameraPermission = true;
            // A fresh host on every Launch shares one Output, so a test that launches twice sees
            // both runs' log.
            Host = new PhoneHost(Output);
            Host.Start();
        }

        /// <summary>Runs one command and answers what is on screen afterwards.</summary>
        protected string Do(string command)
        {
            Host.Run(command);
            return Host.Screen();
        }

        protected string Screen => Host.Screen();

        /// <summary>Runs the main thread's work until the task is done, as the device's main loop does while the app awaits it.</summary>
        protected static T Wait<T>(Task<T> task)
        {
            while (!task.IsCompleted) DeviceHost.RunMainThread(100);
            // GetResult rethrows the task's own exception, not an AggregateException.
            return task.GetAwaiter().GetResult();
        }

        /// <summary>A customer who finished sign-up earlier: known to the backend, its token kept on the phone.</summary>
        protected Customer SignedIn(string email)
        {
            var store = Fixture.Api.Store;
            var c = new Customer { Email = email };
            // The server threads read these tables, so all three changes are made under one lock.
            lock (store)
            {
                c.Id = store.NextId();
                store.Customers[email] = c;
                // Expiry comes from the store's clock, not the machine's, so the server judges it
                // consistently.
                store.Tokens["token-" + email] = new TokenRec(email, store.Now.AddHours(1));
            }
            Preferences.Set("AccessToken", "token-" + email);
            // 5 places the app past onboarding, on the dashboard.
            Preferences.Set("PageFlow", 5);
            Preferences.Set("WFlag", true);
            Preferences.Set("ClientExistUser", true);
            return c;
        }
    }
}
