/*
 * Manages one SignalR hub connection shared through App.hubConnection. The constructor stops and
 * drops any earlier connection, then builds a new one that fetches its bearer token from
 * App.chatLogic and stores the session id when the hub sends "Start". Connect shuts down
 * App.StartinghubConnection if it is not disconnected and starts the main connection only when it
 * is disconnected; SendMessage and SendFile call Connect before sending. The remaining methods
 * attach callbacks to named hub events on whichever connection is current, so creating another
 * ChatService replaces the connection those callbacks were attached to.
 */
using TelveDor.Chat.Model;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace welrerio.APIServices.WebServices
{
    public class ChatService : IChatService
    {
        public static Action SessionStarted;

        public ChatService()
        {
            if (App.hubConnection != null)
            {
                // The stop is not awaited, so the constructor goes on without waiting for the old
                // connection to close.
                App.hubConnection.StopAsync();
                App.hubConnection = null;
            }
            // After the block above App.hubConnection is null here, so a new connection is always
            // built.
            if (App.hubConnection == null || App.hubConnection.ConnectionId == null)
            {
                App.hubConnection = new HubConnectionBuilder().WithUrl(WebServiceConfig.ChatHubUrl, options => {
                    // The provider runs on each connection attempt, including automatic
                    // reconnects, so a token updated in App.chatLogic is used on the next connect.
                    options.AccessTokenProvider = () =>
                    {
                        return Task.FromResult(App.chatLogic.Token);
                    };
                }).WithAutomaticReconnect().Build();

                // Send, SendFile and SetMessagesRead pass App.HubSessionId, so they depend on this
                // event having arrived first.
                App.hubConnection.On<object, object, object>("Start", (sessionId, userId, users) =>
                {
                    App.HubSessionId = sessionId.ToString();
                    SessionStarted?.Invoke();
                });
            }
        }

        public async Task Connect()
        {
            // The starting connection and its token and session id are cleared together so none of
            // them outlives the others.
            if (App.StartinghubConnection != null && App.StartinghubConnection.State != HubConnectionState.Disconnected)
            {
                await App.StartinghubConnection.StopAsync();
                App.StartinghubConnection = null;
                App.StartHubToken = null;
                App.StartSessionId = null;
            }
            // StartAsync is only called when disconnected; while connecting or reconnecting the
            // send waits for the connection itself.
            if (App.hubConnection.State == HubConnectionState.Disconnected)
                await App.hubConnection.StartAsync();
        }
        /// <summary>
        /// Stops only the main connection; App.StartinghubConnection is left as it is.
        /// </summary>
        public async Task Disconnect()
        {
            await App.hubConnection.StopAsync();
        }
        public async Task SendFile(string userId, string fileName, string link)
        {
            await Connect();
            await App.hubConnection.InvokeAsync("SendFile", App.HubSessionId, fileName, link);
        }
        public async Task SendMessage(string userId, string message)
        {
            await Connect();
            await App.hubConnection.InvokeAsync("Send", App.HubSessionId, message);
        }

        public void MessagesRead(Action<string, Guid[]> MessagesRead)
        {
            // Each call adds another handler for the event; the subscription returned by On is not
            // kept, so a handler stays until the connection is replaced.
            App.hubConnection.On("MessagesRead", MessagesRead);
        }

        /// <summary>
        /// Unlike the send methods this does not call Connect, so the connection must already be
        /// started.
        /// </summary>
        public async Task SetMessagesRead(Guid[] ids)
        {
            await App.hubConnection.InvokeAsync("SetMessagesRead", App.HubSessionId, ids);
        }

        public void ReceiveMessage(Action<object> GetMessageAndUser)
        {
            App.hubConnection.On("Receive", GetMessageAndUser);
        }
        public void StatusCheck(Action<bool, Guid, User> statusUpdate)
        {
            App.hubConnection.On("Status", statusUpdate);
        }
        public void Exit(Action<string, string, User, int, bool> userExit)
        {
            App.hubConnection.On("Exit", userExit);
        }
        public void Offline(Action<string, string, object> userOffline)
        {
            App.hubConnection.On("Offline", userOffline);
        }
        public void Enter(Action<string, string, object> userEnter)
        {
            App.hubConnection.On("Enter", userEnter);
        }
        public void Typing(Action<string, string, object> userTyping)
        {
            App.hubConnection.On("Typing", userTyping);
        }
        public void EndTyping(Action<string, string, object> EndTyping)
        {
            App.hubConnection.On("EndTyping", EndTyping);
        }
    }
}
