/*
 * Entry point that looks for other running processes with this executable's name before starting
 * the main form. If any exist, the user chooses either to end them and keep this one, or not to
 * start this instance at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace G19_RSS_Reader
{
    using System.Diagnostics;

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool bRunApp = true;

            List<Process> AllG19rssReaders = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).ToList();
            // The list includes this process, so a count above one means at least one other
            // instance.
            if (AllG19rssReaders.Count > 1) //other processes, let the user decide
            {
                DialogResult result = MessageBox.Show("One or more other G19 RSS Reader instances were detected. Would you like to terminate them?",
                    "Other instances detected",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    AllG19rssReaders.Sort((x,y) => DateTime.Compare(x.StartTime, y.StartTime)); //sort by time started (oldest first)

                    // After sorting oldest first, every process except the last, the most recently
                    // started, is killed and waited on.
                    for (int i = 0; i < AllG19rssReaders.Count - 1; i++) //kill all but the calling process
                    {
                        AllG19rssReaders[i].Kill();
                        AllG19rssReaders[i].WaitForExit();
                    }
                }
                else
                {
                    bRunApp = false;
                }
            }

            if (bRunApp)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmMain());
            }
        }
    }
}
