// Stands in for the WelnoVo program's REST server: the endpoints the client calls.
// A request's path segments are searched for an endpoint's words; the segments after them are its parameters.
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace WelnoVo.Server;

public sealed class Api
{
    const string None = "[]";
    readonly Store s;
    readonly Dictionary<string, Func<string[], JsonNode?, string>> routes = new(StringComparer.OrdinalIgnoreCase);
    readonly string[][] patterns;

    public Api(Store store)
    {
        s = store;
        var (users, clients, logs, msgs, vols, clock) = (s.Users, s.Clients, s.ActivityLogs, s.Messages, s.Volunteers, s.TimeClock);

        // Licence server: always refuses.
        On("registration/post system/get system/update", (a, b) => None);

        // Users; login is by PIN.
        Crud(users, "users/get", "users/put", "users/post", "users/delete user/delete");
        On("userid/get", (a, b) => users.Json(users.Where(r => r.I("UserID") == Id(a, 0))));
        On("userpin/get", (a, b) => users.Json(users.Where(r => a.Length > 0 && r.B("Enabled") && r.S("Pin") == a[0])));

        // Clients.
        Crud(clients, "client/summary/get", "client/create", "client/update", "client/delete");
        On("client/list", (a, b) => clients.Json(a.Length > 0 ? clients.Where(r => r.I("ClientID") == Id(a, 0)) : clients.Rows));
        On("client/byname/get", (a, b) => clients.Json(clients.Where(r => NameMatches(r, Arg(a, 0)))));
        On("client/bynickname/get", (a, b) => clients.Json(clients.Where(r =>
            Arg(a, 0) != "" && Decode(r.S("Nickname")).Contains(Arg(a, 0), StringComparison.OrdinalIgnoreCase))));

        // Activity logs: check-ins (event type 5) and notes (6).
        Crud(logs, null, "activitylogs/create", "activitylogs/update", null);
        On("activitylogs/list", (a, b) => logs.Json(a.Length > 0 ? logs.Where(r => r.I("ClientID") == Id(a, 0)) : logs.Rows));
        On("activityLog/delete", (a, b) =>
        {
            logs.Rows.RemoveAll(r => r.I("ActivityLogID") == Id(a, 0) && (a.Length < 2 || r.I("ClientID") == Id(a, 1)));
            return None;
        });
        On("clientsCheckedIn/all/get", (a, b) => logs.Json(Events(5, null, b)));
        On("clientCheckIns/byDates/get", (a, b) => logs.Json(Events(5, Id(a, 0), b)));
        On("clientCheckIns/all/get", (a, b) => logs.Json(Events(5, Id(a, 0), null)));
        On("clientCheckIns/count/get", (a, b) => Count(Events(5, Id(a, 0), null).Count()));
        On("clientCheckIns/lessThanXDays/count/get", (a, b) =>
            Count(Events(5, Id(a, 0), null).Count(r => r.D("ActualDate") >= DateTime.Now.AddDays(-Id(a, 1)))));
        On("clientNotes/get", (a, b) => logs.Json(Events(6, Id(a, 0), null)));
        On("clientNotes/byDateRange/get", (a, b) => logs.Json(Events(6, null, b)));

        // Client messages.
        Func<Row, bool> unread = r => r.D("ReadDate") == DateTime.MinValue;
        Crud(msgs, "clientMessages/all/get", "clientMessages/put", "clientMessages/update", null);
        On("clientMessages/get", (a, b) => msgs.Json(msgs.Where(r => a.Length > 1
            ? r.I("ClientMessageID") == Id(a, 0) && r.I("ClientID") == Id(a, 1)
            : r.I("ClientID") == Id(a, 0))));
        On("clientMessagesSummary/get", (a, b) =>
            msgs.Json(msgs.Where(r => r.I("ClientID") == Id(a, 0)).Select(r => new Row(r) { ["Body"] = null })));
        On("clientMessages/all/unread/get", (a, b) => msgs.Json(msgs.Where(unread)));
        On("clientMessages/unread/count/get", (a, b) => Count(msgs.Where(unread).Count()));
        On("clientMessages/delete", (a, b) =>
            msgs.Rows.RemoveAll(r => r.I("ClientMessageID") == Id(a, 0) && (a.Length < 2 || r.I("ClientID") == Id(a, 1))) > 0
                ? "{\"success\":1}" : "{\"result\":\"not deleted\"}");

        // Banned, trespassed, verbal warnings.
        Crud(s.Banned, "bannedClients/all/get", "bannedClient/put", "bannedClients/post", "bannedClients/delete");
        On("bannedClient/get", (a, b) => s.Banned.Json(s.Banned.Where(r => r.I("BannedClientRelID") == Id(a, 0))));
        On("bannedClient/byclientid/get", (a, b) => s.Banned.Json(s.Banned.Where(r => r.I("ClientID") == Id(a, 0))));
        Crud(s.Trespassed, "trespassedClientAll/get", "trespassedClient/put", "trespassedClient/post", "trespassedClient/delete");
        On("trespassedClient/get", (a, b) => s.Trespassed.Json(s.Trespassed.Where(r => r.I("ClientID") == Id(a, 0))));
        Crud(s.Warnings, "clientVerbalWarnings/all/get", "clientVerbalWarnings/put", "clientVerbalWarnings/post", "clientVerbalWarning/delete");
        On("clientVerbalWarnings/get", (a, b) => s.Warnings.Json(s.Warnings.Where(r => r.I("ClientID") == Id(a, 0))));

        // Volunteers and their time clock (entries joined with the volunteer's names and IsPaidWorker).
        Crud(vols, "volunteers/get", "volunteers/put", null, "volunteers/delete volunteer/delete");
        On("volunteers/post", (a, b) => vols.Json(vols.Update(b, f => f != "Password")));
        On("volunteers/pw/post", (a, b) => vols.Json(vols.Update(b, f => f == "Password")));
        On("volunteer/id/get", (a, b) => vols.Json(vols.Where(r => r.I("VolunteerID") == Id(a, 0))));
        On("volunteer/username/get", (a, b) =>
            vols.Json(vols.Where(r => a.Length > 0 && r.S("Username").Equals(a[0], StringComparison.OrdinalIgnoreCase))));
        Crud(clock, null, null, null, "volunteers/timeClockEntries/delete volunteer/timeClockEntry/delete");
        On("volunteers/timeClockEntries/put", (a, b) => Clock(clock.Insert(b)));
        On("volunteers/timeClockEntries/post", (a, b) => Clock(clock.Update(b)));
        On("volunteers/timeClockEntries/get", (a, b) => Clock(clock.Rows));
        On("volunteer/timeClockEntries/get", (a, b) => Clock(clock.Where(r => r.I("VolunteerID") == Id(a, 0))));
        On("volunteer/timeClockEntry/get", (a, b) =>
            Clock(clock.Where(r => r.I("TimeClockID") == Id(a, 0) && (a.Length < 2 || r.I("VolunteerID") == Id(a, 1)))));

        // Donors and donations.
        Crud(s.Donors, "donors/get", "donors/put", "donors/post", "donors/delete");
        On("donors/donorID/get", (a, b) => s.Donors.Json(s.Donors.Where(r => r.I("DonorID") == Id(a, 0))));
        Crud(s.Donations, "donors/donations/get", "donors/donations/put", "donors/donations/post", "donors/donations/delete");
        On("donors/donations/donorID/get", (a, b) => s.Donations.Json(s.Donations.Where(r => r.I("DonorID") == Id(a, 0))));
        On("donors/donation/donationID/get", (a, b) => s.Donations.Json(s.Donations.Where(r => r.I("DonationID") == Id(a, 0))));
        On("donors/donorsDonations/byDateRange/get", (a, b) => s.DonorDonations.Json(s.Donations
            .Where(r => InRange(b, r.D("DonationDate")))
            .Select(d =>
            {
                var row = new Row(s.Donors.Find(d["DonorID"]) ?? new Row());
                foreach (var (field, value) in d) row[field] = value;
                return row;
            })));
        Crud(s.DonationTypes, "donationTypes/get", "donationTypes/put", "donationTypes/post", "donationTypes/delete");

        // Lookup tables.
        Crud(s.EventTypes, "eventtypes/get", null, null, null);
        Crud(s.ClientTypes, "clienttypes/get", null, null, null);
        Crud(s.ActivityTypes, "activitytypes/get", "activityTypes/put", "activityTypes/post", "activityTypes/delete");
        On("activityTypes/inUse/get", (a, b) => s.ActivityTypes.Json(s.ActivityTypes.Where(t =>
            logs.Rows.Any(r => r.I("ActivityTypeID") == t.I("ActivityTypeID")))));
        Crud(s.ActivityTypeEventTypeRels, "activityTypeEventTypeRels/get", "activityTypeEventTypeRels/put",
            "activityTypeEventTypeRels/post", "activityTypeEventTypeRels/delete");
        Crud(s.States, "states/get", "states/put", "states/post", "states/delete");
        On("states/inUse/get", (a, b) => s.States.Json(s.States.Where(st =>
            new[] { clients, s.Donors, users, vols }.SelectMany(t => t.Rows).Any(r =>
                r.S("State") != "" && (r.S("State").Equals(st.S("Name"), StringComparison.OrdinalIgnoreCase)
                    || r.S("State").Equals(st.S("Code"), StringComparison.OrdinalIgnoreCase))))));
        Crud(s.Ethnicities, "ethnicities/get", "ethnicities/put", "ethnicities/post", "ethnicities/delete");
        On("ethnicities/inUse/get", (a, b) => s.Ethnicities.Json(s.Ethnicities.Where(e =>
            clients.Rows.Any(r => r.I("EthnicityID") == e.I("EthnicityID")))));

        // Audit logs.
        Crud(s.AuditLogs, null, "auditLogs/put", "auditLogs/post", "auditLogs/delete");
        On("auditLogs/byDateRange/get", (a, b) => s.AuditLogs.Json(s.AuditLogs.Where(r => InRange(b, r.D("CreateDate")))));

        patterns = routes.Keys.Select(k => k.Split('/')).OrderByDescending(p => p.Length).ToArray();
    }

