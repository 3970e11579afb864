/*
 * Tells whether a file is held open elsewhere by trying to open it with no sharing allowed.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace BRASATEC.Extensions.File.Core
{
    [ExcludeFromCodeCoverage]
    public static class FileLockStatus
    {
        public static bool IsFileOpen(string fileName, bool ignoreCurrentProcess)
        {
            if (ignoreCurrentProcess)
            {
                // When ignoreCurrentProcess is set, a file loaded as a module of this process,
                // compared case-insensitively, is reported as not open, without opening it.
                foreach (ProcessModule module in Process.GetCurrentProcess().Modules)
                {
                    if (string.Compare(module.FileName, fileName, true) == 0)
                        return false;
                }
            }

            try
            {
                // FileShare.None fails if any other handle is open, and that failure is treated as
                // "open".
                using (FileStream stream = new FileStream(fileName, FileMode.Open,
                    FileAccess.Read, FileShare.None))
                {
                    stream.ReadByte();
                    return false;
                }
            }
            catch (IOException)
            {
                // FileNotFoundException derives from IOException, so a missing file also reports
                // true here. Other exception types, such as access denied, propagate.
                return true;
            }
        }
    }
}
