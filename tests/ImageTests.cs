/*
 * Checks that showDDS turns DDS, BMP, PNG and JPEG bytes of one known 48 x 32 picture of six
 * coloured blocks into a Bitmap of that size and those colours. It also checks that an unknown or
 * lower-case type name throws. Encode draws the picture with System.Drawing and saves it in a
 * format. Dds writes the same pixels as an uncompressed DDS by hand.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace LGlib.Tests
{
    public class ImageTests
    {
        static readonly SELSALIO io = SELSALIO.Instance;
        // 48 x 32 pixels in blocks of 16 x 16, wide enough for JPEG to keep their colours.
        static readonly Color[,] blocks =
        {
            { Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 0, 255) },
            { Color.FromArgb(255, 255, 255), Color.FromArgb(0, 0, 0), Color.FromArgb(200, 100, 50) },
        };

        static byte[] Encode(ImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(48, 32))
            using (MemoryStream stream = new MemoryStream())
            {
                for (int y = 0; y < 32; y++)
                    for (int x = 0; x < 48; x++) bitmap.SetPixel(x, y, blocks[y / 16, x / 16]);
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }

        // An uncompressed 32-bit DDS: a 128-byte header, then BGRA pixels, top row first.
        static byte[] Dds()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            // DDS header fields in order: magic, header size 124, flags, height 32, width 48, then
            // a pitch of 48 * 4 = 192 bytes per row.
            w.Write(0x20534444); w.Write(124); w.Write(0x100F); w.Write(32); w.Write(48); w.Write(48 * 4);
            // Depth, mipmap count and eleven reserved values, 13 four-byte fields that stay zero.
            w.Write(new byte[4 * 13]);
            // Pixel format block: its size 32, flags for RGB with alpha, no FourCC (uncompressed),
            // 32 bits per pixel.
            w.Write(32); w.Write(0x41); w.Write(0); w.Write(32);
            // Channel masks for red, green, blue and alpha; unchecked is needed because 0xFF000000
            // exceeds int.MaxValue.
            w.Write(0xFF0000); w.Write(0xFF00); w.Write(0xFF); w.Write(unchecked((int)0xFF000000));
            // Caps flagging a texture, then 16 zero bytes, which closes the 128-byte header.
            w.Write(0x1000); w.Write(new byte[16]);
            for (int y = 0; y < 32; y++)
                for (int x = 0; x < 48; x++) w.Write(blocks[y / 16, x / 16].ToArgb());
            return stream.ToArray();
        }

        [Fact]
        public void ShowDdsDecodesEachFormat()
        {
            // Item3 is the allowed difference per colour channel: 0 for the lossless formats, 16
            // for JPEG.
            foreach (var image in new[] { Tuple.Create("DDS", Dds(), 0), Tuple.Create("BMP", Encode(ImageFormat.Bmp), 0),
                Tuple.Create("PNG", Encode(ImageFormat.Png), 0), Tuple.Create("JPEG", Encode(ImageFormat.Jpeg), 16) })
            {
                Bitmap bitmap = io.showDDS(image.Item2, image.Item1);
                Assert.Equal(new Size(48, 32), bitmap.Size);
                // Every pixel of the lossless formats, the centre of each block of the JPEG.
                for (int y = 0; y < 32; y++)
                    for (int x = 0; x < 48; x++)
                    {
                        // For JPEG only pixels at 8 within a block are checked, such as (8,8) and
                        // (24,8), six in all, away from block edges.
                        if (image.Item3 > 0 && (x % 16 != 8 || y % 16 != 8)) continue;
                        Color want = blocks[y / 16, x / 16], got = bitmap.GetPixel(x, y);
                        Assert.True(Math.Abs(want.R - got.R) <= image.Item3 && Math.Abs(want.G - got.G) <= image.Item3
                            && Math.Abs(want.B - got.B) <= image.Item3, image.Item1 + " at " + x + "," + y + ": " + got);
                    }
            }
        }

        [Fact]
        public void ShowDdsThrowsForAnUnknownType()
        {
            byte[] png = Encode(ImageFormat.Png);
            Assert.Throws<ArgumentNullException>(() => io.showDDS(png, "GIF"));
            Assert.Throws<ArgumentNullException>(() => io.showDDS(png, "png"));
        }
    }
}
