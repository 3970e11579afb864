// Stand-in for AlphaFS (Alphaleonis.Win32.Filesystem) on machines without Windows:
// only the members that src/Core calls, each handed on to System.IO.
using System.Linq;

namespace Alphaleonis.Win32.Filesystem
{
    /// <summary>
    /// AlphaFS's CopyOptions is a flags enum with further CopyFileEx options such as Restartable.
    /// This stub defines only None and FailIfExists and has no Flags attribute.
    /// </summary>
    public enum CopyOptions
    {
        None = 0,
        FailIfExists = 1
    }

    public static class Path
    {
        //-------------------------------------------------
        public static string GetTempFileName() => System.IO.Path.GetTempFileName();

        //-------------------------------------------------
        public static string GetTempPath() => System.IO.Path.GetTempPath();

        //-------------------------------------------------
        public static string ChangeExtension(string path, string extension) => System.IO.Path.ChangeExtension(path, extension);

        //-------------------------------------------------
        public static string GetFileName(string path) => System.IO.Path.GetFileName(path);

        //-------------------------------------------------
        public static string GetDirectoryName(string path) => System.IO.Path.GetDirectoryName(path);

        //-------------------------------------------------
        public static char[] GetInvalidFileNameChars() => System.IO.Path.GetInvalidFileNameChars();

        //-------------------------------------------------
        public static char[] GetInvalidPathChars() => System.IO.Path.GetInvalidPathChars();

        //-------------------------------------------------
        public static string GetFullPath(string path) => System.IO.Path.GetFullPath(path);

        //-------------------------------------------------
        public static string GetPathRoot(string path) => System.IO.Path.GetPathRoot(path);

        //-------------------------------------------------
        public static string Combine(string path1, string path2) => System.IO.Path.Combine(path1, path2);
    }

    public static class File
    {
        //-------------------------------------------------
        public static void Delete(string path) => System.IO.File.Delete(path);
    }

    public class FileInfo
    {
        private readonly System.IO.FileInfo _info;

        //-------------------------------------------------
        public FileInfo(string fileName)
        {
            _info = new System.IO.FileInfo(fileName);
        }

        //-------------------------------------------------
        public long Length => _info.Length;

        //-------------------------------------------------
        public void Delete() => _info.Delete();
    }

    public class DirectoryInfo
    {
        private readonly System.IO.DirectoryInfo _info;

        //-------------------------------------------------
        public DirectoryInfo(string path)
        {
            _info = new System.IO.DirectoryInfo(path);
        }

        //-------------------------------------------------
        public DirectoryInfo[] GetDirectories() => _info.GetDirectories().Select(d => new DirectoryInfo(d.FullName)).ToArray();

        //-------------------------------------------------
        public FileInfo[] GetFiles() => _info.GetFiles().Select(f => new FileInfo(f.FullName)).ToArray();

        //-------------------------------------------------
        public void Delete(bool recursive) => _info.Delete(recursive);
    }

    public static class Directory
    {
        //-------------------------------------------------
        public static bool Exists(string path) => System.IO.Directory.Exists(path);

        //-------------------------------------------------
        public static void CreateDirectory(string path) => System.IO.Directory.CreateDirectory(path);

        //-------------------------------------------------
        public static void Delete(string path, bool recursive) => System.IO.Directory.Delete(path, recursive);

        //-------------------------------------------------
        public static void Copy(string sourcePath, string destinationPath, CopyOptions copyOptions)
        {
            System.IO.Directory.CreateDirectory(destinationPath);

            foreach (string file in System.IO.Directory.GetFiles(sourcePath))
                System.IO.File.Copy(file, Path.Combine(destinationPath, Path.GetFileName(file)), copyOptions != CopyOptions.FailIfExists);

            foreach (string folder in System.IO.Directory.GetDirectories(sourcePath))
                Copy(folder, Path.Combine(destinationPath, Path.GetFileName(folder)), copyOptions);
        }
    }
}
