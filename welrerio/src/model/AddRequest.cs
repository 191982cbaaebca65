/*
 * A medicine request sent to the pharmacy backend, serialized under short JSON keys.
 */
using System;
using Newtonsoft.Json;
using welrerio.model;

namespace welrerio.model
{
    [Serializable]
    [JsonObject("ar")]
    public class AddRequest
    {
        [JsonProperty("rn")]
        public long repeatNumber;
        [JsonProperty("by")]
        public int birthYear;
        [JsonProperty("ln")]
        public int locationNumber;
        [JsonProperty("pn")]
        public long pharmacyNumber;
        [JsonProperty("d")]
        public bool deliver;
        [JsonProperty("r")]
        public string remarks;

        public AddRequest()
        {
            // -1 marks each number as not yet set, and delivery defaults to false.
            repeatNumber = -1;
            birthYear = -1;
            locationNumber = -1;
            pharmacyNumber = -1;
            deliver = false;
        }

        public override string ToString()
        {
            // The text lists the numeric fields and the delivery flag; remarks are left out.
            return string.Format("repeatNumber={0};birthYear={1};locationNumber={2};pharmacyNumber={3};deliver={4}", repeatNumber, birthYear, locationNumber, pharmacyNumber, deliver);
        }
    }
}
