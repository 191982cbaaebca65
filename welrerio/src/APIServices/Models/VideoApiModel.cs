/*
 * Pairs a string payload with a boolean outcome flag.
 */
namespace welrerio.APIServices.Models
{
    public class VideoApiModel
    {
        public string Data { get; set; }
        public bool Result { get; set; }
    }
}
