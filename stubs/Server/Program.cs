// Stand-in for the app's web service: a minimal API on 127.0.0.1 answering the REST calls of the app's jobs.
// Options (argument, else environment, else default): --db/STANDIN_DB (the app's ATMDB.db asset), --data/STANDIN_DATA
// (data.json beside this file), --port/STANDIN_PORT (5080; --urls or ASPNETCORE_URLS take precedence).
using System.Globalization;
using System.IO.Compression;
using System.Reflection;
using System.Text.Json.Nodes;
using StandIn.Server;
using static StandIn.Server.Store;

string Opt(string name, string env, string def)
{
    var i = Array.IndexOf(args, "--" + name);
    return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env) ?? def;
}
var projectDir = typeof(Store).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProjectDir").Value;
Network.DbPath = Path.GetFullPath(Opt("db", "STANDIN_DB", Path.Combine(projectDir, "../../LORRADEX/src/LorbeVo/Assets/ATMDB.db")));
Load(Opt("data", "STANDIN_DATA", Path.Combine(projectDir, "data.json")));

var builder = WebApplication.CreateBuilder(args);
if (!args.Any(a => a.StartsWith("--urls")) && Environment.GetEnvironmentVariable("ASPNETCORE_URLS") == null)
    builder.WebHost.UseUrls($"http://127.0.0.1:{Opt("port", "STANDIN_PORT", "5080")}");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

var inv = CultureInfo.InvariantCulture;
IResult Json(object o) => Results.Json(o);
IResult NotFound() => Results.NotFound();
IResult Unauthorized() => Results.Unauthorized();
IResult Listed(IEnumerable<JsonNode> items) { var a = items.Select(x => x?.Parent == null ? x : x.DeepClone()).ToArray(); return a.Length == 0 ? NotFound() : Json(new JsonArray(a)); }
double D(string s) => double.Parse(s, inv);
Network Net() => Network.Current;
JsonArray News(string kind, string lang) => Loc(Data["news"][kind], lang).AsArray();
Network.Alert = l => News("infotraffico", "it").Any(n => ((string)n["lines"] ?? "").Contains($"'{l.Code}'"));

// ---- membership: nonce, sign-in with data.json's users, token refresh (403, never 401), logout, profile ----
IResult Nonce() => Json(new { Nonce = Guid.NewGuid().ToString("N") });
app.MapPost("/v1/{lang}/membership/nonce", () => Nonce());
app.MapPost("/v1/{lang}/membership/nonce/auth", (HttpRequest r) => UserOf(r) == null ? Unauthorized() : Nonce());
app.MapPost("/v4/{lang}/membership/validateuser", async (HttpRequest r) =>
{
    var b = await Body(r);
    var u = Users.FirstOrDefault(u => string.Equals((string)u["Email"], S(b, "Username"), StringComparison.OrdinalIgnoreCase) && (string)u["Password"] == S(b, "Password"));
    // 1: wrong email or password; 99: any other failure (no nonce).
    return Json(string.IsNullOrEmpty(S(b, "Nonce")) ? new { LoginStatus = 99, status = 99 } : u == null ? new { LoginStatus = 1, status = 1 } : Issue(u));
});
app.MapPost("/v4/{lang}/membership/refreshtoken", async (HttpRequest r) =>
{
    var t = S(await Body(r), "AccessToken") ?? "";
    JsonObject u;
    lock (Gate)
    {
        if (!Refresh.Remove(t, out u)) return Results.StatusCode(403);
        foreach (var k in Sessions.Where(s => s.Value.Refresh == t).Select(s => s.Key).ToList()) Sessions.Remove(k);
    }
    return Json(Issue(u));
});
app.MapPost("/v1/{lang}/membership/logout", (HttpRequest r) =>
{
    lock (Gate)
    {
        if (!Sessions.Remove(KeyOf(r), out var s)) return Unauthorized();
        Refresh.Remove(s.Refresh);
    }
    return Json(new { });
});
app.MapGet("/v1/{lang}/membership/user", (HttpRequest r) => UserOf(r) is JsonObject u
    ? Json(new { UserId = (string)u["UserId"], Email = (string)u["Email"], FirstName = (string)u["FirstName"], LastName = (string)u["LastName"], CellPhoneNumber = (string)u["CellPhoneNumber"] })
    : Unauthorized());

app.MapPost("/v1/{lang}/membership/user/{sync}", async (HttpRequest r) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    var b = await Body(r);
    lock (Gate) foreach (var k in new[] { "FirstName", "LastName", "CellPhoneNumber" }) u[k] = S(b, k);
    return Json(new { result = true });
});
app.MapPost("/v1/{lang}/membership/changepassword", async (HttpRequest r, string lang) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    var b = await Body(r);
    if ((string)u["Password"] != S(b, "CurrentPassword"))
        return Results.Json(new { ExceptionMessage = T(lang, "Password attuale errata", "Wrong current password") }, statusCode: 500);
    lock (Gate) u["Password"] = S(b, "NewPassword");
    return Json(new { result = true });
});
// Password recovery: a known email is answered as mailed (no mail leaves the stand-in), an unknown one 404.
app.MapPost("/v2/{lang}/membership/resetpassword", async (HttpRequest r) =>
{
    var e = S(await Body(r), "Email");
    return Users.Any(u => string.Equals((string)u["Email"], e, StringComparison.OrdinalIgnoreCase)) ? Json(new { result = true }) : NotFound();
});
// Profile deletion: the user and its sessions go; it can no longer sign in.
app.MapDelete("/v1/{lang}/membership/user", (HttpRequest r) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    lock (Gate)
    {
        Data["users"].AsArray().Remove(u);
        foreach (var k in Sessions.Where(s => s.Value.User == u).Select(s => s.Key).ToList()) { Refresh.Remove(Sessions[k].Refresh); Sessions.Remove(k); }
    }
    return Json(new { });
});

