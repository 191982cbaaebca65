/*
 * Checks the app's chat client end to end against a live hub and REST service. The app is signed
 * in as a patient of pharmacy 1001 through the backend, and ChatService opens the patient's hub
 * session. A pharmacy user then joins that session on a second hub connection, using a token the
 * test mints itself. The patient's message must reach that connection, raise the unread count by
 * one and appear in the REST history. A temp file is uploaded and read back through its link, and
 * the history is fetched as a PDF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using TelveDor.Chat.JwtBearer;
using TelveDor.Chat.Model;
using welrerio.APIServices.WebServices;
using Xunit;

namespace welrerio.Tests
{
    /// <summary>The app's chat client (ChatService over the hub, ChatLogic over REST) against the chat stand-in, with a pharmacist on a second connection.</summary>
    public class ChatServiceTests
    {
        [Fact]
        public async Task PatientAndPharmacistChatAndTheHistoryIsKept()
        {
            // Application.Current outlives a single test, so the app is started here only if no
            // earlier test in the process has already started it.
            if (Xamarin.Forms.Application.Current == null) AppDriver.Start();
            var backend = App.WelrerioService.Pharmacy;
            App.patientDossier = await backend.RequestSeveralMedicine(1001, 900001, 1982, "222333444");
            App.SelectedUser = (await backend.GetAppDataAsync(1001, 0)).Pharmacy.Users.Single(u => u.Name.StartsWith("Pieter"));
            App.CheckHubConnection();

            // SessionStarted is completed when the hub starts the patient's session; the 10-second
            // wait makes sure the session exists before the pharmacy user joins and before
            // anything is sent.
            var started = new TaskCompletionSource<bool>();
            ChatService.SessionStarted = () => started.TrySetResult(true);
            var chat = new ChatService();
            var patientReceived = new List<object>();
            chat.ReceiveMessage(m => { lock (patientReceived) patientReceived.Add(m); });
            await chat.Connect();
            await started.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // The token names the patient dossier's GuidId as its endpoint, which puts this
            // connection in the patient's session. The hub must accept the signature, so these
            // options have to match the ones it validates with.
            var pharmacistToken = new JwtBearerFactory(new JwtBearerOptions { SigningKey = "YOUR_SIGNING_KEY", Issuer = "YOUR_ISSUER", Audience = "YOUR_AUDIENCE", ExpireInMinutes = 10 })
                .GenerateAccessToken(new User { Id = App.SelectedUser.Id, Name = App.SelectedUser.Name }, new SessionOptions { EndPoint = App.patientDossier.GuidId, EndPoints = { new User { Id = App.patientDossier.GuidId } } });
            var pharmacist = new HubConnectionBuilder().WithUrl(Environment.GetEnvironmentVariable("WELRERIO_CHAT_HUB_URL"), o => o.AccessTokenProvider = () => Task.FromResult(pharmacistToken)).Build();
            var pharmacistReceived = new TaskCompletionSource<Msg>();
            // TrySetResult keeps only the first relayed message, which is the patient's one below.
            pharmacist.On<Msg>("Receive", m => pharmacistReceived.TrySetResult(m));
            await pharmacist.StartAsync();
            try
            {
                // The chat tests may have left Pieter an unread message from another patient.
                var unread = App.chatLogic.GetChatHistoryListCount(App.SelectedUser.Id, pharmacistToken);
                await chat.SendMessage(null, "Is mijn recept klaar?");
                Assert.Equal("Is mijn recept klaar?", (await pharmacistReceived.Task.WaitAsync(TimeSpan.FromSeconds(10))).Body);
                // The count is read with the pharmacy user's token, so the patient's message has
                // to show up as one more unread item for that user.
                Assert.Equal(unread + 1, App.chatLogic.GetChatHistoryListCount(App.SelectedUser.Id, pharmacistToken));

                // The history, unlike the count, is read with the patient's own token and hub
                // session id.
                var history = App.chatLogic.GetChatHistoryList(App.chatLogic.Token, App.HubSessionId);
                Assert.Contains(history.items, i => i.body == "Is mijn recept klaar?");

                var file = Path.GetTempFileName();
                System.IO.File.WriteAllText(file, "recept");
                var uploaded = await App.chatLogic.UploadFile(file);
                using var http = new HttpClient();
                Assert.Equal("recept", await http.GetStringAsync(uploaded.link));

                // Only the first bytes are checked: a PDF always starts with the %PDF header.
                var pdf = App.chatLogic.GetChatHistoryAsPDF(Guid.Parse(App.HubSessionId));
                Assert.StartsWith("%PDF", await http.GetStringAsync(pdf.Link));
            }
            finally
            {
                // Both connections are closed in finally, so a failed assert does not leave them
                // open for later tests in the same process.
                await pharmacist.DisposeAsync();
                await chat.Disconnect();
            }
        }
    }
}
