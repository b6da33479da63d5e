// Replacement for the school's backend (the real one can't be had here): starts the web server
// over the in-memory state and maps the routes the app calls.
//   bootstrap: /api/v1/GetSchoolUrnUrl, /api/v1/GetConfigData
//   relay:     /relay/{urn}/<call>   (the SchoolRelayUrl handed out by GetConfigData)
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;

namespace MealPreOrder.Api
{
    public sealed class ApiServer : IAsyncDisposable
    {
        private readonly WebApplication _app;
        private readonly FileSystemWatcher _dataFileWatcher;

        /// <summary>The live in-memory state. Lock it (lock (State) { ... }) when changing it.</summary>
        public ApiState State { get; }

        /// <summary>Shortcuts to the state's lists; lock State while reading them.</summary>
        public List<SentMail> SentMails => State.SentMails;
        public List<AuditServiceApiLogModel> ReceivedLogs => State.ReceivedLogs;

        private ApiServer(WebApplication app, ApiState state, FileSystemWatcher dataFileWatcher)
        {
            _app = app;
            _dataFileWatcher = dataFileWatcher;
            State = state;
        }

        /// <summary>Loads the data file and starts listening on url (e.g. "http://localhost:5080").</summary>
        public static async Task<ApiServer> StartAsync(string url, string dataFile)
        {
            ApiState state = ApiState.Load(dataFile);

            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Logging.AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);

            WebApplication app = builder.Build();
            var accounts = new AccountEndpoints(state);
            var preOrders = new PreOrderEndpoints(state);

            app.MapGet("/api/v1/GetSchoolUrnUrl", accounts.GetSchoolUrnUrl);
            app.MapGet("/api/v1/GetConfigData", accounts.GetConfigData);

            RouteGroupBuilder relay = app.MapGroup("/relay/{urn}");
            relay.MapPost("/LogIn", accounts.LogIn);
            relay.MapPost("/ForgottenPassword", accounts.ForgottenPassword);
            relay.MapGet("/GetUserConfigChanged", accounts.GetUserConfigChanged);
            relay.MapGet("/GetUser", accounts.GetUser);
            relay.MapPost("/ChangePassword", accounts.ChangePassword);
            relay.MapPost("/LogDeviceErrors", accounts.LogDeviceErrors);
            relay.MapGet("/GetMenus", preOrders.GetMenus);
            relay.MapGet("/GetPreOrders", preOrders.GetPreOrders);
            relay.MapPost("/UpdatePreOrders", preOrders.UpdatePreOrders);
            relay.MapGet("/GetTransactionHistory", preOrders.GetTransactionHistory);
            relay.MapGet("/GetPreOrdersTransactionHistory", preOrders.GetPreOrdersTransactionHistory);

            await app.StartAsync();

            Console.WriteLine($"MealPreOrder.Api (replacement backend) listening on {url}, data {Path.GetFullPath(dataFile)}");
            return new ApiServer(app, state, WatchDataFile(state, dataFile));
        }

        /// <summary>
        /// A saved change to the data file is loaded at once, as a change to the school's database
        /// shows in the backend's next answers; issued tokens, sent mails and received logs stay.
        /// </summary>
        private static FileSystemWatcher WatchDataFile(ApiState state, string dataFile)
        {
            string path = Path.GetFullPath(dataFile);
            var watcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path));
            FileSystemEventHandler reload = (sender, e) =>
            {
                try
                {
                    ApiState saved = ApiState.Load(path);
                    lock (state)
                    {
                        state.SchoolUrnUrl = saved.SchoolUrnUrl;
                        state.TokenLifetimeMinutes = saved.TokenLifetimeMinutes;
                        state.Schools = saved.Schools;
                        state.LastTransactionId = Math.Max(state.LastTransactionId, saved.LastTransactionId);
                        state.LastTransactionItemId = Math.Max(state.LastTransactionItemId, saved.LastTransactionItemId);
                    }
                    Console.WriteLine($"Data file changed: {path} loaded again");
                }
                catch (Exception ex) when (ex is IOException || ex is JsonException || ex is InvalidDataException)
                {
                    // A save still being written is read again on its next change event.
                }
            };
            watcher.Changed += reload;
            // An editor that saves by writing a new file and moving it over this one raises
            // Created or Renamed instead of Changed.
            watcher.Created += reload;
            watcher.Renamed += (sender, e) => reload(sender, e);
            watcher.EnableRaisingEvents = true;
            return watcher;
        }

        /// <summary>Completes when the server stops (Ctrl+C).</summary>
        public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

        public async ValueTask DisposeAsync()
        {
            _dataFileWatcher.Dispose();
            await _app.StopAsync();
            await _app.DisposeAsync();
        }

        // ---- helpers shared by the endpoint classes ----

        internal static IResult Json(object value) =>
            Results.Content(JsonConvert.SerializeObject(value), "application/json");

        /// <summary>The request body parsed with Newtonsoft; default(T) when it can't be read.</summary>
        internal static async Task<T> ReadBodyAsync<T>(HttpRequest request)
        {
            try
            {
                using var reader = new StreamReader(request.Body);
                string text = await reader.ReadToEndAsync();
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// The user of the request's bearer token, or null when the token was not issued by this
        /// server for this school or has expired. Call inside lock (state).
        /// </summary>
        internal static UserRecord Authenticate(ApiState state, SchoolRecord school, HttpRequest request)
        {
            string header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return null;
            string token = header.Substring(7).Trim();
            if (!state.Tokens.TryGetValue(token, out IssuedToken issued)
                || issued.SchoolUrn != school.Urn
                || !issued.IsValid(DateTime.Now))
                return null;
            return school.Users.FirstOrDefault(u => u.Id == issued.UserRecordId);
        }

        /// <summary>
        /// The school of the relay path and the user of the request's bearer token; the 404 or 401
        /// answer when either is missing, else null. Call inside lock (state).
        /// </summary>
        internal static IResult Resolve(ApiState state, HttpContext ctx, string urn, out SchoolRecord school, out UserRecord user)
        {
            user = null;
            school = state.FindSchool(urn);
            if (school == null)
                return Results.NotFound();
            user = Authenticate(state, school, ctx.Request);
            return user == null ? Results.StatusCode(StatusCodes.Status401Unauthorized) : null;
        }
    }
}
