/*
 * Contract for a real-time chat connection. Connect and Disconnect open and close it. The Task
 * methods send text, file links and read receipts. The void methods take Action delegates and
 * register handlers that the implementation invokes when the server reports messages, read status,
 * presence changes and typing.
 */
using TelveDor.Chat.Model;

using System;
using System.Linq;
using System.Threading.Tasks;

namespace welrerio.APIServices.WebServices
{
    public interface IChatService
    {
        #region Connection

        Task Connect();

        Task Disconnect();

        #endregion Connection

        #region Chatting

        Task SendMessage(string userId, string message);

        /// <summary>
        /// Registers a handler for read notifications from the server; SetMessagesRead below is the
        /// outgoing call.
        /// </summary>
        void MessagesRead(Action<string, Guid[]> MessagesRead);

        Task SetMessagesRead(Guid[] ids);

        Task SendFile(string userId, string fileName, string link);

        #endregion Chatting

        #region User messages from server

        void ReceiveMessage(Action<object> GetMessageAndUser);

        void StatusCheck(Action<bool, Guid, User> StatusUpdate);

        void Exit(Action<string, string, User, int, bool> userExit);

        void Offline(Action<string, string, object> userOffline);

        void Enter(Action<string, string, object> userEnter);

        void Typing(Action<string, string, object> userTyping);

        void EndTyping(Action<string, string, object> endTyping);

        #endregion User messages from server
    }
}