// ---- ticketing: the wallet holds only what POST /test/wallet put there; payment never completes ----
bool Expired(JsonObject t) => DateTimeOffset.TryParse((string)t["ExpirationTimeStamp"], inv, DateTimeStyles.None, out var e) && e < DateTimeOffset.Now;
IResult Tickets(HttpRequest r, bool used)
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    lock (Gate) return Listed(Wallet.GetValueOrDefault(Email(u), new()).Where(t => Expired(t) == used));
}
app.MapGet("/v3/{lang}/ticketing/wallet", (HttpRequest r) => Tickets(r, false));
app.MapGet("/v3/{lang}/ticketing/walletHistory", (HttpRequest r) => Tickets(r, true));
app.MapGet("/v4/{lang}/ticketing/key", (HttpRequest r) => UserOf(r) is JsonObject u ? Json(new { Url = $"{Base(r)}/pay/ticket?user={Uri.EscapeDataString(Email(u))}" }) : Unauthorized());
app.MapPost("/v3/{lang}/ticketing/validateticket", async (HttpRequest r, string lang) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    var b = await Body(r);
    IResult Refuse(string it, string en) => Results.Json(new { ErrorDescription = T(lang, it, en) }, statusCode: 403);
    lock (Gate)
    {
        var t = Wallet.GetValueOrDefault(Email(u), new()).FirstOrDefault(x => (string)x["MobileTicketId"] == S(b, "MobileTicketId"));
        if (t == null) return Refuse("Biglietto non trovato", "Ticket not found");
        if (Expired(t)) return Refuse("Biglietto scaduto", "Ticket expired");
        int done = (int?)t["Validations"] ?? 0, max = (int?)t["MaxValidationsAllowed"] ?? 0;
        if (max > 0 && done >= max) return Refuse("Convalide esaurite", "No validations left");
        var now = DateTimeOffset.Now;
        if (t["ExpirationTimeStamp"] == null)
        {
            t["ValidationTimeStamp"] = now.ToString("o", inv);
            t["ExpirationTimeStamp"] = now.AddMinutes((int?)t["DurationMinutes"] ?? 90).ToString("o", inv);
            t["ValidationGuid"] = Guid.NewGuid().ToString();
        }
        t["Validations"] = done + 1;
        t["LastValidationTimeStamp"] = now.ToString("o", inv);
        t["QrCodeData"] = $"{t["MobileTicketId"]}|{t["ValidationGuid"]}|{S(b, "AppValidationGuid")}|{done + 1}|{now:yyyyMMddHHmmss}";
        return Json(new
        {
            QrCodeData = (string)t["QrCodeData"], ValidationGuid = (string)t["ValidationGuid"], ValidationTimeStamp = (string)t["ValidationTimeStamp"],
            ExpirationTimeStamp = (string)t["ExpirationTimeStamp"], EventTotalJourney = (int?)t["EventTotalJourney"] ?? 0
        });
    }
});
// TEST ONLY: puts tickets (a Ticket object or an array) in a user's wallet, as no purchase here can. Not a call of the app.
app.MapPost("/test/wallet", async (HttpRequest r, string email) =>
{
    var n = await JsonNode.ParseAsync(r.Body);
    lock (Gate)
    {
        var list = Wallet.TryGetValue(email.ToLowerInvariant(), out var l) ? l : Wallet[email.ToLowerInvariant()] = new();
        foreach (var t in n is JsonArray a ? a.Select(x => x.DeepClone().AsObject()) : new[] { n.DeepClone().AsObject() })
        {
            t["MobileTicketId"] ??= $"T{++Seq}";
            t["ValidationTimeStamp"] ??= "1997-01-01T00:00:00";
            list.Add(t);
        }
        return Json(new JsonArray(list.Select(t => t.DeepClone()).ToArray()));
    }
});
// TEST ONLY: ends the access token of the request's key (or the one given), so that the next call answers 401.
app.MapPost("/test/expire", (HttpRequest r, string token) =>
{
    lock (Gate) return Sessions.TryGetValue(token ?? KeyOf(r), out var s) ? Json(new { expired = s.Expires = DateTime.UtcNow.AddSeconds(-1) }) : NotFound();
});
// The payment page that the purchase links open: a billing stand-in, nothing is ever paid.
app.MapGet("/pay/{kind}", (string kind) => Results.Content(
    $"<html><body><h1>Not paid</h1><p>Stand-in payment page ({kind}): no payment is taken and nothing is bought.</p><a href=\"inapp://error\">Back</a></body></html>", "text/html"));

// ---- travel cards (data.json's, per user) ----
JsonObject Card(JsonObject u, JsonObject b) => Cards.GetValueOrDefault(Email(u))?.Select(c => c.AsObject()).FirstOrDefault(c =>
    (string)c["saleDevice"] == S(b, "saleDevice") && (string)c["serialNo"] == S(b, "serialNo") && string.Equals((string)c["fiscalCode"], S(b, "fiscalCode"), StringComparison.OrdinalIgnoreCase));
