/*
 * A pharmacy location with contact details and one opening-hours string per weekday, read from
 * short JSON keys. IsSelected has no key attribute, so Json.NET uses its property name.
 */
using System;
using Newtonsoft.Json;

namespace welrerio.model
{
    [Serializable]
    [JsonObject("l")]
    public class Location
    {
        [JsonProperty("n")]
        public string Name { get; set; }
        [JsonProperty("ln")]
        public int LocationNumber { get; set; }
        [JsonProperty("z")]
        public string ZipCode { get; set; }
        [JsonProperty("s")]
        public string Street { get; set; }
        [JsonProperty("h")]
        public string HouseNumber { get; set; }
        [JsonProperty("ha")]
        public string HouseNumberAppendix { get; set; }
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
        public bool IsSelected { get; set; } 
        public string Address
        {
            // Joins the stored fields into one line, leaving out HouseNumberAppendix. HouseNumber
            // "12", Street "Main", ZipCode "1000" and City "Delft" give "12 , Main, 1000, Delft".
            // A null part appears as empty text.
            get => this.HouseNumber + " , " + this.Street + ", " + this.ZipCode + ", " + this.City;
            set => value = this.HouseNumber + " , " + this.Street + ", " + this.ZipCode + ", " + this.City;
        }
    }
}
