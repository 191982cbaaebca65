// Stands in for FFImageLoading.Forms.CachedImage (package FFImageLoading.Forms): an Image without the cache.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    // Source, Aspect and layout come from Image: Source takes a string in XAML (ImageSourceConverter)
    // and in code (ImageSource's implicit conversion).
    public class CachedImage : Image
    {
    }
}