IResult CardError(string lang, string it, string en) => Results.Json(new { error_description = T(lang, it, en) }, statusCode: 400);
app.MapGet("/v1/{lang}/card", (HttpRequest r, string lang) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    lock (Gate) return Cards.GetValueOrDefault(Email(u)) is JsonArray c && c.Count > 0 ? Json(new JsonObject { ["UserId"] = (string)u["UserId"], ["Cards"] = Loc(c, lang) }) : NotFound();
});
app.MapPost("/v1/{lang}/card", async (HttpRequest r, string lang) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    var b = await Body(r);
    if (S(b, "serialNo")?.Length != 9 || S(b, "fiscalCode")?.Length != 16) return CardError(lang, "Dati della tessera non validi", "Card data not valid");
    lock (Gate)
    {
        if (Card(u, b) != null) return CardError(lang, "Tessera già associata", "Card already added");
        var list = Cards.TryGetValue(Email(u), out var l) ? l : Cards[Email(u)] = new JsonArray();
        list.Add(new JsonObject { ["saleDevice"] = S(b, "saleDevice"), ["serialNo"] = S(b, "serialNo"), ["fiscalCode"] = S(b, "fiscalCode"), ["version"] = 1,
            ["cognome"] = (string)u["LastName"], ["nome"] = (string)u["FirstName"], ["codeNotRechargeble"] = 0, ["isCurrentlyRechargeable"] = true, ["contractHistory"] = new JsonArray() });
        return Json(new { UserId = (string)u["UserId"], Status = "OK" });
    }
});
app.MapDelete("/v1/{lang}/card", async (HttpRequest r, string lang) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    var b = await Body(r);
    lock (Gate)
    {
        if (Card(u, b) is not JsonObject c) return CardError(lang, "Tessera non trovata", "Card not found");
        Cards[Email(u)].Remove(c);
        return Json(new { Status = "OK" });
    }
});
app.MapPost("/v1/{lang}/recharges/key", async (HttpRequest r, string lang) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    var b = await Body(r);
    lock (Gate)
    {
        if (Card(u, b) is not JsonObject c) return CardError(lang, "Tessera non trovata", "Card not found");
        if ((int?)c["codeNotRechargeble"] != 0 || (bool?)c["isCurrentlyRechargeable"] != true) return CardError(lang, "La tessera ora non si può ricaricare", "The card cannot be recharged now");
        return Json(new { Url = $"{Base(r)}/pay/recharge?card={c["serialNo"]}" });
    }
});
app.MapPost("/v1/{lang}/card/photo", async (HttpRequest r, string lang) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    var b = await Body(r);
    lock (Gate) return Card(u, b) == null ? CardError(lang, "Tessera non trovata", "Card not found")
        : Json(new { TravelCard = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==" });
});
app.MapGet("/v1/{lang}/card/receipt/{id}", (HttpRequest r, string id) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    lock (Gate) return Cards.GetValueOrDefault(Email(u))?.SelectMany(c => c["contractHistory"]?.AsArray() ?? new JsonArray()).Any(k => ((string)k["receiptUrl"] ?? "").EndsWith("/" + id)) == true
        ? Json(new { Url = $"receipt/{id}" }) : NotFound();
});

