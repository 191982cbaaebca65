/*
 * The device push-token payload sent by RegisterAsync. Relation and patient number are nullable,
 * and OldToken carries a previous token.
 */
using Newtonsoft.Json;
using welrerio.model;

namespace welrerio.model
{
    [JsonObject("dr")]
    public class DeviceRegistration
    {
        [JsonProperty("pr")]
        public long? PharmacyRelation { get; set; }
        [JsonProperty("pn")]
        public long? PatientNumber { get; set; }
        [JsonProperty("to")]
        public string Token { get; set; }
        [JsonProperty("oto")]
        public string OldToken { get; set; }
    }
}
