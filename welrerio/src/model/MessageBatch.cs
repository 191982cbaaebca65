/*
 * One batch of messages from the server, with a batch id, server time, any error text, and the ids
 * still unread.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace welrerio.model {

    [Serializable]
    [JsonObject("mb")]
    public class MessageBatch {

        [JsonProperty("bi")]
        public string BatchId { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to the current time as a Windows file time (100-nanosecond ticks since 1601
        /// UTC), used until the JSON supplies "st".
        /// </summary>
        [JsonProperty("st")]
        public long ServerTime { get; set; } = DateTime.Now.ToFileTime();

        /// <summary>
        /// The lists start empty, so they are null only when the JSON explicitly sets them to null.
        /// </summary>
        [JsonProperty("me")]
        public List<Message> Messages { get; set; } = new List<Message>();

        [JsonProperty("err")]
        public string ErrorMessage { get; set; } = string.Empty;
    
        [JsonProperty("nr")]
        public List<long> NotReadIds { get; set; } = new List<long>();

    }
}