// ---- radiobus (on-demand bus): sessions, reservations ----
JsonObject Radiobus() => Data["radiobus"].AsObject();
JsonObject RbService(int id) => Radiobus()["services"].AsArray().Select(s => s.AsObject()).FirstOrDefault(s => (int)s["serviceId"] == id);
IResult RdqError(string lang, string it, string en) => Results.Content($"<Error><ExceptionMessage>{T(lang, it, en)}</ExceptionMessage></Error>", "application/xml", null, 500);
bool InService(JsonObject s, TimeSpan t, string until = "LastScheduleTime")
{
    TimeSpan a = TimeSpan.Parse((string)s["StatTime"], inv), b = TimeSpan.Parse((string)s[until], inv);
    return a <= b ? t >= a && t <= b : t >= a || t <= b;
}
TimeSpan? rdqAt = null;
app.MapGet("/v1/{lang}/rdq/status", () => { var t = rdqAt ?? DateTime.Now.TimeOfDay; rdqAt = null; return Radiobus()["services"].AsArray().Any(s => InService(s.AsObject(), t, "EndTime")) ? Json(new { }) : NotFound(); });
// TEST ONLY: the next rdq/status is answered as at this time of day (e.g. 23:00), whatever the hour.
app.MapPost("/test/rdq-time", (TimeSpan at) => { rdqAt = at; return Results.Ok(); });
app.MapGet("/v1/{lang}/rdq/authuser", (HttpRequest r) =>
{
    if (UserOf(r) is not JsonObject u) return Unauthorized();
    lock (Gate) { var t = ++Seq * 7 + 13; RdqTokens[t] = u; return Results.Content(t.ToString(), "application/json"); }
});
app.MapPost("/v1/{lang}/rdq/logoutuser", async (HttpRequest r) => { var t = I(await Body(r), "token"); lock (Gate) return RdqTokens.Remove(t) ? Json(new { }) : NotFound(); });
// The caller's radiobus token must belong to the signed-in user.
IResult RdqCheck(HttpRequest r, int token, string lang, out JsonObject u)
{
    u = UserOf(r);
    if (u == null) return Unauthorized();
    lock (Gate) return RdqTokens.TryGetValue(token, out var owner) && owner == u ? null : RdqError(lang, "Sessione radiobus non valida", "Invalid on-demand bus session");
}
app.MapPost("/v1/{lang}/rdq/reservation", async (HttpRequest r, string lang) =>
{
    var b = await Body(r);
    var token = I(b, "token");
    if (RdqCheck(r, token, lang, out var u) is IResult bad) return bad;
    var d = Get(b, "reservationData");
    if (RbService(I(d, "ServiceID")) is not JsonObject s) return RdqError(lang, "Servizio inesistente", "No such service");
    var net = Net();
    var route = net.Route((int)s["line_id"]);
    Poi StopOf(int id) => route.FirstOrDefault(p => p.Id == id) ?? net.Stops.Where(x => x.Id == id && x.LineId == (int)s["line_id"]).Select(x => route.FirstOrDefault(p => p.Id == x.PoiId)).FirstOrDefault();
    Poi from = StopOf(I(d, "PickupStopID")), to = StopOf(I(d, "DropoffStopID"));
    if (from == null || to == null || from == to) return RdqError(lang, "Fermate non valide per il servizio", "Stops not valid for the service");
    if (!DateTime.TryParse(S(d, "PickupTime"), inv, DateTimeStyles.None, out var at) || at < DateTime.Now || at > DateTime.Now.AddDays((int?)Radiobus()["MaxBookDays"] ?? 7) || !InService(s, at.TimeOfDay))
        return RdqError(lang, "Orario fuori servizio", "Time outside the service hours");
    var seats = I(d, "Seats");
    var max = (int?)Radiobus()["MaxSeats"] ?? 4;
    if (seats < 1 || seats > max) return RdqError(lang, $"Posti da 1 a {max}", $"Seats from 1 to {max}");
    lock (Gate)
    {
        var id = ++Seq;
        var line = net.Lines[(int)s["line_id"]];
        Trips.Add(new JsonObject
        {
            ["Owner"] = Email(u), ["TripID"] = id, ["ParentID"] = id, ["Status"] = "INSERITA", ["PickupTime"] = at.ToString("s"), ["Date"] = at.Date.ToString("s"),
            ["Pickup"] = new JsonObject { ["ID"] = from.Id, ["Name"] = from.Title }, ["DropOff"] = new JsonObject { ["ID"] = to.Id, ["Name"] = to.Title },
            ["Seats"] = seats, ["MaxSeats"] = max, ["Wheelchairs"] = (bool?)Get(d, "Wheelchair") ?? false, ["VehicleName"] = $"{line.Name}-01",
            ["Service"] = new JsonObject { ["ID"] = s["serviceId"].ToString(), ["Name"] = "RDQ-" + line.Name }
        });
        return Json(new { Token = token.ToString(), Data = new { ParentID = id, TripIDs = new[] { id } } });
    }
});
app.MapDelete("/v1/{lang}/rdq/reservation", async (HttpRequest r, string lang) =>
{
    var b = await Body(r);
    var token = I(b, "token");
    if (RdqCheck(r, token, lang, out var u) is IResult bad) return bad;
    lock (Gate)
    {
        if (Trips.FirstOrDefault(t => (int)t["TripID"] == I(b, "tripID") && (string)t["Owner"] == Email(u)) is not JsonObject t) return NotFound();
        t["Status"] = "CANCELLATA";
        return Json(new { Token = token.ToString(), Data = new { Status = "OK" } });
    }
});
IResult Reservations(HttpRequest r, string lang, int token, int trip)
{
    if (RdqCheck(r, token, lang, out var u) is IResult bad) return bad;
    lock (Gate)
    {
        var list = Trips.Where(t => (string)t["Owner"] == Email(u) && (trip == 0 || (int)t["TripID"] == trip)).Select(t => { var o = t.DeepClone().AsObject(); o.Remove("Owner"); return (JsonNode)o; }).ToArray();
        return list.Length == 0 ? NotFound() : Json(new JsonObject { ["Token"] = token.ToString(), ["Data"] = new JsonArray(list) });
    }
}
app.MapPost("/v1/{lang}/rdq/reservation/{tripid:int}", async (HttpRequest r, string lang, int tripid) => Reservations(r, lang, I(await Body(r), "token"), tripid));
app.MapPost("/v1/{lang}/rdq/reservations", async (HttpRequest r, string lang) => Reservations(r, lang, I(await Body(r), "token"), 0));
app.MapGet("/v1/{lang}/rdq/lines", (string lang) =>
{
    var net = Net();
    return Listed(Radiobus()["services"].AsArray().Select(s => (Service: s, Line: net.Lines.GetValueOrDefault((int)s["line_id"]))).Where(x => x.Line != null).Select(x => (JsonNode)new JsonObject
    {
        ["serviceId"] = (int)x.Service["serviceId"], ["line_id"] = x.Line.Id, ["line_source"] = "lorradex", ["name"] = x.Line.Name, ["descr"] = x.Line.Descr,
        ["polyline"] = net.Shape(x.Line)?["polyline"]?.ToJsonString(), ["polyline_alt"] = net.Zone(x.Line, (int)x.Service["serviceId"]), ["descrHTML"] = Loc(x.Service["descrHTML"], lang)
    }));
});
app.MapGet("/v1/{lang}/rdq/servicetime/{serviceid:int}/{token:int}", (HttpRequest r, string lang, int serviceid, int token) =>
{
    if (RdqCheck(r, token, lang, out _) is IResult bad) return bad;
    return RbService(serviceid) is JsonObject s
        ? Json(new { Token = token.ToString(), ServiceId = serviceid.ToString(), Data = new { StatTime = (string)s["StatTime"], LastScheduleTime = (string)s["LastScheduleTime"], EndTime = (string)s["EndTime"] } })
        : NotFound();
});

