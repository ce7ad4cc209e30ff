// Stands in for the WelnoVo program's REST server: the records it keeps in memory, and their wire format.
// Each table knows its fields and their kinds; rows are read from the
// client's JSON by that list and written back with bools as 0/1 and dates as "yyyy-MM-dd HH:mm:ss".
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace WelnoVo.Server;

/// <summary>One record: field name to value (int, string, bool, DateTime, DateTime?, Guid or decimal?).</summary>
public sealed class Row : Dictionary<string, object?>
{
    public Row() : base(StringComparer.OrdinalIgnoreCase) { }
    public Row(IDictionary<string, object?> other) : base(other, StringComparer.OrdinalIgnoreCase) { }

    public int I(string field) => TryGetValue(field, out var v) && v is int i ? i : 0;
    public string S(string field) => TryGetValue(field, out var v) ? v as string ?? "" : "";
    public bool B(string field) => TryGetValue(field, out var v) && v is true;
    public DateTime? N(string field) => TryGetValue(field, out var v) ? v as DateTime? : null;
    public DateTime D(string field) => N(field) ?? DateTime.MinValue;
}

/// <summary>A table: its fields (the first is the key) and its rows.</summary>
public sealed class Table
{
    static readonly JsonWriterOptions WriterOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    // The client shows an error box for any answer containing "server error" or "errorcode": escape them in strings.
    static readonly Regex Alarm = new("(?<=server) (?=error)|(?<=error)c(?=ode)", RegexOptions.IgnoreCase);
    static readonly Regex DatePart = new(@"^\s*(\d{4}-\d{2}-\d{2})(?:[T ](\d{2}:\d{2}(?::\d{2})?))?");

    public readonly (string Name, char Kind)[] Fields;
    public readonly List<Row> Rows = new();
    int next = 1;

    /// <summary>The fields as "Name:kind ...": i int, b bool, d date, n nullable date, g Guid, m decimal?, none = string.</summary>
    public Table(string fields) =>
        Fields = fields.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(f => f.Split(':')).Select(p => (p[0], p.Length > 1 ? p[1][0] : 's')).ToArray();

    public string Key => Fields[0].Name;

    public Row? Find(object? key) => Rows.FirstOrDefault(r => Equals(r[Key], key));

    public IEnumerable<Row> Where(Func<Row, bool> predicate) => Rows.Where(predicate);

    /// <summary>Inserts the body's rows with new keys (or the given ones when seeding) and returns them.</summary>
    public List<Row> Insert(JsonNode? body, bool keepKeys = false)
    {
        var added = new List<Row>();
        foreach (var item in Items(body))
        {
            var row = new Row();
            foreach (var (name, kind) in Fields)
                row[name] = Read(item[name], kind);
            if (Fields[0].Kind == 'i')
            {
                int id = keepKeys && row.I(Key) > 0 ? row.I(Key) : next;
                row[Key] = id;
                next = Math.Max(next, id + 1);
            }
            else if (row.S(Key) == "")
                row[Key] = Guid.NewGuid().ToString();
            if (row.ContainsKey("CreateDate") && row.D("CreateDate") == DateTime.MinValue)
                row["CreateDate"] = Now();
            Rows.Add(row);
            added.Add(row);
        }
        return added;
    }

    /// <summary>Overwrites, by key, the fields the body sends (those that <paramref name="take"/> allows) and returns the stored rows.</summary>
    public List<Row> Update(JsonNode? body, Func<string, bool>? take = null)
    {
        var updated = new List<Row>();
        foreach (var item in Items(body))
        {
            var row = Find(Read(item[Key], Fields[0].Kind));
            if (row == null) continue;
            foreach (var (name, kind) in Fields.Skip(1))
                if (item.ContainsKey(name) && (take == null || take(name)))
                    row[name] = Read(item[name], kind);
            updated.Add(row);
        }
        return updated;
    }

    /// <summary>Deletes the row with the key in the path, or else the rows whose keys the body names.</summary>
    public void Delete(JsonNode? body, int pathKey = 0)
    {
        List<object?> keys = pathKey > 0 ? [pathKey] : Items(body).Select(o => Read(o[Key], Fields[0].Kind)).ToList();
        Rows.RemoveAll(r => keys.Contains(r[Key]));
    }

