// Stands in for the WelnoVo program's REST server, which is not part of the code.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080   (optional: --ImageDir=<folder>)
// Every path and verb is accepted under any prefix; known endpoints always answer 200 with JSON.
// Images: POST <prefix>/UploadImage.php stores the uploaded files; GET or HEAD /images/<any folder>/<file name> serves them.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http.Features;
using WelnoVo.Server;

var app = WebApplication.CreateBuilder(args).Build();
var api = new Api(new Store(Path.Combine(AppContext.BaseDirectory, "Seed.json")));
string imageDir = app.Configuration["ImageDir"] ?? Path.Combine(Path.GetTempPath(), "WelnoVoServer", "images");
Directory.CreateDirectory(imageDir);

app.Run(async ctx =>
{
    // Normalise the path: "\" and "%5C" are "/", empty segments ("//") are dropped, each segment is URL-decoded.
    string path = ctx.Features.Get<IHttpRequestFeature>()!.RawTarget.Split('?', '#')[0];
    string[] segments = Regex.Replace(path, "%5C", "/", RegexOptions.IgnoreCase).Replace('\\', '/')
        .Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();

    if (segments.Length > 1 && segments[0].Equals("images", StringComparison.OrdinalIgnoreCase))
    {
        string file = Path.Combine(imageDir, Path.GetFileName(segments[^1]));
        if (!File.Exists(file))
        {
            ctx.Response.StatusCode = 404;
            return;
        }
        ctx.Response.ContentType = file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "image/jpeg";
        ctx.Response.ContentLength = new FileInfo(file).Length;
        if (!HttpMethods.IsHead(ctx.Request.Method))
            await ctx.Response.SendFileAsync(file);
        return;
    }

    if (segments.Any(s => s.Equals("UploadImage.php", StringComparison.OrdinalIgnoreCase)))
    {
        ctx.Response.ContentType = "text/plain";
        await ctx.Response.WriteAsync(await api.UploadAsync(ctx.Request, imageDir));
        return;
    }

    string body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
    JsonNode? json = null;
    try { json = JsonNode.Parse(body, new JsonNodeOptions { PropertyNameCaseInsensitive = true }); }
    catch (Exception) { } // an empty or broken body reads as no rows
    ctx.Response.ContentType = "application/json; charset=utf-8";
    await ctx.Response.WriteAsync(api.Call(segments, json));
});

app.Run();
