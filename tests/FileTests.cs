/*
 * Checks SELSALIO's file reads and writes on temporary files. It pins down how a range read is
 * clamped at the end of the file, and what the last boolean of the writers changes: with true the
 * file is rebuilt, with false bytes are overwritten in place.
 */
using System.IO;
using System.Linq;
using Xunit;

// The stand-ins keep state, and playWmi's test takes over standard error: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LGlib.Tests
{
    public class FileTests
    {
        static readonly SELSALIO io = SELSALIO.Instance;
        static readonly byte[] hundred = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();

        static string TempFile(byte[] content)
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, content);
            return file;
        }

        [Fact]
        public void ReadBytesOfARangeIsClampedAtTheEnd()
        {
            string file = TempFile(hundred);
            Assert.Equal(hundred.Skip(10).Take(20), io.readBytes(10, 20, file));
            // From offset 90 of a 100-byte file only bytes 90 to 99 exist, so asking for 20 gives
            // 10.
            Assert.Equal(hundred.Skip(90), io.readBytes(90, 20, file));
        }

        [Fact]
        public void ReadBytesOfAWholeFile()
        {
            Assert.Equal(hundred, io.readBytes(TempFile(hundred)));
        }

        [Fact]
        public void WriteBytesTruncatesWithCoverageAndOverwritesInPlaceWithout()
        {
            string file = TempFile(hundred);
            // Without truncation, bytes 98 and 99 are overwritten and one byte is appended, giving
            // 101 bytes.
            io.writeBytes(98, new byte[] { 7, 8, 9 }, file, false);
            Assert.Equal(hundred.Take(98).Concat(new byte[] { 7, 8, 9 }), File.ReadAllBytes(file));
            io.writeBytes(2, new byte[] { 5 }, file, true);
            // With truncation the file ends after the written byte, and bytes 0 and 1, formerly 0
            // and 1, come back as zeros.
            Assert.Equal(new byte[] { 0, 0, 5 }, File.ReadAllBytes(file));
        }

        [Fact]
        public void WriteStringThenReadStringKeepsTheOldTailWithoutCoverage()
        {
            string file = TempFile(new byte[0]);
            io.writeString("abcdef", file, true);
            Assert.Equal("abcdef", io.readString(file, false));
            io.writeString("xy", file, false);
            // Only the first two characters change and the rest of the old text stays.
            Assert.Equal("xycdef", io.readString(file, false));
        }
    }
}
