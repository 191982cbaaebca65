/*
 * A message as received in JSON and stored locally with the SQLite attributes. Reminder messages
 * are recognized by GenericField1 and carry their reminder id in GenericField2.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace welrerio.model {

    [Serializable]
    [JsonObject("m")]
    public class Message {

        /// <summary>
        /// -1 marks an unsaved message; SQLite's AutoIncrement supplies the key on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        [JsonProperty("id")]
        public long Id { get; set; } = -1;

        [JsonProperty("t")]
        public string Title { get; set; } = string.Empty;

        [JsonProperty("c")]
        public string Content { get; set; } = string.Empty;

        [JsonProperty("so")]
        public DateTime? SendOn { get; set; }

        [JsonProperty("sn")]
        public string SenderName { get; set; } = string.Empty;

        [JsonProperty("gf1")]
        public string GenericField1 { get; set; } = string.Empty;

        [JsonProperty("gf2")]
        public string GenericField2 { get; set; } = string.Empty;

        [JsonProperty("gf3")]
        public string GenericField3 { get; set; } = string.Empty;

        [JsonProperty("ir")]
        public bool IsRead { get; set; }

        [JsonProperty("em")]
        public DateTime? DateExpireMessage { get; set; } //Date/time when this message expired

        public bool IsUnRead => !IsRead;

        /// <summary>
        /// Has no JsonProperty, so Newtonsoft uses the member name itself as the key.
        /// </summary>
        public bool isPushAsyncNotification { get; set; }

        /// <summary>
        /// The comparison ignores case ("Reminder" and "REMINDER" both match), and a null
        /// GenericField1 gives false instead of throwing.
        /// </summary>
        public bool IsReminder() {
            return GenericField1?.ToLower() == "reminder";
        }

        /// <summary>
        /// Returns -1 for non-reminders. For a reminder, GenericField2 must hold an integer: "42"
        /// gives 42, while "" or null makes int.Parse throw.
        /// </summary>
        public int GetReminderId() {
            if (!IsReminder()) {
                return -1;
            }
            return int.Parse(GenericField2);
        }
    }
}
