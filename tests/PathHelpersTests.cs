/*
 * xUnit tests for the path helpers. MakeTree builds a folder holding one file at the top and one
 * in a sub folder, which the tests then copy, empty or delete. The Windows-style path tests use
 * only literal strings, so they check text handling and never touch the disk.
 */
using System.IO;
using Xunit;

namespace BRASATEC.Extensions.File.Core.Tests
{
    public class PathHelpersTests : TempFolderTest
    {
        //-------------------------------------------------
        private string MakeTree(string name)
        {
            string root = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            System.IO.File.WriteAllText(Path.Combine(root, "a.txt"), "a");
            System.IO.File.WriteAllText(Path.Combine(root, "sub", "b.txt"), "b");
            return root;
        }

        //-------------------------------------------------
        [Fact]
        public void RelativeAndAbsolutePathsOfWindowsPaths()
        {
            // Both paths share C:\my data\, so a single .. climbs out of project, and
            // ToAbsolutePath with the same base is expected to undo it exactly.
            Assert.Equal(@"..\other files\report.txt", PathHelpers.ToRelativePath(@"C:\my data\project\", @"C:\my data\other files\report.txt"));
            Assert.Equal(@"C:\my data\other files\report.txt", PathHelpers.ToAbsolutePath(@"C:\my data\project\", @"..\other files\report.txt"));
        }

        //-------------------------------------------------
        [Fact]
        public void HasFolderContentsAndEmptyFolderContents()
        {
            string root = MakeTree("tree");

            Assert.True(PathHelpers.HasFolderContents(root));
            // A folder that does not exist is expected to give false rather than throw.
            Assert.False(PathHelpers.HasFolderContents(Path.Combine(Folder, "missing")));

            // Emptying must remove the file and the sub folder with its content but keep the root
            // folder itself.
            PathHelpers.EmptyFolderContents(root);

            Assert.True(Directory.Exists(root));
            Assert.Empty(Directory.GetFileSystemEntries(root));
        }

        //-------------------------------------------------
        [Fact]
        public void GetUniqueTempFolderMakesANewFolderEachCall()
        {
            string first = PathHelpers.GetUniqueTempFolder();
            string second = PathHelpers.GetUniqueTempFolder();

            Assert.True(Directory.Exists(first) && Directory.Exists(second));
            Assert.NotEqual(first, second);

            // Non-recursive Directory.Delete throws on a folder with entries, so these calls
            // succeed only if the helper left both folders empty.
            Directory.Delete(first);
            Directory.Delete(second);
        }

        //-------------------------------------------------
        [Fact]
        public void CopyFolderCopiesTreeAndOverwritesOnlyWhenAsked()
        {
            string source = MakeTree("source");
            string destination = Path.Combine(Folder, "destination");
            string copied = Path.Combine(destination, "sub", "b.txt");

            // The destination does not exist yet, and the copy is expected to create it with the
            // whole tree.
            PathHelpers.CopyFolder(source, destination, false);
            Assert.Equal("a", System.IO.File.ReadAllText(Path.Combine(destination, "a.txt")));
            Assert.Equal("b", System.IO.File.ReadAllText(copied));

            System.IO.File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "changed");
            // With overwrite false, the existing sub\b.txt must make the copy throw an IOException
            // or a subclass of it.
            Assert.ThrowsAny<IOException>(() => PathHelpers.CopyFolder(source, destination, false));

            // With overwrite true, the changed source file must replace the earlier copy.
            PathHelpers.CopyFolder(source, destination, true);
            Assert.Equal("changed", System.IO.File.ReadAllText(copied));
        }

        //-------------------------------------------------
        [Fact]
        public void TryDeleteDirectoryRemovesANestedFolder()
        {
            string root = MakeTree("tree");

            Assert.True(PathHelpers.TryDeleteDirectory(root));
            Assert.False(Directory.Exists(root));
            // A second attempt on the removed folder must return false rather than throw.
            Assert.False(PathHelpers.TryDeleteDirectory(root));
        }

        //-------------------------------------------------
        [Fact]
        public void GetUNCPathKeepsAPathOnADriveThatIsNotMapped()
        {
            // The drive letter Z: is assumed unmapped, so the path is expected back unchanged.
            Assert.Equal(@"Z:\data\report.txt", PathHelpers.GetUNCPath(@"Z:\data\report.txt"));
        }

        //-------------------------------------------------
        [Fact]
        public void ToLongPathAddsThePrefixOnce()
        {
            // Calling ToLongPath on its own result must not add the \\?\ prefix a second time.
            Assert.Equal(@"\\?\C:\data", PathHelpers.ToLongPath(PathHelpers.ToLongPath(@"C:\data")));
        }
    }
}
