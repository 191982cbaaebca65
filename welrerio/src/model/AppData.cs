/*
 * The app data payload: server time, pharmacy and settings (each paired with a changed flag), and
 * two patient-level flags.
 */
using System;
using Newtonsoft.Json;
using welrerio.model;

namespace welrerio.model
{
    [Serializable]
    [JsonObject("a")]
    public class AppData
    {
        [JsonProperty("s")]
        public long ServerTime;
        [JsonProperty("p")]
        public Pharmacy Pharmacy;
        [JsonProperty("pc")]
        public bool PharmacyChanged;
        [JsonProperty("as")]
        public AppSetting Setting;
        [JsonProperty("asc")]
        public bool SettingChanged;
        [JsonProperty("ca")]
        public bool ChatEnabledPatients;
        [JsonProperty("ap")]
        public bool ApotheekPatient;
    }
}
