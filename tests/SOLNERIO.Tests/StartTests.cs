/*
 * Checks app start-up: the home page with its welcome view on a first launch, resuming onboarding
 * from the saved PageFlow value, confirming before the back key closes the app, and refusing the
 * camera. State is set in Preferences before Launch. The device host records whether the app
 * closed and which addresses were opened.
 */
using Microsoft.Maui;
using Microsoft.Maui.Storage;
using Xunit;

namespace SOLNERIO.Tests
{
    public class StartTests : AppTest
    {
        public StartTests(AppFixture fixture) : base(fixture) { }

        [Fact]
        public void FirstLaunchShowsHomePageWithWelcome()
        {
            Launch();
            Assert.StartsWith("DashboatdScannerView", Screen);
            Assert.Contains("WelcomeView", Screen);
            Assert.StartsWith("SignUpView", Do("tap Register"));
        }

        [Theory]
        [InlineData(1, "RegistrationView")]
        [InlineData(2, "ValuesPackView")]
        [InlineData(3, "FavoriteStoresView")]
        [InlineData(4, "SubscritionView")]
        public void UnfinishedOnboardingResumes(int pageFlow, string page)
        {
            // Each PageFlow value from 1 to 4 resumes a different onboarding page at launch.
            Preferences.Set("PageFlow", pageFlow);
            Launch();
            Assert.StartsWith(page, Screen);
        }

        [Fact]
        public void BackKeyAsksBeforeClosing()
        {
            Launch();
            Assert.Contains("Do you want to close this app?", Do("back"));
            Do("answer No");
            Assert.False(DeviceHost.Closed);
            Do("back");
            // Answering Yes gives false from Run, and the host records the app as closed.
            Assert.False(Host.Run("answer Yes"));
            Assert.True(DeviceHost.Closed);
        }

        [Fact]
        public void RefusedCameraOffersAppSettings()
        {
            Launch(cameraAllowed: false);
            Assert.Contains("[permission]", Screen);
            // With the camera refused, denying the permission shows a message, and Yes opens the
            // app settings address.
            Assert.Contains("camera is required", Do("answer Deny"));
            Do("answer Yes");
            Assert.Contains("app-settings", DeviceHost.OpenedAddresses);
        }
    }
}
