/*
 * Identifies whose messages to fetch and from what start time, in JSON.
 */
using Newtonsoft.Json;
using SQLite;

namespace welrerio.model {

    [JsonObject("mbi")]
    public class MessageBatchInfo
    {

        /// <summary>
        /// -1 means not set; both numbers start there.
        /// </summary>
        [JsonProperty("prn")]
        public long PharmacyRelationNumber { get; set; } = -1;

        [JsonProperty("pn")]
        public long PatientNumber { get; set; } = -1;

        [JsonProperty("st")]
        public long StartTime { get; set; }

    }
}
