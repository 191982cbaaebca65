/*
 * One chat message with its ids, sender, body and read flag, plus a MessageType and optional file
 * name and link.
 */
using System;
using Newtonsoft.Json;

namespace TelveDor.Chat.Model
{
    public class Msg
    {
        public Guid Id { get; set; }
        public Guid SessionId { get; set; }
        public User User { get; set; }
        /// <summary>
        /// Kept as a string rather than a DateTime, so any format is passed through unparsed.
        /// </summary>
        public string TimeStamp { get; set; }
        public string Body { get; set; }
        public bool IsRead { get; set; }
        /// <summary>
        /// Newtonsoft.Json skips this property in both directions, so RawUser is never written to
        /// or read from JSON.
        /// </summary>
        [JsonIgnore]
        public string RawUser { get; set; }
        public MessageType MessageType { get; set; }
        public string FileName { get; set; }
        public string FileLink { get; set; }
    }
}
