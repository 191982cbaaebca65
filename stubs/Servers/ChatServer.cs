// Stand-in for the chat service: the SignalR hub at /chathub and the REST routes of ChatLogic, for tokens made by JwtBearerFactory.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.SignalR;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using TelveDor.Chat.Model;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using ChatFile = TelveDor.Chat.Model.File;
using SessionOptions = TelveDor.Chat.Model.SessionOptions;

public class Session
{
    public Guid Id { get; set; }
    public List<User> Users { get; set; }
    public List<Msg> Messages { get; } = new();
}

public class ChatState
{
    public readonly Dictionary<Guid, UserData> Known = new();          // chat users named in data.json
    public readonly List<Session> Sessions = new();
    public readonly Dictionary<string, (User User, Session Session)> Connections = new();
    public readonly Dictionary<Guid, (string Name, string Type, byte[] Bytes)> Files = new();

    public ChatState(Data data)
    {
        foreach (var ph in data.Pharmacies)
        {
            foreach (var u in ph.Users) Known[u.Id] = u;
            foreach (var pt in ph.Patients)
            {
                Known[pt.ChatId] = new UserData { Id = pt.ChatId, Name = pt.Name, Mail = pt.Email };
                foreach (var u in pt.Users) Known[u.Id] = u;
            }
        }
        foreach (var chat in data.Pharmacies.SelectMany(p => p.Chats))
        {
            var s = new Session { Id = Guid.NewGuid(), Users = chat.Users.Select(id => new User { Id = id, Name = Known.GetValueOrDefault(id)?.Name }).ToList() };
            foreach (var m in chat.Messages)
                s.Messages.Add(new Msg
                {
                    Id = Guid.NewGuid(), SessionId = s.Id, User = s.Users.First(u => u.Id == m.From), Body = m.Body, IsRead = m.Read,
                    TimeStamp = DateTime.UtcNow.AddMinutes(-m.MinutesAgo).ToString("o"), MessageType = MessageType.String,
                });
            Sessions.Add(s);
        }
    }

    // The session of two users, made on first contact.
    public Session SessionFor(User a, User b)
    {
        var s = Sessions.FirstOrDefault(s => s.Users.Any(u => u.Id == a.Id) && s.Users.Any(u => u.Id == b.Id));
        if (s == null) Sessions.Add(s = new Session { Id = Guid.NewGuid(), Users = new List<User> { a, b } });
        return s;
    }

    public bool Online(Guid user) => Connections.Values.Any(c => c.User.Id == user);

    public Session Find(string sessionId, Guid member) =>
        Sessions.FirstOrDefault(s => s.Id.ToString() == sessionId?.Trim().ToLowerInvariant() && s.Users.Any(u => u.Id == member));

    public static ClaimsPrincipal Validate(string token)
    {
        if (string.IsNullOrEmpty(token)) return null;
        var parameters = new TokenValidationParameters
        {
            ValidIssuer = Environment.GetEnvironmentVariable("SERVERS_CHAT_ISSUER") ?? "YOUR_ISSUER",
            ValidAudience = Environment.GetEnvironmentVariable("SERVERS_CHAT_AUDIENCE") ?? "YOUR_AUDIENCE",
            IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(Environment.GetEnvironmentVariable("SERVERS_CHAT_SIGNING_KEY") ?? "YOUR_SIGNING_KEY")),
        };
        try
        {
            var handler = new JwtSecurityTokenHandler();
            handler.InboundClaimTypeMap.Clear();
            return handler.ValidateToken(token, parameters, out _);
        }
        catch (Exception)
        {
            return null;
        }
    }

    // The token's user, from the Authorization header or (for the hub) the access_token query.
    public static ClaimsPrincipal Principal(HttpRequest r)
    {
        var header = r.Headers.Authorization.ToString();
        return Validate(header.StartsWith("Bearer ") ? header[7..].Trim() : r.Query["access_token"].ToString());
    }

    public static User Me(ClaimsPrincipal p) =>
        p == null ? null : new User { Id = Guid.Parse(p.FindFirst("sub").Value), Name = p.FindFirst("name")?.Value };

    // The other side named in the token's session options.
    public User EndPoint(ClaimsPrincipal p)
    {
        var options = JsonConvert.DeserializeObject<SessionOptions>(p.FindFirst(ChatClaimTypes.SessionOptions)?.Value ?? "{}");
        var id = options.EndPoint ?? options.EndPoints.FirstOrDefault()?.Id;
        if (id == null) return null;
        var name = options.EndPoints.FirstOrDefault(e => e.Id == id)?.Name ?? Known.GetValueOrDefault(id.Value)?.Name;
        return new User { Id = id.Value, Name = name };
    }
}

