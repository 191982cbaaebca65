/*
 * States a sent message can be reported in, as explicit integers.
 */
namespace TelveDor.Api.Models.MessageController
{
    public enum MessageStatus
    {
        NOTFOUND = 0,
        INQUEUE = 1,
        RECEIVED = 2,
        READ = 3,
        EXPIRED = 4,
        UNAUTHORIZED = 5
    }
}