// ---- service points ("atmpoint"): branches, free slots, bookings per device (the key is the device GUID) ----
JsonObject Sp() => Data["servicePoints"].AsObject();
IEnumerable<JsonObject> Branches() => Sp()["Branches"].AsArray().Select(b => b.AsObject());
JsonObject Branch(int id) => Branches().FirstOrDefault(b => (int)b["Id"] == id);
JsonObject Service(JsonObject b, int id, string lang)
{
    var s = b["Services"].AsArray().FirstOrDefault(s => (int)s["Id"] == id);
    if (s == null) return null;
    var o = Loc(s, lang).AsObject();
    o["BranchId"] = (int)b["Id"]; o["BranchName"] = Loc(b["Name"], lang); o["BranchDescription"] = Loc(b["Description"], lang);
    return o;
}
JsonObject BranchOut(JsonObject b, string lang)
{
    var o = new JsonObject();
    foreach (var k in new[] { "Id", "SequenceId", "Name", "ViewDescription", "Description" }) o[k] = Loc(b[k], lang);
    o["Services"] = new JsonArray(b["Services"].AsArray().Select(s => (JsonNode)Service(b, (int)s["Id"], lang)).ToArray());
    lock (Gate) o["DailyTicketCount"] = Bookings.Count(x => (int)x["BranchId"] == (int)b["Id"] && DateTimeOffset.Parse((string)x["BookingDate"], inv).Date == DateTime.Today);
    return o;
}
List<(DateTimeOffset From, DateTimeOffset To)> Slots(JsonObject b, int serviceId)
{
    TimeSpan open = TimeSpan.Parse((string)b["Open"], inv), close = TimeSpan.Parse((string)b["Close"], inv), step = TimeSpan.FromMinutes((int)b["SlotMinutes"]);
    var list = new List<(DateTimeOffset, DateTimeOffset)>();
    var now = DateTimeOffset.Now;
    lock (Gate)
        for (int d = 0, days = 0; days < ((int?)Sp()["BookDays"] ?? 5); d++)
        {
            var day = DateTime.Today.AddDays(d);
            if (day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday) continue;
            days++;
            for (var t = open; t + step <= close; t += step)
            {
                var from = new DateTimeOffset(day + t);
                if (from > now && !Bookings.Any(x => (int)x["ServiceId"] == serviceId && DateTimeOffset.Parse((string)x["BookingDate"], inv) == from)) list.Add((from, from + step));
            }
        }
    return list;
}
IResult SpError(string code, string lang, string it, string en) => Results.Json(new { ErrorCode = code, ErrorDescription = T(lang, it, en) }, statusCode: 400);
JsonObject ReservationOut(JsonObject x)
{
    var o = x.DeepClone().AsObject();
    var from = DateTimeOffset.Parse((string)x["BookingDate"], inv);
    o["State"] = from <= DateTimeOffset.Now ? "CHIUSO" : "APERTO";
    lock (Gate)
    {
        o["QueueLength"] = Bookings.Count(y => (int)y["ServiceId"] == (int)x["ServiceId"] && DateTimeOffset.Parse((string)y["BookingDate"], inv) is var f && f.Date == from.Date && f < from && f > DateTimeOffset.Now);
        // The last number called: the point's latest booking of the day whose turn has come.
        o["Service"]["LastTicketCode"] = Bookings.Where(y => (int)y["BranchId"] == (int)x["BranchId"] && DateTimeOffset.Parse((string)y["BookingDate"], inv) is var f && f.Date == DateTime.Today && f <= DateTimeOffset.Now)
            .MaxBy(y => DateTimeOffset.Parse((string)y["BookingDate"], inv))?["PrinterCode"]?.DeepClone();
    }
    foreach (var k in new[] { "Device", "BranchId", "ServiceId" }) o.Remove(k);
    return o;
}
app.MapGet("/v1/{lang}/atmpoint", (string lang) => Json(new JsonObject
{
    ["ViewDescription"] = Loc(Sp()["ViewDescription"], lang),
    ["Branches"] = new JsonArray(Branches().Select(b => (JsonNode)BranchOut(b, lang)).ToArray())
}));
app.MapGet("/v1/{lang}/atmpoint/{id:int}", (string lang, int id) => Branch(id) is JsonObject b ? Json(BranchOut(b, lang)) : NotFound());
app.MapGet("/v1/{lang}/atmpoint/{id:int}/service/{sid:int}/booking", (string lang, int id, int sid) =>
{
    if (Branch(id) is not JsonObject b || Service(b, sid, lang) is not JsonObject s) return NotFound();
    if ((bool?)s["Bookable"] != true) return SpError("NOT_BOOKABLE", lang, "Il servizio non si prenota", "The service cannot be booked");
    return Listed(Slots(b, sid).GroupBy(x => x.From.Date).Select(g => (JsonNode)new JsonObject
    {
        ["Date"] = new DateTimeOffset(g.Key).ToString("o", inv),
        ["Slots"] = new JsonArray(g.Select(x => (JsonNode)new JsonObject { ["StartTime"] = x.From.ToString("o", inv), ["EndTime"] = x.To.ToString("o", inv) }).ToArray())
    }));
});
app.MapPost("/v1/{lang}/atmpoint/{id:int}/service/{sid:int}/booking", async (HttpRequest r, string lang, int id, int sid) =>
{
    var device = KeyOf(r);
    var q = await Body(r);
    if (Branch(id) is not JsonObject b || Service(b, sid, lang) is not JsonObject s) return NotFound();
    if ((bool?)s["Bookable"] != true) return SpError("NOT_BOOKABLE", lang, "Il servizio non si prenota", "The service cannot be booked");
    var sub = I(q, "SubService");
    var subs = s["Subservices"]?.AsArray() ?? new JsonArray();
    if (subs.Count > 0 ? !subs.Any(x => (int)x["Key"] == sub) : sub != 0) return SpError("SUBSERVICE", lang, "Scegli il tipo di pratica", "Choose the kind of request");
    if (!DateTimeOffset.TryParse(S(q, "BookingDateFrom"), inv, DateTimeStyles.None, out var from)) return SpError("SLOT", lang, "Orario non valido", "Invalid time");
    lock (Gate)
    {
        var slot = Slots(b, sid).FirstOrDefault(x => x.From == from);
        if (slot == default) return SpError("SLOT", lang, "L'orario non è più libero", "The time is no longer free");
        var max = (int?)Sp()["UserMaxTickets"] ?? 3;
        if (Bookings.Count(x => (string)x["Device"] == device && DateTimeOffset.Parse((string)x["BookingDateTo"], inv) > DateTimeOffset.Now) >= max)
            return SpError("MAX_TICKETS", lang, $"Hai già {max} prenotazioni", $"You already have {max} bookings");
        var x = new JsonObject
        {
            ["Id"] = $"P{++Seq}", ["PrinterCode"] = $"{(char)('A' + (id - 1) % 26)}{Bookings.Count(y => (int)y["BranchId"] == id) + 1:000}",
            ["BookingDate"] = slot.From.ToString("o", inv), ["BookingDateTo"] = slot.To.ToString("o", inv), ["Service"] = s, ["SubService"] = sub,
            ["Device"] = device, ["BranchId"] = id, ["ServiceId"] = sid
        };
        Bookings.Add(x);
        return Json(ReservationOut(x));
    }
});
JsonObject Booking(HttpRequest r, string id) { lock (Gate) return Bookings.FirstOrDefault(x => (string)x["Id"] == id && (string)x["Device"] == KeyOf(r)); }
app.MapGet("/v1/{lang}/atmpoint/userbookings", (HttpRequest r) =>
{
    lock (Gate) return Listed(Bookings.Where(x => (string)x["Device"] == KeyOf(r) && DateTimeOffset.Parse((string)x["BookingDateTo"], inv) > DateTimeOffset.Now).Select(ReservationOut).ToList());
});
app.MapGet("/v1/{lang}/atmpoint/booking/{ticketId}", (HttpRequest r, string ticketId) => Booking(r, ticketId) is JsonObject x ? Json(ReservationOut(x)) : NotFound());
app.MapDelete("/v1/{lang}/atmpoint/booking/{ticketId}", (HttpRequest r, string lang, string ticketId) =>
{
    if (Booking(r, ticketId) is not JsonObject x) return NotFound();
    if (DateTimeOffset.Now >= DateTimeOffset.Parse((string)x["BookingDate"], inv).AddMinutes(-30)) return SpError("TOO_LATE", lang, "Ormai non si può annullare", "It is too late to cancel");
    lock (Gate) Bookings.Remove(x);
    return Json(true);
});

