// Stand-in for the app's backend: serves the catalogues, their revisions and the images from its
// data folder (--data, by default the data folder beside the program) under /v1/, and prints each
// scanned product id that the app posts.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var data = Path.GetFullPath(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data"));
Console.WriteLine($"Serving {data}");

IResult Serve(string path, string contentType) =>
    File.Exists(path) ? Results.File(path, contentType) : Results.NotFound();

foreach (var catalogue in new[] { "revisions", "products", "ads", "pointsofsale" })
    app.MapGet($"/v1/{catalogue}", () => Serve(Path.Combine(data, catalogue + ".json"), "application/json"));
app.MapGet("/v1/images/{name}", (string name) => Serve(Path.Combine(data, "images", Path.GetFileName(name)), "image/png"));
app.MapPost("/v1/scans", (Scan scan) =>
{
    Console.WriteLine($"Scanned product id: {scan.ProductId}");
    return Results.Ok();
});

app.Run();

record Scan(long ProductId);
