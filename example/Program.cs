/*
 * Prints what the file helpers report for the path given as the first argument. The lock and
 * content checks run only for an existing file, and ContainsData runs only when IsFileOpen reports
 * no other handle. Name validity and the UNC path print in every case.
 */
using System;

namespace BRASATEC.Extensions.File.Core.Example
{
    // Prints what the library says of the file given: dotnet run --project example -- FILE
    public static class Program
    {
        //-------------------------------------------------
        public static void Main(string[] args)
        {
            // With no argument, args[0] throws IndexOutOfRangeException before anything prints.
            string fileName = args[0];

            if (!System.IO.File.Exists(fileName))
            {
                Console.WriteLine("No such file here: IsFileOpen and ContainsData skipped");
            }
            else if (FileLockStatus.IsFileOpen(fileName, false))
            {
                Console.WriteLine("IsFileOpen:      True (ContainsData skipped: another handle holds the file)");
            }
            else
            {
                Console.WriteLine("IsFileOpen:      False");
                Console.WriteLine("ContainsData:    " + FileHelpers.ContainsData(fileName));
            }

            Console.WriteLine("IsValidFileName: " + FileHelpers.IsValidFileName(fileName));
            Console.WriteLine("GetUNCPath:      " + PathHelpers.GetUNCPath(fileName));
        }
    }
}
