/*
 * Creates a temporary file path that is deleted when disposed, for use in a using block. The
 * constructor asks the system for a fresh temp file and, if an extension is given, also records a
 * second path with that extension. FileName hands out the last recorded path, and Dispose tries to
 * delete every recorded path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Alphaleonis.Win32.Filesystem;

namespace BRASATEC.Extensions.File.Core
{
    //=================================================
    // A temporary file that is automatically removed.
    // Use as, for instance:
    //
    // using (DisposableTemporaryFile tempFile = new DisposableTemporaryFile())
    // {
    //   string fileName = tempFile.FileName;
    //   // create the file
    //   . . .
    // }
    //
    [ExcludeFromCodeCoverage]
    public class DisposableTemporaryFile : IDisposable
    {
        /// <summary>
        /// Holds the system temp file first and, when an extension was given, the renamed path
        /// second; Dispose deletes both.
        /// </summary>
        private readonly List<string> _files;

        //-------------------------------------------------
        public DisposableTemporaryFile(string extension = null)
        {
            // GetTempFileName creates an empty file on disk, so at least this path exists once
            // construction succeeds.
            _files = new List<string> { Alphaleonis.Win32.Filesystem.Path.GetTempFileName() };
            // Only the name is changed here and no file is created; "tmp1A.tmp" with "xml" gives
            // "tmp1A.xml" for the caller to create.
            if (!string.IsNullOrEmpty(extension))
                _files.Add(Alphaleonis.Win32.Filesystem.Path.ChangeExtension(_files[0], extension));
        }

        //-------------------------------------------------
        public string FileName => _files.Last();

        //-------------------------------------------------
        public void Dispose()
        {
            // Each delete runs in its own try, so a failure on the first path still lets the
            // second path be removed.
            foreach (var item in _files)
            {
                try
                {
                    // Errors are swallowed, so Dispose never throws because a file is missing or
                    // still locked.
                    Alphaleonis.Win32.Filesystem.File.Delete(item);
                }
                catch
                {
                }
            }

            GC.SuppressFinalize(this);
        }
    }
}
