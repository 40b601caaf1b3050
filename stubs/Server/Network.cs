// Stand-in for the app's web service: the network read from the app's ATMDB.db asset (lines, stops, points), line shapes, stop status and journey planning.
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.Data.Sqlite;
using static StandIn.Server.Store;

namespace StandIn.Server;

/// <summary>A point; PoiId is its poi_id, by which the app looks points up (Id is the row id that PoiLinea names).</summary>
public record Poi(int Id, int Type, string Title, string Descr, double Lat, double Lon, string Detail, int PoiId = 0);
public record Line(int Id, string Code, string Name, string Descr, string Veletta, int Type);
public record Stop(int Id, int LineId, int PoiId, int Sort, bool Terminal);
record Leg(Line Line, List<Poi> Ride, double WalkBefore);

public class Network
{
    static readonly int[] StopTypes = { 10, 11 };
    static Network current;
    static DateTime stamp;
    public static string DbPath;
    /// <summary>Whether a line has traffic news (set from data.json by Program).</summary>
    public static Func<Line, bool> Alert = _ => false;

    public Dictionary<int, Poi> Pois = new();
    /// <summary>The points by their stop code (poi_object_id), which the app's favourite stops keep.</summary>
    public Dictionary<string, Poi> ByCode = new();
    public Dictionary<int, Line> Lines = new();
    public List<Stop> Stops = new();
    public DateTime LastUpdate;

    /// <summary>The network of the asset, read again when the file changes (e.g. when it is rebuilt).</summary>
    public static Network Current
    {
        get
        {
            lock (Gate)
            {
                var t = File.GetLastWriteTimeUtc(DbPath);
                if (current == null || t != stamp) { current = new Network(); stamp = t; }
                return current;
            }
        }
    }

