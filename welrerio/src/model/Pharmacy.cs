/*
 * A pharmacy as sent in JSON: identity, address, contact details, opening and delivery hours per
 * day, coordinates, locations, linked users and enabled modules. Address builds a display string
 * from the address fields. LocationExists searches Locations by number. IsModuleEnabled tests the
 * Modules value against one ApplicatieModule, with the instance method forwarding to the static
 * one.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using welrerio.APIServices.Models;
using welrerio.APIServices.Utils;

namespace welrerio.model
{
    [Serializable]
    [JsonObject("p")]
    public class Pharmacy
    {
        [JsonProperty("r")]
        public long RelationNumber { get; set; }

        [JsonProperty("lpn")]
        public bool LoginPatientNumber { get; set; }

        [JsonProperty("n")]
        public string Name { get; set; }

        [JsonProperty("ln")]
        public int LocationNumber { get; set; }

        [JsonProperty("dp")]
        public bool DeliveryPossible { get; set; }

        [JsonProperty("dln")]
        public int DefaultLocationNumber { get; set; }

        [JsonProperty("s")]
        public string Street { get; set; }

        [JsonProperty("h")]
        public string HouseNumber { get; set; }

        [JsonProperty("ha")]
        public string HouseNumberAppendix { get; set; }

        [JsonProperty("z")]
        public string ZipCode { get; set; }

        [JsonProperty("c")]
        public string City { get; set; }

        [JsonProperty("t")]
        public string Telephone { get; set; }

        [JsonProperty("e")]
        public string Email { get; set; }

        [JsonProperty("w")]
        public string Website { get; set; }

        [JsonProperty("mo")]
        public string OpeningMonday { get; set; }

        [JsonProperty("tu")]
        public string OpeningTuesday { get; set; }

        [JsonProperty("we")]
        public string OpeningWednesday { get; set; }

        [JsonProperty("th")]
        public string OpeningThursday { get; set; }

        [JsonProperty("fr")]
        public string OpeningFriday { get; set; }

        [JsonProperty("sa")]
        public string OpeningSaturday { get; set; }

        [JsonProperty("su")]
        public string OpeningSunday { get; set; }

        [JsonProperty("dmo")]
        public string DeliveryMonday { get; set; }

        [JsonProperty("dtu")]
        public string DeliveryTuesday { get; set; }

        [JsonProperty("dwe")]
        public string DeliveryWednesday { get; set; }

        [JsonProperty("dth")]
        public string DeliveryThursday { get; set; }

        [JsonProperty("dfr")]
        public string DeliveryFriday { get; set; }

        [JsonProperty("dsa")]
        public string DeliverySaturday { get; set; }

        [JsonProperty("dsu")]
        public string DeliverySunday { get; set; }

        /// <summary>
        /// Coordinates are held as strings, as received in the JSON.
        /// </summary>
        [JsonProperty("lo")]
        public string Longitude { get; set; }

        [JsonProperty("la")]
        public string Latitude { get; set; }

        [JsonProperty("locations")]
        public List<Location> Locations { get; set; }

        /// <summary>
        /// Starts as an empty list, unlike PatientDossier.Users, which starts null.
        /// </summary>
        [JsonProperty("cus")]
        public List<Users> Users = new List<Users>();

        /// <summary>
        /// A combination of ApplicatieModule values. For example, App and Reminders give 0x0024
        /// (0x0004 | 0x0020).
        /// </summary>
        [JsonProperty("modules")]
        public ApplicatieModule Modules { get; set; }

        [JsonProperty("a")]
        public string AccessCode { get; set; }

        /// <summary>
        /// Returns "" if any of HouseNumber, Street, ZipCode or City is null. Otherwise it joins
        /// them as "12 , Street, Zip, City". HouseNumberAppendix is not included.
        /// </summary>
        public string Address
        {
            get
            {
                if (HouseNumber == null || Street == null || ZipCode == null || City == null)
                    return "";

                return HouseNumber + " , " + Street + ", " + ZipCode + ", " + City; 
            }
        }

        /// <summary>
        /// Returns false for a null or empty list; otherwise it returns true when any location has
        /// the given LocationNumber.
        /// </summary>
        public bool LocationExists(int locationNumber)
        {
            if (Locations == null || Locations.Count <= 0)
                return false;

            return Locations.Exists(p => p.LocationNumber == locationNumber);
        }

        /// <summary>
        /// Modules is non-nullable here, so the static overload's null branch is never taken
        /// through this call.
        /// </summary>
        public bool IsModuleEnabled(ApplicatieModule module)
        {
            return IsModuleEnabled(this.Modules, module);
        }

        /// <summary>
        /// A null modules value means nothing is enabled. Otherwise both values are passed to
        /// FlagUtil.Contains as integers.
        /// </summary>
        public static bool IsModuleEnabled(ApplicatieModule? modules, ApplicatieModule module)
        {
            if (modules == null)
                return false;

            return FlagUtil.Contains((int)modules, (int)module);
        }
    }
}
