/*
 * Bitmask helpers: Contains needs every bit of flag set in flags, so a zero flag always matches.
 */
namespace welrerio.APIServices.Utils
{
    public static class FlagUtil
    {
        public static bool Contains(int flags, int flag)
        {
            return (flags & flag) == flag;
        }

        public static int Remove(int flags, int flag)
        {
            return flags & ~flag;
        }
    }
}