public class ChatHub(ChatState state) : Hub
{
    public override async Task OnConnectedAsync()
    {
        var me = ChatState.Me(Context.User);
        Session s;
        User other;
        bool otherOnline;
        lock (state)
        {
            other = state.EndPoint(Context.User);
            if (other == null || other.Id == me.Id)
            {
                Context.Abort();
                return;
            }
            s = state.SessionFor(me, other);
            other = s.Users.First(u => u.Id != me.Id);
            otherOnline = state.Connections.Values.Any(c => c.Session == s && c.User.Id == other.Id);
            state.Connections[Context.ConnectionId] = (me, s);
        }
        var sid = s.Id.ToString();
        await Groups.AddToGroupAsync(Context.ConnectionId, sid);
        await Clients.Caller.SendAsync("Start", sid, me.Id.ToString(), s.Users);
        await Clients.Caller.SendAsync(otherOnline ? "Enter" : "Offline", sid, other.Id.ToString(), other);
        await Clients.OthersInGroup(sid).SendAsync("Enter", sid, me.Id.ToString(), me);
        await Clients.OthersInGroup(sid).SendAsync("Status", true, me.Id, me);
    }

    public override async Task OnDisconnectedAsync(Exception exception)
    {
        User me;
        Session s;
        int usersLeft;
        lock (state)
        {
            if (!state.Connections.Remove(Context.ConnectionId, out var c)) return;
            (me, s) = c;
            if (state.Connections.Values.Any(x => x.Session == s && x.User.Id == me.Id)) return;
            usersLeft = state.Connections.Values.Where(x => x.Session == s).Select(x => x.User.Id).Distinct().Count();
        }
        var sid = s.Id.ToString();
        var mailPossible = !string.IsNullOrEmpty(state.Known.GetValueOrDefault(me.Id)?.Mail);
        await Clients.OthersInGroup(sid).SendAsync("Exit", sid, me.Id.ToString(), me, usersLeft, mailPossible);
        await Clients.OthersInGroup(sid).SendAsync("Status", false, me.Id, me);
    }

    (User, Session) Mine(string sessionId)
    {
        lock (state)
        {
            var c = state.Connections[Context.ConnectionId];
            if (c.Session.Id.ToString() != sessionId?.Trim().ToLowerInvariant()) throw new HubException("Not in this session");
            return c;
        }
    }

    async Task Post(string sessionId, Msg m)
    {
        var (me, s) = Mine(sessionId);
        m.Id = Guid.NewGuid();
        m.SessionId = s.Id;
        m.User = me;
        m.TimeStamp = DateTime.UtcNow.ToString("o");
        lock (state) s.Messages.Add(m);
        await Clients.Group(s.Id.ToString()).SendAsync("Receive", m);
        await Clients.OthersInGroup(s.Id.ToString()).SendAsync("EndTyping", s.Id.ToString(), me.Id.ToString(), me);
    }

    public Task Send(string sessionId, string body) => Post(sessionId, new Msg { Body = body, MessageType = MessageType.String });

    // The app reads a file message as an anchor: the link before "&name", the name as the anchor text.
    public Task SendFile(string sessionId, string fileName, string link) =>
        Post(sessionId, new Msg { Body = $"<a href='{link}&name={Uri.EscapeDataString(fileName)}'>{fileName}</a>", MessageType = MessageType.File, FileName = fileName, FileLink = link });

    public async Task SetMessagesRead(string sessionId, Guid[] ids)
    {
        var (me, s) = Mine(sessionId);
        Guid[] read;
        lock (state)
        {
            var marked = s.Messages.Where(m => ids.Contains(m.Id) && m.User.Id != me.Id).ToList();
            marked.ForEach(m => m.IsRead = true);
            read = marked.Select(m => m.Id).ToArray();
        }
        if (read.Length > 0) await Clients.OthersInGroup(s.Id.ToString()).SendAsync("MessagesRead", s.Id.ToString(), read);
    }

    public async Task Typing(string sessionId)
    {
        var (me, s) = Mine(sessionId);
        await Clients.OthersInGroup(s.Id.ToString()).SendAsync("Typing", s.Id.ToString(), me.Id.ToString(), me);
    }

    public async Task EndTyping(string sessionId)
    {
        var (me, s) = Mine(sessionId);
        await Clients.OthersInGroup(s.Id.ToString()).SendAsync("EndTyping", s.Id.ToString(), me.Id.ToString(), me);
    }
}