    Network()
    {
        using var c = new SqliteConnection($"Data Source={DbPath};Mode=ReadOnly;Pooling=False");
        c.Open();
        foreach (var r in Rows(c, "SELECT id, poi_type, title, descr, lat, lon, PoiJsonDetail, poi_object_id, poi_id FROM Poi WHERE deleted = 0 AND visible = 1"))
            ByCode[r[7] as string ?? ""] = Pois[Convert.ToInt32(r[0])] = new Poi(Convert.ToInt32(r[0]), Convert.ToInt32(r[1]), (string)r[2], r[3] as string, Convert.ToDouble(r[4]), Convert.ToDouble(r[5]), r[6] as string, Convert.ToInt32(r[8] ?? 0));
        foreach (var r in Rows(c, "SELECT id, line_id, name, descr, veletta, line_type FROM Linee"))
            Lines[Convert.ToInt32(r[0])] = new Line(Convert.ToInt32(r[0]), (string)r[1], (string)r[2], (string)r[3], r[4] as string, Convert.ToInt32(r[5]));
        foreach (var r in Rows(c, "SELECT id, line_id, poi_id, sort, terminal FROM PoiLinea"))
            Stops.Add(new Stop(Convert.ToInt32(r[0]), Convert.ToInt32(r[1]), Convert.ToInt32(r[2]), Convert.ToInt32(r[3]), Convert.ToInt32(r[4] ?? 0) == 1));
        var last = Rows(c, "SELECT max(last_Update) FROM InfoTabelle").First()[0] as string;
        LastUpdate = DateTime.TryParse(last, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MinValue;
    }

    static List<object[]> Rows(SqliteConnection c, string sql)
    {
        using var cmd = c.CreateCommand();
        cmd.CommandText = sql;
        using var r = cmd.ExecuteReader();
        var list = new List<object[]>();
        while (r.Read()) { var v = new object[r.FieldCount]; r.GetValues(v); list.Add(v.Select(x => x is DBNull ? null : x).ToArray()); }
        return list;
    }

    public static double Dist(double lat1, double lon1, double lat2, double lon2)
    {
        double R = 6371000, f1 = lat1 * Math.PI / 180, f2 = lat2 * Math.PI / 180, df = f2 - f1, dl = (lon2 - lon1) * Math.PI / 180;
        var a = Math.Sin(df / 2) * Math.Sin(df / 2) + Math.Cos(f1) * Math.Cos(f2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
        return 2 * R * Math.Asin(Math.Sqrt(a));
    }
    static double Dist(Poi a, Poi b) => Dist(a.Lat, a.Lon, b.Lat, b.Lon);

    /// <summary>The stops of a line in order (sort 1..n), or its alternative-path stops (sort 0).</summary>
    public List<Poi> Route(int lineId, bool alt = false) => Stops.Where(s => s.LineId == lineId && (alt ? s.Sort == 0 : s.Sort > 0))
        .OrderBy(s => s.Sort).Where(s => Pois.ContainsKey(s.PoiId)).Select(s => Pois[s.PoiId]).ToList();
    public IEnumerable<Line> LinesAt(int poiId) => Stops.Where(s => s.PoiId == poiId && Lines.ContainsKey(s.LineId)).Select(s => Lines[s.LineId]).Distinct();

    public static string Kind(Line l) => l.Type == 1 ? "metro" : l.Type == 7 ? "radiobus" : l.Descr.StartsWith("Tram", StringComparison.OrdinalIgnoreCase) ? "tram" : "bus";
    public static string Rgb(Line l) => l.Code switch
    {
        "M1" => "rgb(227,0,27)", "M2" => "rgb(0,154,73)", "M3" => "rgb(246,185,0)",
        _ => Kind(l) switch { "tram" => "rgb(240,120,0)", "radiobus" => "rgb(130,60,160)", _ => "rgb(0,90,170)" }
    };
    static int Headway(Line l) => l.Type == 1 ? 4 : l.Type == 2 ? 10 : 20;

    /// <summary>Minutes to the next run of a line at a stop, from the clock (a stand-in for real time).</summary>
    public static int Wait(Line l, int poiId, DateTime at) => (l.Id * 7 + poiId + at.Hour * 60 + at.Minute) % Headway(l);

    static JsonArray Coord(Poi p) => new(p.Lon, p.Lat);
    static JsonObject Feature(string type, JsonNode coords, JsonObject props) =>
        new() { ["Type"] = "Feature", ["Geometry"] = new JsonObject { ["Type"] = type, ["Coordinates"] = coords }, ["Properties"] = props };
    static JsonObject StopPoint(Poi p, string row3, bool terminal) => Feature("Point", Coord(p), new JsonObject
    {
        ["id_poi"] = p.Id, ["id_poitype"] = p.Type, ["row1"] = p.Title, ["row3"] = row3, ["terminal"] = terminal ? "1" : "0", ["detail_id"] = p.Id.ToString()
    });

    /// <summary>A line's shape as the client's LineaPolyline: a LineString and the stops, from a stop on when one is given.</summary>
    public JsonObject Shape(Line l, bool alt = false, int fromPoi = 0)
    {
        var route = Route(l.Id, alt);
        var i = route.FindIndex(p => p.Id == fromPoi);
        if (i > 0 && i < route.Count - 1) route = route.Skip(i).ToList();
        if (route.Count == 0) return null;
        var features = new JsonArray(Feature("LineString", new JsonArray(route.Select(p => (JsonNode)Coord(p)).ToArray()),
            new JsonObject { ["colore"] = Rgb(l), ["line_id"] = l.Id.ToString(), ["stop_id"] = route[0].Id.ToString() }));
        foreach (var p in route) features.Add(StopPoint(p, l.Descr, Stops.Any(s => s.LineId == l.Id && s.PoiId == p.Id && s.Terminal)));
        // The client draws the last feature as the line's area (a polygon).
        features.Add(Feature("Polygon", Ring(route), new JsonObject { ["colore"] = Rgb(l), ["line_id"] = l.Id.ToString() }));
        // The client builds the map bounds from (sud_ovest[0], nord_est[1]) and (nord_est[0], sud_ovest[1]).
        return new JsonObject
        {
            ["polyline"] = new JsonObject { ["type"] = "FeatureCollection", ["features"] = features },
            ["bbox_sud_ovest"] = new JsonArray(route.Min(p => p.Lat), route.Max(p => p.Lon)),
            ["bbox_nord_est"] = new JsonArray(route.Max(p => p.Lat), route.Min(p => p.Lon))
        };
    }

    /// <summary>A polygon's coordinates: one ring round the stops.</summary>
    static JsonArray Ring(List<Poi> r)
    {
        double s = r.Min(p => p.Lat) - 0.003, n = r.Max(p => p.Lat) + 0.003, w = r.Min(p => p.Lon) - 0.004, e = r.Max(p => p.Lon) + 0.004;
        return new JsonArray(new JsonArray(new JsonArray(w, s), new JsonArray(e, s), new JsonArray(e, n), new JsonArray(w, n), new JsonArray(w, s)));
    }

    /// <summary>A radiobus zone: a polygon around the line's stops, as the JSON string the client parses.</summary>
    public string Zone(Line l, int serviceId)
    {
        var r = Route(l.Id);
        if (r.Count == 0) return null;
        return new JsonObject
        {
            ["type"] = "FeatureCollection",
            ["features"] = new JsonArray(Feature("Polygon", Ring(r), new JsonObject { ["colore"] = Rgb(l), ["line_id"] = l.Id.ToString(), ["service_id"] = serviceId.ToString() }))
        }.ToJsonString();
    }

    /// <summary>The client's Status of each line at a stop (one line only when lineId is given).</summary>
    public JsonArray Status(Poi p, string lang, int lineId = 0)
    {
        var now = DateTime.Now;
        var list = new JsonArray();
        foreach (var s in Stops.Where(s => s.PoiId == p.Id && (lineId == 0 || s.LineId == lineId) && Lines.ContainsKey(s.LineId)))
        {
            var l = Lines[s.LineId];
            var w = Wait(l, p.Id, now);
            list.Add(new JsonObject
            {
                ["title"] = $"{l.Name} {T(lang, "direzione", "to")} {l.Veletta}",
                ["alert"] = Alert(l),
                ["real_time"] = w == 0 ? T(lang, "in arrivo", "arriving") : $"{w} min",
                ["line"] = l.Id, ["stop"] = s.Id,
                ["disabili"] = p.Type == 11 || (p.Detail ?? "").Contains("Ascensore")
            });
        }
        return list;
    }

    /// <summary>An HTML timetable of a stop: the next runs of each line for an hour.</summary>
    public string Timetable(Poi p, string lang, int lineId = 0)
    {
        var now = DateTime.Now;
        var html = $"<h3>{p.Title}</h3><table>";
        foreach (var l in LinesAt(p.Id).Where(l => lineId == 0 || l.Id == lineId))
        {
            var times = Enumerable.Range(0, 60 / Headway(l)).Select(k => now.AddMinutes(Wait(l, p.Id, now) + k * Headway(l)).ToString("HH:mm"));
            html += $"<tr><td>{l.Name} {T(lang, "direzione", "to")} {l.Veletta}</td><td>{string.Join(" ", times)}</td></tr>";
        }
        return html + "</table>";
    }

    // ---- journey planning: nearest stops to from/to, a direct line or one change (walking up to 250 m between stops) ----

    IEnumerable<(Poi Poi, double M)> Near(double lat, double lon) => Pois.Values.Where(p => StopTypes.Contains(p.Type))
        .Select(p => (Poi: p, M: Dist(lat, lon, p.Lat, p.Lon))).Where(x => x.M <= 1000).OrderBy(x => x.M).Take(4);

    /// <summary>Rides from a stop: each line through it, to each other stop of the line (of its alternative path, for a stop only there), either way.</summary>
    IEnumerable<(Line Line, List<Poi> Ride)> Rides(Poi from, Func<Line, bool> allowed)
    {
        foreach (var l in LinesAt(from.Id).Where(allowed))
        {
            var r = Route(l.Id);
            if (!r.Exists(p => p.Id == from.Id)) r = Route(l.Id, true);
            var i = r.FindIndex(p => p.Id == from.Id);
            for (var j = 0; j < r.Count; j++)
                if (j != i) yield return (l, j > i ? r.GetRange(i, j - i + 1) : r.GetRange(j, i - j + 1).AsEnumerable().Reverse().ToList());
        }
    }

    static double Minutes(List<Leg> legs, double walkAfter) =>
        (legs.Sum(g => g.WalkBefore) + walkAfter) / 80 + legs.Sum(g => 3 + (g.Ride.Count - 1) * (g.Line.Type == 1 ? 2 : 3)) + Math.Max(0, legs.Count - 1) * 2;

    public JsonObject Plan(double latA, double lonA, double latB, double lonB, string startDescr, string endDescr, DateTime when, int option, int mean, string lang, JsonObject tariff)
    {
        Func<Line, bool> allowed = l => l.Type != 7 && (mean == 0 || (mean == 1) == (l.Type == 1));
        var ends = Near(latB, lonB).ToDictionary(x => x.Poi.Id, x => x.M);
        var found = new List<(List<Leg> Legs, double After)>();
        foreach (var (s, m) in Near(latA, lonA))
            foreach (var (l, ride) in Rides(s, allowed))
            {
                var t = ride[^1];
                if (ends.TryGetValue(t.Id, out var after)) found.Add((new List<Leg> { new(l, ride, m) }, after));
                foreach (var t2 in Pois.Values.Where(p => StopTypes.Contains(p.Type) && Dist(p, t) <= 250))
                    foreach (var (l2, ride2) in Rides(t2, x => allowed(x) && x.Id != l.Id))
                        if (ends.TryGetValue(ride2[^1].Id, out var after2))
                            found.Add((new List<Leg> { new(l, ride, m), new(l2, ride2, Dist(t, t2)) }, after2));
            }
        var direct = Dist(latA, lonA, latB, lonB);
        if (direct <= 1500) found.Add((new List<Leg>(), direct));
        if (found.Count == 0) return null;
        var best = found.OrderBy(f => option == 1 ? f.Legs.Count : option == 2 ? (f.Legs.Sum(g => g.WalkBefore) + f.After) / 100 : 0)
            .ThenBy(f => Minutes(f.Legs, f.After))
            .GroupBy(f => string.Join(",", f.Legs.Select(g => g.Line.Id))).Select(g => g.First()).Take(3).ToList();
        var journeys = new JsonArray();
        for (var k = 0; k < best.Count; k++)
        {
            var j = Journey(best[k].Legs, best[k].After, latA, lonA, latB, lonB, startDescr, endDescr, when, lang, tariff, k + 1);
            journeys.Add(new JsonObject { ["description"] = $"{T(lang, "Soluzione", "Solution")} {k + 1} - {j["time"]}", ["journey"] = j });
        }
        return new JsonObject { ["message"] = "", ["journeys"] = journeys };
    }

    JsonObject Journey(List<Leg> legs, double after, double latA, double lonA, double latB, double lonB, string startDescr, string endDescr, DateTime when, string lang, JsonObject tariff, int n)
    {
        var start = new Poi(0, 0, startDescr ?? T(lang, "Partenza", "Start"), null, latA, lonA, null);
        var end = new Poi(0, 0, endDescr ?? T(lang, "Arrivo", "Destination"), null, latB, lonB, null);
        JsonObject Act(string type, string text, Poi p, JsonObject more = null)
        {
            var a = new JsonObject { ["type"] = type, ["action"] = text, ["coordinates"] = new JsonArray(p.Lat, p.Lon), ["detail_id"] = p.Id == 0 ? null : p.Id.ToString() };
            foreach (var kv in more ?? new JsonObject()) a[kv.Key] = kv.Value?.DeepClone();
            return a;
        }
        var walkColor = "rgb(120,120,120)";
        var actions = new JsonArray(Act("START", $"{T(lang, "Partenza da", "Start from")} {start.Title}", start));
        var lines = new JsonArray();
        var points = new JsonArray(Feature("Point", Coord(start), new JsonObject { ["row1"] = start.Title, ["row3"] = "" }));
        var means = new JsonArray();
        Poi at = start;
        var clock = when;
        foreach (var g in legs)
        {
            var board = g.Ride[0];
            if (at == start || at.Id != board.Id)
            {
                actions.Add(Act("WALK", $"{T(lang, "Cammina per", "Walk")} {g.WalkBefore:0} m {T(lang, "fino a", "to")} {board.Title}", at));
                lines.Add(Feature("LineString", new JsonArray(Coord(at), Coord(board)), new JsonObject { ["color"] = walkColor }));
            }
            clock = clock.AddMinutes(g.WalkBefore / 80);
            var wait = Wait(g.Line, board.Id, clock);
            actions.Add(Act("GO_TO_STOP", board.Title, board, new JsonObject { ["real_time"] = $"{wait} min", ["alert"] = Alert(g.Line), ["frequency"] = $"{T(lang, "ogni", "every")} {Headway(g.Line)} min" }));
            actions.Add(Act("TAKE_MEAN", $"{T(lang, "Prendi", "Take")} {g.Line.Descr} {T(lang, "direzione", "towards")} {g.Ride[^1].Title}", board,
                new JsonObject { ["name"] = g.Line.Name, ["line_id"] = g.Line.Code, ["line_type"] = Kind(g.Line) }));
            actions.Add(Act("GET_OFF_AT", $"{T(lang, "Scendi a", "Get off at")} {g.Ride[^1].Title} ({g.Ride.Count - 1} {T(lang, "fermate", "stops")})", g.Ride[^1]));
            lines.Add(Feature("LineString", new JsonArray(g.Ride.Select(p => (JsonNode)Coord(p)).ToArray()),
                new JsonObject { ["color"] = Rgb(g.Line), ["colore"] = Rgb(g.Line), ["line_id"] = g.Line.Id.ToString(), ["stop_id"] = board.Id.ToString() }));
            foreach (var p in new[] { board, g.Ride[^1] }) points.Add(StopPoint(p, g.Line.Descr, false));
            means.Add(new JsonObject { ["line"] = g.Line.Name, ["type"] = Kind(g.Line) });
            at = g.Ride[^1];
        }
        actions.Add(Act("WALK", $"{T(lang, "Cammina per", "Walk")} {after:0} m {T(lang, "fino a", "to")} {end.Title}", at));
        lines.Add(Feature("LineString", new JsonArray(Coord(at), Coord(end)), new JsonObject { ["color"] = walkColor }));
        actions.Add(Act("END", $"{T(lang, "Arrivo a", "Arrive at")} {end.Title}", end));
        points.Add(Feature("Point", Coord(end), new JsonObject { ["row1"] = end.Title, ["row3"] = "" }));
        foreach (var p in points) lines.Add(p.DeepClone());
        var all = new[] { start, end }.Concat(legs.SelectMany(g => g.Ride)).ToList();
        // The client draws the last feature as the journey's zone (a polygon), as for a line.
        lines.Add(Feature("Polygon", Ring(all), new JsonObject { ["colore"] = legs.Count > 0 ? Rgb(legs[0].Line) : walkColor, ["line_id"] = string.Join(",", legs.Select(g => g.Line.Id)) }));
        var walk = legs.Sum(g => g.WalkBefore) + after;
        var dist = walk + legs.Sum(g => g.Ride.Zip(g.Ride.Skip(1), Dist).Sum());
        return new JsonObject
        {
            ["actions"] = actions,
            ["geoJson"] = new JsonObject { ["Type"] = "FeatureCollection", ["Features"] = lines },
            ["time"] = $"{Math.Ceiling(Minutes(legs, after))} min",
            ["distance"] = $"{dist / 1000:0.0} km".Replace(',', '.'),
            ["total_walk_meters"] = $"{walk:0} m",
            ["ticket_info"] = legs.Count == 0 ? new JsonObject { ["price"] = "" } : new JsonObject
            {
                ["description"] = tariff["Description"]?.DeepClone(), ["duration"] = tariff["DurationMinutes"]?.DeepClone(), ["price"] = tariff["Price"]?.DeepClone(),
                ["can_buy"] = true, ["journey_id"] = n, ["tariff_id"] = tariff["TariffId"]?.DeepClone()
            },
            ["tariff_info"] = null,
            ["datetime_start"] = when.ToString("yyyy-MM-ddTHH:mm"),
            ["segments_md5"] = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(string.Join("|", legs.Select(g => $"{g.Line.Id}:{g.Ride[0].Id}-{g.Ride[^1].Id}"))))).ToLowerInvariant(),
            ["transport_mean"] = means,
            ["bbox"] = new JsonObject
            {
                ["sud_ovest"] = new JsonObject { ["lon"] = all.Min(p => p.Lon), ["lat"] = all.Min(p => p.Lat) },
                ["nord_est"] = new JsonObject { ["lon"] = all.Max(p => p.Lon), ["lat"] = all.Max(p => p.Lat) }
            },
            ["information_message"] = null
        };
    }
}
