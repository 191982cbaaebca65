/*
 * Drives the chat screens as a user would, while a pharmacy user takes part over a real hub
 * connection, so both ends of each exchange can be checked. The nested Pharmacist class mints its
 * own token for the fixed patient endpoint and records every message relayed to it and every id
 * reported read. Its hub calls are sent with the session id as the first argument. The helpers
 * open the chat from the Chat page and read or tap rows of the message list. The tests cover
 * sending and receiving, typing and presence, attachments, link and coach rows, the PDF download,
 * refused logins, and messages that arrived while the chat was closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using TelveDor.Chat.JwtBearer;
using TelveDor.Chat.Model;
using welrerio.APIServices.Models;
using welrerio.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static welrerio.Tests.AppDriver;
using static welrerio.Tests.RepeatPrescriptionTests;

namespace welrerio.Tests
{
    /// <summary>The patient chats with a pharmacist; the pharmacist is a second hub client.</summary>
    public class ChatTests
    {
        /// <summary>
        /// Every Pharmacist token uses this id as its endpoint, so each connection joins the
        /// session of this patient.
        /// </summary>
        static readonly Guid Anna = Guid.Parse("dfa399e3-e20e-4eb5-ae16-da62ff52fab7");

        /// <summary>A pharmacy user, Sanne Visser unless named, connected to the chat with Anna.</summary>
        sealed class Pharmacist : IDisposable
        {
            readonly HubConnection hub;
            /// <summary>
            /// Set by the hub's Start callback; it stays null until then, and Call passes it as the
            /// first argument of every invocation.
            /// </summary>
            string session;
            /// <summary>
            /// Received and Read are filled on hub callback threads, so every reader locks them
            /// while tests poll them.
            /// </summary>
            public readonly List<Msg> Received = new List<Msg>();
            public readonly List<Guid> Read = new List<Guid>();

            public Pharmacist(string id = "ce30ade0-f620-4e3b-86c0-57a776a3ba20", string name = "Sanne Visser (apotheker)")
            {
                // The token's user is the given pharmacy user and its only endpoint is the
                // patient, so the hub places the connection in that patient's session.
                var token = new JwtBearerFactory(new JwtBearerOptions { SigningKey = "YOUR_SIGNING_KEY", Issuer = "YOUR_ISSUER", Audience = "YOUR_AUDIENCE", ExpireInMinutes = 10 })
                    .GenerateAccessToken(new User { Id = Guid.Parse(id), Name = name }, new SessionOptions { EndPoint = Anna });
                hub = new HubConnectionBuilder().WithUrl(Environment.GetEnvironmentVariable("WELRERIO_CHAT_HUB_URL"), o => o.AccessTokenProvider = () => Task.FromResult(token)).Build();
                // Only the session id from Start is kept; the other two arguments are ignored.
                hub.On<string, object, object>("Start", (s, u, users) => session = s);
                // Messages come in as untyped objects and are turned into Msg by deserialising
                // their JSON text.
                hub.On<object>("Receive", m => { lock (Received) Received.Add(JsonConvert.DeserializeObject<Msg>(m.ToString())); });
                hub.On<string, Guid[]>("MessagesRead", (s, ids) => { lock (Read) Read.AddRange(ids); });
                // Both waits block: the constructor returns once the connection is up and Start
                // has supplied a session, or after 10 seconds with session still null.
                hub.StartAsync().Wait();
                SpinWait.SpinUntil(() => session != null, 10000);
            }

            /// <summary>
            /// Each hub method used here takes the session id first. For example, Call("Send",
            /// "Hi") invokes Send(session, "Hi").
            /// </summary>
            public void Call(string method, params object[] args) => hub.InvokeCoreAsync(method, args.Prepend(session).ToArray()).Wait();

            /// <summary>Sends a message and waits until the server relays it back.</summary>
            public Msg Send(string body)
            {
                Call("Send", body);
                Msg sent = null;
                // The last relayed message with this body is taken, so a repeated body resolves to
                // its newest copy; if nothing arrives within 10 seconds, null is returned.
                SpinWait.SpinUntil(() => { lock (Received) return (sent = Received.LastOrDefault(m => m.Body == body)) != null; }, 10000);
                return sent;
            }

            /// <summary>
            /// Closing the connection is what the patient's open chat shows as the pharmacist
            /// leaving, and as Offline.
            /// </summary>
            public void Dispose() => hub.DisposeAsync().AsTask().Wait();
        }

        /// <summary>From the Chat page: the pharmacy tile, then the first pharmacy user in the popup.</summary>
        static void OpenChatWithSanne()
        {
            WaitFor(() => CurrentPage is Views.Chat);
            Tap(AppLanguage.chat_with_pharmacy);
            Assert.IsType<Views.Popups.ModalPopup>(CurrentPage);
            // A pharmacy user must be picked before Start; otherwise the popup alerts instead of
            // opening the chat, as the first test shows.
            HeadlessHost.Invoke(() => Find<Picker>("PharmacyUsers").SelectedIndex = 0);
            Tap("Start");
            // The chat page counts as loaded only once a known message from the stored history is
            // shown.
            WaitFor(() => CurrentPage is Views.MainChatPage && Texts().Contains("Ja, dat kan zonder problemen. Neem de metformine wel tijdens de maaltijd in."));
        }

        /// <summary>
        /// Reads the bound MessageModel items rather than the rendered cells, so flags such as
        /// IsFile, IsLink and the formatted TimeStamp can be checked directly.
        /// </summary>
        static List<MessageModel> Rows => HeadlessHost.Invoke(() => Find<ListView>("MessageList").ItemsSource.Cast<MessageModel>().ToList());

        /// <summary>
        /// FindLastIndex picks the newest row that matches the predicate.
        /// </summary>
        static void TapRow(Func<MessageModel, bool> which) => AppDriver.TapRow(Find<ListView>("MessageList"), Rows.FindLastIndex(m => which(m)));

        /// <summary>
        /// Covers the whole round trip: picking a user, the history, sending, a live reply, read
        /// receipts, special rows, typing, leaving, and a second chat.
        /// </summary>
        [Fact]
        public void ChatWithThePickedPharmacistShowsHistorySendsReceivesAndMarksRead()
        {
            StartSignedIn(SettingsDriver.SavePatientDetails);
            // The pharmacist connects before the chat opens, so the page shows them as Online
            // straight away.
            using (var pharmacist = new Pharmacist())
            {
                Tap(AppLanguage.Chat);
                WaitFor(() => CurrentPage is Views.Chat);
                Tap(AppLanguage.chat_with_pharmacy);
                // Start is tapped with no pharmacy user picked, so the page alerts first.
                Tap("Start");
                Assert.Equal("Please select a user first", Alert);
                Answer();
                HeadlessHost.Invoke(() => Find<Picker>("PharmacyUsers").SelectedIndex = 0);
                Tap("Start");
                WaitFor(() => CurrentPage is Views.MainChatPage && Texts().Contains("Ja, dat kan zonder problemen. Neem de metformine wel tijdens de maaltijd in."));
                Assert.Contains("Apotheek De Linde", Texts());
                Assert.Contains("Online", Texts());
                Assert.Contains("Goedemiddag, mag ik de metformine bij de paracetamol innemen?", Texts());

                Type(All<Entry>().Single(), "Wanneer ligt de paracetamol klaar?");
                // Sending is triggered by the tap gesture on EntryStack, not by a Button.
                Tap(Find<StackLayout>("EntryStack"));
                WaitFor(() => pharmacist.Received.Any(m => m.Body == "Wanneer ligt de paracetamol klaar?"));
                // After a send, the entry is cleared and the message is shown on the patient's
                // side.
                WaitFor(() => Texts().Contains("Wanneer ligt de paracetamol klaar?") && All<Entry>().Single().Text == "");

                object scrolledTo = null;
                HeadlessHost.Invoke(() =>
                {
                    var list = Find<ListView>("MessageList");
                    ((IVisualElementController)list).IsPlatformEnabled = true; // as its Android renderer does
                    list.ScrollToRequested += (s, e) => scrolledTo = ((ITemplatedItemsListScrollToRequestedEventArgs)e).Item;
                });
                // The culture is set before the reply arrives, so its row's time is formatted with
                // an AM/PM clock. It is reset to null afterwards so later tests keep the default
                // culture.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US"); // a 12-hour clock
                var answer = pharmacist.Send("Morgen na tien uur.");
                WaitFor(() => Texts().Contains("Morgen na tien uur."));
                CultureInfo.DefaultThreadCurrentCulture = null;
                // The handler attached above records the item the list was asked to scroll to,
                // which must be the newest message.
                Assert.Equal("Morgen na tien uur.", (scrolledTo as MessageModel)?.Message);
                // The server's UTC timestamp, in local time, is formatted "hh:mm tt " with a
                // trailing space. For example, 14:05 local time becomes "02:05 PM ".
                Assert.Equal(DateTime.Parse(answer.TimeStamp).ToLocalTime().ToString("hh:mm tt ", CultureInfo.InvariantCulture), Rows.Last().TimeStamp);
                // A message that is shown in the open chat is reported read to the hub without any
                // further user action.
                WaitFor(() => pharmacist.Read.Contains(answer.Id));

                // Coach and link messages that arrive live get their own rows, as in the history.
                pharmacist.Send("<header>Herinnering</header><message>Denk aan uw afspraak.</message>");
                pharmacist.Send("Uw recept staat online, click on this link recipe: https://recept.example/r/7");
                WaitFor(() => Rows.Any(m => m.IsApotheekCoach && m.Header == "Herinnering") && Rows.Any(m => m.IsLink && m.Message.EndsWith("r/7")));

                // Typing and EndTyping take only the session id. The header switches from Online
                // to "Typing..." and back again.
                pharmacist.Call("Typing");
                WaitFor(() => Texts().Contains("Typing..."));
                pharmacist.Call("EndTyping");
                WaitFor(() => !Texts().Contains("Typing...") && Texts().Contains("Online"));
            }
            // Leaving the using block closes the pharmacist's connection, and the open chat then
            // shows the leave notice and Offline.
            WaitFor(() => Texts().Contains("Sanne Visser (apotheker) has left the chat") && Texts().Contains("Offline"));

            // Another pharmacy user gets a chat of their own, whose online state follows them live.
            HeadlessHost.Invoke(() => Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed());
            Idle();
            Tap(AppLanguage.chat_with_pharmacy);
            // Index 1 picks the second pharmacy user, who is not connected yet, so the new chat
            // starts as Offline.
            HeadlessHost.Invoke(() => Find<Picker>("PharmacyUsers").SelectedIndex = 1);
            Tap("Start");
            WaitFor(() => CurrentPage is Views.MainChatPage && Texts().Contains("Offline"));
            // This user connects after the chat is already open, so Online must appear live.
            using var assistant = new Pharmacist("63d5c431-ed88-4c09-9226-0210ad9efdae", "Pieter de Groot (assistent)");
            WaitFor(() => Texts().Contains("Online"));
            Type(All<Entry>().Single(), "Is de apotheker er morgen?");
            Tap(Find<StackLayout>("EntryStack"));
            WaitFor(() => assistant.Received.Any(m => m.Body == "Is de apotheker er morgen?"));
            // The first pharmacist's reply must not show up here: each pharmacy user has a
            // separate history.
            Assert.DoesNotContain("Morgen na tien uur.", Texts());
        }

        [Fact]
        public void AttachedFilesLinksAndEmailsOpenTheHistoryDownloadsAsPdfAndTheShortcutOpensNotifications()
        {
            // The first file is 31,000,000 bytes, for the size check. The second is 2048 bytes
            // with a unique name, so its message can be found by file name.
            string tooBig = Path.GetTempFileName(), file = Path.Combine(Path.GetTempPath(), "recept-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllBytes(tooBig, new byte[31_000_000]);
            File.WriteAllBytes(file, new byte[2048]);
            StartSignedIn(SettingsDriver.SavePatientDetails);
            using var pharmacist = new Pharmacist();
            // Both messages are sent before the chat opens, so they reach the patient through the
            // stored history.
            pharmacist.Send("Uw recept staat online, click on this link recipe: https://recept.example/r/42");
            pharmacist.Send("<header>Uw bestelling</header><message>Ligt klaar.</message><name>Sanne Visser</name><email>E-mail s.visser@apotheekdelinde.example</email><finish>Groet</finish>");
            // The fourth side-bar item is used here to reach the Chat page that OpenChatWithSanne
            // waits for.
            Tap(HeadlessHost.Invoke(() => Find<Controls.SideBar>("SideBar").FindByName<StackLayout>("Items").Children[3]));
            OpenChatWithSanne();

            // The error count is noted so it can be shown that refusing the oversized file logs no
            // error.
            var errors = HeadlessHost.Errors.Count;
            var attach = HeadlessHost.Invoke(() => Find<StackLayout>("EntryStack").Children[0]);
            // Tapping the attach control opens the file picker, and FilePicker.Answer completes
            // that pending pick with the given path.
            void Pick(string path) { Tap(attach); FilePicker.Answer(path); Idle(); }
            Pick(tooBig);
            // Uploading the oversized file sends nothing and brings the entry row back.
            Tap(Find<Label>("UploadButton"));
            WaitFor(() => Find<StackLayout>("EntryStack").IsVisible);
            Assert.Equal(errors, HeadlessHost.Errors.Count);
            File.Delete(tooBig);
            Pick(file);
            // 2048 bytes is shown as 2048 / 1024 = 2.0 KB; the expected text is formatted with the
            // current culture's decimal separator.
            Assert.Equal(new[] { Path.GetFileName(file), $"{2.0:0.0} KB" }, new[] { Find<Label>("FileName").Text, Find<Label>("FileSize").Text });
            // The first child of UploadStack cancels the picked file and brings the entry row
            // back.
            Tap(HeadlessHost.Invoke(() => Find<StackLayout>("UploadStack").Children[0]));
            Assert.True(Find<StackLayout>("EntryStack").IsVisible && !Find<StackLayout>("UploadStack").IsVisible);
            Pick(file);
            Tap(Find<Label>("UploadButton"));
            WaitFor(() => pharmacist.Received.Any(m => m.FileName == Path.GetFileName(file)));
            var link = pharmacist.Received.Last().FileLink;
            using (var http = new HttpClient())
                Assert.Equal(2048, http.GetByteArrayAsync(link).Result.Length);
            // Exactly one file message arrives, so neither the cancelled pick nor the oversized
            // one was sent.
            Assert.Single(pharmacist.Received, m => m.MessageType == MessageType.File);
            WaitFor(() => Texts().Contains(Path.GetFileName(file)));
            // A file row opens its link through the Launcher. The coach row opens a mailto URI
            // built from the e-mail in its message.
            TapRow(m => m.IsFile);
            Assert.Equal(new Uri(link), Launcher.Opened.Last());
            TapRow(m => m.IsApotheekCoach);
            Assert.Equal(new Uri("mailto:s.visser@apotheekdelinde.example"), Launcher.Opened.Last());

            Tap(AppLanguage.download_chat_history);
            WaitFor(() => Alert != null);
            // The alert text is the path of the saved PDF, under the public Downloads folder; its
            // first four characters must be the PDF header.
            Assert.StartsWith(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath, Alert);
            Assert.Equal("%PDF", new string(File.ReadAllText(Alert).Take(4).ToArray()));
            Answer();

            // Unlike a file row, a link row opens in the app's own web view rather than through
            // the Launcher.
            TapRow(m => m.IsLink);
            WaitFor(() => CurrentPage is Views.ChatWebView);
            Assert.Equal("https://recept.example/r/42", ((UrlWebViewSource)Find<WebView>("webview").Source).Url);
            HeadlessHost.Invoke(() => Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed());
            Idle();
            // The Notification shortcut on the chat page leads to the Messages page.
            Tap(AppLanguage.Notification);
            Assert.IsType<Views.Messages>(CurrentPage);
        }

        /// <summary>
        /// Covers three failed chat logins: a refused repeat number, a missing birth year, and an
        /// unreachable backend.
        /// </summary>
        [Fact]
        public void ARefusedLoginSendsTheUserBackToTheRepeatPrescriptionFormWithItsAlert()
        {
            // With this saved repeat number, the chat login ends in the invalid-number alert.
            StartSignedIn(() => { SettingsDriver.SavePatientDetails(); Preferences.Set("RepeatNumber", "799999"); });
            Tap(AppLanguage.Chat);
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.invalid_redial_number_message, Alert);
            Answer();
            // The pause and Idle let any follow-up navigation finish before checking that no
            // second alert appeared.
            Thread.Sleep(1000);
            Idle();
            Assert.Null(Alert);
            Assert.IsType<Views.RepeatPrescription>(CurrentPage);
            // After the refusal, the saved repeat number and BSN are removed, while the birth year
            // is kept.
            Assert.Equal(new[] { false, false, true }, new[] { "RepeatNumber", "Bsn", "BirthYear" }.Select(Preferences.ContainsKey));
            // Valid values entered again through the form lead on to the Chat page.
            RequestSeveral("1975", "700001", "123456782");
            WaitFor(() => CurrentPage is Views.Chat);
            // With the stored details now valid, the repeat-prescription item opens
            // SelectPharmacy.
            TapSideBar(AppLanguage.VCMenuMenuRepeatPrescription);
            WaitFor(() => CurrentPage is Views.SelectPharmacy);

            var errors = HeadlessHost.Errors.Count;
            // With no birth year saved, opening the chat alerts for credentials and logs no error.
            StartSignedIn(() => Preferences.Remove("BirthYear"));
            Tap(AppLanguage.Chat);
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.credentials_alert, Alert);
            Answer();
            Assert.Equal(errors, HeadlessHost.Errors.Count);

            // A request that fails is told as such, and the saved details stay.
            StartSignedIn(SettingsDriver.SavePatientDetails);
            // Port 1 on loopback has no listener, so the chat request fails to connect.
            HeadlessHost.Invoke(() => ((APIServices.WebServices.WelrerioService)App.WelrerioService).BaseUri = new Uri("http://127.0.0.1:1/"));
            Tap(AppLanguage.Chat);
            WaitFor(() => Alert != null);
            Assert.Equal(AppLanguage.unexpected_error, Alert);
            Answer();
            Assert.IsType<Views.Chat>(CurrentPage);
            // A failed request does not remove the saved repeat number or BSN.
            Assert.True(Preferences.ContainsKey("RepeatNumber") && Preferences.ContainsKey("Bsn"));
        }

        /// <summary>
        /// Covers a message that arrives while the chat is closed, the home page's unread badge,
        /// and a read-only chat for a non-patient.
        /// </summary>
        [Fact]
        public void MessagesThatCameWhileTheChatWasClosedAreMarkedReadOnReopeningAndANonPatientCannotType()
        {
            StartSignedIn(SettingsDriver.SavePatientDetails);
            using var pharmacist = new Pharmacist();
            Tap(AppLanguage.Chat);
            OpenChatWithSanne();
            // Pressing back leaves the chat page, so the next message arrives while the chat is
            // closed.
            HeadlessHost.Invoke(() => Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed());
            Idle();
            var waiting = pharmacist.Send("Uw herhaalrecept ligt klaar.");
            // The half-second pause gives any read receipt time to arrive; none is expected.
            Thread.Sleep(500);
            Assert.DoesNotContain(waiting.Id, pharmacist.Read);
            TapSideBar(AppLanguage.home);
            // The home page's chat badge counts the one message that is still unread.
            WaitFor(() => Find<Frame>("ChatIcon").IsVisible && Find<Label>("ChatCount").Text == "1");

            // When the user is no longer a pharmacy patient, the reopened chat shows
            // "Uitgeschakeld" and no entry field.
            HeadlessHost.Invoke(() => App.AppData.ApotheekPatient = false);
            Tap(AppLanguage.Chat);
            OpenChatWithSanne();
            // Opening the chat again marks the waiting message read.
            WaitFor(() => pharmacist.Read.Contains(waiting.Id));
            Assert.Contains("Uitgeschakeld", Texts());
            Assert.Empty(All<Entry>());
            TapSideBar(AppLanguage.home);
            // Once the message is read, the badge returns to 0 and is hidden.
            WaitFor(() => CurrentPage is Views.HomePage && Find<Label>("ChatCount").Text == "0" && !Find<Frame>("ChatIcon").IsVisible);
        }
    }
}
