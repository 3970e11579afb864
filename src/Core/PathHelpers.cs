/*
 * Path utilities built on the long-path-aware filesystem library plus a native call for mapped
 * drives. Relative and absolute conversions go through Uri and then turn URI text back into
 * backslash paths by undoing a few escapes. The folder helpers test, empty, copy, create and
 * delete directories. GetUNCPath resolves a mapped drive letter to its network share.
 * TryDeleteDirectory retries deletion and waits until the folder is really gone.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Path = Alphaleonis.Win32.Filesystem.Path;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using File = Alphaleonis.Win32.Filesystem.File;
using DirectoryInfo = Alphaleonis.Win32.Filesystem.DirectoryInfo;
using FileInfo = Alphaleonis.Win32.Filesystem.FileInfo;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;

namespace BRASATEC.Extensions.File.Core
{
    [ExcludeFromCodeCoverage]
    public class PathHelpers
    {
        /// <summary>
        /// Native call that returns the remote name behind a local drive name such as "Z:"; it
        /// returns 0 on success and fills remoteName up to length characters.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int WNetGetConnection(
            [MarshalAs(UnmanagedType.LPTStr)] string localname,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
            ref int length);

        //---------------------------------------------
        public static string ToRelativePath(string sourcePath, string filePath)
        {
            // Uri treats a source path without a trailing separator as a file, so "C:\a\b" with
            // "C:\a\b\c.txt" gives "b\c.txt", while "C:\a\b\" gives "c.txt".
            Uri sourceUri = new Uri(sourcePath);
            Uri fileUri = new Uri(filePath);

            // Only encoded slashes and spaces are unescaped; other percent-escapes stay in the
            // result.
            return sourceUri.MakeRelativeUri(fileUri).OriginalString
                .Replace("%2f", "/")
                .Replace("%2F", "/")
                .Replace("%20", " ")
                .Replace('/', '\\');
        }

        //---------------------------------------------
        public static string ToAbsolutePath(string sourcePath, string filePath)
        {
            Uri filePathUri = new Uri(new Uri(sourcePath), filePath);

            return filePathUri.GetComponents(
                UriComponents.AbsoluteUri, UriFormat.SafeUnescaped)
                .Replace("file:///", "").Replace("file:", "")
                .Replace("%2f", "/")
                .Replace("%2F", "/")
                .Replace("%20", " ")
                .Replace('/', '\\');
        }

        //---------------------------------------------
        public static bool HasFolderContents(string path)
        {
            // A missing folder counts as having no contents instead of throwing.
            if (!Directory.Exists(path))
                return false;

            DirectoryInfo dirInfo = new DirectoryInfo(path);

            return dirInfo.GetDirectories()?.Any() == true || dirInfo.GetFiles()?.Any() == true;
        }

        //---------------------------------------------
        public static void EmptyFolderContents(string path)
        {
            // Files are deleted first, then each subfolder recursively; the folder itself is kept.
            DirectoryInfo dirInfo = new DirectoryInfo(path);

            foreach (FileInfo fileInfo in dirInfo.GetFiles())
                fileInfo.Delete();

            foreach (DirectoryInfo subDirInfo in dirInfo.GetDirectories())
                subDirInfo.Delete(true);
        }

        //---------------------------------------------
        public static string GetUNCPath(string originalPath)
        {
            // Buffer size is given in characters and passed by reference to the native call.
            StringBuilder sb = new StringBuilder(512);
            int size = sb.Capacity;

            // Only paths that begin with a drive letter and a colon and are longer than two
            // characters are looked up; "C:" alone or a UNC path is returned unchanged.
            if (originalPath.Length > 2 && originalPath[1] == ':')
            {
                char c = originalPath[0];

                if (('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z'))
                {
                    int error = WNetGetConnection(originalPath.Substring(0, 2),
                        sb, ref size);

                    // A nonzero code, for example for a local drive that is not mapped, falls
                    // through and returns the input path.
                    if (error == 0)
                    {
                        // The root is cut off the full path: "Z:\docs\a.txt" leaves "docs\a.txt",
                        // and with Z: mapped to "\\srv\share" the result is
                        // "\\srv\share\docs\a.txt".
                        string path = Path.GetFullPath(originalPath)
                            .Substring(Path.GetPathRoot(originalPath).Length);

                        return Path.Combine(sb.ToString().TrimEnd(), path);
                    }
                }
            }

            return originalPath;
        }

        //---------------------------------------------
        public static string ToLongPath(string originalPath)
        {
            // The prefix is added at most once, so calling this twice gives the same result.
            if (originalPath.StartsWith(@"\\?\"))
                return originalPath;
            else
                return @"\\?\" + originalPath;
        }

        //---------------------------------------------
        public static string GetUniqueTempFolder()
        {
            // A new GUID names the folder, so repeated calls never collide; the caller must delete
            // the folder.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            Directory.CreateDirectory(folder);

            return folder;
        }

        //---------------------------------------------
        public static void CopyFolder(string source, string destination, bool overwrite)
        {
            // With overwrite false, the copy fails when a destination file already exists instead
            // of replacing it.
            Directory.Copy(source, destination,
                overwrite ? Alphaleonis.Win32.Filesystem.CopyOptions.None : Alphaleonis.Win32.Filesystem.CopyOptions.FailIfExists);
        }

        //---------------------------------------------
        public static bool TryDeleteDirectory(string path, bool recursive = true)
        {
            // Gives up to 5 attempts; a thrown exception is logged and the next attempt starts at
            // once, with no pause.
            int retryAttempts = 5;                  // Number of times to retry deletion
            int maxTimeout = 1000;                  // Maximum wait time in milliseconds
            int waitInterval = 100;                 // Interval between checks

            for (int attempt = 0; attempt < retryAttempts; attempt++)
            {
                try
                {
                    Directory.Delete(path, recursive);

                    //Ensure folder deletion is completed before returning
                    int elapsed = 0;

                    // Deletion can stay pending while other handles are open, so Exists is polled;
                    // the <= test allows 11 sleeps, about 1100 ms per attempt.
                    while (Directory.Exists(path) && elapsed <= maxTimeout)
                    {
                        Thread.Sleep(waitInterval);
                        elapsed += waitInterval;
                    }

                    // If the folder still exists after polling, the loop makes another delete
                    // attempt.
                    if (!Directory.Exists(path))
                        return true;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("TryDeleteDirectory failed: {0}", ex));
                }
            }

            // Reached only after all five attempts leave the folder in place or throw.
            return false;
        }
    }
}
