/*
 * A settable record for one chat entry: sender, text and timestamp text, with flags for ownership,
 * read state and whether it carries a message, file or link. It has no JSON attributes, so
 * Json.NET uses the property names as keys.
 */
using System;
using Newtonsoft.Json;

namespace welrerio.APIServices.Models
{
    public class MessageModel
    {
        public Guid ID { get; set; }
        public string UserName { get; set; }
        public string Message { get; set; }
        public string TimeStamp { get; set; }
        public bool IsOwnerMessage { get; set; }
        public bool IsRead { get; set; }
        public bool IsMessage { get; set; }
        public bool IsFile { get; set; }
        public bool IsLink { get; set; }
        public string FileName { get; set; }
        public string FileLink { get; set; }
        public bool IsApotheekCoach { get; set; }
        public string Header { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Finish { get; set; }
    }
}