    /// <summary>The rows as a JSON array, with this table's fields only.</summary>
    public string Json(IEnumerable<Row> rows)
    {
        using var stream = new MemoryStream();
        using (var w = new Utf8JsonWriter(stream, WriterOptions))
        {
            w.WriteStartArray();
            foreach (var row in rows)
            {
                w.WriteStartObject();
                foreach (var (name, kind) in Fields)
                {
                    row.TryGetValue(name, out var v);
                    w.WritePropertyName(name);
                    Write(w, kind, v);
                }
                w.WriteEndObject();
            }
            w.WriteEndArray();
        }
        string json = System.Text.Encoding.UTF8.GetString(stream.ToArray());
        return Alarm.Replace(json, m => $"\\u{(int)m.Value[0]:x4}");
    }

    /// <summary>The objects of a body: the elements of an array, or a single object.</summary>
    public static IEnumerable<JsonObject> Items(JsonNode? body) =>
        body is JsonArray a ? a.OfType<JsonObject>() : body is JsonObject o ? [o] : [];

    /// <summary>Now, to the second (the wire format has no fractions).</summary>
    public static DateTime Now()
    {
        var now = DateTime.Now;
        return now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
    }

    /// <summary>A JSON value as the given kind; a date keeps its local wall-clock part and drops any fraction or offset.</summary>
    public static object? Read(JsonNode? node, char kind)
    {
        string? t = node is JsonValue v ? (v.TryGetValue(out string? s) ? s : v.ToJsonString()) : null;
        switch (kind)
        {
            case 'i': return int.TryParse(t, out int i) ? i : double.TryParse(t, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            case 'b': return t == "1" || string.Equals(t, "true", StringComparison.OrdinalIgnoreCase);
            case 'd': return ReadDate(t) ?? DateTime.MinValue;
            case 'n': return ReadDate(t);
            case 'g': return Guid.TryParse(t, out var g) ? g : Guid.Empty;
            case 'm': return decimal.TryParse(t, NumberStyles.Number, CultureInfo.InvariantCulture, out var m) ? m : null;
            default: return t;
        }
    }

    static DateTime? ReadDate(string? text)
    {
        var match = DatePart.Match(text ?? "");
        if (!match.Success) return null;
        string value = match.Groups[1].Value + " " + (match.Groups[2].Success ? match.Groups[2].Value : "00:00");
        return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;
    }

    static void Write(Utf8JsonWriter w, char kind, object? v)
    {
        switch (kind)
        {
            case 'i': w.WriteNumberValue(v as int? ?? 0); break;
            case 'b': w.WriteNumberValue(v is true ? 1 : 0); break;
            case 'd': w.WriteStringValue((v as DateTime? ?? DateTime.MinValue).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)); break;
            case 'n': if (v is DateTime n) w.WriteStringValue(n.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)); else w.WriteNullValue(); break;
            case 'g': w.WriteStringValue((v as Guid? ?? Guid.Empty).ToString()); break;
            case 'm': if (v is decimal m) w.WriteNumberValue(m); else w.WriteNullValue(); break;
            default: if (v is string s) w.WriteStringValue(s); else w.WriteNullValue(); break;
        }
    }
}

/// <summary>All the tables, the lookup ones filled from the seed file at start.</summary>
public sealed class Store
{
    const string Person = "FirstName MiddleName LastName Birthdate:n AddressLine1 AddressLine2 City State Zip PhoneNumber1 PhoneNumber2 Email";
    const string ClientRel = "ClientID:i ClientFirstName ClientMiddleName ClientLastName FullClientIdentifier User";
    const string Donor = "DonorID:i NameFirst NameLast Birthdate:n OrganizationName AddressLine1 AddressLine2 City State Zip Phone1 Phone2 Email ReferralSource ImageSource CreateDate:d";
    const string Donation = "DonationID:i DonorID:i DonationTypeID:i Description SubDescription Value:m Note DonationDate:d CreateDate:d";