    /// <summary>Answers a request: the first endpoint found in the path (the longest at the earliest place), else "[]".</summary>
    public string Call(string[] segments, JsonNode? body)
    {
        for (int i = 0; i < segments.Length; i++)
            foreach (var p in patterns)
                if (i + p.Length <= segments.Length && p.Select((w, k) => w.Equals(segments[i + k], StringComparison.OrdinalIgnoreCase)).All(x => x))
                    lock (s)
                        return routes[string.Join('/', p)](segments[(i + p.Length)..], body);
        return None;
    }

    /// <summary>UploadImage.php: stores each uploaded file under its name, and a name ending in "_ClientID.jpg" (or .png)
    /// becomes that client's ImageSource. The client counts the upload as done if the answer contains "result:1".</summary>
    public async Task<string> UploadAsync(HttpRequest request, string folder)
    {
        if (!request.HasFormContentType) return "result:0";
        var files = (await request.ReadFormAsync()).Files;
        foreach (var file in files)
        {
            string name = Path.GetFileName(file.FileName.Replace('\\', '/'));
            if (name == "") continue;
            await using (var stream = File.Create(Path.Combine(folder, name)))
                await file.CopyToAsync(stream);
            var match = Regex.Match(name, @"_(\d+)\.(jpg|png)$", RegexOptions.IgnoreCase);
            lock (s)
                if (match.Success && int.TryParse(match.Groups[1].Value, out int id) && s.Clients.Find(id) is { } client)
                    client["ImageSource"] = name;
        }
        return files.Count > 0 ? "result:1" : "result:0";
    }

