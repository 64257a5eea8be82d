using System;
using System.IO;
using Xunit;

// The tests share the engine and its service, the settings and the registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MIVADOR.Tests
{
    internal static class TestFolders
    {
        public static string Create()
        {
            string folder = Path.Combine(Path.GetTempPath(), "mivador-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
