// Stand-in for the BASS sound library (namespace Un4seen.Bass), which NuGet does not serve and
// whose output needs a sound device: it checks and keeps the MP3 bytes, and plays them by writing
// one line to standard error. Only the members that SELSALIO calls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Un4seen.Bass
{
    public enum BASSInit { BASS_DEVICE_DEFAULT = 0 }

    public enum BASSFlag { BASS_DEFAULT = 0 }

    public static class Bass
    {
        private static bool open;
        private static int frequency;
        private static int lastHandle;
        private static readonly Dictionary<int, byte[]> streams = new Dictionary<int, byte[]>();

        public static bool BASS_Init(int device, int freq, BASSInit flags, IntPtr win)
        {
            if (open) return false;
            open = true;
            frequency = freq;
            return true;
        }

        public static int BASS_StreamCreateFile(IntPtr memory, long offset, long length, BASSFlag flags)
        {
            if (!open || length < 3) return 0;
            byte[] bytes = new byte[length];
            Marshal.Copy(new IntPtr(memory.ToInt64() + offset), bytes, 0, bytes.Length);
            bool id3 = bytes[0] == 'I' && bytes[1] == 'D' && bytes[2] == '3';
            bool frameSync = bytes[0] == 0xFF && (bytes[1] & 0xE0) == 0xE0;
            if (!id3 && !frameSync) return 0;
            streams[++lastHandle] = bytes;
            return lastHandle;
        }

        public static bool BASS_ChannelPlay(int handle, bool restart)
        {
            byte[] bytes;
            if (!streams.TryGetValue(handle, out bytes)) return false;
            Console.Error.WriteLine("BASS stand-in: plays {0} bytes of MP3 at {1} Hz", bytes.Length, frequency);
            return true;
        }

        public static bool BASS_Stop()
        {
            return open;
        }

        public static bool BASS_Free()
        {
            if (!open) return false;
            open = false;
            streams.Clear();
            return true;
        }
    }
}
