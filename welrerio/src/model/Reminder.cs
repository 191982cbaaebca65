/*
 * A medicine reminder as sent in JSON. It ties a patient and a repeat number to an expected
 * expiry, a period length, a repeat count and active and proactive flags.
 */
using System;
using Newtonsoft.Json;

namespace welrerio.model {

    [Serializable]
    [JsonObject("r")]
    public class Reminder {

        [JsonProperty("id")]
        public int Id;

        [JsonProperty("pid")]
        public int PatientId;

        [JsonProperty("rid")]
        public int ReminderPatientId;

        /// <summary>
        /// Held as a string here, while MedicineRequestLine.RepeatNumber is a long, so comparing
        /// the two requires conversion.
        /// </summary>
        [JsonProperty("rn")]
        public string RepeatNumber;

        [JsonProperty("mn")]
        public string MedicineName;

        [JsonProperty("gc")]
        public string GpkCode;

        /// <summary>
        /// Nullable, so it is null when "eet" is absent or null in the JSON.
        /// </summary>
        [JsonProperty("eet")]
        public DateTime? ExpectedExpireTime;

        [JsonProperty("tdmp")]
        public int TotalDaysMedicinePeriod;

        [JsonProperty("trr")]
        public int TotalRepeatsReminder;

        [JsonProperty("ia")]
        public bool IsActive;

        [JsonProperty("ipa")]
        public bool IsProActive;

        [JsonProperty("pcm")]
        public bool PatientCanModify;

        [JsonProperty("em")]
        public string ErrorMessage;
    }
}
