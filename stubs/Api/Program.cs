// Stand-in for the app's GraphQL backend: `dotnet run --project stubs/Api -- <port> [--token-ttl <seconds>]`, POST /graphql.
using System.Text.Encodings.Web;
using System.Text.Json;
using SOLNERIO.Api;

int port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 5080, ttl = 3600;
var at = Array.IndexOf(args, "--token-ttl");
if (at >= 0 && at + 1 < args.Length) ttl = int.Parse(args[at + 1]);
var server = await ApiServer.StartAsync(port, ttl);
Console.WriteLine($"SOLNERIO backend stand-in: {server.Url}/graphql");
await server.App.WaitForShutdownAsync();

namespace SOLNERIO.Api
{
    // The server, also started in-process by the tests (port 0 = a free one; Url tells which).
    public sealed class ApiServer
    {
        public WebApplication App { get; private init; }
        public ApiStore Store { get; private init; }
        public string Url => App.Urls.First();

        static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static async Task<ApiServer> StartAsync(int port, int tokenTtlSeconds = 3600, string dataFile = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            var store = new ApiStore(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"), TimeSpan.FromSeconds(tokenTtlSeconds),
                app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("SOLNERIO.Api"));
            // Only POST is mapped here, whereas GraphQL over HTTP also allows GET with the query
            // in the URL.
            app.MapPost("/graphql", async (HttpContext http) =>
            {
                string query = null;
                // Only query is read from the body; variables and operationName sent beside it are
                // ignored, whereas a GraphQL server applies them.
                try { query = (await JsonDocument.ParseAsync(http.Request.Body)).RootElement.GetProperty("query").GetString(); }
                catch (Exception) { }
                var auth = http.Request.Headers.Authorization.ToString();
                var token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth[7..].Trim() : "";
                var answer = query == null ? GraphQL.Error("The body must be JSON with a \"query\".") : GraphQL.Execute(store, query, token.Length > 0 ? token : null);
                http.Response.ContentType = "application/json";
                await http.Response.WriteAsync(JsonSerializer.Serialize(answer, Json));
            });
            await app.StartAsync();
            return new ApiServer { App = app, Store = store };
        }

        public Task StopAsync() => App.StopAsync();
    }
}
