/*
 * Holds the same name and link pair as File, but with lowercase property names.
 */
namespace TelveDor.Chat.Model
{
    public class FileUploadResponse
    {
        public string name { get; set; }
        public string link { get; set; }
    }
}
