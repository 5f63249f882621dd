/*
 * Small shared helpers: system uptime, round-tripping colors as A;R;G;B text, an inclusive random
 * number, an error log that puts the newest entry at the top of ErrorLog.txt, and a bitmap
 * download that logs and returns null on failure.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Net;
using System.Drawing;
using System.Drawing.Imaging;

namespace G19_RSS_Reader
{
    public static class Util
    {
        private static readonly string LogSeperator = string.Format("{0}{0}-----------------------------------------------------------------{0}{0}", Environment.NewLine);
        /// <summary>
        /// Beside the exe, like the settings, whatever folder the program was started from.
        /// </summary>
        public static readonly string ErrorLogFileName = string.Format("{0}/ErrorLog.txt", Application.StartupPath);

        #region Public
        private static Random rand = new Random();

        public static TimeSpan SystemUpTime
        {
            get
            {
                using (PerformanceCounter upTime = new PerformanceCounter("System", "System Up Time"))
                {
                    // The first NextValue only primes the counter; the second read gives the
                    // uptime in seconds.
                    upTime.NextValue();
                    return TimeSpan.FromSeconds(upTime.NextValue());
                }
            }
        }

        /// <summary>
        /// Alpha comes first: half-transparent black gives 128;0;0;0, which ColorFromStr splits
        /// back on the semicolons; fewer than four parts makes it throw.
        /// </summary>
        public static string ColorToStr(Color color)
        {
            return string.Format("{0};{1};{2};{3}", color.A, color.R, color.G, color.B);
        }
        public static Color ColorFromStr(string str)
        {
            string[] spl = str.Split(';');
            return Color.FromArgb(int.Parse(spl[0]), int.Parse(spl[1]), int.Parse(spl[2]), int.Parse(spl[3]));
        }
        public static int RandomNr(int min, int max)
        {
            // Random.Next excludes its upper bound, so adding one makes max reachable: RandomNr(1,
            // 3) returns 1, 2 or 3.
            return rand.Next(min, max + 1);
        }
        public static void LogError(Exception ex)
        {
            LogError(string.Format("{0}{0}{1}", Environment.NewLine, ex));
        }
        public static void LogError(string message, Exception ex)
        {
            LogError(string.Format("{0}{0}Message: {1}{0}{2}", Environment.NewLine, message, ex));
        }
        /// <summary>
        /// Prepends rather than appends. The old file is read whole and written back after the new
        /// entry, its timestamp, the app version and a separator line, so the newest error is at
        /// the top.
        /// </summary>
        public static void LogError(string message)
        {
            try
            {
                string oldLogTextFileContent = string.Empty;
                if (File.Exists(ErrorLogFileName))
                {
                    oldLogTextFileContent = File.ReadAllText(ErrorLogFileName);
                }

                File.WriteAllText(ErrorLogFileName, string.Format(
                "Timestamp: {0}{2}Assembly Version:{1}{2}{3}{4}{5}",
                DateTime.Now,
                Assembly.GetEntryAssembly().GetName().Version, Environment.NewLine,
                message, LogSeperator, oldLogTextFileContent));

                frmMain.SetErrorIcon();
            }
            catch (Exception ex)
            {
                // A failure while logging is rethrown with both the logging error and the message
                // that was being logged.
                throw new Exception(string.Format(
                "Error attempting to log an error. Logging error: {0}\n\n'Real' Error:\n{1}", ex, message));
            }
        }
        public static Bitmap DownloadBitmap(string url)
        {
            // A synchronous GET. Any failure, such as a network error or data that isn't an image,
            // is logged and turned into null, so callers must check for null.
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                // The response is closed when this block is left, also when the data is no image.
                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // A bitmap reads its stream for as long as it lives, so it gets a copy that stays
                // open rather than the response's own stream.
                MemoryStream imageData = new MemoryStream();
                response.GetResponseStream().CopyTo(imageData);
                return new Bitmap(imageData);
            }
            catch (Exception ex)
            {
                Util.LogError(ex);
                return null;
            }
        }
        #endregion
    }
}