// ---- news, alerts, metro status, banners ----
JsonNode Title(JsonNode n) => n["title"]?.DeepClone();
app.MapPost("/v1/{lang}/news/top", async (HttpRequest r, string lang) => Top(lang, S(await Body(r), "favlines")));
app.MapGet("/v1/{lang}/news/top", (string lang) => Top(lang, null));
IResult Top(string lang, string fav)
{
    var favs = (fav ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    JsonObject Item(JsonNode n, string source) => new()
    {
        ["id"] = n["id"].ToString(), ["title"] = Title(n), ["tsDatePublish"] = n["tsdatepublish"]?.DeepClone(), ["source"] = source,
        ["preferred"] = favs.Any(f => ((string)n["lines"] ?? "").Contains(f))
    };
    var all = News("infotraffico", lang).Select(n => Item(n, "Infotraffico")).Concat(News("atminforma", lang).Select(n => Item(n, "LorradexInforma")))
        .Concat(News("twitter", lang).Select(n => Item(n, "Twitter")));
    return Listed(all.OrderByDescending(n => (bool)n["preferred"]).ThenByDescending(n => (string)n["tsDatePublish"]));
}
app.MapGet("/v1/{lang}/news/{kind}/{id?}", (string lang, string kind, string id) =>
{
    if (kind is not ("infotraffico" or "atminforma" or "twitter")) return NotFound();
    var list = News(kind, lang);
    if (id == null) return Listed(list);
    if (kind == "infotraffico" && id.StartsWith("linea-")) return Listed(list.Where(n => ((string)n["lines"] ?? "").Contains($"'{id[6..]}'")));
    return list.FirstOrDefault(n => n["id"].ToString() == id) is JsonNode x ? Json(x.DeepClone()) : NotFound();
});
app.MapGet("/v1/{lang}/news/alert/{line}", (string lang, string line) =>
    line.StartsWith("linea-") && News("infotraffico", lang).Any(n => ((string)n["lines"] ?? "").Contains($"'{line[6..]}'")) ? Json(new { }) : NotFound());
JsonObject Alert(JsonNode a, string lang) => new() { ["AlertTitle"] = Loc(a["AlertTitle"], lang), ["AlertText"] = Loc(a["AlertText"], lang), ["AlertPublishedDate"] = a["AlertPublishedDate"]?.DeepClone() };
app.MapGet("/v1/{lang}/alert/{id}", (string lang, string id) => Data["alerts"].AsArray().FirstOrDefault(a => (string)a["id"] == id) is JsonNode a ? Json(Alert(a, lang)) : NotFound());
app.MapGet("/v2/{lang}/alert", (string lang) => Data["alerts"].AsArray().FirstOrDefault(a => (bool?)a["home"] == true) is JsonNode a ? Json(Alert(a, lang)) : NotFound());
app.MapGet("/v3/{lang}/status", (string lang) => Json(Loc(Data["metroStatus"], lang)));
app.MapGet("/v1/{lang}/banners/{ver}", (string lang, string ver) =>
{
    var bn = Data["banners"];
    var live = bn["banners"].AsArray().Where(b => DateTimeOffset.Parse((string)b["visible_until"], inv) > DateTimeOffset.Now).Select(b => Loc(b, lang)).ToArray();
    if (live.Length == 0) return NotFound();
    if (ver == bn["ver"].ToString()) return Results.StatusCode(304);
    return Json(new JsonObject { ["status"] = new JsonObject { ["ver"] = (int)bn["ver"] }, ["banners"] = new JsonArray(live) });
});

// ---- data updates: the ATMDB.db asset, zipped, when it is newer than the device's data ----
DateTime? Ts(string ts) => DateTime.TryParseExact(ts, "yyyyMMddHHmm", inv, DateTimeStyles.None, out var d) ? d : null;
DateTime AssetTs() { var t = Net().LastUpdate; return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, 0); }
app.MapGet("/v4/{lang}/update/{ts}", (string ts) => Ts(ts) is DateTime d && AssetTs() > d ? Json(new { lastmodified = AssetTs().ToString("yyyy-MM-dd HH:mm", inv) }) : NotFound());
app.MapGet("/v3/{lang}/update/db/{ts}", (HttpRequest r, string ts) => Ts(ts) is DateTime d && d <= AssetTs()
    ? Json(new { location = $"{Base(r)}/files/ATMDB.zip", lastmodified = AssetTs().ToString("yyyy-MM-dd HH:mm", inv) }) : NotFound());
