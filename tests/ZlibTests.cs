using System;
using System.Linq;
using System.Text;
using Xunit;

namespace LGlib.Tests
{
    public class ZlibTests
    {
        static readonly Zlib zlib = Zlib.Instance;

        [Fact]
        public void ZipThenUnzipGivesBackTheBytes()
        {
            byte[] text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("LGlib packs game data. ", 40000)));
            byte[] binary = new byte[100000];
            new Random(1).NextBytes(binary);
            foreach (byte[] input in new[] { text, binary })
                foreach (int level in new[] { 1, 9 })
                    Assert.Equal(input, zlib.unZIP2(zlib.ZIP(input, level), (uint)input.Length));
            Assert.Equal(binary, zlib.unZIP(zlib.ZIP(binary, 9)));
            // text is 920,000 bytes: zipLength 0 stops at its own limit of 665,536.
            Assert.Equal(text.Take(665536), zlib.unZIP2(zlib.ZIP(text, 9), 0));
        }

        [Fact]
        public void BytesThatAreNotZlibDataComeBackEmpty()
        {
            Assert.Empty(zlib.unZIP2(Encoding.ASCII.GetBytes("not zlib data"), 0));
        }
    }
}
