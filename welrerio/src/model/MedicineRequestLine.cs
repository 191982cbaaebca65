/*
 * Serializable medicine line exchanged as JSON with short property names. It is the source that
 * MedicineLineModel copies from.
 */
using System;
using System.Drawing;
using Newtonsoft.Json;

namespace welrerio.model
{
    [Serializable]
    [JsonObject("mrl")]
    public class MedicineRequestLine
    {
        /// <summary>
        /// Short JSON names keep the payload small; renaming one breaks reading data that uses the
        /// old key.
        /// </summary>
        [JsonProperty("q")]
        public string Quantity;

        [JsonProperty("u")]
        public string Unit;

        [JsonProperty("d")]
        public string Dosage;

        [JsonProperty("gpk")]
        public string GpkCode;

        [JsonProperty("rn")]
        public long RepeatNumber;

        [JsonProperty("hpk")]
        public string HpkCode;

        [JsonProperty("mn")]
        public string MedicineName;

        [JsonProperty("rd")]
        public DateTime RecipeDate;
        /// <summary>
        /// Remarks, Checked, StatusBg and StatusColor have no JsonProperty, so Newtonsoft writes
        /// them under their field names.
        /// </summary>
        public string Remarks = "";

        public bool Checked;
        public Color StatusBg;
        public Color StatusColor;

        /// <summary>
        /// Without a converter, Newtonsoft writes this enum as its integer position in
        /// MedicineRequestLineStatus.
        /// </summary>
        [JsonProperty("s")]
        public MedicineRequestLineStatus Status;
    }
}
