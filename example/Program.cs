using System;

namespace BRASATEC.Extensions.File.Core.Example
{
    // Prints what the library says of the file given: dotnet run --project example -- FILE
    public static class Program
    {
        //-------------------------------------------------
        public static void Main(string[] args)
        {
            string fileName = args[0];

            if (System.IO.File.Exists(fileName))
            {
                Console.WriteLine("ContainsData:    " + FileHelpers.ContainsData(fileName));
                Console.WriteLine("IsFileOpen:      " + FileLockStatus.IsFileOpen(fileName, false));
            }
            else
            {
                Console.WriteLine("No such file here: ContainsData and IsFileOpen skipped");
            }

            Console.WriteLine("IsValidFileName: " + FileHelpers.IsValidFileName(fileName));
            Console.WriteLine("GetUNCPath:      " + PathHelpers.GetUNCPath(fileName));
        }
    }
}
