/*
 * The app version check result: a numeric client status, a redirect URL and a message.
 */
using System;
using Newtonsoft.Json;
using welrerio.model;

namespace welrerio.model
{
    [Serializable]
    [JsonObject("av")]
    public class AppValid
    {
        [JsonProperty("cas")]
        public int ClientAppStatus;
        [JsonProperty("nu")]
        public string RedirectUrl;
        [JsonProperty("ms")]
        public string Message;
    }
}
