// Stand-in for the pharmacy backend: the REST routes PharmacyService calls, guarded by BasicService's ApiKey/Salt/Signature headers.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;

/// <summary>
/// Serves the pharmacy REST routes from the shared Data object and from in-memory dictionaries held
/// by Map's handlers. Middleware answers 401 on /app, /pharmacy, /device and /message unless the
/// ApiKey header matches and the URL-decoded Signature equals the Base64 HMAC-SHA256 of the Salt
/// header, keyed with the configured salt. Patient routes find a line by repeat number through
/// FindLine, then check the birth year, and for LogIn also the trimmed BSN. Failures come back as
/// an iv status number and successes as short-keyed anonymous objects. Every handler except /app
/// locks on data.
/// </summary>
public static class PharmacyBackend
{
    // The numbers of the app's BsnLoginCmdResultStatus and AddAanvraagCmdResultStatus.
    enum Login { Succesvol = 0, OnbekendApotheeknummer = 1, AisCombinatieNietJuist = 2, AisPatientLoginCombinatieNietJuist = 4, AisCombinatieSingleNietJuist = 5 }
    enum Aanvraag { AanvraagGelukt = 0, OnbekendApotheeknummer = 1, AlAangevraagd = 2, HerhaalregelBestaatNiet = 3, MedicijnUitsluiting = 4, AisCombinatieNietJuist = 7, GestopteMedicatie = 12, PatientNotAllowed = 15 }

    // Bodies as the app's Newtonsoft models write them.
    public class LoginBody
    {
        [JsonPropertyName("pr")] public long Pharmacy { get; set; }
        [JsonPropertyName("b")] public string Bsn { get; set; }
        [JsonPropertyName("rn")] public long RepeatNumber { get; set; }
        [JsonPropertyName("by")] public int BirthYear { get; set; }
    }

    public class AddRequestBody
    {
        [JsonPropertyName("rn")] public long RepeatNumber { get; set; }
        [JsonPropertyName("by")] public int BirthYear { get; set; }
        [JsonPropertyName("pn")] public long Pharmacy { get; set; }
        [JsonPropertyName("r")] public string Remarks { get; set; }
    }

    public class DeviceBody
    {
        [JsonPropertyName("pr")] public long? Pharmacy { get; set; }
        [JsonPropertyName("pn")] public long? Patient { get; set; }
        [JsonPropertyName("to")] public string Token { get; set; }
        [JsonPropertyName("oto")] public string OldToken { get; set; }
    }

    public class AppointmentBody
    {
        public long RepeatNumber { get; set; }
        public int BirthYear { get; set; }
        public long PharmacyNumber { get; set; }
        public long PatientId { get; set; }
        public string SlotId { get; set; }
    }

