/*
 * The per-medicine outcome of a request: repeat number, medicine name, date text and a status.
 */
using System;
using Newtonsoft.Json;
using welrerio.model;

namespace welrerio.model
{
    [Serializable]
    [JsonObject("r")]
    public class AddRequestResult
    {
        [JsonProperty("rn")]
        public long repeatNumber;
        [JsonProperty("mn")]
        public string medicineName;
        [JsonProperty("md")]
        public string medicineDate;
        [JsonProperty("rs")]
        public AddAanvraagCmdResultStatus requestStatus;

        public AddRequestResult()
        {
            repeatNumber = -1;
            medicineName = string.Empty;
            medicineDate = string.Empty;
            // Until a response fills the fields, the status defaults to OnverwachteFout, with -1
            // and empty strings elsewhere.
            requestStatus = AddAanvraagCmdResultStatus.OnverwachteFout;
        }

        //used by demo mode
        public AddRequestResult(long demoRepeatNumber, AddAanvraagCmdResultStatus demoStatus)
        {
            repeatNumber = demoRepeatNumber;
            medicineName = "PARACETAMOL";
            // The day before the current local date, formatted dd-MM-yyyy.
            medicineDate = DateTime.Now.AddDays(-1).ToString("dd-MM-yyyy");
            requestStatus = demoStatus;
        }
    }
}
