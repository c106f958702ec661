/*
 * Round-trips a repetitive text and random bytes through ZIP at levels 1 and 9 and through both
 * unpackers. It then checks that bytes which are not zlib data, are cut short, or unpack beyond a
 * size limit come back as an empty array.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace LGlib.Tests
{
    public class ZlibTests
    {
        static readonly Zlib zlib = Zlib.Instance;
        /// <summary>
        /// "LGlib packs game data. " is 23 bytes, repeated 40000 times gives 920,000 bytes.
        /// </summary>
        static readonly byte[] text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("LGlib packs game data. ", 40000)));

        [Fact]
        public void ZipThenUnzipGivesBackTheBytes()
        {
            byte[] binary = new byte[100000];
            // Seed 1 gives the same 100,000 bytes on every run.
            new Random(1).NextBytes(binary);
            foreach (byte[] input in new[] { text, binary })
                foreach (int level in new[] { 1, 9 })
                    Assert.Equal(input, zlib.unZIP2(zlib.ZIP(input, level), (uint)input.Length));
            Assert.Equal(binary, zlib.unZIP(zlib.ZIP(binary, 9)));
        }

        [Fact]
        public void BytesThatAreNotZlibDataOrDoNotFitComeBackEmpty()
        {
            // Plain text lacks a valid zlib header, so even with no size hint the result is
            // expected empty.
            Assert.Empty(zlib.unZIP2(Encoding.ASCII.GetBytes("not zlib data"), 0));
            byte[] packed = zlib.ZIP(text, 9);
            // Cut short, the stream lacks its checksum.
            Assert.Empty(zlib.unZIP2(packed.Take(packed.Length - 4).ToArray(), (uint)text.Length));
            // text is 920,000 bytes: more than unZIP's 101 times the input plus 12, and than
            // zipLength 0's limit of 665,536.
            Assert.Empty(zlib.unZIP(packed));
            Assert.Empty(zlib.unZIP2(packed, 0));
        }
    }
}
