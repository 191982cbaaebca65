/*
 * Defines the string used as the claim type for chat session options.
 */
namespace TelveDor.Chat.Model
{
    public class ChatClaimTypes
    {
        public const string SessionOptions = "session-options";
    }
}
