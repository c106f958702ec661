using System;
using System.Runtime.InteropServices;

namespace LGlib
{
    public class Zlib
    {
        private static Zlib instance;

        /// <summary>
        /// Values match zlib's return codes, except Exception_Raised.
        /// </summary>
        public enum enumzLibResult : int
        {
            Exception_Raised = -9,
            Z_BUF_ERROR = -5,
            Z_DATA_ERROR = -3,
            Z_ERRNO = -1,
            Z_MEM_ERROR = -4,
            Z_NEED_DICT = 2,
            Z_OK = 0,
            Z_STREAM_END = 1,
            Z_STREAM_ERROR = -2,
            Z_VERSION_ERROR = -6
        }

        /// <summary>
        /// 解压缩
        /// </summary>
        /// <param name="bySource">解压缩前的数据</param>
        /// <returns>解压缩后的数据</returns>
        public byte[] unZIP(byte[] bySource)
        {
            // Sizes the output at 101 times the input plus 12. For example, 1,000 bytes gives
            // 101,012. Data that inflates beyond that does not fit and, like any other failure,
            // comes back empty. Inputs above about 21 MB overflow the int size.
            byte[] byDest = new byte[bySource.Length + bySource.Length * 100 + 12];
            try
            {
                Int32 outSize = byDest.Length;
                int result = uncompress(byDest, ref outSize, bySource, bySource.Length);
                Array.Resize(ref byDest, result == (int)enumzLibResult.Z_OK ? outSize : 0);
            }
            catch (Exception)
            {
                byDest = new byte[0];
            }
            return byDest;
        }
        /// <summary>
        /// 解压缩，数据最大长度可以自定义
        /// </summary>
        /// <param name="bySource"></param>
        /// <returns></returns>
        public byte[] unZIP2(byte[] bySource, uint zipLength)
        {
            // A zipLength of 0 falls back to a 665,536-byte output limit. Data that does not fit,
            // like any other failure, comes back empty.
            if (zipLength == 0) zipLength = 665536;
            byte[] byDest = new byte[zipLength];
            try
            {
                Int32 outSize = byDest.Length;
                int result = uncompress(byDest, ref outSize, bySource, bySource.Length);
                Array.Resize(ref byDest, result == (int)enumzLibResult.Z_OK ? outSize : 0);
            }
            catch (Exception)
            {
                byDest = new byte[0];
            }
            return byDest;
        }

        /// <summary>
        /// 压缩。  
        /// </summary>
        /// <param name="bySource">原始Byte[] 数组</param>
        public byte[] ZIP(byte[] bySource, int lv)
        {
            byte[] byDest = null;
            try
            {
                Int32 srcLen = bySource.Length;
                // Reserves the input size plus 1% plus 12 bytes. For example, 1,000 bytes gives
                // 1,022.
                byDest = new byte[Convert.ToInt32((srcLen + (srcLen) * 0.01) + 12)];
                Int32 outSize = byDest.Length;
                // lv is passed straight to zlib as the compression level.
                compress2(byDest, ref outSize, bySource, bySource.Length, lv);
                Array.Resize(ref byDest, outSize);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                byDest = null;
            }
            // Returns null if an exception occurs.
            return byDest;
        }

        #region zlib Support
        [DllImport("zlib1.dll")]
        static extern int compress2(byte[] dest, ref int destLen, byte[] src, int srcLen, int Level);

        [DllImport("kernel32", EntryPoint = "RtlMoveMemory", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        static extern void CopyMemory(ref byte Destination, ref byte source, int Length);

        [DllImport("zlib1.dll")]
        static extern int uncompress(byte[] dest, ref int destLen, byte[] src, int srcLen);
        #endregion

        private Zlib()
        {

        }

        public static Zlib Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Zlib();
                }
                return instance;
            }

        }
    }

}
