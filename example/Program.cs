/*
 * Packs the file named by the first argument with Zlib at level 9 and unpacks it with the original
 * length as the size. It prints both sizes and whether the round trip gave back the same bytes.
 * For image extensions it also decodes the bytes and prints their size.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using LGlib;

class Program
{
    static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: dotnet run --project example -- FILE");
            return;
        }
        byte[] bytes = SELSALIO.Instance.readBytes(args[0]);
        byte[] packed = Zlib.Instance.ZIP(bytes, 9);
        byte[] unpacked = Zlib.Instance.unZIP2(packed, (uint)bytes.Length);
        Console.WriteLine("{0} bytes, {1} packed, back equal: {2}", bytes.Length, packed.Length, bytes.SequenceEqual(unpacked));
        string type = Path.GetExtension(args[0]).TrimStart('.').ToUpper();
        // After ToUpper, both .jpg and .jpeg end up as JPEG, the upper-case name showDDS is given.
        if (type == "JPG") type = "JPEG";
        if (new[] { "DDS", "BMP", "PNG", "JPEG" }.Contains(type))
        {
            Bitmap image = SELSALIO.Instance.showDDS(bytes, type);
            Console.WriteLine("{0} image, {1} x {2}", type, image.Width, image.Height);
        }
    }
}
