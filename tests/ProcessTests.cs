/*
 * Starts a helper program named game from the test output folder. Its first output line holds a
 * hex address and a text. The test finds the program by name with fProcess, reads the text at that
 * address with mRead and overwrites it with mWrite. After a line on its input, the game prints the
 * text again, so the test sees its own write.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace LGlib.Tests
{
    public class ProcessTests
    {
        static readonly SELSALIO io = SELSALIO.Instance;

        [Fact]
        public void FindReadAndWriteTheGamesMemory()
        {
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "game"))
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (Process game = Process.Start(start))
            {
                // A split count of 2 lets the text itself contain spaces.
                string[] first = game.StandardOutput.ReadLine().Split(new[] { ' ' }, 2);
                int address = Convert.ToInt32(first[0], 16);
                int handle = io.fProcess("game");
                Assert.NotEqual(0, handle);
                byte[] read = new byte[first[1].Length];
                Assert.Equal(read.Length, io.mRead(handle, address, ref read));
                Assert.Equal(first[1], Encoding.ASCII.GetString(read));
                Assert.Equal(4, io.mWrite(handle, address, Encoding.ASCII.GetBytes("NEW!")));
                game.StandardInput.WriteLine();
                // Only four characters are written, so a text "Hello world" is expected back as
                // "NEW!o world".
                Assert.Equal("NEW!" + first[1].Substring(4), game.StandardOutput.ReadLine());
                game.StandardInput.Close();
                game.WaitForExit();
            }
        }

        [Fact]
        public void NoSuchProcessAndAnUnmappedAddress()
        {
            Assert.Equal(-1, io.fProcess("no such process here"));
            byte[] read = new byte[4];
            int handle = io.fProcess(Process.GetCurrentProcess().ProcessName);
            Assert.NotEqual(-1, handle);
            // Address 16 lies in the lowest page of the test's own process, and the test expects
            // no bytes to be read from it.
            Assert.Equal(0, io.mRead(handle, 16, ref read));
        }
    }
}
