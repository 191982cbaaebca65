/*
 * Summary of a chat session: its id, latest message text, participating users, and start and end
 * times that may be unset.
 */
using System;
using System.Collections.Generic;

namespace TelveDor.Chat.Model
{
    public class SessionInfo
    {
        public Guid SessionId { get; set; }
        public string LastMessage { get; set; }
        public List<User> Users { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
    }
}
