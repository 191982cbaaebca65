/*
 * Chat participant and session configuration types. User describes a participant and carries its
 * SessionOptions outside JSON. SessionOptions holds endpoint users, status subscription ids, an
 * optional single endpoint and two flags. Enums classify disciplines and message kinds, and a
 * static class repeats the session-options claim key.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TelveDor.Chat.Model
{
    public class SessionOptions
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them without a null
        /// check, while EndPoint starts null.
        /// </summary>
        public List<User> EndPoints { get; set; } = new List<User>();
        public List<Guid> StatusSubscriptions { get; set; } = new List<Guid>();
        public Guid? EndPoint { get; set; } = null;
        public bool File { get; set; }
        public bool AnyEndpoint { get; set; }
    }

    public class User
    {
        public Guid Id { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Nick { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public AuthDiscipline Discipline { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool FileUploadAllowed { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string MailAddress { get; set; }
        /// <summary>
        /// Excluded from JSON, so a user's session options never travel with its serialized form.
        /// </summary>
        [JsonIgnore]
        public SessionOptions SessionOptions { get; set; }

        /// <summary>
        /// Returns Name alone unless Nick is non-empty and differs from it; for example, Nick
        /// "Annie" with Name "Ann" gives "Annie (Ann)", and a Nick equal to Name gives just "Ann".
        /// </summary>
        public override string ToString()
        {
            var result = Name;
            if (!string.IsNullOrEmpty(Nick) && Nick != Name)
            {
                result = Nick + " (" + Name + ")";
            }
            return result;
        }
    }

    public enum AuthDiscipline
    {
        None,
        LS,
        Pharmacy,
        Practitioner,
        Patient,
        MondHygienist,
    }

    public enum MessageType
    {
        String,
        File,
        Receipt,
        ApotheekCoach,
        Link,
    }

    /// <summary>
    /// Holds the same "session-options" value as ChatClaimTypes.SessionOptions.
    /// </summary>
    public static class SessionClaimTypes
    {
        public const string SessionOptions = "session-options";
    }
}
