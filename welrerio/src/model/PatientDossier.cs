/*
 * A patient dossier returned by the pharmacy API: identity, birth year, medicine lines, login
 * status and linked users.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using welrerio.APIServices.Models;

namespace welrerio.model
{
    [Serializable]
    [JsonObject("pd")]
    public class PatientDossier {

        [JsonProperty("id")]
        public int PatientId;

        [JsonProperty("by")]
        public int BirthYear;

        [JsonProperty("ml")]
        public List<MedicineRequestLine> MedicineLines;

        [JsonProperty("iv")]
        public BsnLoginCmdResultStatus Status;

        [JsonProperty("p")]
        public long PatientNumber;

        [JsonProperty("h")]
        public string Hash;

        /// <summary>
        /// No JsonProperty, so Newtonsoft uses the field name "Gender".
        /// </summary>
        public Geslacht Gender;

        /// <summary>
        /// NullValueHandling.Ignore leaves "reh" out of the JSON while the value is null.
        /// </summary>
        [JsonProperty("reh", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ToonRegelsBijEnkelvoudigHerhalen;

        [JsonProperty("g")]
        public Guid GuidId;

        [JsonProperty("n")]
        public string Naam;

        /// <summary>
        /// Starts as null, unlike Pharmacy.Users, so callers must check for null before iterating.
        /// </summary>
        [JsonProperty("cus")]
        public List<Users> Users = null;

        /// <summary>
        /// Sets sentinel defaults: -1 ids, an empty line list, and an internal-error status that a
        /// successful response overwrites.
        /// </summary>
        public PatientDossier()
        {
            PatientId = -1;
            BirthYear = -1;
            MedicineLines = new List<MedicineRequestLine>();
            Status = BsnLoginCmdResultStatus.AisInterneFout;
            Hash = string.Empty;
            ToonRegelsBijEnkelvoudigHerhalen = null;
            // A fresh Guid is made for every instance, and a deserialized "g" value replaces it.
            GuidId = Guid.NewGuid();
            Naam = String.Empty;
        }
    }
}