    public static void Map(WebApplication app, Data data)
    {
        var apiKey = Environment.GetEnvironmentVariable("SERVERS_API_KEY") ?? "YOUR_API_KEY";
        var salt = Environment.GetEnvironmentVariable("SERVERS_SALT") ?? "YOUR_SALT";
        var loadedAt = DateTime.UtcNow.ToFileTimeUtc();
        var devices = new Dictionary<string, DeviceBody>();           // registered push tokens
        var codes = new Dictionary<string, (string Number, string Code)>(); // SMS codes sent, by device
        var mobiles = new Dictionary<string, string>();               // attached mobile numbers, by device
        var booked = new HashSet<string>();                           // appointment slot ids taken
        var random = new Random();

        app.Use(async (ctx, next) =>
        {
            var path = ctx.Request.Path;
            if ((path.StartsWithSegments("/app") || path.StartsWithSegments("/pharmacy") || path.StartsWithSegments("/device") || path.StartsWithSegments("/message"))
                && !Signed(ctx.Request, apiKey, salt))
            {
                ctx.Response.StatusCode = 401;
                return;
            }
            await next();
        });

        PharmacyData Find(long relation) => data.Pharmacies.FirstOrDefault(p => p.RelationNumber == relation);
        string Device(HttpRequest r) => r.Headers["DeviceToken"].ToString();

        app.MapGet("/app/{relation:long}/{lastChange:long}", (long relation, long lastChange) =>
        {
            var ph = Find(relation);
            return new
            {
                s = DateTime.UtcNow.ToFileTimeUtc(),
                p = ph == null ? null : PharmacyJson(ph),
                pc = ph != null && lastChange < loadedAt,
                @as = ph == null ? null : SettingJson(ph),
                asc = ph != null && lastChange < loadedAt,
                ca = ph?.ChatEnabled ?? false,
                ap = ph?.ChatEnabled ?? false,
            };
        });

        app.MapGet("/pharmacy/medssingle/{relation:long}/{repeatNumber:long}/{birthYear:int}", (long relation, long repeatNumber, int birthYear) =>
        {
            lock (data)
            {
                var ph = Find(relation);
                if (ph == null) return Failed(Login.OnbekendApotheeknummer);
                var (pt, line) = FindLine(ph, repeatNumber);
                if (line == null) return Failed(Login.AisCombinatieNietJuist);
                if (pt.BirthYear != birthYear) return Failed(Login.AisCombinatieSingleNietJuist);
                return Dossier(pt, new[] { line });
            }
        });

        app.MapPost("/pharmacy/meds/login", (LoginBody b) =>
        {
            lock (data)
            {
                var (status, pt) = LogIn(Find(b.Pharmacy), b.RepeatNumber, b.BirthYear, b.Bsn);
                return pt == null ? Failed(status) : Dossier(pt, pt.Lines);
            }
        });

        app.MapPost("/pharmacy/meds/request", (AddRequestBody r) => { lock (data) return Request(Find(r.Pharmacy), r); });
        app.MapPost("/pharmacy/meds/requests", (List<AddRequestBody> rs) => { lock (data) return rs.Select(r => Request(Find(r.Pharmacy), r)).ToList(); });

        object Change(long relation, string bsn, long repeatNumber, int birthYear, long patient, long target, bool stop)
        {
            lock (data)
            {
                var (status, pt) = LogIn(Find(relation), repeatNumber, birthYear, bsn);
                if (pt == null || pt.PatientNumber != patient) return Failed(pt == null ? status : Login.AisPatientLoginCombinatieNietJuist);
                var line = pt.Lines.FirstOrDefault(l => l.RepeatNumber == target);
                if (line != null && stop) line.Status = LineStatus.Stopped;
                else if (line != null && line.Status == LineStatus.Stopped) line.Status = LineStatus.Available;
                return Dossier(pt, pt.Lines);
            }
        }
        app.MapGet("/pharmacy/medsstop/{relation:long}/{bsn}/{repeatNumber:long}/{birthYear:int}/{patient:long}/{target:long}",
            (long relation, string bsn, long repeatNumber, int birthYear, long patient, long target) => Change(relation, bsn, repeatNumber, birthYear, patient, target, true));
        app.MapGet("/pharmacy/medsstart/{relation:long}/{bsn}/{repeatNumber:long}/{birthYear:int}/{patient:long}/{target:long}",
            (long relation, string bsn, long repeatNumber, int birthYear, long patient, long target) => Change(relation, bsn, repeatNumber, birthYear, patient, target, false));

        app.MapGet("/pharmacy/getslots/{repeatNumber:long}/{birthYear:int}/{relation:long}/{name}", (long repeatNumber, int birthYear, long relation, string name) =>
        {
            lock (data)
            {
                var ph = Find(relation);
                var pt = ph == null ? null : FindLine(ph, repeatNumber).Patient;
                var n = name.Trim();
                if (pt == null || pt.BirthYear != birthYear
                    || !(pt.Name.Equals(n, StringComparison.OrdinalIgnoreCase) || pt.Name.EndsWith(" " + n, StringComparison.OrdinalIgnoreCase)))
                    return Results.NotFound();
                return Results.Json(new
                {
                    DoctorsSlots = FreeSlots(ph.Appointments, booked),
                    PatientEmail = pt.Email,
                    PatientNumber = pt.PatientNumber,
                    PatientName = pt.Name,
                    AGBCode = ph.Appointments.PracticeAgb,
                });
            }
        });

        app.MapPost("/pharmacy/postappointment", (AppointmentBody a) =>
        {
            lock (data)
            {
                var ph = Find(a.PharmacyNumber);
                var pt = ph == null ? null : FindLine(ph, a.RepeatNumber).Patient;
                if (pt == null || pt.BirthYear != a.BirthYear || pt.PatientNumber != a.PatientId) return false;
                var free = FreeSlots(ph.Appointments, booked).SelectMany(d => d.days).SelectMany(d => d.slots).Any(s => s.id == a.SlotId);
                return free && booked.Add(a.SlotId);
            }
        });

        // The body is the device token as a JSON string; nothing is kept per login, so logging out only needs a known patient.
        app.MapPost("/pharmacy/logout/{patient:long}", (long patient) =>
        {
            lock (data) return data.Pharmacies.Any(ph => ph.Patients.Any(p => p.PatientNumber == patient));
        });

        app.MapPost("/device/register", (DeviceBody d) =>
        {
            lock (data)
            {
                var ok = !string.IsNullOrWhiteSpace(d.Token) && (d.Pharmacy == null || Find(d.Pharmacy.Value) != null);
                if (ok)
                {
                    if (d.OldToken != null) devices.Remove(d.OldToken);
                    devices[d.Token] = d;
                }
                return new { IsSuccess = ok };
            }
        });

        // The app sends no token in the request itself: the DeviceToken header names the device.
        app.MapGet("/device/unregister", (HttpRequest r) => { lock (data) return new { IsSuccess = devices.Remove(Device(r)) }; });

        app.MapGet("/device/registercmmobile/{number}", (string number, HttpRequest r) =>
        {
            var digits = number.StartsWith('+') ? number[1..] : number;
            if (digits.Length < 9 || !digits.All(char.IsDigit)) return false;
            string code;
            lock (data) codes[Device(r)] = (number, code = random.Next(1000, 10000).ToString());
            Console.WriteLine($"SMS to {number}: code {code}");
            return true;
        });

        app.MapGet("/device/verifymobile/{code}", (string code, HttpRequest r) =>
        {
            lock (data)
            {
                var ok = codes.TryGetValue(Device(r), out var sent) && sent.Code == code.Trim();
                if (ok)
                {
                    mobiles[Device(r)] = sent.Number;
                    codes.Remove(Device(r));
                }
                return new { IsSuccess = ok };
            }
        });

        app.MapGet("/device/detachmobile", (HttpRequest r) => { lock (data) return new { IsSuccess = mobiles.Remove(Device(r)) }; });

        app.MapGet("/message/getall/{relation:long}/{timeOffset:long}", (long relation, long timeOffset) =>
        {
            lock (data)
            {
                var ph = Find(relation);
                var list = ph == null ? new List<MessageData>() : ph.Messages.Where(m => m.SendOn.ToFileTimeUtc() > timeOffset).OrderByDescending(m => m.SendOn).ToList();
                var now = DateTime.UtcNow.ToFileTimeUtc();
                return new
                {
                    bi = $"{relation}-{now}",
                    st = now,
                    me = list.Select(m => new { id = m.Id, t = m.Title, c = m.Content, so = m.SendOn, sn = m.SenderName, ir = m.Read }),
                    err = ph == null ? "Onbekend apotheeknummer" : "",
                    nr = list.Where(m => !m.Read).Select(m => m.Id),
                };
            }
        });

        app.MapGet("/message/isread/{id:long}", (long id) =>
        {
            lock (data)
            {
                var m = data.Pharmacies.SelectMany(p => p.Messages).FirstOrDefault(m => m.Id == id);
                if (m != null) m.Read = true;
                return m != null;
            }
        });
    }

