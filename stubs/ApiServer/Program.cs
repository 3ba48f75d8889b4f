// Stand-in for the app's PHP backend (auth/login.php, profiles/search.php, auth/logout.php): users
// and profiles come from data.json beside it, and the tokens it issues are kept in memory.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

ApiServer.Build(args).Run();

public static class ApiServer
{
    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!;
        var users = data["users"]!.AsArray();
        var profiles = data["profiles"]!.AsArray();
        var tokens = new ConcurrentDictionary<string, JsonNode>();

        IResult Error(string message, int statusCode = 200) =>
            Results.Json(new { status = "error", message }, statusCode: statusCode);

        string? BearerToken(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ") ? header["Bearer ".Length..] : null;
        }

        app.MapPost("/api/auth/login.php", async (HttpRequest request) =>
        {
            var body = await JsonNode.ParseAsync(request.Body);
            var username = body?["username"]?.ToString();
            var password = body?["password"]?.ToString();
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                return Error("Username and password are required");

            var user = users.FirstOrDefault(u => u!["username"]!.ToString() == username && u["password"]!.ToString() == password);
            if (user == null)
                return Error("Invalid username or password");

            var shownUser = user.DeepClone().AsObject();
            shownUser.Remove("password");
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
            tokens[token] = shownUser;
            return Results.Json(new
            {
                status = "success",
                message = "Login successful",
                data = new { user = shownUser, token, expiresIn = 86400 }
            });
        });

        app.MapPost("/api/profiles/search.php", async (HttpRequest request) =>
        {
            if (BearerToken(request) is not { } token || !tokens.ContainsKey(token))
                return Error("Unauthorized", StatusCodes.Status401Unauthorized);

            var criteria = (await JsonNode.ParseAsync(request.Body))?.AsObject() ?? new JsonObject();
            int? Number(string name) => int.TryParse(criteria[name]?.ToString(), out var value) ? value : null;
            bool Same(JsonNode profile, string field) =>
                criteria[field] == null || profile[field]!.ToString() == criteria[field]!.ToString();
            bool Within(JsonNode profile, string field, string min, string max)
            {
                var value = int.Parse(profile[field]!.ToString());
                return (Number(min) is not { } low || value >= low) && (Number(max) is not { } high || value <= high);
            }

            var matches = profiles.Where(p => Same(p!, "gender_id") && Same(p!, "marital_status_id") && Same(p!, "occupation_id")
                && Within(p!, "age", "min_age", "max_age")
                && Within(p!, "qualification_level", "min_qualification", "max_qualification")).ToList();
            var page = Number("page") ?? 1;
            var limit = Number("limit") ?? 10;
            return Results.Json(new
            {
                status = "success",
                message = "Profiles retrieved successfully",
                data = new
                {
                    profiles = matches.Skip((page - 1) * limit).Take(limit),
                    search_criteria = criteria,
                    pagination = new
                    {
                        current_page = page,
                        total_pages = (matches.Count + limit - 1) / limit,
                        total_records = matches.Count,
                        limit
                    }
                }
            });
        });

        app.MapPost("/api/auth/logout.php", (HttpRequest request) =>
            BearerToken(request) is { } token && tokens.TryRemove(token, out _)
                ? Results.Json(new { status = "success", message = "Logged out" })
                : Error("Unauthorized", StatusCodes.Status401Unauthorized));

        return app;
    }
}
