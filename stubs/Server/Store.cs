// Stand-in for the app's web service: its data file (data.json), what a run changes (sessions, bookings, cards, wallet) and JSON helpers.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn.Server;

public class Session { public JsonObject User; public DateTime Expires; public string Refresh; }

public static class Store
{
    public static readonly object Gate = new();
    public static JsonObject Data;
    public static readonly Dictionary<string, Session> Sessions = new();          // access token -> session
    public static readonly Dictionary<string, JsonObject> Refresh = new();         // refresh token -> user
    public static readonly Dictionary<string, List<JsonObject>> Wallet = new();    // email -> tickets (only put there by POST /test/wallet)
    public static readonly Dictionary<string, JsonArray> Cards = new();            // email -> travel cards
    public static readonly List<JsonObject> Bookings = new();                      // service-point bookings; "Device" = the caller's key
    public static readonly Dictionary<int, JsonObject> RdqTokens = new();          // radiobus session token -> user
    public static readonly List<JsonObject> Trips = new();                         // radiobus reservations
    public static int Seq = 1000;

    public static void Load(string path)
    {
        Data = JsonNode.Parse(File.ReadAllText(path)).AsObject();
        foreach (var p in Data["cards"]?.AsObject() ?? new JsonObject()) Cards[p.Key.ToLowerInvariant()] = p.Value.DeepClone().AsArray();
    }

    public static IEnumerable<JsonObject> Users => Data["users"].AsArray().Select(u => u.AsObject());
    public static int TokenLifetime => (int?)Data["tokenLifetimeSeconds"] ?? 1800;

    /// <summary>A copy of a node where every {"it":..,"en":..} object is replaced by the text of the language.</summary>
    public static JsonNode Loc(JsonNode n, string lang) => n switch
    {
        JsonObject o when o.Count == 2 && o.ContainsKey("it") && o.ContainsKey("en") => o[lang == "en" ? "en" : "it"]?.DeepClone(),
        JsonObject o => new JsonObject(o.Select(p => KeyValuePair.Create(p.Key, Loc(p.Value, lang)))),
        JsonArray a => new JsonArray(a.Select(x => Loc(x, lang)).ToArray()),
        null => null,
        _ => n.DeepClone()
    };

    public static string T(string lang, string it, string en) => lang == "en" ? en : it;

    /// <summary>Reads a member as the client's Json.NET writes it; names are matched case-insensitively.</summary>
    public static JsonNode Get(JsonNode n, string key) =>
        n is JsonObject o ? o.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)).Value : null;
    public static string S(JsonNode n, string key) => Get(n, key) is JsonValue v ? v.ToString() : null;
    public static int I(JsonNode n, string key) => int.TryParse(S(n, key), out var i) ? i : 0;

    public static async Task<JsonObject> Body(HttpRequest r)
    {
        try { return (await JsonNode.ParseAsync(r.Body)) as JsonObject ?? new JsonObject(); }
        catch (JsonException) { return new JsonObject(); }
    }

    /// <summary>The key part of "Authentication: key:signature" (an access token, the device GUID or the app key).</summary>
    public static string KeyOf(HttpRequest r)
    {
        var a = r.Headers["Authentication"].ToString();
        var i = a.IndexOf(':');
        return i > 0 ? a[..i] : a;
    }

    /// <summary>The signed-in user of the request, or null when its key is no live access token.</summary>
    public static JsonObject UserOf(HttpRequest r)
    {
        lock (Gate)
            return Sessions.TryGetValue(KeyOf(r), out var s) && s.Expires > DateTime.UtcNow ? s.User : null;
    }

    public static string Email(JsonObject user) => ((string)user["Email"]).ToLowerInvariant();

    /// <summary>New access and refresh tokens for a user (sign-in and refresh).</summary>
    public static object Issue(JsonObject user)
    {
        var access = Guid.NewGuid().ToString("N");
        var refresh = Guid.NewGuid().ToString("N");
        lock (Gate)
        {
            Sessions[access] = new Session { User = user, Expires = DateTime.UtcNow.AddSeconds(TokenLifetime), Refresh = refresh };
            Refresh[refresh] = user;
        }
        return new { LoginStatus = 0, status = 0, AccessToken = access, RefreshToken = refresh, token = access, AlertId = (string)user["AlertId"] };
    }

    public static string Base(HttpRequest r) => $"{r.Scheme}://{r.Host}";
}
