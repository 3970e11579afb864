/*
 * xUnit tests that drive the helpers against real files in a per-test temp folder supplied by
 * TempFolderTest. A lock is produced by opening a FileStream with FileShare.None. The asynchronous
 * monitor is checked by polling a concurrent queue with SpinWait and a timeout. Fixed sleeps are
 * used only where the test must show that nothing happens.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Xunit;

namespace BRASATEC.Extensions.File.Core.Tests
{
    public class FileHelpersTests : TempFolderTest
    {
        //-------------------------------------------------
        [Fact]
        public void DisposableTemporaryFileRemovesBothFiles()
        {
            var tempFile = new DisposableTemporaryFile(".txt");
            // The test expects construction to leave a .tmp file under the same base name while
            // handing out a name with the requested extension, and Dispose must delete both.
            string first = Path.ChangeExtension(tempFile.FileName, ".tmp");
            System.IO.File.WriteAllText(tempFile.FileName, "data");

            Assert.EndsWith(".txt", tempFile.FileName);
            Assert.True(System.IO.File.Exists(first));

            tempFile.Dispose();

            Assert.False(System.IO.File.Exists(tempFile.FileName));
            Assert.False(System.IO.File.Exists(first));
        }

        //-------------------------------------------------
        [Theory]
        [InlineData(new byte[] { 0xEF, 0xBB, 0xBF }, false)]
        [InlineData(new byte[] { 0xEF, 0xBB, 0xBF, 0x41 }, true)]
        [InlineData(new byte[] { 0x41 }, true)]
        [InlineData(new byte[0], false)]
        [InlineData(new byte[] { 0xFF, 0xFE }, false)]
        [InlineData(new byte[] { 0xFF, 0xFE, 0x00, 0x00 }, false)]
        [InlineData(new byte[] { 0xFF, 0xFE, 0x41, 0x00 }, true)]
        public void ContainsDataSkipsByteOrderMark(byte[] content, bool expected)
        {
            string file = Path.Combine(Folder, "data.txt");
            System.IO.File.WriteAllBytes(file, content);

            // A UTF-8 mark (EF BB BF) or a UTF-16 LE mark (FF FE) alone must count as no data,
            // while any byte after the UTF-8 mark counts. After FF FE, the pair 00 00 (together
            // the UTF-32 LE mark) is still expected to be empty, but 41 00 counts as data.
            Assert.Equal(expected, FileHelpers.ContainsData(file));
        }

        //-------------------------------------------------
        [Fact]
        public void IsValidFileNameRejectsInvalidCharactersAndNull()
        {
            Assert.True(FileHelpers.IsValidFileName("report.txt"));
            // A NUL character is expected to be invalid, and null is expected to give false rather
            // than throw.
            Assert.False(FileHelpers.IsValidFileName("rep\0ort.txt"));
            Assert.False(FileHelpers.IsValidFileName(null));
        }

        //-------------------------------------------------
        [Fact]
        public void MakeFileNameCompatibleDropsInvalidCharacters()
        {
            // The expected result drops both / and NUL without putting anything in their place and
            // keeps the space, so re/port\0 1.txt becomes report 1.txt.
            Assert.Equal("report 1.txt", FileHelpers.MakeFileNameCompatible("re/port\0 1.txt"));
        }

        //-------------------------------------------------
        [Fact]
        public void IsFileOpenWhileAStreamHoldsIt()
        {
            string file = Path.Combine(Folder, "data.txt");
            System.IO.File.WriteAllText(file, "data");

            Assert.False(FileLockStatus.IsFileOpen(file, false));

            // FileShare.None on this handle makes any further open fail, and the check must report
            // that as open.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                Assert.True(FileLockStatus.IsFileOpen(file, false));

            // With the stream closed, a read-only file with no handle on it must still read as not
            // open.
            System.IO.File.SetAttributes(file, FileAttributes.ReadOnly);
            Assert.False(FileLockStatus.IsFileOpen(file, false));
        }

        //-------------------------------------------------
        [Fact]
        public void FileStatusMonitorReportsChanges()
        {
            string file = Path.Combine(Folder, "data.txt");
            System.IO.File.WriteAllText(file, "data");
            var heard = new ConcurrentQueue<bool>();
            var monitor = new FileStatusMonitor(20);

            // The first call throws: the monitor must go on all the same.
            monitor.WatchFile(file, (name, open) =>
            {
                // Count is read after the enqueue, so it equals 1 only on the first callback.
                heard.Enqueue(open);
                if (heard.Count == 1)
                    throw new IOException();
            });
            // The first report comes without any change to the file, and its open value is false,
            // as the final sequence check shows.
            Assert.True(SpinWait.SpinUntil(() => heard.Count == 1, 5000));

            // The exclusive handle must bring a report with open true, and closing it at the end
            // of the using must bring a third report with false.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                Assert.True(SpinWait.SpinUntil(() => heard.Count == 2, 5000));

            Assert.True(SpinWait.SpinUntil(() => heard.Count == 3, 5000));
            // ConcurrentQueue keeps enqueue order, so this checks the sequence closed, open,
            // closed with exactly three reports so far.
            Assert.Equal(new[] { false, true, false }, heard.ToArray());

            System.IO.File.Delete(file);
            // The sleep gives the monitor time to poll the missing file, and the assertion checks
            // that the watch does not bring the file back.
            Thread.Sleep(100);
            Assert.False(System.IO.File.Exists(file));

            monitor.UnwatchAll();
            Thread.Sleep(100);
            int count = heard.Count;
            // OpenOrCreate recreates the file and locks it for 200 ms. After UnwatchAll no report
            // may arrive, so the count must stay unchanged.
            using (new FileStream(file, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None))
                Thread.Sleep(200);

            Assert.Equal(count, heard.Count);
        }
    }
}
