/*
 * Defines the JSON shapes of a message status reply and of a push message. The push message maps
 * lower-case JSON names onto its properties. Its defaults fix what is sent when a field is left
 * unset: empty strings, -1 for the patient number and null for both dates.
 */
using System;

using Newtonsoft.Json;

namespace TelveDor.Api.Models.MessageController
{
    public class MessageStatusResult
    {
        public MessageStatus Status { get; set; }
    }

    [JsonObject("PushAsyncmessage")]
    public class PushAsyncMessage
    {
        /// <summary>
        /// When unset, both nullable dates serialize as null.
        /// </summary>
        [JsonProperty("sendon")]
        public DateTime? SendOn { get; set; }
        [JsonProperty("expiredate")]
        public DateTime? DateExpireMessage { get; set; }
        [JsonProperty("PharmacyAgbCode")]
        public string PharmacyAgbCode { get; set; } = string.Empty;
        /// <summary>
        /// An unset patient number is sent as -1, not 0.
        /// </summary>
        [JsonProperty("patientnumber")]
        public long PatientNumber { get; set; } = -1;
        [JsonProperty("alert")]
        public string AlertMessage { get; set; } = string.Empty;
        [JsonProperty("content")]
        public string Content { get; set; } = string.Empty;
        [JsonProperty("title")]
        public string Title { get; set; } = string.Empty;
        [JsonProperty("genericfield1")]
        public string GenericField1 { get; set; } = string.Empty;
        [JsonProperty("genericfield2")]
        public string GenericField2 { get; set; } = string.Empty;
        [JsonProperty("genericfield3")]
        public string GenericField3 { get; set; } = string.Empty;
    }
}
