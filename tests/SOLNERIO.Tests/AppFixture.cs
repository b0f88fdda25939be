using SOLNERIO.Api;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SOLNERIO.Tests
{
    /// <summary>Starts the backend stand-in on a free loopback port, points the app at it and its app-data folder at a temporary directory.</summary>
    public sealed class AppFixture : IAsyncLifetime
    {
        /// <summary>
        /// Test parallelization is off for the whole assembly because tests share Preferences and
        /// DeviceHost, which are static.
        /// </summary>
        public ApiServer Api { get; private set; }
        public string AppData { get; } = Directory.CreateTempSubdirectory("solnerio-").FullName;

        public async Task InitializeAsync()
        {
            // Set before the app first runs, so its database lands under the temporary folder;
            // GroundTests checks this.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", AppData);
            // Port 0 lets the system pick a free port, which Url then reports.
            Api = await ApiServer.StartAsync(0);
            Environment.SetEnvironmentVariable("SOLNERIO_API", Api.Url + "/graphql");
        }

        public async Task DisposeAsync()
        {
            await Api.StopAsync();
            // Recursive, because the app leaves its database and other files inside.
            Directory.Delete(AppData, true);
        }
    }

    [CollectionDefinition("app")]
    public sealed class AppCollection : ICollectionFixture<AppFixture> { }
}
