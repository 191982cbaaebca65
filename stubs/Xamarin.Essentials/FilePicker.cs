// Stand-in for Xamarin.Essentials: FilePicker; on a device the system picker answers, here the host answers the pending request.
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }
    }

    public static class FilePicker
    {
        /// <summary>The open pick request, or null when no picker is shown.</summary>
        public static TaskCompletionSource<FileResult> Pending { get; private set; }

        public static Task<FileResult> PickAsync()
        {
            Pending = new TaskCompletionSource<FileResult>();
            return Pending.Task;
        }

        /// <summary>Answers the open request with the file at path, or with null (cancelled) when path is null.</summary>
        public static void Answer(string path)
        {
            var pending = Pending;
            Pending = null;
            pending?.SetResult(path == null ? null : new FileResult(path));
        }
    }
}
