namespace Xamarin
{
    class Esssentials
    {
    }
}
