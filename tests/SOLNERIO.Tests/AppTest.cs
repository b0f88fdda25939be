using Microsoft.Maui;
using Microsoft.Maui.Storage;
using Mopups.Services;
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
            DeviceHost.Reset();
            Preferences.Clear();
            while (MopupService.Instance.PopupStack.Count > 0) MopupService.Instance.PopAsync().Wait();
        }

        protected void Launch(bool cameraAllowed = true)
        {
            if (cameraAllowed) DeviceHost.CameraPermission = true;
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
    }
}
