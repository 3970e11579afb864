/*
 * Small static checks on file names and file contents. ContainsData tells whether a file holds
 * anything beyond an optional byte-order mark. IsValidFileName checks the name and folder parts of
 * a path against the platform's invalid character sets. MakeFileNameCompatible strips every
 * character from either set out of a string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Alphaleonis.Win32.Filesystem;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Extensions.File.Core
{
    [ExcludeFromCodeCoverage]
    public static class FileHelpers
    {
        //--------------------------------------------------------
        public static bool ContainsData(string fileName)
        {
            bool result = false;
            // The length comes from this FileInfo, not from the stream, and is compared against
            // the size of whichever preamble matched.
            Alphaleonis.Win32.Filesystem.FileInfo info = new Alphaleonis.Win32.Filesystem.FileInfo(fileName);

            // void computation on opening a zero-length file
            using (FileStream reader = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Four bytes covers the longest preamble checked here; on a file shorter than four
                // bytes, the unread tail stays zero.
                var preamble = new byte[4];

                // A zero-length file reads 0 bytes, so result stays false without any preamble
                // comparison.
                if (reader.Read(preamble, 0, preamble.Length) > 0)
                {
                    var utf8 = Encoding.UTF8.GetPreamble();
                    var utf16 = Encoding.Unicode.GetPreamble();
                    var utf32 = Encoding.UTF32.GetPreamble();

                    // UTF-32 is tested before UTF-16 because the little-endian UTF-32 mark begins
                    // with the UTF-16 mark. Testing UTF-16 first would misread a UTF-32 file as
                    // UTF-16.
                    if (preamble.Take(utf8.Length).CompareTo(utf8))
                    {
                        // A file holding only the 3-byte UTF-8 mark has length 3, and 3 > 3 is
                        // false, so it counts as empty.
                        result = info.Length > utf8.Length;
                    }
                    else if (preamble.Take(utf32.Length).CompareTo(utf32))
                    {
                        // A 2-byte file holding only the UTF-16 LE mark, padded with zeros, also
                        // matches here; 2 > 4 is false, so it still counts as empty.
                        result = info.Length > utf32.Length;
                    }
                    else if (preamble.Take(utf16.Length).CompareTo(utf16))
                    {
                        result = info.Length > utf16.Length;
                    }
                    else
                    {
                        // Without a recognised mark, any non-zero length counts as data.
                        result = info.Length > 0;
                    }
                }
            }

            return result;
        }

        //--------------------------------------------------------
        public static bool IsValidFileName(string fileName)
        {
            try
            {
                // The last path segment must avoid the stricter file-name set, which includes
                // separators.
                if (Alphaleonis.Win32.Filesystem.Path.GetFileName(fileName).IndexOfAny(Alphaleonis.Win32.Filesystem.Path.GetInvalidFileNameChars()) != -1)
                    return false;

                // The folder part is checked only against the looser path set, so separators are
                // allowed there.
                if (Alphaleonis.Win32.Filesystem.Path.GetDirectoryName(fileName).IndexOfAny(Alphaleonis.Win32.Filesystem.Path.GetInvalidPathChars()) != -1)
                    return false;
    
                return true;
            }
            catch
            {
                // Any exception while splitting or scanning the path turns into false rather than
                // reaching the caller.
                return false;
            }
        }

        //--------------------------------------------------------
        public static string MakeFileNameCompatible(string text)
        {
            // Both sets are merged so the result is free of characters that are invalid in either
            // a file name or a path.
            var invalidCharacters = new HashSet<char>();

            invalidCharacters.AddRange(Alphaleonis.Win32.Filesystem.Path.GetInvalidFileNameChars());
            invalidCharacters.AddRange(Alphaleonis.Win32.Filesystem.Path.GetInvalidPathChars());

            // Characters are dropped, not replaced: "a:b?c" becomes "abc", and "dir\file" becomes
            // "dirfile".
            return new string(text.ToCharArray().Where(c => !invalidCharacters.Contains(c)).ToArray());
        }
    }
}
