/*
 * Platform hook that returns the path of the downloads folder.
 */
namespace welrerio.Views
{
    public interface IFileSystemHelper
    {
        string GetDownloadsFolderPath();
    }
}