    public readonly Table Users = new("UserID:i Pin Username " + Person + " FailedLoginAttempts:i MaxLoginAttempts:i Enabled:b IsAdmin:b"
        + " CanEditClients:b CanDeleteClients:b CanAddClientMessage:b CanDeleteClientMessage:b CanAddEditActivityLogs:b CanDeleteActivityLogs:b ImageSource CreateDate:d");
    public readonly Table Clients = new("ClientID:i ClientTypeID:i FirstName MiddleName LastName Nickname Birthdate:n GenderID:i EthnicityID:i Email"
        + " AddressLine1 AddressLine2 City State Zip PhoneNumber1 PhoneNumber2 SourceOfBusiness Locker AgeRange1:i AgeRange2:i AgeRange3:i AgeRange4:i"
        + " OrientationCompleted:n CovidOrientationDate:n IsOnDisability:b IsVeteran:b UsingChurchMailing:b HasHousing:b IsLivingInVehicle:b"
        + " HasEmployment:b IsInRehab:b CurrentlyIncarcerated:b NeedsTransportation:b IsOnMedicaid:b MedicaidID IsOnFoodStamps:b IsSWSNRegistered:b"
        + " IsDeceased:b IsDeleted:b IsInactive:b ImageSource CreateDate:d");
    public readonly Table ActivityLogs = new("ActivityLogID:i SystemID:g SessionID:i UserID:i ClientID:i EventTypeID:i ActivityTypeID:i Content ActualDate:d CreateDate:d");
    public readonly Table Messages = new("ClientMessageID:i ClientID:i ClientName Subject Body Priority:i SenderID:i SenderName SentDate:d ReadDate:n");
    public readonly Table Banned = new("BannedClientRelID:i " + ClientRel + " BannedDate:d Reason ReOrientationDate:n ImagePath CreateDate:d");
    public readonly Table Trespassed = new("TrespassedClientRelID:i " + ClientRel + " TrespassedStartDate:d TrespassedEndDate:d Reason ReOrientationDate:n ImagePath CreateDate:d");
    public readonly Table Warnings = new("ClientVerbalWarningRelID:i " + ClientRel + " VerbalWarningDate:d Reason CloseDate:n CreateDate:d ImagePath");
    public readonly Table Volunteers = new("VolunteerID:i Username IsPaidWorker:b Password " + Person
        + " Association ServiceDescription FailedLoginAttempts:i MaxLoginAttempts:i Enabled:b ImageSource CreateDate:d");
    public readonly Table TimeClock = new("TimeClockID:i VolunteerID:i IsPaidWorker:b FirstName LastName TimeIn:d TimeOut:n TimeInNote TimeOutNote CreateDate:d");
    public readonly Table Donors = new(Donor);
    public readonly Table Donations = new(Donation);
    public readonly Table DonorDonations = new(Donor.Replace(" CreateDate:d", "") + " " + Donation.Replace("DonorID:i ", "")); // written only
    public readonly Table DonationTypes = new("DonationTypeID:i Description SubDescription CreateDate:d");
    public readonly Table ActivityTypes = new("ActivityTypeID:i Description Is3rdParty:b");
    public readonly Table ActivityTypeEventTypeRels = new("ID:i ActivityTypeID:i EventTypeID:i IsDefault:b");
    public readonly Table EventTypes = new("EventTypeID:i Description");
    public readonly Table ClientTypes = new("ClientTypeID:i Description IsChecked:b");
    public readonly Table States = new("StateID:i Name Code");
    public readonly Table Ethnicities = new("EthnicityID:i Name Description IsChecked:b");
    public readonly Table AuditLogs = new("AuditLogID SystemVersion SystemID:g SessionID:i UserID:i UserFullName Description DescriptionBefore DescriptionAfter CreateDate:d");

    /// <summary>Fills the tables named in the seed file (its top-level keys are the field names above).</summary>
    public Store(string seedPath)
    {
        var seed = JsonNode.Parse(File.ReadAllText(seedPath), new JsonNodeOptions { PropertyNameCaseInsensitive = true })!.AsObject();
        foreach (var field in GetType().GetFields().Where(f => f.FieldType == typeof(Table)))
            if (seed[field.Name] is JsonArray rows)
                ((Table)field.GetValue(this)!).Insert(rows, keepKeys: true);
    }
}
