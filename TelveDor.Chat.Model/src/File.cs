/*
 * Plain data holder pairing a file's display name with its link.
 */
namespace TelveDor.Chat.Model
{
    public class File
    {
        public string Name { get; set; }
        public string Link { get; set; }
    }
}
