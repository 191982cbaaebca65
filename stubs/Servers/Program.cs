// Stand-in host for the three outside servers the app talks to (pharmacy backend, chat service, medicine video service), all on one port of 127.0.0.1.
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;

// Serves all three outside services from one Kestrel host on the loopback address. The port comes
// from the first argument, else from SERVERS_PORT, else it is 5080. data.json is read once from
// the program's folder into a single Data object. The pharmacy, chat and video endpoints all work
// on that object, and ChatState, a singleton, is built from the same object. Null properties are
// left out of both the HTTP JSON answers and the SignalR payloads.
var port = args.Length > 0 ? int.Parse(args[0])
    : int.TryParse(Environment.GetEnvironmentVariable("SERVERS_PORT"), out var p) ? p : 5080;
var readOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), readOptions);

var builder = WebApplication.CreateBuilder();
builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull);
builder.Services.AddSignalR().AddJsonProtocol(o => o.PayloadSerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull);
builder.Services.AddSingleton(new ChatState(data));

var app = builder.Build();
PharmacyBackend.Map(app, data);
ChatServer.Map(app);
VideoService.Map(app, data);
app.Run();

// The contents of data.json. Fields marked "state" change while the program runs.
public class Data
{
    public List<PharmacyData> Pharmacies { get; set; } = new();
    public List<VideoData> Videos { get; set; } = new();
}

public class PharmacyData
{
    public long RelationNumber { get; set; }
    public string Name { get; set; }
    public bool Active { get; set; }
    public bool ChatEnabled { get; set; }
    public bool DeliveryPossible { get; set; }
    public List<string> Modules { get; set; } = new();
    public string AccessCode { get; set; }
    public string Street { get; set; }
    public string HouseNumber { get; set; }
    public string ZipCode { get; set; }
    public string City { get; set; }
    public string Telephone { get; set; }
    public string Email { get; set; }
    public string Website { get; set; }
    public string[] Opening { get; set; } = new string[7]; // Monday to Sunday
    public SettingData Setting { get; set; } = new();
    public List<LocationData> Locations { get; set; } = new();
    public List<UserData> Users { get; set; } = new();
    public List<MessageData> Messages { get; set; } = new();
    public AppointmentData Appointments { get; set; } = new();
    public List<PatientData> Patients { get; set; } = new();
    public List<ChatData> Chats { get; set; } = new();
}

public class SettingData
{
    public string IconUrl { get; set; }
    public string Color { get; set; }
    public bool AllowMultipleSubscriptions { get; set; }
    public bool AllowPatientRemarks { get; set; }
    public bool MedicinesCheckedByDefault { get; set; }
    public bool DirectDeliveryVisible { get; set; }
    public Dictionary<string, string> ResourceStrings { get; set; } = new();
}

public class LocationData
{
    public int Number { get; set; }
    public string Name { get; set; }
    public string Street { get; set; }
    public string HouseNumber { get; set; }
    public string HouseNumberAppendix { get; set; }
    public string ZipCode { get; set; }
    public string City { get; set; }
    public string Telephone { get; set; }
    public string Email { get; set; }
    public string Website { get; set; }
    public string[] Opening { get; set; } = new string[7];
}

public class UserData
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Mail { get; set; }
}

public class MessageData
{
    public long Id { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
    public DateTime SendOn { get; set; }
    public string SenderName { get; set; }
    public bool Read { get; set; } // state
}

public class AppointmentData
{
    public string PracticeAgb { get; set; }
    public int DaysAhead { get; set; }
    public List<PractitionerData> Practitioners { get; set; } = new();
}

public class PractitionerData
{
    public string Name { get; set; }
    public List<DayOfWeek> Weekdays { get; set; } = new();
    public List<string> Times { get; set; } = new();
    public string Duration { get; set; }
}

public class PatientData
{
    public long PatientNumber { get; set; }
    public string Name { get; set; }
    public int BirthYear { get; set; }
    public string Bsn { get; set; }
    public int Gender { get; set; }
    public string Email { get; set; }
    public Guid ChatId { get; set; }
    public bool Allowed { get; set; }
    public List<UserData> Users { get; set; } = new();
    public List<LineData> Lines { get; set; } = new();
}

// Same order as the app's MedicineRequestLineStatus, so the numbers match.
public enum LineStatus { None, Requested, RequestedProActive, RequestFailed, Available, AvailableProActive, Expired, RuledOut, Stopped }

public class LineData
{
    public long RepeatNumber { get; set; }
    public string Name { get; set; }
    public string Quantity { get; set; }
    public string Unit { get; set; }
    public string Dosage { get; set; }
    public string Gpk { get; set; }
    public string Hpk { get; set; }
    public DateTime RecipeDate { get; set; }
    public LineStatus Status { get; set; } // state
    public DateTime? RequestedOn { get; set; } // state
    public string Remarks { get; set; } // state
}

public class ChatData
{
    public List<Guid> Users { get; set; } = new();
    public List<ChatMessageData> Messages { get; set; } = new();
}

public class ChatMessageData
{
    public Guid From { get; set; }
    public int MinutesAgo { get; set; }
    public bool Read { get; set; }
    public string Body { get; set; }
}

public class VideoData
{
    public string Hpk { get; set; }
    public string Url { get; set; }
}
