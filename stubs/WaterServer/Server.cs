// Stands in for the water company's server: an ASP.NET Core app on a loopback address that takes
// the app's JSON text POSTed to "/" and answers in plain text from its in-memory Store.
using System.Text;

namespace WaterServer
{
    public class Server
    {
        public static void Main(string[] args)
        {
            var app = Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
            Console.WriteLine("WaterServer: " + string.Join(" ", app.Urls));
            app.WaitForShutdown();
        }

        /// <summary>
        /// Starts a server with fresh state on the loopback URL (port 0 picks a free one: read
        /// app.Urls); the caller stops or disposes it. The Store is app.Services' singleton.
        /// </summary>
        public static WebApplication Start(string url)
        {
            if (!new Uri(url).IsLoopback)
                throw new ArgumentException("仅限本机回环地址: " + url);
            var store = new Store(Path.Combine(AppContext.BaseDirectory, "accounts.json"));
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(o => o.Limits.MaxRequestBodySize = 100_000_000);
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            app.Urls.Add(url);
            app.MapPost("/", async (HttpRequest request) =>
            {
                string body = await new StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync();
                lock (store)
                    return Results.Text(store.Handle(body), "text/plain; charset=utf-8");
            });
            app.Start();
            return app;
        }
    }
}