    void On(string paths, Func<string[], JsonNode?, string> handler)
    {
        foreach (var path in paths.Split(' '))
            routes[path] = handler;
    }

    /// <summary>The usual four: list all, insert (put), update (post), delete by path id or by the body's rows.</summary>
    void Crud(Table t, string? list, string? insert, string? update, string? delete)
    {
        if (list != null) On(list, (a, b) => t.Json(t.Rows));
        if (insert != null) On(insert, (a, b) => t.Json(t.Insert(b)));
        if (update != null) On(update, (a, b) => t.Json(t.Update(b)));
        if (delete != null) On(delete, (a, b) => { t.Delete(b, Id(a, 0)); return None; });
    }

    static string Arg(string[] a, int k) => k < a.Length ? a[k].Trim() : "";

    static int Id(string[] a, int k) => int.TryParse(Arg(a, k), out int id) ? id : 0;

    static string Count(int n) => $"[{{\"TypeInt\":{n}}}]";

    /// <summary>Text stored HTML-encoded, decoded as the client does (up to four times).</summary>
    static string Decode(string text)
    {
        for (int k = 0; k < 4; k++) text = WebUtility.HtmlDecode(text);
        return text;
    }

    /// <summary>Inside the body's date range (inclusive; a side left at 0001-01-01 is open). No body: everything.</summary>
    static bool InRange(JsonNode? body, DateTime value)
    {
        var range = Table.Items(body).FirstOrDefault();
        if (range == null) return true;
        var from = (DateTime)Table.Read(range["FromDate"], 'd')!;
        var to = (DateTime)Table.Read(range["ToDate"], 'd')!;
        return (from == DateTime.MinValue || value >= from) && (to == DateTime.MinValue || value <= to);
    }

    IEnumerable<Row> Events(int eventType, int? client, JsonNode? range) =>
        s.ActivityLogs.Where(r => r.I("EventTypeID") == eventType && (client == null || r.I("ClientID") == client)
            && InRange(range, r.D("ActualDate")));

    /// <summary>A client whose id is the text, or whose first, middle, last or full name contains it.</summary>
    static bool NameMatches(Row r, string text)
    {
        if (text == "") return false;
        if (r.I("ClientID").ToString() == text) return true;
        string[] parts = [r.S("FirstName"), r.S("MiddleName"), r.S("LastName")];
        string full = string.Join(' ', parts.Where(p => p != ""));
        return parts.Append(full).Append(parts[0] + " " + parts[2])
            .Any(n => n.Contains(text, StringComparison.OrdinalIgnoreCase));
    }

    string Clock(IEnumerable<Row> rows) => s.TimeClock.Json(rows.Select(r =>
    {
        var row = new Row(r);
        if (s.Volunteers.Find(r["VolunteerID"]) is { } v)
            foreach (var f in new[] { "FirstName", "LastName", "IsPaidWorker" })
                row[f] = v[f];
        return row;
    }));
}
