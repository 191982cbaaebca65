/*
 * Declares an empty internal class with no members.
 */
namespace Xamarin
{
    class Esssentials
    {
    }
}
