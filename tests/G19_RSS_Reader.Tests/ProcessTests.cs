/*
 * Runs the program as a separate process and clicks its windows with xdotool, finding each window
 * by its title. Folder closes the in-process program, saves a zero startup delay to the settings
 * in Ui.Dir, prepares an instance folder without Settings.xml, and copies the Mono runtime there
 * once under the program's name. StartProgram runs that copy on the exe, with the instance folder
 * as the working directory. Each test kills any process still running in finally so none outlives
 * it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    /// <summary>
    /// The program as its own process, driven with xdotool as a user would: a second start (job 15)
    /// and Exit from the LCD menu (jobs 7, 14), each started from a folder other than the exe's,
    /// where the settings stay. Mono names every other Mono process "mono-sgen", so
    /// the copies run on a Mono binary named after the program, as its image is named on Windows.
    /// </summary>
    public class ProcessTests
    {
        static string WaitForWindow(string name)
        {
            // Polls every 200 ms for up to 150 tries, about 30 seconds, and returns the first
            // matching window id.
            for (int i = 0; i < 150; i++)
            {
                string found = Ui.Xdotool("search --onlyvisible --name \"" + name + "\"");
                if (found != "") return found.Split('\n')[0];
                Thread.Sleep(200);
            }
            throw new TimeoutException(name);
        }

        static Process StartProgram(string folder)
        {
            // Standard output is redirected so a test can check for exception text after exit.
            return Process.Start(new ProcessStartInfo(Path.Combine(folder, "G19_RSS_Reader"), "\"" + Path.Combine(Ui.Dir, "G19_RSS_Reader.exe") + "\"") { UseShellExecute = false, WorkingDirectory = folder, RedirectStandardOutput = true });
        }

        static void Click(string window) { Ui.Xdotool("mousemove --window " + WaitForWindow(window) + " 5 5 click 1"); Thread.Sleep(300); }

        static string Folder()
        {
            Ui.Close();
            string folder = Path.Combine(Ui.Dir, "instance");
            Directory.CreateDirectory(folder);
            // With a startup delay of zero the windows appear without waiting.
            Ui.Run(() => { SettingsMgr.Instance.StartupDelayInSec = 0; SettingsMgr.Instance.Save(); });
            File.Delete(Path.Combine(folder, "Settings.xml"));
            if (!File.Exists(Path.Combine(folder, "G19_RSS_Reader"))) File.Copy("/usr/bin/mono-sgen", Path.Combine(folder, "G19_RSS_Reader"));
            return folder;
        }

        [Fact]
        public void ExitFromTheLCDMenu_EndsTheProgramAndSavesItsFiles()
        {
            string folder = Folder();
            Process program = StartProgram(folder);
            try
            {
                WaitForWindow("^Hardware not found.$");
                // Both files are deleted after start, so finding them later proves that the exit
                // path wrote them, and wrote Settings.xml to Ui.Dir rather than the working
                // folder.
                File.Delete(Path.Combine(Ui.Dir, "Settings.xml"));
                File.Delete(Path.Combine(Ui.Dir, "Data/DelayedItems.xml"));
                // OK dismisses the hardware message; MENU, ^ and OK then choose Exit from the LCD
                // menu.
                Click("^OK$");
                Click("^MENU$");
                Click("^\\^$");
                Click("^OK$");

                Assert.True(program.WaitForExit(20000));
                Assert.DoesNotContain("Exception", program.StandardOutput.ReadToEnd());
                Assert.True(File.Exists(Path.Combine(Ui.Dir, "Settings.xml")));
                Assert.False(File.Exists(Path.Combine(folder, "Settings.xml")));
                Assert.True(File.Exists(Path.Combine(Ui.Dir, "Data/DelayedItems.xml")));
            }
            finally
            {
                if (!program.HasExited) { program.Kill(); program.WaitForExit(); }
            }
        }

        [Fact]
        public void SecondStart_AsksToEndTheOtherCopy_AndExitsOnNo()
        {
            string folder = Folder();
            Process first = StartProgram(folder), second = null;
            try
            {
                WaitForWindow("^Hardware not found.$");
                second = StartProgram(folder);
                // The second copy must detect the first and ask; No must end the second and leave
                // the first running.
                WaitForWindow("^Other instances detected$");

                Click("^No$");

                Assert.True(second.WaitForExit(20000));
                Assert.False(first.HasExited);
            }
            finally
            {
                foreach (Process p in new[] { first, second })
                    if (p != null && !p.HasExited) { p.Kill(); p.WaitForExit(); }
            }
        }
    }
}
