// Stand-in for the FreeImage .NET wrapper (namespace FreeImageAPI), which NuGet does not serve:
// only the members that SELSALIO.showDDS calls, each handed on to Debian's FreeImage library.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace FreeImageAPI
{
    public enum FREE_IMAGE_FORMAT { FIF_BMP = 0, FIF_JPEG = 2, FIF_PNG = 13, FIF_DDS = 24 }

    public struct FIMEMORY { public IntPtr Data; }

    public struct FIBITMAP
    {
        public IntPtr Data;
        public static readonly FIBITMAP Zero;
    }

    public static class FreeImage
    {
        const string Library = "libfreeimage.so.3";

        [DllImport(Library, EntryPoint = "FreeImage_OpenMemory")]
        public static extern FIMEMORY OpenMemory(IntPtr data, uint size_in_bytes);
        [DllImport(Library, EntryPoint = "FreeImage_LoadFromMemory")]
        public static extern FIBITMAP LoadFromMemory(FREE_IMAGE_FORMAT fif, FIMEMORY stream, int flags);
        [DllImport(Library, EntryPoint = "FreeImage_CloseMemory")]
        public static extern void CloseMemory(FIMEMORY stream);
        [DllImport(Library, EntryPoint = "FreeImage_Unload")]
        public static extern void Unload(FIBITMAP dib);
        [DllImport(Library)]
        static extern FIBITMAP FreeImage_ConvertTo32Bits(FIBITMAP dib);
        [DllImport(Library)]
        static extern int FreeImage_GetWidth(FIBITMAP dib);
        [DllImport(Library)]
        static extern int FreeImage_GetHeight(FIBITMAP dib);
        [DllImport(Library)]
        static extern IntPtr FreeImage_GetScanLine(FIBITMAP dib, int scanline);

        /// <summary>
        /// A new 32-bit Bitmap with the image's pixels, top row first (FreeImage keeps rows
        /// bottom-up).
        /// </summary>
        public static Bitmap GetBitmap(FIBITMAP dib)
        {
            if (dib.Data == IntPtr.Zero) throw new ArgumentNullException("dib");
            // The result is always 32-bit ARGB here, through FreeImage_ConvertTo32Bits, whereas
            // the wrapper's GetBitmap keeps the image's own bit depth.
            FIBITMAP copy = FreeImage_ConvertTo32Bits(dib);
            int width = FreeImage_GetWidth(copy), height = FreeImage_GetHeight(copy);
            Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            byte[] row = new byte[width * 4];
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(FreeImage_GetScanLine(copy, height - 1 - y), row, 0, row.Length);
                Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row.Length);
            }
            result.UnlockBits(data);
            Unload(copy);
            return result;
        }
    }
}