    static bool Signed(HttpRequest r, string apiKey, string salt)
    {
        string key = r.Headers["ApiKey"], s = r.Headers["Salt"], signature = r.Headers["Signature"];
        if (key != apiKey || string.IsNullOrEmpty(s) || string.IsNullOrEmpty(signature)) return false;
        var expected = Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(salt), Encoding.UTF8.GetBytes(s)));
        return WebUtility.UrlDecode(signature) == expected;
    }

    static (PatientData Patient, LineData Line) FindLine(PharmacyData ph, long repeatNumber)
    {
        foreach (var pt in ph.Patients)
            foreach (var l in pt.Lines)
                if (l.RepeatNumber == repeatNumber) return (pt, l);
        return (null, null);
    }

    static (Login, PatientData) LogIn(PharmacyData ph, long repeatNumber, int birthYear, string bsn)
    {
        if (ph == null) return (Login.OnbekendApotheeknummer, null);
        var pt = FindLine(ph, repeatNumber).Patient;
        if (pt == null) return (Login.AisCombinatieNietJuist, null);
        if (pt.BirthYear != birthYear || pt.Bsn != bsn?.Trim()) return (Login.AisPatientLoginCombinatieNietJuist, null);
        return (Login.Succesvol, pt);
    }

    static object Request(PharmacyData ph, AddRequestBody r)
    {
        object Result(LineData l, Aanvraag s) => new { rn = r.RepeatNumber, mn = l?.Name ?? "", md = l == null ? "" : (l.RequestedOn ?? DateTime.Today).ToString("dd-MM-yyyy"), rs = (int)s };
        if (ph == null || !ph.Active) return Result(null, Aanvraag.OnbekendApotheeknummer);
        var (pt, line) = FindLine(ph, r.RepeatNumber);
        if (line == null) return Result(null, Aanvraag.HerhaalregelBestaatNiet);
        if (pt.BirthYear != r.BirthYear) return Result(null, Aanvraag.AisCombinatieNietJuist);
        if (!pt.Allowed) return Result(line, Aanvraag.PatientNotAllowed);
        switch (line.Status)
        {
            case LineStatus.Stopped: return Result(line, Aanvraag.GestopteMedicatie);
            case LineStatus.Requested:
            case LineStatus.RequestedProActive: return Result(line, Aanvraag.AlAangevraagd);
            case LineStatus.RuledOut: return Result(line, Aanvraag.MedicijnUitsluiting);
        }
        line.Status = LineStatus.Requested;
        line.RequestedOn = DateTime.Today;
        if (!string.IsNullOrWhiteSpace(r.Remarks)) line.Remarks = r.Remarks;
        return Result(line, Aanvraag.AanvraagGelukt);
    }

    static object Failed(Login status) => new { iv = (int)status };

    static object Dossier(PatientData pt, IEnumerable<LineData> lines) => new
    {
        id = (int)pt.PatientNumber,
        by = pt.BirthYear,
        ml = lines.Select(l => new { q = l.Quantity, u = l.Unit, d = l.Dosage, gpk = l.Gpk, rn = l.RepeatNumber, hpk = l.Hpk, mn = l.Name, rd = l.RecipeDate, Remarks = l.Remarks, s = (int)l.Status }),
        iv = (int)Login.Succesvol,
        p = pt.PatientNumber,
        Gender = pt.Gender,
        g = pt.ChatId,
        n = pt.Name,
        cus = pt.Users.Select(User),
    };

    static object User(UserData u) => new { uid = u.Id, na = u.Name, ma = u.Mail };

    static object PharmacyJson(PharmacyData ph) => new
    {
        r = ph.RelationNumber,
        n = ph.Name,
        dp = ph.DeliveryPossible,
        s = ph.Street,
        h = ph.HouseNumber,
        z = ph.ZipCode,
        c = ph.City,
        t = ph.Telephone,
        e = ph.Email,
        w = ph.Website,
        mo = ph.Opening[0], tu = ph.Opening[1], we = ph.Opening[2], th = ph.Opening[3], fr = ph.Opening[4], sa = ph.Opening[5], su = ph.Opening[6],
        locations = ph.Locations.Select(l => new
        {
            n = l.Name,
            ln = l.Number,
            z = l.ZipCode,
            s = l.Street,
            h = l.HouseNumber,
            ha = l.HouseNumberAppendix,
            c = l.City,
            t = l.Telephone,
            e = l.Email,
            w = l.Website,
            mo = l.Opening[0], tu = l.Opening[1], we = l.Opening[2], th = l.Opening[3], fr = l.Opening[4], sa = l.Opening[5], su = l.Opening[6],
        }),
        cus = ph.Users.Select(User),
        modules = ph.Modules.Sum(m => Modules[m]),
        a = ph.AccessCode,
    };

    // The app's ApplicatieModule flags that data.json may name.
    static readonly Dictionary<string, int> Modules = new() { ["App"] = 0x0004, ["CM"] = 0x0200, ["Kijksluiter"] = 0x1000, ["ApotheekCoach"] = 0x2000 };

    static object SettingJson(PharmacyData ph) => new
    {
        i = ph.Setting.IconUrl,
        c = ph.Setting.Color,
        a = ph.Active,
        m = ph.Setting.AllowMultipleSubscriptions,
        pr = ph.Setting.AllowPatientRemarks,
        mc = ph.Setting.MedicinesCheckedByDefault,
        rs = ph.Setting.ResourceStrings,
        ddv = ph.Setting.DirectDeliveryVisible,
    };

    record Slot(string id, string time, string duration);
    record Day(string day, List<Slot> slots);
    record Doctor(string Name, List<Day> days);

    // Each practitioner's weekly times on the coming days, less the slots already booked.
    static List<Doctor> FreeSlots(AppointmentData a, HashSet<string> booked) =>
        a.Practitioners.Select((p, i) => new Doctor(p.Name,
            Enumerable.Range(1, a.DaysAhead).Select(n => DateTime.Today.AddDays(n)).Where(d => p.Weekdays.Contains(d.DayOfWeek))
                .Select(d => new Day(d.ToString("dddd dd-MM-yyyy", CultureInfo.InvariantCulture),
                    p.Times.Select(t => new Slot($"{i + 1}-{d:yyyyMMdd}-{t.Replace(":", "")}", t, p.Duration)).Where(s => !booked.Contains(s.id)).ToList()))
                .Where(d => d.slots.Count > 0).ToList())).ToList();
}
