// Stand-in for the product's update server, which cannot be had here. It answers /update-check
// with the latest version given by --latest and a download url, and prints what it was sent:
//   dotnet run --project stubs/UpdateServer -- --urls http://127.0.0.1:5080 --latest 1.2.0
// Point the program at it with WINBASELINE_UPDATE_URL=http://127.0.0.1:5080/update-check.
var app = WebApplication.Create(args);
var latest = app.Configuration["latest"] ?? "1.0.0";

app.MapGet("/update-check", (string? version, string? id) =>
{
    Console.WriteLine($"update-check: version={version} id={id}");
    return Results.Json(new { version = latest, url = "https://product-site.example/download" });
});

app.Run();
