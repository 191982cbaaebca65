// Stands in for FFImageLoading.Forms.Platform.CachedImageRenderer (package FFImageLoading.Forms, Android part).
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        // Nothing to set up: CachedImage is drawn as a plain Image.
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