public static class ChatServer
{
    public static void Map(WebApplication app)
    {
        var state = app.Services.GetRequiredService<ChatState>();

        // The hub takes only valid tokens; the user is then Context.User.
        app.Use(async (ctx, next) =>
        {
            if (ctx.Request.Path.StartsWithSegments("/chathub"))
            {
                var p = ChatState.Principal(ctx.Request);
                if (p == null)
                {
                    ctx.Response.StatusCode = 401;
                    return;
                }
                ctx.User = p;
            }
            await next();
        });
        app.MapHub<ChatHub>("/chathub");

        string Root(HttpRequest r) => $"{r.Scheme}://{r.Host}";
        Guid Store(string name, string type, byte[] bytes)
        {
            var id = Guid.NewGuid();
            lock (state) state.Files[id] = (name, type, bytes);
            return id;
        }

        app.MapGet("/user", (Guid userid, HttpRequest r) =>
        {
            if (ChatState.Principal(r) == null) return Results.Unauthorized();
            lock (state) return Results.Json(state.Online(userid));
        });

        app.MapPost("/file", async (string session, HttpRequest r) =>
        {
            var me = ChatState.Me(ChatState.Principal(r));
            if (me == null) return Results.Unauthorized();
            lock (state) if (state.Find(session, me.Id) == null) return Results.StatusCode(403);
            if (!r.HasFormContentType) return Results.BadRequest();
            var uploaded = new List<FileUploadResponse>();
            foreach (var f in (await r.ReadFormAsync()).Files)
            {
                using var ms = new MemoryStream();
                await f.CopyToAsync(ms);
                var id = Store(Path.GetFileName(f.FileName), f.ContentType ?? "application/octet-stream", ms.ToArray());
                uploaded.Add(new FileUploadResponse { name = Path.GetFileName(f.FileName), link = $"{Root(r)}/file?id={id:N}" });
            }
            return uploaded.Count == 0 ? Results.BadRequest() : Results.Json(uploaded);
        });

        // Downloads are opened in a browser, without the token; the id is unguessable.
        app.MapGet("/file", (Guid id) =>
        {
            lock (state)
                return state.Files.TryGetValue(id, out var f) ? Results.File(f.Bytes, f.Type, f.Name) : Results.NotFound();
        });

        app.MapGet("/chathistory", (string session, int? pageIndex, int? pageSize, int? indexFrom, HttpRequest r) =>
        {
            var me = ChatState.Me(ChatState.Principal(r));
            if (me == null) return Results.Unauthorized();
            lock (state)
            {
                var s = state.Find(session, me.Id);
                if (s == null) return Results.StatusCode(403);
                int from = indexFrom ?? 0, index = pageIndex ?? from, size = Math.Max(1, pageSize ?? 20), page = index - from, total = s.Messages.Count;
                // Page 0 holds the newest messages; each page is in the order they were sent.
                var end = Math.Max(0, total - page * size);
                var items = s.Messages.Skip(Math.Max(0, end - size)).Take(end - Math.Max(0, end - size)).Select(m => new Item
                {
                    id = m.Id.ToString(), sessionId = m.SessionId.ToString(), user = m.User, body = m.Body, isRead = m.IsRead,
                    timeStamp = DateTime.Parse(m.TimeStamp, null, System.Globalization.DateTimeStyles.RoundtripKind).ToLocalTime(),
                }).ToList();
                var pages = (total + size - 1) / size;
                return Results.Json(new HistoryListResponse
                {
                    items = items,
                    paging = new Paging { indexFrom = from, pageIndex = index, pageSize = size, totalCount = total, totalPages = pages, hasPreviousPage = page > 0, hasNextPage = page + 1 < pages },
                });
            }
        });

        app.MapGet("/chathistory/unread", (Guid clientId, HttpRequest r) =>
        {
            if (ChatState.Principal(r) == null) return Results.Unauthorized();
            lock (state)
                return Results.Json(state.Sessions.Where(s => s.Users.Any(u => u.Id == clientId)).SelectMany(s => s.Messages).Count(m => m.User.Id != clientId && !m.IsRead));
        });

        app.MapGet("/chathistory/pdf", (string session, HttpRequest r) =>
        {
            var me = ChatState.Me(ChatState.Principal(r));
            if (me == null) return Results.Unauthorized();
            byte[] pdf;
            lock (state)
            {
                var s = state.Find(session, me.Id);
                if (s == null) return Results.StatusCode(403);
                pdf = Pdf(s);
            }
            var name = $"chat-{DateTime.Now:yyyyMMdd-HHmm}.pdf";
            var id = Store(name, "application/pdf", pdf);
            return Results.Json(new ChatFile { Name = name, Link = $"{Root(r)}/file?id={id:N}" });
        });
    }

    static byte[] Pdf(Session s)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        PdfPageBuilder page = null;
        double y = 0;
        void Line(string text, double size)
        {
            if (page == null || y < 50)
            {
                page = builder.AddPage(PageSize.A4);
                y = 800;
            }
            // Helvetica here knows Latin-1 only.
            var plain = new string(text.Select(c => c >= ' ' && c <= '~' || c >= '\u00a0' && c <= '\u00ff' ? c : '?').ToArray());
            if (plain.Length > 0) page.AddText(plain, size, new PdfPoint(40, y), font);
            y -= size + 5;
        }
        Line("Chatgeschiedenis: " + string.Join(" - ", s.Users.Select(u => u.Name)), 14);
        Line("", 8);
        foreach (var m in s.Messages)
        {
            var time = DateTime.Parse(m.TimeStamp, null, System.Globalization.DateTimeStyles.RoundtripKind).ToLocalTime();
            Line($"{time:dd-MM-yyyy HH:mm}  {m.User.Name}{(m.IsRead ? "" : " (ongelezen)")}", 10);
            var body = m.MessageType == MessageType.File ? "Bestand: " + m.FileName : Regex.Replace(m.Body ?? "", "<[^>]+>", " ");
            foreach (var para in body.Split('\n'))
                foreach (Match part in Regex.Matches(para.Trim(), @".{1,90}(\s|$)|\S+"))
                    Line("    " + part.Value.Trim(), 10);
            Line("", 4);
        }
        return builder.Build();
    }
}
