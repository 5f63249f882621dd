using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    /// <summary>
    /// A second start of the program (job 15), answered with xdotool as a user would. Mono names
    /// every other Mono process "mono-sgen", so the copies run on a Mono binary named after the
    /// program, as the program's own image is named on Windows.
    /// </summary>
    public class SingleInstanceTests
    {
        static string Xdotool(string args)
        {
            var p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        static string WaitForWindow(string name)
        {
            for (int i = 0; i < 150; i++)
            {
                string found = Xdotool("search --onlyvisible --name \"" + name + "\"");
                if (found != "") return found.Split('\n')[0];
                Thread.Sleep(200);
            }
            throw new TimeoutException(name);
        }

        static Process StartProgram(string folder)
        {
            return Process.Start(new ProcessStartInfo(Path.Combine(folder, "G19_RSS_Reader"), "\"" + Path.Combine(Ui.Dir, "G19_RSS_Reader.exe") + "\"") { UseShellExecute = false, WorkingDirectory = folder });
        }

        [Fact]
        public void SecondStart_AsksToEndTheOtherCopy_AndExitsOnNo()
        {
            string folder = Path.Combine(Ui.Dir, "instance");
            Directory.CreateDirectory(folder);
            Ui.Run(() => { SettingsMgr.Instance.StartupDelayInSec = 0; SettingsMgr.Instance.Save(); });
            File.Copy(Path.Combine(Ui.Dir, "Settings.xml"), Path.Combine(folder, "Settings.xml"), true);
            File.Copy("/usr/bin/mono-sgen", Path.Combine(folder, "G19_RSS_Reader"), true);
            Process first = StartProgram(folder), second = null;
            try
            {
                WaitForWindow("^Hardware not found.$");
                second = StartProgram(folder);
                WaitForWindow("^Other instances detected$");

                Xdotool("mousemove --window " + WaitForWindow("^No$") + " 5 5 click 1");

                Assert.True(second.WaitForExit(20000));
                Assert.False(first.HasExited);
            }
            finally
            {
                foreach (Process p in new[] { first, second })
                    if (p != null && !p.HasExited) p.Kill();
            }
        }
    }
}
