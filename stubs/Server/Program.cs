// Stand-in for the VALSAFEN backend: the central resolver (/resolver/...) and the region portal
// (/portal/api/...), serving the calls the app's proxies make, with its state kept in memory.
// Organisations and members come from seed.json; e-mail codes are "sent" to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace VALSAFEN.StubServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        /// <summary>
        /// Builds the server; it listens on http://127.0.0.1:5080 unless --urls says otherwise.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (builder.Configuration["urls"] == null)
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            new Backend().Map(app);
            return app;
        }
    }

    public class Backend
    {
        private const string _TokenHeader = "AuthTokenHeadersKey";
        private static readonly string[] _AlarmStates = { "Received", "Open", "Accepted", "Overtaken", "Scalated", "Closed", "Check", "Repeated", "Delayed", "Canceled", "Pending", "Warning", "WarningReceived", "Information", "InformationReceived", "RescueplanViewed", "ProtocolWritten", "DeviceState", "DeviceStateReceived", "DelayedProtocolWritten", "MessageSent", "TrackingStarted", "TrackingStopped" };

        private readonly object _lock = new object();
        private readonly JsonObject _seed;
        private readonly List<JsonObject> _orgs;
        private readonly List<JsonObject> _members;
        private readonly Dictionary<string, JsonObject> _deviceMembers = new();   // device id -> member
        private readonly Dictionary<string, string> _tokens = new();             // token -> device id
        private readonly Dictionary<string, int> _deviceCountries = new();        // resolver: device id -> country id
        private readonly HashSet<string> _removedDevices = new();
        private readonly Dictionary<string, (string Code, bool Confirmed)> _emailCodes = new();
        private readonly Dictionary<string, JsonNode> _settings = new();          // device id -> settings
        private readonly HashSet<string> _registering = new();                    // devices of locked members just registered
        private int _eventCount;
        private readonly List<JsonObject> _alarms = new();
        private readonly Random _random = new();

        public Backend()
        {
            using var seed = typeof(Backend).Assembly.GetManifestResourceStream("seed.json");
            _seed = JsonNode.Parse(seed, documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
            _orgs = _seed["Organisations"].AsArray().Select(o => o.AsObject()).ToList();
            _members = new List<JsonObject>();
            foreach (var org in _orgs)
                foreach (var m in org["Members"].AsArray())
                {
                    m["Organisation"] = org["Name"].GetValue<string>();
                    m["MemberId"] = _members.Count + 1;
                    _members.Add(m.AsObject());
                }
        }

        public void Map(WebApplication app)
        {
            // The app's reachability check (its ping address, pointed here by the phone's hosts setting).
            app.MapGet("/", () => Results.Ok());
            // ---- resolver ----
            app.MapGet("/resolver/countries", (HttpContext c) => Results.Json(countries(c)));
            app.MapPost("/resolver/log", () => Results.Ok());
            app.MapPost("/resolver/email/code", (JsonObject r) =>
            {
                var code = _random.Next(100000, 1000000).ToString();
                lock (_lock)
                    _emailCodes[email(r)] = (code, false);
                Console.WriteLine($"[mail] To: {email(r)} - your VALSAFEN confirmation code: {code}");
                return Results.Json(emailAnswer(r, false));
            });
            app.MapPost("/resolver/email/validate", (JsonObject r) =>
            {
                lock (_lock)
                {
                    var ok = _emailCodes.TryGetValue(email(r), out var sent) && sent.Code == str(r, "Code");
                    if (ok)
                        _emailCodes[email(r)] = (sent.Code, true);
                    return Results.Json(emailAnswer(r, ok));
                }
            });
            app.MapPost("/resolver/email/status", (JsonObject r) =>
            {
                lock (_lock)
                    return Results.Json(emailAnswer(r, _emailCodes.TryGetValue(email(r), out var sent) && sent.Confirmed));
            });
            app.MapGet("/resolver/users/device", (HttpContext c, string deviceId) =>
            {
                lock (_lock)
                    return Results.Json(new { DeviceId = deviceId, OldDeviceId = (string)null, Country = _deviceCountries.TryGetValue(deviceId, out var id) ? countries(c).FirstOrDefault(x => (int)x["ID"] == id) : null });
            });
            app.MapPut("/resolver/users/device", (HttpContext c, string deviceId, string oldDeviceId) => moveResolverDevice(c, oldDeviceId, deviceId));
            app.MapPut("/resolver/users/device/revert", (HttpContext c, string deviceId, string oldDeviceId) => moveResolverDevice(c, deviceId, oldDeviceId));
            app.MapGet("/resolver/version", (string version) =>
            {
                if (!Version.TryParse(version, out var v))
                    return Results.BadRequest();
                var latest = Version.Parse(str(_seed, "LatestVersion"));
                return Results.Json(new { Version = latest.ToString(), IsUpToDate = v >= latest, CanBeUpdated = v < latest, IsForbidden = v < Version.Parse(str(_seed, "MinVersion")) });
            });

            // ---- portal ----
            var portal = app.MapGroup("/portal/api");
            portal.MapPost("/devices/register", (string deviceId) =>
            {
                lock (_lock)
                {
                    if (!_deviceMembers.ContainsKey(deviceId))
                        return error(404, 5);
                    return Results.Json(new { AuthToken = issueToken(deviceId) });
                }
            });
            portal.MapPost("/users", (HttpContext c, JsonObject u) =>
            {
                lock (_lock)
                {
                    var org = _orgs.FirstOrDefault(o => string.Equals(str(o, "Name"), str(u, "Organization"), StringComparison.OrdinalIgnoreCase));
                    if (org == null)
                    {
                        org = new JsonObject { ["Name"] = str(u, "Organization"), ["CountryId"] = countries(c).Any(x => (int)x["ID"] == (int?)u["CountryId"]) ? (int)u["CountryId"] : 1, ["IsMobileLoneworkerEnabled"] = true, ["Members"] = new JsonArray() };
                        _orgs.Add(org);
                    }
                    var member = _members.FirstOrDefault(m => str(m, "Organisation") == str(org, "Name")
                        && ((str(u, "Email") != null && str(m, "Email") == str(u, "Email")) || str(m, "PhoneNumber") == str(u, "PhoneNumber")));
                    if (member == null)
                    {
                        member = new JsonObject { ["Organisation"] = str(org, "Name"), ["MemberId"] = _members.Count + 1 };
                        _members.Add(member);
                    }
                    foreach (var key in new[] { "FirstName", "LastName", "Email", "PhoneNumber" })
                        if (str(u, key) != null)
                            member[key] = str(u, key);
                    _deviceMembers[str(u, "DeviceId")] = member;
                    if ((bool?)member["IsLocked"] == true)
                        _registering.Add(str(u, "DeviceId"));
                    _deviceCountries[str(u, "DeviceId")] = (int)org["CountryId"];
                    return Results.Json(true);
                }
            });
            portal.MapPut("/devices/id", (string phoneNumber, string deviceId, string oldDeviceId) =>
            {
                lock (_lock)
                {
                    if (!_deviceMembers.TryGetValue(oldDeviceId, out var member) || str(member, "PhoneNumber") != phoneNumber)
                        return error(404, 5);
                    _deviceMembers.Remove(oldDeviceId);
                    _deviceMembers[deviceId] = member;
                    _removedDevices.Add(oldDeviceId);
                    foreach (var t in _tokens.Where(t => t.Value == oldDeviceId).ToList())
                        _tokens.Remove(t.Key);
                    return Results.Json(new { AuthToken = issueToken(deviceId) });
                }
            });
            portal.MapGet("/account/status", (string deviceId) =>
            {
                lock (_lock)
                    return Results.Json(_removedDevices.Contains(deviceId) && !_deviceMembers.ContainsKey(deviceId));
            });
            // A locked member's profile is answered once, right after the user is registered, so that the registration ends.
            portal.MapGet("/profile", (HttpContext c) => authorized(c, (d, m) => Results.Json(profile(m)), d => _registering.Remove(d)));
            portal.MapPut("/profile", (HttpContext c, JsonObject p) => authorized(c, (d, m) =>
            {
                foreach (var key in new[] { "FirstName", "LastName", "IsLifecheckOnDisconnection", "LifecheckOnDisconnectionInterval", "MaxGroupSize" })
                    m[key] = p[key]?.DeepClone();
                m["PhoneNumber"] = str(p, "PhoneNumber");
                return Results.Json(true);
            }));
            portal.MapPut("/profile/sync", (HttpContext c, JsonObject p) => authorized(c, (d, m) =>
            {
                foreach (var key in new[] { "FirstName", "LastName", "PhoneNumber" })
                    m[key] = p[key]?.DeepClone();
                return Results.Json(true);
            }));
            // Confirmations, push tokens, status and beacon batteries are only accepted: nothing reads them back.
            foreach (var path in new[] { "/confirmations", "/devices/pushtoken", "/status", "/devices/battery" })
                portal.MapPost(path, (HttpContext c) => authorized(c, (d, m) => Results.Json(true)));
            portal.MapPost("/devices/cradle", (HttpContext c) => authorized(c, (d, m) => Results.Json(addEvent(d, m, new JsonObject { ["EventKind"] = "Cradle" }))));
            // A restricted member gets the organisation's master configuration until the phone sends settings of its own.
            portal.MapGet("/settings", (HttpContext c) => authorized(c, (d, m) =>
                (_settings.TryGetValue(d, out var s) ? s : (bool?)m["IsUserRestricted"] == true ? org(m)["MasterConfiguration"] : null) is JsonNode n ? Results.Json(n) : Results.NoContent()));
            portal.MapPut("/settings", (HttpContext c, JsonObject s) => authorized(c, (d, m) => { _settings[d] = s; return Results.Json(true); }));
            portal.MapGet("/settings/master", (HttpContext c) => authorized(c, (d, m) =>
                org(m)["MasterConfiguration"] is JsonNode s ? Results.Json(s) : Results.NoContent()));
            // The test events are what the lock's screens offer: a locked member may send them.
            portal.MapPost("/events", (HttpContext c, JsonObject e) => authorized(c, (d, m) => Results.Json(addEvent(d, m, e)), d => str(e, "EventKind") is "TestEmergency" or "TestLifecheck"));
            portal.MapPost("/events/drager", (HttpContext c, JsonObject e) => authorized(c, (d, m) =>
            {
                e["EventKind"] = "Drager" + str(e, "Kind");
                return Results.Json(addEvent(d, m, e));
            }));
            portal.MapGet("/alarms", (HttpContext c) => authorized(c, (d, m) =>
                Results.Json(_alarms.Where(a => str(a, "Organisation") == str(m, "Organisation")).ToList())));
            portal.MapPut("/alarms/{id:int}/state", (HttpContext c, int id, JsonObject s) => authorized(c, (d, m) =>
            {
                var alarm = _alarms.FirstOrDefault(a => (int)a["Id"] == id && str(a, "Organisation") == str(m, "Organisation"));
                if (alarm == null)
                    return Results.NotFound();
                setState(alarm, (int)s["State"]);
                alarm["ActionText"] = str(s, "ActionText");
                return Results.Json(alarm);
            }));
            portal.MapGet("/messages", (HttpContext c) => authorized(c, (d, m) => Results.Json(org(m)["Messages"] ?? new JsonArray())));
        }

        /// <summary>
        /// Runs the call for the member the token's device belongs to (401 for an unknown token); a locked
        /// member's calls get 423 (Locked) unless takenWhileLocked says the portal takes this one.
        /// </summary>
        private IResult authorized(HttpContext context, Func<string, JsonObject, IResult> action, Func<string, bool> takenWhileLocked = null)
        {
            lock (_lock)
            {
                var token = context.Request.Headers[_TokenHeader].FirstOrDefault();
                if (token == null || !_tokens.TryGetValue(token, out var deviceId) || !_deviceMembers.TryGetValue(deviceId, out var member))
                    return Results.StatusCode(401);
                if ((bool?)member["IsLocked"] == true && takenWhileLocked?.Invoke(deviceId) != true)
                    return Results.StatusCode(423);
                return action(deviceId, member);
            }
        }

        private string issueToken(string deviceId)
        {
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = deviceId;
            return token;
        }

        private List<JsonObject> countries(HttpContext context)
        {
            var portal = $"{context.Request.Scheme}://{context.Request.Host}/portal/";
            return _seed["Countries"].AsArray().Select(c =>
            {
                var country = c.DeepClone().AsObject();
                country["RegionUrl"] = portal;
                return country;
            }).ToList();
        }

        private IResult moveResolverDevice(HttpContext context, string from, string to)
        {
            lock (_lock)
            {
                if (!_deviceCountries.Remove(from, out var id))
                    return error(404, 5);
                _deviceCountries[to] = id;
                return Results.Json(new { DeviceId = to, OldDeviceId = from, Country = countries(context).FirstOrDefault(x => (int)x["ID"] == id) });
            }
        }

        private object emailAnswer(JsonObject request, bool confirmed)
        {
            var member = _members.FirstOrDefault(m => string.Equals(str(m, "Email"), email(request), StringComparison.OrdinalIgnoreCase));
            var user = confirmed && member != null
                ? new { FirstName = str(member, "FirstName"), LastName = str(member, "LastName"), Email = str(member, "Email"), PhoneNumber = str(member, "PhoneNumber"), Organization = str(member, "Organisation"), CountryId = (int)org(member)["CountryId"] }
                : null;
            return new { DeviceId = str(request, "DeviceId"), Email = email(request), Confirmation = confirmed, User = user };
        }

        private JsonObject profile(JsonObject member)
        {
            var o = org(member);
            var p = new JsonObject
            {
                ["FirstName"] = str(member, "FirstName"),
                ["LastName"] = str(member, "LastName"),
                ["DeviceGsmNumber"] = str(member, "PhoneNumber"),
                ["OrganizationName"] = str(o, "Name"),
                ["IsMasterConfiguration"] = o["MasterConfiguration"] != null
            };
            foreach (var key in new[] { "IsOrganizationLimited", "IsTrackingEnabled", "IsMobileAlarmViewEnabled", "IsMobileLoneworkerEnabled", "GroupEnabled", "MaxGroupSize", "BeaconUuid", "BeaconPassword", "IsBeaconConfigEnabled", "IsDraegerEnabled" })
                if (o[key] != null)
                    p[key] = o[key].DeepClone();
            foreach (var key in new[] { "IsLifecheckOnDisconnection", "LifecheckOnDisconnectionInterval", "MaxGroupSize", "IsUserRestricted" })
                if (member[key] != null)
                    p[key] = member[key].DeepClone();
            return p;
        }

        /// <summary>
        /// Numbers the event and answers its EventState: CancelX cancels the member's open X
        /// alarms, and a Dräger OK (or not compliant) the open Dräger ones (4 Canceled); tracking, pre-alarm, test, cradle
        /// and status kinds only move the open alarms to their position, an alarm kind already open
        /// (sent again) only that alarm (2 Ok); every other kind raises an alarm for the member's organisation (1 Created).
        /// </summary>
        private int addEvent(string deviceId, JsonObject member, JsonObject e)
        {
            var kind = str(e, "EventKind") ?? "";
            e["Id"] = ++_eventCount;
            var open = _alarms.Where(a => (int)a["MemberId"] == (int)member["MemberId"] && (int)a["StateCode"] < 5).ToList();
            // The Dräger states that are no alarm are what DragerManager.Stop sends.
            var endsDrager = kind == "DragerOK" || kind == "DragerSTATUS_NOT_COMPLIANT";
            if (kind.StartsWith("Cancel") || endsDrager)
            {
                open.Where(a => endsDrager ? str(a, "Description").StartsWith("Drager") : str(a, "Description") == kind.Substring("Cancel".Length))
                    .ToList().ForEach(a => setState(a, 9));
                return 4;
            }
            var repeated = open.Where(a => str(a, "Description") == kind).ToList();
            if (repeated.Count > 0 || new[] { "Tracking", "PreAlarm", "Test", "Cradle", "Status" }.Any(kind.Contains))
            {
                (repeated.Count > 0 ? repeated : open).ForEach(a => setPosition(a, e["Location"]));
                return 2;
            }
            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var alarm = new JsonObject
            {
                ["Id"] = _alarms.Count + 1,
                ["Description"] = kind,
                ["EventId"] = (int)e["Id"],
                ["Time"] = (double)((long?)e["EventTimestamp"] ?? now),
                ["ReceivedTime"] = (double)now,
                ["PositionType"] = "NotAvailable",
                ["Identifier"] = deviceId,
                ["DeviceType"] = 1,
                ["DeviceTypeDesc"] = "android",
                ["MemberId"] = (int)member["MemberId"],
                ["MemberName"] = $"{str(member, "FirstName")} {str(member, "LastName")}",
                ["Organisation"] = str(member, "Organisation"),
                ["RescuePlanUrl"] = str(org(member), "RescuePlanUrl"),
                ["OrganisationId"] = _orgs.IndexOf(org(member)) + 1
            };
            setState(alarm, 1);
            setPosition(alarm, e["Location"]);
            _alarms.Add(alarm);
            return 1;
        }

        private static void setState(JsonObject alarm, int state)
        {
            alarm["StateCode"] = state;
            alarm["State"] = state >= 0 && state < _AlarmStates.Length ? _AlarmStates[state] : state.ToString();
        }

        /// <summary>
        /// The event's GPS fix places the alarm; a Bluetooth beacon heard with it names the spot indoors
        /// (Inhouse when there is no fix).
        /// </summary>
        private static void setPosition(JsonObject alarm, JsonNode location)
        {
            var beacon = location?["BeaconData"]?.AsArray().FirstOrDefault(b => str(b.AsObject(), "Type") == "Bluetooth");
            if (beacon != null)
            {
                alarm["LocationDetail"] = $"{str(beacon.AsObject(), "BeaconId")} {beacon["Major"]}/{beacon["Minor"]}";
                alarm["PositionType"] = "Inhouse";
            }
            var gps = location?["GpsData"]?.AsArray().LastOrDefault();
            if (gps != null)
            {
                alarm["Position"] = $"{gps["Latitude"]},{gps["Longitude"]}";
                alarm["Location"] = (string)alarm["Position"];
                alarm["PositionType"] = "GPS";
                alarm["LocationUrl"] = $"https://www.openstreetmap.org/?mlat={gps["Latitude"]}&mlon={gps["Longitude"]}";
            }
        }

        private JsonObject org(JsonObject member) => _orgs.First(o => str(o, "Name") == str(member, "Organisation"));

        private static IResult error(int status, int errorCode) => Results.Json(new { ErrorCode = errorCode }, statusCode: status);

        private static string email(JsonObject r) => str(r, "Email")?.Trim().ToLowerInvariant();

        private static string str(JsonObject o, string key) => o[key] is JsonValue v && v.TryGetValue<string>(out var s) ? s : o[key]?.ToJsonString();
    }
}