var cutZip = false;
app.MapGet("/files/ATMDB.zip", () =>
{
    var ms = new MemoryStream();
    using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
    using (var entry = zip.CreateEntry("ATMDB.db").Open())
    using (var db = new FileStream(Network.DbPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        db.CopyTo(entry);
    var bytes = ms.ToArray();
    if (cutZip) { cutZip = false; bytes = bytes[..(bytes.Length / 2)]; }
    return Results.File(bytes, "application/zip", "ATMDB.zip");
});
// TEST ONLY: the next zipped database is served cut in half, as a broken upload would be.
app.MapPost("/test/cut-update", () => { cutZip = true; return Results.Ok(); });

// ---- lines and line shapes ----
IResult Shape(int id, bool alt = false, int fromPoi = 0) => Net().Lines.GetValueOrDefault(id) is Line l && Net().Shape(l, alt, fromPoi) is JsonObject s ? Json(s) : NotFound();
app.MapGet("/v1/{lang}/line/{id:int}/polyline", (int id) => Shape(id));
app.MapGet("/v1/{lang}/line/{id:int}/polyline-alt", (int id) => Shape(id, true));
app.MapGet("/v1/{lang}/line/{source}/{id:int}/{stop:int}/polyline", (int id, int stop) => Shape(id, false, stop));
app.MapGet("/v1/{lang}/polyline", (string ids) =>
{
    var net = Net();
    var lines = (ids ?? "").Split(',').Select(x => int.TryParse(x, out var i) ? net.Lines.GetValueOrDefault(i) : null).Where(l => l != null && net.Route(l.Id).Count > 0).ToList();
    if (lines.Count == 0) return NotFound();
    var stops = lines.SelectMany(l => net.Route(l.Id)).ToList();
    return Json(new JsonObject
    {
        ["bbox"] = new JsonArray(new JsonObject { ["tl_lat"] = stops.Max(p => p.Lat), ["tl_lon"] = stops.Min(p => p.Lon), ["br_lat"] = stops.Min(p => p.Lat), ["br_lon"] = stops.Max(p => p.Lon) }),
        ["colors"] = new JsonArray(lines.Select(l => (JsonNode)new JsonObject { ["id"] = l.Id, ["icon"] = $"{l.Id}_{l.Type}.png" }).ToArray()),
        ["polylines"] = new JsonArray(lines.Select(l => (JsonNode)net.Shape(l)["polyline"].ToJsonString()).ToArray())
    });
});

// ---- points: stop status, timetables, points from a provider ----
app.MapGet("/v2/{lang}/poi/status/{id:int}", (string lang, int id) => Net().Pois.GetValueOrDefault(id) is Poi p ? Listed(Net().Status(p, lang)) : NotFound());
JsonObject PoiStatus(Poi p, string lang, int line = 0) => new() { ["poi_id"] = p.Id, ["poi_type"] = p.Type.ToString(), ["status"] = Net().Status(p, lang, line) };
app.MapPost("/v1/{lang}/poi/aroundme/status", async (HttpRequest r, string lang) =>
{
    var ids = Get(await Body(r), "ids")?.AsArray().Select(x => int.TryParse(x?.ToString(), out var i) ? i : 0) ?? [];
    return Listed(ids.Select(i => Net().Pois.GetValueOrDefault(i)).Where(p => p != null).Select(p => PoiStatus(p, lang)));
});
app.MapPost("/v1/{lang}/poi/bookmarks/status", async (HttpRequest r, string lang) =>
{
    var pairs = (S(await Body(r), "stops") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split('|')).Where(x => x.Length == 2 && int.TryParse(x[0], out _) && int.TryParse(x[1], out _));
    return Listed(pairs.Select(x => (P: Net().ByCode.GetValueOrDefault(x[0]), L: int.Parse(x[1]))).Where(x => x.P != null).Select(x => PoiStatus(x.P, lang, x.L)));
});
app.MapGet("/v3/{lang}/stop/timetable/{id:int}", (string lang, int id) =>
{
    var net = Net();
    var stop = net.Stops.FirstOrDefault(s => s.Id == id);
    var p = net.Pois.GetValueOrDefault(stop?.PoiId ?? id);
    // data.json names the stops (PoiLinea ids) whose timetable is a PDF, with its address.
    var pdf = stop == null ? null : (string)Data["timetablePdfs"]?[stop.Id.ToString()];
    return p == null || !net.LinesAt(p.Id).Any() ? NotFound() : Json(new { is_pdf = pdf != null, timetable_pdf = pdf, html = net.Timetable(p, lang, stop?.LineId ?? 0) });
});
app.MapGet("/v1/{lang}/poi/custom/{type:int}/{nwLat}/{nwLon}/{seLat}/{seLon}", (string lang, int type, string nwLat, string nwLon, string seLat, string seLon) =>
{
    double a = D(nwLat), b = D(seLat), c = D(nwLon), d = D(seLon);
    // An area with none answers an empty list: the app counts the answer's points.
    return Json(new JsonArray(Data["customPois"].AsArray().Where(p => (int)p["poi_type"] == type && (double)p["Lat"] >= Math.Min(a, b) && (double)p["Lat"] <= Math.Max(a, b)
        && (double)p["Lon"] >= Math.Min(c, d) && (double)p["Lon"] <= Math.Max(c, d)).Select(p => Loc(p, lang)).ToArray()));
});

// ---- geocoding (stops and points of ATMDB.db, data.json's streets) and journeys ----
IEnumerable<JsonObject> Streets() => Data["addresses"].AsArray().Select(a => a.AsObject());
app.MapGet("/v2/{lang}/geocoder/giromilano", (string searchterm) =>
{
    var term = (searchterm ?? "").Trim();
    var words = term.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var number = words.Length > 1 && int.TryParse(words[^1], out _) ? words[^1] : "";
    var street = number == "" ? term : string.Join(' ', words[..^1]);
    if (term.Length < 2) return NotFound();
    // A place is found by its title or by the whole name this search gives it.
    string Name(Poi p) => $"{p.Title} ({p.Descr})";
    var rows = Net().Pois.Values.Where(p => p.Title.Contains(term, StringComparison.OrdinalIgnoreCase) || Name(p).Equals(term, StringComparison.OrdinalIgnoreCase)).OrderBy(p => p.Title).Select(p => (JsonNode)new JsonObject
    {
        ["id"] = p.PoiId, ["id_poitype"] = p.Type.ToString(), ["name"] = Name(p), ["place"] = "", ["address"] = p.Title, ["house_number"] = "",
        ["coordinates"] = new JsonArray(p.Lon.ToString(inv), p.Lat.ToString(inv))
    }).Concat(Streets().Where(a => ((string)a["address"]).Contains(street, StringComparison.OrdinalIgnoreCase)).Select(a => (JsonNode)new JsonObject
    {
        ["id"] = 0, ["id_poitype"] = "0", ["name"] = $"{a["address"]} {number}, {a["place"]}".Replace(" ,", ","), ["place"] = (string)a["place"],
        ["address"] = (string)a["address"], ["house_number"] = number, ["coordinates"] = null
    })).ToArray();
    return rows.Length == 0 ? NotFound() : Json(new JsonObject { ["page"] = "1", ["total"] = "1", ["records"] = rows.Length.ToString(), ["rows"] = new JsonArray(rows) });
});
app.MapGet("/v1/{lang}/geocoder/search", (string address, string civicAddress, string place) =>
{
    var hits = Streets().Where(a => string.Equals((string)a["address"], address?.Trim(), StringComparison.OrdinalIgnoreCase)
        && (string.IsNullOrWhiteSpace(place) || string.Equals((string)a["place"], place.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
    if (hits.Count == 0) return NotFound();
    // House numbers run along the street, about 10 m each.
    var n = int.TryParse(civicAddress, out var k) ? k : 0;
    return Json(new
    {
        lat = (double)hits[0]["lat"] + n * 0.00009, lon = (double)hits[0]["lon"],
        candidate_place = hits.Select(a => (string)a["place"]).Distinct().ToArray(), candidate_address = hits.Select(a => (string)a["address"]).ToArray()
    });
});
app.MapGet("/v1/{lang}/geocoder/getlatlon/{id:int}", (int id) => Net().Pois.GetValueOrDefault(id) is Poi p ? Json(new { lat = p.Lat, lon = p.Lon }) : NotFound());
app.MapGet("/v3/{lang}/journey/index", (string lang, string latStart, string lonStart, string latEnd, string lonEnd, string startDescr, string endDescr, string datetime, string option, string transportMean) =>
{
    if (!double.TryParse(latStart, inv, out var a) || !double.TryParse(lonStart, inv, out var b) || !double.TryParse(latEnd, inv, out var c) || !double.TryParse(lonEnd, inv, out var d))
        return Results.BadRequest();
    var when = DateTime.TryParseExact(datetime, "yyyy-MM-ddTHH:mm", inv, DateTimeStyles.None, out var w) ? w : DateTime.Now;
    var tariff = Loc(Data["tariffs"][0], lang).AsObject();
    return Net().Plan(a, b, c, d, startDescr, endDescr, when, int.TryParse(option, out var o) ? o : 0, int.TryParse(transportMean, out var m) ? m : 0, lang, tariff) is JsonObject j ? Json(j) : NotFound();
});

app.Run();
