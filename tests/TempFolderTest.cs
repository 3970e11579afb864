using System;
using System.IO;

namespace BRASATEC.Extensions.File.Core.Tests
{
    // Each test gets a folder of its own under the temp folder, removed afterwards.
    public abstract class TempFolderTest : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets a fresh folder.
        /// </summary>
        protected readonly string Folder = Directory.CreateTempSubdirectory().FullName;

        //-------------------------------------------------
        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
