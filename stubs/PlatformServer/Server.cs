// Stand-in of the company platform's mobile API: the web host (/api/mobile/{Method} with the app's Basic pair, files under /Medias/).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public static class Server
    {
        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "Data", "platform.json");

        // Loads the data file and serves it at url (e.g. http://127.0.0.1:5080); dispose the result to stop.
        public static WebApplication Start(string url, string dataFile)
        {
            var data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile));
            var api = new MobileApi(data);
            var auth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{data.ApiLogin}:{data.ApiPassword}"));
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            // Its state, for the tests that look at what the app sent (e.g. push tokens).
            builder.Services.AddSingleton(data);
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            app.Use(async (ctx, next) =>
            {
                if (api.Uploads.TryGetValue(ctx.Request.Path.Value ?? "", out var file))
                {
                    ctx.Response.ContentType = file.Type ?? "application/octet-stream";
                    await ctx.Response.Body.WriteAsync(file.Content);
                }
                else
                    await next();
            });
            var medias = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "Medias");
            if (Directory.Exists(medias))
                app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(medias), RequestPath = "/Medias", ServeUnknownFileTypes = true });
            app.Map("/api/mobile/{method}", async (HttpContext ctx, string method) =>
            {
                if (ctx.Request.Headers.Authorization.ToString() != auth)
                    return Results.StatusCode(401);
                var post = HttpMethods.IsPost(ctx.Request.Method);
                if (!api.Has(method, post))
                    return Results.NotFound();
                var body = post ? await new StreamReader(ctx.Request.Body).ReadToEndAsync() : null;
                var result = api.Call(method, new Req(ctx.Request.Query, body), $"{ctx.Request.Scheme}://{ctx.Request.Host}");
                return Results.Content(JsonConvert.SerializeObject(result, MobileApi.Json), "application/json");
            });
            app.Start();
            return app;
        }
    }

    // The query (form-decoded by ASP.NET: '+' is a space) and the JSON body of one call; a value missing from the query is read from the body's field.
    public class Req
    {
        readonly IQueryCollection q;
        public readonly string Body;

        public Req(IQueryCollection query, string body) { q = query; Body = body; }

        public string S(string key) => q.TryGetValue(key, out var v) ? v.ToString() : Body != null ? (string)JObject.Parse(Body)[key] : null;
        public int? N(string key) => int.TryParse(S(key), out var v) ? v : null;
        public int I(string key) => N(key) ?? 0;
        public bool B(string key) => bool.TryParse(S(key), out var v) && v;
        public DateTime? D(string key) => DateTime.TryParse(S(key), CultureInfo.InvariantCulture, DateTimeStyles.None, out var v) ? v : null;
        public T Json<T>() => JsonConvert.DeserializeObject<T>(Body ?? "");
    }
}
