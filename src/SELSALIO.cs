/*
 * Wraps several native facilities behind one lazily created shared object: file byte and text I/O,
 * access to another process's memory through kernel32, sound playback through BASS and winmm, and
 * image decoding through FreeImage. For process memory, fProcess turns a process name into an
 * opened handle, which mRead and mWrite then take as their first argument. Each handle returned by
 * mp3Play must later be passed to mp3Stop. playWmi keeps the last played sound pinned in a field
 * until the next call replaces it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Un4seen.Bass;
using FreeImageAPI;
using System.IO;
using System.Diagnostics;
namespace LGlib
{
    public class SELSALIO
    {
        /// <summary>
        /// Access mask that fProcess passes to OpenProcess.
        /// </summary>
        const int PROCESS_ALL_ACCESS = 0x1F0FFF;
        const int PROCESS_VM_READ = 0x10;
        const int PROCESS_VM_WRITE = 0x20;
        /// <summary>
        /// Holds the single object that Instance creates on first access.
        /// </summary>
        private static SELSALIO instance;
        /// <summary>
        /// Pinned handle of the sound last given to playWmi; it is unallocated until the first
        /// call.
        /// </summary>
        private GCHandle _hGCWav;
        #region kernel32.dll support
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        static extern int OpenProcess(int dwDesiredAccess, int bInheritHandle, int dwProcessId);//获得进程句柄
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        static extern int ReadProcessMemory(int hProcess, int lpBaseAddress, byte[] lpBuffer, int nSize, ref int lpNumberOfBytesWritten);
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        static extern int WriteProcessMemory(int hProcess, int lpBaseAddress, byte[] lpBuffer, int nSize, ref int lpNumberOfBytesWritten);
        #endregion

        #region winmm
        /// <summary>
        /// Binds PlaySoundA so that a byte array can be passed as the sound data, with the module
        /// handle set to 0.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "PlaySoundA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int PlaySoundData(byte[] lpData, Int32 hModule, int dwFlags);
        #endregion
        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private SELSALIO()
        {

        }

        public static SELSALIO Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SELSALIO();
                }
                return instance;
            }

        }
        /// <summary>
        /// 读取文件指定开始位置和长度
        /// </summary>
        /// <param name="start"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] readBytes(long start, int length, string file)
        {
            byte[] result = new byte[length];
            // FileMode.Open requires the file to exist; otherwise the constructor throws.
            FileStream fStream = new FileStream(file, FileMode.Open);
            // Clamps a range that reaches or passes the end of the file. For example, a 100-byte
            // file with start 90 and length 20 gives length 10. A start past the end makes length
            // negative, which ReadBytes rejects with an exception.
            if (fStream.Length <= start + length) length = (int)(fStream.Length - start);
            BinaryReader br = new BinaryReader(fStream);
            br.BaseStream.Seek(start, System.IO.SeekOrigin.Begin);
            result = br.ReadBytes(length);
            fStream.Flush();
            br.Close();
            fStream.Close();
            return result;
        }

        /// <summary>
        /// 读取整个文件
        /// </summary>
        /// <returns></returns>
        public byte[] readBytes(string file)
        {
            // Reads the whole file into one array.
            return File.ReadAllBytes(file);
        }

        /// <summary>
        /// 写入一定长度的bytes
        /// </summary>
        /// <param name="start"></param>
        /// <param name="bytes"></param>
        /// <param name="file"></param>
        public void writeBytes(long start, byte[] bytes, string file, bool coverage)
        {
            FileStream fStream = null;
            // With coverage true, Create makes a new file or empties an existing one. With
            // coverage false, Open needs an existing file and overwrites it in place without
            // truncating, so bytes past the written range remain.
            if (coverage)
            {
                fStream = new FileStream(file, FileMode.Create);
            }
            else
            {
                fStream = new FileStream(file, FileMode.Open);
            }
            BinaryWriter bw = new BinaryWriter(fStream);
            // Seeking beyond the current end and writing there extends the file.
            bw.BaseStream.Seek(start, System.IO.SeekOrigin.Begin);
            bw.Write(bytes, 0, bytes.Length);
            bw.Flush();
            bw.Close();
            fStream.Close();
        }

        /// <summary>
        /// StreamWriter encodes as UTF-8 by default. With coverage false, writing starts at offset
        /// 0, and any longer old content stays after the new text.
        /// </summary>
        public void writeString(string str, string file, bool coverage)
        {
            FileStream fStream = null;
            if (coverage)
            {
                fStream = new FileStream(file, FileMode.Create);
            }
            else
            {
                fStream = new FileStream(file, FileMode.Open);
            }
            StreamWriter sw = new StreamWriter(fStream);
            sw.Write(str);
            sw.Flush();
            sw.Close();
            fStream.Close();
        }

        public string readString(string file, bool coverage)
        {
            string result = null;
            // StreamReader detects the encoding from a byte order mark and otherwise reads as
            // UTF-8.
            FileStream fStream = new FileStream(file, FileMode.Open);
            StreamReader sr = new StreamReader(fStream);
            result = sr.ReadToEnd();
            fStream.Flush();
            sr.Close();
            fStream.Close();
            return result;
        }
        /// <summary>
        /// 读内存
        /// </summary>
        /// <param name="processInt"></param>
        /// <param name="Address"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public int mRead(int processInt, int Address, ref byte[] bytes)
        {
            int result = 0;
            // The whole array is read, so its length sets the count; the array is filled in place.
            // The returned value is the byte count the call reports, starting from 0.
            ReadProcessMemory(processInt, Address, bytes, bytes.Length, ref result);
            return result;
        }
        /// <summary>
        /// 写内存
        /// </summary>
        /// <param name="processInt"></param>
        /// <param name="Address"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public int mWrite(int processInt, int Address, byte[] bytes)
        {
            int result = 0;
            // Writes all of bytes at Address and returns the reported count of bytes written.
            WriteProcessMemory(processInt, Address, bytes, bytes.Length, ref result);
            return result;

        }
        /// <summary>
        /// 查找进程，如果返回-1，则没有找到
        /// </summary>
        /// <param name="Pname"></param>
        /// <returns></returns>
        public int fProcess(string Pname)
        {
            // Returns -1 when no process matches or the matching process has Id 0.
            int result = -1;
            int processId = 0;
            foreach (Process p in Process.GetProcesses())
            {
                // Compares names case-insensitively by uppercasing both; the first match in
                // enumeration order wins.
                if (p.ProcessName.ToUpper() == Pname.ToUpper())
                {
                    processId = p.Id;
                    break;
                }
            }
            if (processId != 0)
            {
                // OpenProcess returns 0 on failure, so a found process can still yield 0 rather
                // than -1.
                result =  OpenProcess(PROCESS_ALL_ACCESS, 0, processId);
            }
            return result;
        }
        #region bass
        /// <summary>
        /// 播放mp3
        /// </summary>
        /// <param name="Pinlv">播放频率</param>
        /// <param name="soundBytes">音乐bytes</param>
        /// <param name="handle"></param>
        /// <returns></returns>
        public GCHandle mp3Play(int Pinlv, byte[] soundBytes, IntPtr handle)
        {
            // Initialises BASS on the default device (-1) at the given frequency on every call.
            Bass.BASS_Init(-1, Pinlv, BASSInit.BASS_DEVICE_DEFAULT, handle);
            // Pins the array so BASS can read from its fixed address while the stream plays. The
            // caller owns the handle and must pass it to mp3Stop to release it.
            GCHandle _hGCFile = GCHandle.Alloc(soundBytes, GCHandleType.Pinned);
            //  声明文件流
            int stream = Bass.BASS_StreamCreateFile(_hGCFile.AddrOfPinnedObject(), 0, soundBytes.LongLength, BASSFlag.BASS_DEFAULT);
            // 开始 Play
            Bass.BASS_ChannelPlay(stream, false);//播放
            return _hGCFile;
        }
        public GCHandle mp3Play(byte[] soundBytes, IntPtr handle)
        {
            // Uses 44,100 Hz when no frequency is given.
            return mp3Play(44100, soundBytes, handle);
        }
        public void mp3Stop(GCHandle _hGCFile)
        {
            _hGCFile.Free();
            // BASS_Stop and BASS_Free act on the whole BASS instance, so all of its streams end. A
            // later mp3Play initialises BASS again.
            Bass.BASS_Stop();
            // 释放
            Bass.BASS_Free();
        }
        #endregion
        #region windl
        public void playWmi(byte[] soundBytes)
        {
            // Flags 5 play asynchronously from memory: the bytes stay pinned until the next sound
            // replaces them.
            GCHandle previous = _hGCWav;
            _hGCWav = GCHandle.Alloc(soundBytes, GCHandleType.Pinned);
            PlaySoundData(soundBytes, 0, 5);
            // The old pin is released only after PlaySoundData has replaced the playing sound, so
            // its buffer is not freed while still in use. IsAllocated is false on the first call.
            if (previous.IsAllocated) previous.Free();
        }
        #endregion
        #region FreeImage
        /// <summary>
        /// 显示dds
        /// </summary>
        /// <param name="img"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public System.Drawing.Bitmap showDDS(byte[] img, string type)
        {
            // Copies the managed bytes into unmanaged memory, which FreeImage then reads as an
            // in-memory file.
            IntPtr pt = Marshal.AllocHGlobal(img.Length);
            Marshal.Copy(img, 0, pt, img.Length);
            FIMEMORY fiMemory = FreeImage.OpenMemory(pt, (uint)img.Length);
            MemoryStream workStream = new MemoryStream();
            FIBITMAP dib = FIBITMAP.Zero;
            // The type match is case-sensitive. Any type other than the four listed leaves dib as
            // FIBITMAP.Zero.
            if ("DDS".Equals(type))
            {
                dib = FreeImage.LoadFromMemory(FREE_IMAGE_FORMAT.FIF_DDS, fiMemory, 0);
            }
            else if ("BMP".Equals(type))
            {
                dib = FreeImage.LoadFromMemory(FREE_IMAGE_FORMAT.FIF_BMP, fiMemory, 0);
            }
            else if ("PNG".Equals(type))
            {
                dib = FreeImage.LoadFromMemory(FREE_IMAGE_FORMAT.FIF_PNG, fiMemory, 0);
            }
            else if ("JPEG".Equals(type))
            {
                dib = FreeImage.LoadFromMemory(FREE_IMAGE_FORMAT.FIF_JPEG, fiMemory, 0);
            }
            // The Bitmap is taken before the native buffer, stream and dib are released below,
            // which they are when GetBitmap throws too.
            System.Drawing.Bitmap result = null;
            try
            {
                result = FreeImage.GetBitmap(dib);
            }
            finally
            {
                workStream.Dispose();
                FreeImage.CloseMemory(fiMemory);
                Marshal.FreeHGlobal(pt);
                FreeImage.Unload(dib);
            }
            return result;
        }
        #endregion
    }
}
