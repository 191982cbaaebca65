using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace welrerio.Tests
{
    static class TestEnvironment
    {
        /// <summary>The app data folder (preferences, message store) is a fresh folder for this test run.</summary>
        [ModuleInitializer]
        internal static void Init()
        {
            var data = Path.Combine(Path.GetTempPath(), "welrerio-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        }
    }
}
