// Stand-in for Mono.Android: Android.OS (Bundle, Build, Environment), Android.Runtime, Android.Manifest, Java.Lang, Java.IO.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle b) { PutAll(b); }
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public ICollection<string> KeySet() => values.Keys;
        /// <summary>
        /// A null bundle is ignored here; Android's Bundle.putAll throws on null.
        /// </summary>
        public void PutAll(Bundle b) { if (b != null) foreach (var kv in b.values) values[kv.Key] = kv.Value; }
        public int Size() => values.Count;
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33, UpsideDownCake = 34 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The API level; a test may set it (default 33).</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>
        /// A real folder: for Downloads the env var ANDROID_DOWNLOADS, else LocalApplicationData/Downloads;
        /// other kinds LocalApplicationData/KIND. The folder is created.
        /// </summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var root = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.LocalApplicationData, global::System.Environment.SpecialFolderOption.Create);
            if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
            var env = type == DirectoryDownloads ? global::System.Environment.GetEnvironmentVariable("ANDROID_DOWNLOADS") : null;
            var path = !string.IsNullOrEmpty(env) ? env : Path.Combine(root, type == DirectoryDownloads ? "Downloads" : type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(Path.GetFullPath(path));
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Resource ids are fixed here: nothing to update.</summary>
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Java.Lang
{
    public interface ICharSequence { }

    public sealed class String : ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }
}

namespace Java.IO
{
    public class File
    {
        /// <summary>
        /// AbsolutePath gives the path back as passed, even a relative one; java.io.File resolves a
        /// relative path against the working directory.
        /// </summary>
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
    }
}
