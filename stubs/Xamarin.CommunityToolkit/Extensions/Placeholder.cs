// Stands in for the namespace Xamarin.CommunityToolkit.Extensions (package Xamarin.CommunityToolkit): imported by welrerio, no member used.
namespace Xamarin.CommunityToolkit.Extensions
{
    // Only here so that `using Xamarin.CommunityToolkit.Extensions;` compiles.
    internal static class Placeholder
    {
    }
}
