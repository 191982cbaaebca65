using System;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;
using welrerio.model;
using welrerio.APIServices;

namespace welrerio.model
{
    /// <summary>
    /// App settings; the short JSON names are the wire keys.
    /// </summary>
    [Serializable]
    [JsonObject("as")]
    public class AppSetting
    {
        [JsonProperty("i")]
        public string IconUrl { get; set; }
        [JsonProperty("iba")]
        public byte[] Icon { get; set; }
        [JsonProperty("c")]
        public string Color { get; set; }
        [JsonProperty("a")]
        public bool Active { get; set; }
        [JsonProperty("m")]
        public bool AllowMultipleSubscriptions { get; set; }
        [JsonProperty("pr")]
        public bool AllowPatientRemarks { get; set; }
        /// <summary>
        /// DefaultValue only has effect with a matching DefaultValueHandling setting; the plain
        /// property still starts as false.
        /// </summary>
        [JsonProperty("mc")]
        [DefaultValue(true)]
        public bool MedicinesCheckedByDefault { get; set; }
        [JsonProperty("rs")]
        public Dictionary<string, string> ResourceStrings { get; set; }
        [JsonProperty("ddv")]
        public bool DirectDeliveryVisible { get; set; }
        /// <summary>
        /// The property is nullable, so a missing key leaves it null, meaning neither yes nor no.
        /// </summary>
        [JsonProperty("tp", NullValueHandling = NullValueHandling.Ignore)]
        public bool? RequestTelephoneNumber { get; set; }

        public AppSetting()
        {
            AllowPatientRemarks = false;
        }
        public string GetIconUrl()
        {
            // Certain backends return absolute Urls, while others relative urls
            // We need to support both during the transition to relative urls

            if (IconUrl != null)
            {
                // A url without an "images" segment has nothing to rebase, so it is used as it is.
                if (IconUrl.LastIndexOf("images") < 0)
                    return IconUrl;
                return welrerio.APIServices.WebServiceConfig.BaseUrl + IconUrl.Substring(IconUrl.LastIndexOf("images"), IconUrl.Length - IconUrl.LastIndexOf("images"));
            }
            return null;
        }
    }
}
