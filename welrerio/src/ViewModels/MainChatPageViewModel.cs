/*
 * Runs a chat screen between the patient and the selected user over the hub connection held by App
 * and the chat service. The constructor that takes a service registers callbacks on it and then
 * connects on a background task. When a session starts, a batch of history is loaded: each raw
 * body is classed as coach, link, file or plain text, and AddMessage turns it into a MessageModel.
 * Live hub events take the same route through GetMessage, and they also update read marks,
 * presence and typing flags. State shared with other code sits on App: the connection, session id,
 * chat logic, selected user and patient dossier.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using welrerio;
using welrerio.APIServices.WebServices;
using welrerio.Views;
using static welrerio.APIServices.WebServices.ChatService;
using TelveDor.Chat.Model;
using Newtonsoft.Json;
using welrerio.APIServices.Models;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Xamarin.Essentials;

namespace welrerio.ViewModels
{
    class MainChatPageViewModel : BaseViewModel
    {
        #region ScrollToEnd

        /// <summary>
        /// Invoked at the end of every AddMessage when it is set, after the new collection has been
        /// assigned.
        /// </summary>
        public Action ScrollToEnd;

        #endregion
        private string originalMessage;
        public string OriginalMessage
        {
            get => originalMessage;
            set => SetProperty(ref originalMessage, value);
        }

        #region Vars

        private Color sendIconColor;

        /// <summary>
        /// Assigned only by the constructor that takes a service. Callback registration, sending,
        /// file messages and read marks all go through it.
        /// </summary>
        private readonly IChatService chatService;

        #endregion Vars

        #region Public Properties

        public Color SendIconColor
        {
            get => sendIconColor;
            set => SetProperty(ref sendIconColor, value);
        }

        string patientGenderuserName;
        public string PatientGenderuserName
        {
            get => patientGenderuserName;
            set => SetProperty(ref patientGenderuserName, value);
        }

        string userName;
        public string UserName
        {
            get => userName;
            set => SetProperty(ref userName, value);
        }

        string pharmacyName;
        public string PharmacyName
        {
            get => pharmacyName;
            set => SetProperty(ref pharmacyName, value);
        }

        string _timeStamp;
        public string TimeStamp
        {
            get => _timeStamp;
            set => SetProperty(ref _timeStamp, value);
        }

        string message;
        /// <summary>
        /// The setter also recolours the send icon: black when the text has any non-whitespace
        /// character, and gray for null, empty or blank text, so "   " gives gray.
        /// </summary>
        public string Message
        {
            get => message;
            set
            {
                SetProperty(ref message, value);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    SendIconColor = Color.Black;
                }
                else
                {
                    SendIconColor = Color.Gray;
                }
            }
        }

        bool isOnline;
        public bool IsOnline
        {
            get => isOnline;
            set => SetProperty(ref isOnline, value);
        }

        bool isLeft;
        /// <summary>
        /// Raised by UserExit and cleared by UserEnter. LeftMsg keeps its last text in both cases.
        /// </summary>
        public bool IsLeft
        {
            get => isLeft;
            set => SetProperty(ref isLeft, value);
        }

        bool isTyping;
        public bool IsTyping
        {
            get => isTyping;
            set => SetProperty(ref isTyping, value);
        }

        bool isChatEnabled;
        public bool IsChatEnabled
        {
            get => isChatEnabled;
            set => SetProperty(ref isChatEnabled, value);
        }

        /// <summary>
        /// Set true in the constructor before connecting, then cleared by the session-start handler
        /// or at the end of GetChatHistory.
        /// </summary>
        bool isFetching;
        public bool IsFetching
        {
            get => isFetching;
            set => SetProperty(ref isFetching, value);
        }

        string leftMsg;
        public string LeftMsg
        {
            get => leftMsg;
            set => SetProperty(ref leftMsg, value);
        }

        string email;
        public string Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }

        string emailToOpen;
        public string EmailToOpen
        {
            get => emailToOpen;
            set => SetProperty(ref emailToOpen, value);
        }

        string url;
        public string URL
        {
            get => url;
            set => SetProperty(ref url, value);
        }

        string urlToOpen;
        public string UrlToOpen
        {
            get => urlToOpen;
            set => SetProperty(ref urlToOpen, value);
        }

        ObservableCollection<MessageModel> messageList;
        /// <summary>
        /// Never changed in place here. AddMessage and ReadMessage build a new collection and
        /// assign it, and each history load starts from an empty one.
        /// </summary>
        public ObservableCollection<MessageModel> MessagesList
        {
            get => messageList;
            set => SetProperty(ref messageList, value);
        }
        /// <summary>
        /// Each of the four commands takes the tapped MessageModel as its parameter, and only the
        /// constructor that takes a service creates them.
        /// </summary>
        public ICommand EmailTapped { get; private set; }
        public ICommand OpenFileCommand { get; private set; }
        public ICommand OpenUrlCommand { get; private set; }
        public ICommand OpenLinkCommand { get; private set; }

        #endregion Public Properties

        #region Vars

        /// <summary>
        /// Matches an opening tag, any text, then a closing tag with the same name through the \1
        /// backreference, all on one line. For example "&lt;a href='x'&gt;f&lt;/a&gt;" matches, but
        /// a lone "&lt;br&gt;" does not.
        /// </summary>
        private Regex tagRegex = new Regex(@"<\s*([^ >]+)[^>]*>.*?<\s*/\s*\1\s*>");

        #endregion Vars
        /// <summary>
        /// Sets nothing. chatService, the commands and MessagesList all stay null, and no hub
        /// callbacks are registered.
        /// </summary>
        public MainChatPageViewModel()
        {

        }

        #region Constructor
        public MainChatPageViewModel(IChatService chatService)
        {
            // App.AppData and its Pharmacy must already be set, because both are read directly.
            PharmacyName = App.AppData.Pharmacy.Name;
            IsChatEnabled = App.AppData.ApotheekPatient;
            this.chatService = chatService;
            OpenUrlCommand = new Command<MessageModel>(async (message) =>
            {
                OpenUrl(message);
            });

            EmailTapped = new Command<MessageModel>(async (message) =>
            {
                OpenEmail(message);
            });
            OpenFileCommand = new Command<MessageModel>(async (message) =>
            {
                await OpenFile(message);
            });

            OpenLinkCommand = new Command<MessageModel>(async (message) =>
            {
                await OpenLink(message);
            });
            // IsFetching stays true until the session-start handler has made its history request.
            IsFetching = true;
            MessagesList = new ObservableCollection<MessageModel>();
            try
            {
                // Static event: the newest view model replaces the handler of the one before, so
                // only the open chat reloads history when a session starts.
                ChatService.SessionStarted = () => {
                    // Starts from an empty list, so each session start rebuilds the whole history
                    // instead of appending to it.
                    MessagesList = new ObservableCollection<MessageModel>();
                    List<Guid> ids = new List<Guid>();
                    IsFetching = true;
                    IsOnline = App.chatLogic.CheckIsOnline(App.SelectedUser.Id);
                    // Requests history with the arguments 0 and 10, using the stored token and hub
                    // session id. A null response leaves the list empty.
                    var response = App.chatLogic.GetChatHistoryList(App.chatLogic.Token, App.HubSessionId, 0, 10);
                    // Cleared as soon as the request returns, before any item is turned into a
                    // message.
                    IsFetching = false;
                    if (response != null)
                    {
                        foreach (var item in response.items)
                        {
                            // Only unread items from other users are collected for marking as
                            // read. The patient's own items are never marked.
                            if (item.user.Id != App.patientDossier.GuidId)
                            {
                                if (!item.isRead)
                                {
                                    ids.Add(Guid.Parse(item.id));
                                }
                            }

                            bool isHTML;
                            isHTML = tagRegex.IsMatch(item.body);

                            bool IsLink = item.body.Contains("click on this link");
                            bool isApotheekCoach = item.body.Contains("<header>");

                            // The tests run in a fixed order: coach, then link, then file. A coach
                            // body such as "<header>x</header>" also matches tagRegex, so if
                            // isHTML were tested first it would be filed as a file.
                            Msg msg = null;
                            if (isApotheekCoach)
                            {
                                // History timestamps are taken as item.timeStamp.ToString() gives
                                // them, with none of the local-time conversion that GetMessage
                                // applies.
                                msg = new Msg()
                                {
                                    Id = Guid.Parse(item.id),
                                    MessageType = TelveDor.Chat.Model.MessageType.ApotheekCoach,
                                    Body = item.body,
                                    IsRead = item.isRead,
                                    TimeStamp = item.timeStamp.ToString(),
                                    User = item.user
                                };
                            }
                            else if (IsLink)
                            {
                                msg = new Msg()
                                {
                                    Id = Guid.Parse(item.id),
                                    MessageType = TelveDor.Chat.Model.MessageType.Link,
                                    Body = item.body,
                                    IsRead = item.isRead,
                                    TimeStamp = item.timeStamp.ToString(),
                                    User = item.user
                                };
                            }
                            else if (isHTML)
                            {
                                // A file item stores no Body. Only the name and link cut out of
                                // its anchor markup are kept.
                                msg = new Msg()
                                {
                                    Id = Guid.Parse(item.id),
                                    MessageType = TelveDor.Chat.Model.MessageType.File,
                                    FileName = GetFileNameFromHTML(item.body),
                                    FileLink = GetFileLinkFromHTML(item.body),
                                    IsRead = item.isRead,
                                    TimeStamp = item.timeStamp.ToString(),
                                    User = item.user
                                };
                            }
                            else
                            {
                                msg = new Msg()
                                {
                                    Id = Guid.Parse(item.id),
                                    MessageType = TelveDor.Chat.Model.MessageType.String,
                                    Body = item.body,
                                    IsRead = item.isRead,
                                    TimeStamp = item.timeStamp.ToString(),
                                    User = item.user
                                };
                            }
                            // Ownership compares the sender id with the patient dossier's GuidId;
                            // AddMessage uses it for layout and to clear Message.
                            var isOwner = (item.user.Id == App.patientDossier.GuidId);

                            AddMessage(msg, isOwner);
                        }
                        if (ids.Count > 0)
                        {
                            // Read marks go out only while App.IsChatPageOpen. History loaded
                            // while the page is closed leaves those items unread.
                            if (App.IsChatPageOpen)
                            {
                                chatService.SetMessagesRead(ids.ToArray());
                            }
                        }
                    }
                };

                // All hub callbacks are registered before Connect starts, so events raised as soon
                // as the connection opens already reach this view model.
                chatService.StatusCheck(StatusUpdate);
                chatService.ReceiveMessage(GetMessage);
                chatService.MessagesRead(ReadMessage);
                chatService.Exit(UserExit);
                chatService.Offline(UserOffline);
                chatService.Enter(UserEnter);
                chatService.Typing(UserTyping);
                chatService.EndTyping(EndTyping);

                // StartNew with an async lambda returns when the lambda reaches its first await,
                // so the constructor returns without waiting for the connection.
                Task.Factory.StartNew(async () =>
                    {
                    
                        await chatService.Connect();
                        // Presence is checked again once Connect has completed.
                        IsOnline = App.chatLogic.CheckIsOnline(App.SelectedUser.Id);
                    
                    });
            }
            catch (Exception ex)
            {

            }
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Fills the coach fields from the tagged body. Each field is empty when its tag is
        /// missing, and the object passed in is changed and returned.
        /// </summary>
        public MessageModel GetValuesFromMessage(MessageModel msg)
        {
            if (msg.Message != null)
            {
                msg.Header = GetTagValue(msg.Message, "header");
                msg.FileLink = GetTagValue(msg.Message, "url");
                // The url element is removed before the other tags are read, so it cannot end up
                // in the text that ExtractMessage cuts out. With no url tag, FileLink is empty and
                // only a literal "<url></url>" would be removed.
                msg.Message = msg.Message.Replace($"<url>{msg.FileLink}</url>", "");
                msg.Name = GetTagValue(msg.Message, "name");
                msg.Email = GetTagValue(msg.Message, "email");
                msg.Finish = GetTagValue(msg.Message, "finish");
                // ExtractMessage needs both message tags. Without them it throws, and AddMessage
                // does not catch the exception.
                msg.Message = ExtractMessage(msg.Message);
            }


            return msg;
        }

        /// <summary>
        /// Cuts from the opening tag up to the closing tag, then strips the opening tag. Example:
        /// "&lt;message&gt;Hi&lt;/message&gt;" gives start 0 and end 11, so Substring(0, 11) is
        /// "&lt;message&gt;Hi", which becomes "Hi". If either tag is missing, or they are out of
        /// order, Substring throws.
        /// </summary>
        public string ExtractMessage(string message)
        {
            int startIndex = message.IndexOf("<message>");
            int endIndex = message.IndexOf("</message>");
            return message.Substring(startIndex, endIndex - startIndex).Replace("<message>", "").Replace("</message>", "");
        }
        /// <summary>
        /// Returns the text after the first "E-mail ", so "E-mail X" gives "X". Input without that
        /// marker comes back unchanged. A null argument throws.
        /// </summary>
        public string ExtractEmail(string email)
        {
            string pattern = "E-mail ";
            int index = email.IndexOf(pattern);
            if (index != -1)
            {
                email = email.Substring(index + pattern.Length);
            }
            return email;
        }
        /// <summary>
        /// Returns the inner text of the first, shortest &lt;tag&gt;…&lt;/tag&gt; pair on a single
        /// line. Null input, or no such pair, gives an empty string. Example:
        /// "&lt;name&gt;A&lt;/name&gt;&lt;name&gt;B&lt;/name&gt;" with tag "name" gives "A".
        /// tagName goes into the pattern as it is.
        /// </summary>
        public string GetTagValue(string message, string tagName)
        {
            if (message == null)
                return string.Empty;

            var match = Regex.Match(message, $@"<{tagName}>(.*?)<\/{tagName}>");
            if (!match.Success)
                return string.Empty;

            return match.Groups[1].Value;
        }
        #endregion

        #region private Methods

        /// <summary>
        /// Opens FileLink in the platform's preferred browser. A failure is caught, and the page
        /// stays as it was.
        /// </summary>
        private async Task OpenFile(MessageModel message)
        {
            try
            {
                await Browser.OpenAsync(message.FileLink, BrowserLaunchMode.SystemPreferred);
            } catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Returns the trimmed text after "recipe:". Example: "Open recipe: X" splits into "Open "
        /// and " X", and piece [1] trimmed is "X". Input without the marker has no second piece, so
        /// indexing throws.
        /// </summary>
        private static string GetURL(string input)
        {
            return input.Split(new string[] { "recipe:" }, StringSplitOptions.RemoveEmptyEntries)[1].Trim();
        }

        /// <summary>
        /// Stores the link in URL, then pushes a ChatWebView onto the current navigation stack
        /// without animation. A body without the marker throws in GetURL, the exception is caught,
        /// and nothing opens.
        /// </summary>
        private async Task OpenLink(MessageModel message)
        {
            try
            {
                URL = GetURL(message.Message);
                await Application.Current.MainPage.Navigation.PushAsync(new ChatWebView(URL), false);

            } catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Reads the Email field that GetValuesFromMessage fills, so only coach messages carry a
        /// value. An empty result opens nothing.
        /// </summary>
        public void OpenEmail(MessageModel message)
        {
            var email = ExtractEmail(message.Email);
            if (!string.IsNullOrEmpty(email))
            {
                Launcher.OpenAsync(new Uri("mailto:" + email));
            }
        }
        /// <summary>
        /// Replaces the application's main page with a new NavigationPage rooted at a ChatWebView,
        /// where OpenLink pushes onto the current stack. A null message or a blank FileLink does
        /// nothing.
        /// </summary>
        public void OpenUrl(MessageModel message)
        {
            if (string.IsNullOrWhiteSpace(message?.FileLink)) return;
            try
            {
                Application.Current.MainPage = new NavigationPage(new ChatWebView(message.FileLink));
            } catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Takes the text between the first "href='" and the next "&amp;name". Example: "&lt;a
        /// href='L&amp;name=N'&gt;N&lt;/a&gt;" gives "L". Markup without "href='" has no piece [1],
        /// so the call throws.
        /// </summary>
        public string GetFileLinkFromHTML(string html)
        {

            return html.Split(new string[] { "href='" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "&name" }, StringSplitOptions.RemoveEmptyEntries)[0];
        }

        /// <summary>
        /// Takes the text between the first '&gt;' and the '&lt;' that follows it. Example: "&lt;a
        /// href='L'&gt;N&lt;/a&gt;" gives "N".
        /// </summary>
        public string GetFileNameFromHTML(string html)
        {
            return html.Split('>')[1].Split('<')[0];
        }

        /// <summary>
        /// Does the same history load as the session-start handler, but only while
        /// App.hubConnection is connected; otherwise nothing changes, not even IsFetching. Here the
        /// list is replaced only when a response arrives, and IsFetching stays true until every
        /// item has been added.
        /// </summary>
        public void GetChatHistory()
        {
            if (App.hubConnection != null && App.hubConnection.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
            {
                IsFetching = true;
                IsOnline = App.chatLogic.CheckIsOnline(App.SelectedUser.Id);
                var response = App.chatLogic.GetChatHistoryList(App.chatLogic.Token, App.HubSessionId, 0, 10);
                if (response != null)
                {
                    MessagesList = new ObservableCollection<MessageModel>();
                    List<Guid> ids = new List<Guid>();
                    foreach (var item in response.items)
                    {
                        if (item.user.Id != App.patientDossier.GuidId)
                        {
                            if (!item.isRead)
                            {
                                ids.Add(Guid.Parse(item.id));
                            }
                        }

                        bool isHTML;
                        isHTML = tagRegex.IsMatch(item.body);

                        bool IsLink = item.body.Contains("click on this link");
                        bool isApotheekCoach = item.body.Contains("<header>");

                        Msg msg = null;
                        if (isApotheekCoach)
                        {
                            msg = new Msg()
                            {
                                Id = Guid.Parse(item.id),
                                MessageType = TelveDor.Chat.Model.MessageType.ApotheekCoach,
                                Body = item.body,
                                IsRead = item.isRead,
                                TimeStamp = item.timeStamp.ToString(),
                                User = item.user
                            };
                        }
                        else if (IsLink)
                        {
                            msg = new Msg()
                            {
                                Id = Guid.Parse(item.id),
                                MessageType = TelveDor.Chat.Model.MessageType.Link,
                                Body = item.body,
                                IsRead = item.isRead,
                                TimeStamp = item.timeStamp.ToString(),
                                User = item.user
                            };
                        }
                        else if (isHTML)
                        {
                            msg = new Msg()
                            {
                                Id = Guid.Parse(item.id),
                                MessageType = TelveDor.Chat.Model.MessageType.File,
                                FileName = GetFileNameFromHTML(item.body),
                                FileLink = GetFileLinkFromHTML(item.body),
                                IsRead = item.isRead,
                                TimeStamp = item.timeStamp.ToString(),
                                User = item.user
                            };
                        }
                        else
                        {
                            msg = new Msg()
                            {
                                Id = Guid.Parse(item.id),
                                MessageType = TelveDor.Chat.Model.MessageType.String,
                                Body = item.body,
                                IsRead = item.isRead,
                                TimeStamp = item.timeStamp.ToString(),
                                User = item.user
                            };
                        }
                        var isOwner = (item.user.Id == App.patientDossier.GuidId);

                        AddMessage(msg, isOwner);
                    }
                    if (ids.Count > 0)
                    {
                        if (App.IsChatPageOpen)
                        {
                            chatService.SetMessagesRead(ids.ToArray());
                        }
                    }

                }
                IsFetching = false;
            }
        }

        /// <summary>
        /// Blank text is not sent. Message is not cleared here; AddMessage clears it when a message
        /// from the patient arrives through GetMessage. App.hubConnection must be set.
        /// </summary>
        public void SendMsg()
        {
            if (!string.IsNullOrWhiteSpace(Message))
            {
                chatService.SendMessage(App.hubConnection.ConnectionId, Message);
            }
        }

        /// <summary>
        /// A blank path is ignored. The connection id is taken the same way as in SendMsg.
        /// </summary>
        public async Task SendFile(string filePath)
        {
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // Uploads first, then sends the returned name and link over the hub; a refused
                // upload sends nothing.
                var response = await App.chatLogic.UploadFile(filePath);
                if (response != null)
                    await chatService.SendFile(App.hubConnection.ConnectionId, response.name, response.link);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// user must not be null, because its Name is read. Any user leaving sets IsLeft.
        /// </summary>
        private void UserExit(string sessionId, string userId, TelveDor.Chat.Model.User user, int usersLeft, bool mailPossible)
        {
            IsLeft = true;
            LeftMsg = user.Name + " has left the chat";

        }

        /// <summary>
        /// Walks the list and ids together. A message is marked only when its ID equals the next id
        /// still waiting, and only then does the cursor move on, so ids must be in list order.
        /// Example: with list A, B, C, ids [A, C] marks A and C, but ids [C, A] marks only C.
        /// </summary>
        private void ReadMessage(string sessionId, Guid[] ids)
        {
            List<MessageModel> UpdatedMessageList = new List<MessageModel>();
            var idCount = 0;
            foreach (var message in MessagesList)
            {
                if (idCount < ids.Length && message.ID == ids[idCount])
                {
                    idCount++;
                    // A copy is made with IsRead set; the coach fields come along.
                    UpdatedMessageList.Add(new MessageModel()
                    {
                        Message = message.Message,
                        IsRead = true,
                        ID = message.ID,
                        IsMessage = message.IsMessage,
                        IsFile = message.IsFile,
                        IsLink = message.IsLink,
                        IsOwnerMessage = message.IsOwnerMessage,
                        FileName = message.FileName,
                        FileLink = message.FileLink,
                        UserName = message.UserName,
                        TimeStamp = message.TimeStamp,
                        IsApotheekCoach = message.IsApotheekCoach,
                        Header = message.Header,
                        Name = message.Name,
                        Email = message.Email,
                        Finish = message.Finish

                    });
                }
                else
                {
                    // Messages that do not match are kept as the same objects, and only matched
                    // ones are replaced by copies.
                    UpdatedMessageList.Add(message);
                }
            }
            // Assigns a new collection instead of changing the items in place.
            MessagesList = new ObservableCollection<MessageModel>(UpdatedMessageList);
        }

        /// <summary>
        /// Compares the ids as strings, turning the selected user's Guid into text with ToString.
        /// Events about other users are ignored.
        /// </summary>
        private void UserOffline(string sessionId, string userId, object user)
        {
            if (userId == App.SelectedUser?.Id.ToString())
                IsOnline = false;
        }

        /// <summary>
        /// Only IsLeft is reset. Online state changes only through StatusUpdate and the
        /// connect-time checks.
        /// </summary>
        private void UserEnter(string sessionId, string userId, object user)
        {
            IsLeft = false;
        }

        /// <summary>
        /// Neither typing flag checks which user is typing.
        /// </summary>
        private void UserTyping(string sessionId, string userId, object user)
        {
            IsTyping = true;
        }

        private void EndTyping(string sessionId, string userId, object user)
        {
            IsTyping = false;
        }

        /// <summary>
        /// Live messages are classed as history is: coach, link, file or text. The server
        /// timestamp is converted to local time before display.
        /// </summary>
        private void GetMessage(object messageJson)
        {
            Msg received = JsonConvert.DeserializeObject<Msg>(messageJson.ToString());
            Msg chatMessage = null;
            bool isHTML;

            // Uses the same precedence as history: a message is a file only when neither the coach
            // test nor the link test matched.
            isHTML = tagRegex.IsMatch(received.Body);
            bool IsLink = received.Body.Contains("click on this link");
            bool isApotheekCoach = received.Body.Contains("<header>");

            if (isHTML && !isApotheekCoach && !IsLink)
            {
                Msg msg = new Msg()
                {
                    Id = received.Id,
                    MessageType = TelveDor.Chat.Model.MessageType.File,
                    FileName = GetFileNameFromHTML(received.Body),
                    FileLink = GetFileLinkFromHTML(received.Body),
                    IsRead = received.IsRead
                };
                // The timestamp is parsed with the current culture. A string without an offset
                // parses as unspecified kind, which ToLocalTime treats as UTC. AddMessage later
                // splits the local string that this produces.
                var dateTime = DateTime.Parse(received.TimeStamp);
                dateTime = dateTime.ToLocalTime();
                msg.TimeStamp = dateTime.ToString();
                msg.User = received.User;
                chatMessage = msg;
            }
            else
            {
                Msg msg = new Msg()
                {
                    Id = received.Id,
                    MessageType = isApotheekCoach ? TelveDor.Chat.Model.MessageType.ApotheekCoach : IsLink ? TelveDor.Chat.Model.MessageType.Link : TelveDor.Chat.Model.MessageType.String,
                    Body = received.Body,
                    IsRead = received.IsRead
                };
                var dateTime = DateTime.Parse(received.TimeStamp);
                dateTime = dateTime.ToLocalTime();
                msg.TimeStamp = dateTime.ToString();
                msg.User = received.User;
                chatMessage = msg;
            }
            // Messages from others are added as incoming, and an unread one is marked read at once
            // while the page is open. The patient's own messages are added as owned, which clears
            // Message.
            if (chatMessage.User.Id != App.patientDossier.GuidId)
            {
                AddMessage(chatMessage, false);
                if (!chatMessage.IsRead)
                {
                    if (App.IsChatPageOpen)
                    {
                        chatService.SetMessagesRead(new Guid[] { chatMessage.Id });
                    }
                }
            }
            else
            {
                AddMessage(chatMessage, true);
            }
        }

        /// <summary>
        /// The parameter hides the property, which is why this.IsOnline is used. Updates for anyone
        /// but the selected user are ignored, and so is every update when no user is selected.
        /// </summary>
        private void StatusUpdate(bool IsOnline, Guid userId, TelveDor.Chat.Model.User user)
        {
            if (userId == App.SelectedUser?.Id)
                this.IsOnline = IsOnline;
        }

        /// <summary>
        /// TimeStamp is "date time" in the current culture; the date leads, and the time is shown
        /// on a 12-hour clock. Example: "14:05:00" becomes "02:05 PM ", noon "12:00 PM ".
        /// </summary>
        private void AddMessage(Msg msg, bool isOwner)
        {
            List<MessageModel> updatedMessageList;
            // Copies the current list, appends one item and assigns a fresh collection at the end.
            updatedMessageList = MessagesList.ToList();
            var timeStampParts = msg.TimeStamp.Split();
            // Compares only the text before the first space with today's date printed the same
            // way, so both sides must come from the current culture. A message from any other day
            // keeps its date part in front of the time text.
            var isToday = timeStampParts[0] == System.DateTime.Today.ToString().Split()[0];
            // The time is read as a time, so a culture's own 12-hour form is not taken for 24-hour.
            var timeText = DateTime.Parse(msg.TimeStamp).ToString("hh:mm tt ", System.Globalization.CultureInfo.InvariantCulture);
            // File items carry no Message. Link, coach and text items keep the raw Body.
            if (msg.MessageType == TelveDor.Chat.Model.MessageType.File)
            {
                updatedMessageList.Add(new MessageModel()
                {
                    ID = msg.Id,
                    IsRead = msg.IsRead,
                    IsFile = true,
                    IsOwnerMessage = isOwner,
                    FileName = msg.FileName,
                    FileLink = msg.FileLink,
                    UserName = msg.User.Name,
                    TimeStamp = isToday ? timeText : timeStampParts[0] + " " + timeText
                });
            }
            else if (msg.MessageType == TelveDor.Chat.Model.MessageType.Link)
            {
                updatedMessageList.Add(new MessageModel()
                {
                    ID = msg.Id,
                    IsRead = msg.IsRead,
                    IsLink = true,
                    IsOwnerMessage = isOwner,
                    Message = msg.Body,
                    UserName = msg.User.Name,
                    TimeStamp = isToday ? timeText : timeStampParts[0] + " " + timeText
                });
            }
            //Message pharmacy
            else if (msg.MessageType == TelveDor.Chat.Model.MessageType.ApotheekCoach)
            {
                MessageModel messageModel = new MessageModel()
                {
                    ID = msg.Id,
                    IsRead = msg.IsRead,
                    IsApotheekCoach = true,
                    IsOwnerMessage = isOwner,
                    Message = msg.Body,
                    UserName = msg.User.Name,
                    TimeStamp = isToday ? timeText : timeStampParts[0] + " " + timeText
                };
                // A coach item with a null Body is left out of the list. Otherwise "</br>" is
                // stripped before the tags are parsed.
                if (messageModel.Message != null)
                {
                    messageModel.Message = messageModel.Message.Replace("</br>", "");
                    messageModel = GetValuesFromMessage(messageModel);
                    updatedMessageList.Add(messageModel);
                }
            }

            else
            {
                updatedMessageList.Add(new MessageModel()
                {
                    ID = msg.Id,
                    IsRead = msg.IsRead,
                    IsMessage = true,
                    IsOwnerMessage = isOwner,
                    Message = msg.Body,
                    UserName = msg.User.Name,
                    TimeStamp = isToday ? timeText : timeStampParts[0] + " " + timeText
                });
            }
            MessagesList = new ObservableCollection<MessageModel>(updatedMessageList);
            if (isOwner)
            {
                // Every owned message clears Message, whether it arrives live or comes from a
                // history load.
                Message = string.Empty;
            }
            // Runs after the new collection is assigned, so the callback sees the added item.
            ScrollToEnd?.Invoke();
        }
        #endregion Private Methods
    }
}
