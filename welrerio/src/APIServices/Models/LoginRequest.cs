/*
 * Client-side login payload whose relation number, BSN, repeat number, birth year and device token
 * serialize under short JSON keys.
 */
using Newtonsoft.Json;

namespace welrerio.APIServices.Models
{
    [JsonObject("lr")]
    public class LoginRequest
    {
        [JsonProperty("pr")]
        public long pharmacyrelationnumber;
        [JsonProperty("b")]
        public string bsn;
        [JsonProperty("rn")]
        public long repeatnumber;
        [JsonProperty("by")]
        public int birthyear;
        [JsonProperty("t")]
        public string token;
    }
}
