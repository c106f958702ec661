/*
 * Plays sound data through SELSALIO and checks, from the lines written to standard error, what
 * reached the sound layer. The MP3 test swaps Console.Error for a StringWriter. The WAVE test
 * points native file descriptor 2 at a temporary file with dup and dup2, since that output
 * bypasses Console. Wav builds a minimal PCM RIFF/WAVE image.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace LGlib.Tests
{
    public class SoundTests
    {
        static readonly SELSALIO io = SELSALIO.Instance;

        [Fact]
        public void Mp3PlayThenMp3StopPlaysEachAtItsFrequency()
        {
            // Ten bytes starting with an ID3 tag, one of the two starts BASS_StreamCreateFile
            // accepts.
            byte[] tagged = { (byte)'I', (byte)'D', (byte)'3', 4, 0, 0, 0, 0, 0, 0 };
            // 0xFF then a byte with its top three bits set is an MP3 frame sync, the other
            // accepted start.
            byte[] frame = { 0xFF, 0xFB, 0x90, 0x64, 0, 0, 0, 0 };
            TextWriter stderr = Console.Error;
            StringWriter lines = new StringWriter();
            Console.SetError(lines);
            try
            {
                GCHandle first = io.mp3Play(tagged, IntPtr.Zero);
                Assert.Same(tagged, first.Target);
                // Bass.BASS_Init returns false while already open and keeps the old frequency, so
                // the expected 22050 Hz line relies on mp3Stop releasing the device first.
                io.mp3Stop(first);
                GCHandle second = io.mp3Play(22050, frame, IntPtr.Zero);
                Assert.Same(frame, second.Target);
                io.mp3Stop(second);
                // These bytes match neither start, so no stream is made and no third line is
                // expected.
                io.mp3Stop(io.mp3Play(Encoding.ASCII.GetBytes("not an mp3"), IntPtr.Zero));
            }
            finally
            {
                Console.SetError(stderr);
            }
            // The first play, given no frequency, is expected at 44100 Hz; removing \r lets the
            // check hold for either newline.
            Assert.Equal("BASS stand-in: plays 10 bytes of MP3 at 44100 Hz\nBASS stand-in: plays 8 bytes of MP3 at 22050 Hz\n",
                lines.ToString().Replace("\r", ""));
        }

        [DllImport("libc")]
        static extern int dup(int fd);
        [DllImport("libc")]
        static extern int dup2(int fd, int fd2);

        static byte[] Wav(short channels, int rate, short bits, int length)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            // The RIFF size counts the rest of the file: 4 bytes of WAVE, 24 of the fmt chunk and
            // 8 of the data chunk header make 36, plus the samples.
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + length); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // Format 1 is PCM; bytes per second for 44100 Hz, 2 channels and 16 bits come to 44100
            // * 2 * 16 / 8 = 176400.
            w.Write(16); w.Write((short)1); w.Write(channels); w.Write(rate); w.Write(rate * channels * bits / 8);
            w.Write((short)(channels * bits / 8)); w.Write(bits);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(length); w.Write(new byte[length]);
            return stream.ToArray();
        }

        [Fact]
        public void PlayWmiPlaysAWaveImage()
        {
            // The stand-in writes to the native standard error, fd 2: it goes to a file meanwhile.
            string file = Path.GetTempFileName();
            int saved = dup(2);
            using (FileStream capture = new FileStream(file, FileMode.Create))
            {
                // On Unix this handle is the file descriptor, so fd 2 now writes to the capture
                // file.
                dup2((int)capture.SafeFileHandle.DangerousGetHandle(), 2);
                io.playWmi(Wav(1, 8000, 8, 800));
                io.playWmi(Wav(2, 44100, 16, 1764));
                io.playWmi(Encoding.ASCII.GetBytes("RIFF but not a wave image"));
                // Standard error is restored before the capture stream is closed.
                dup2(saved, 2);
            }
            Assert.Equal("winmm stand-in: plays 800 bytes of WAVE, 1 channel(s), 8000 Hz, 8 bits\n"
                + "winmm stand-in: plays 1764 bytes of WAVE, 2 channel(s), 44100 Hz, 16 bits\n", File.ReadAllText(file));
        }
    }
}
