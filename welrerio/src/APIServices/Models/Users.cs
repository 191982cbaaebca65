/*
 * A user record whose id, name and mail address map to the JSON keys uid, na and ma.
 */
using System;
using Newtonsoft.Json;

namespace welrerio.APIServices.Models
{
    [JsonObject("us")]
    public class Users
    {
        [JsonProperty("uid")]
        public Guid Id { get; set; }

        [JsonProperty("na")]
        public string Name { get; set; }

        [JsonProperty("ma")]
        public string MailAddress { get; set; }
    }
}
