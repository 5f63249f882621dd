/*
 * Exercises the tray menu and the error log: each test starts a main window through Ui, clicks
 * menu items by text on the UI thread, and checks saved files, dialog captions, channel state or
 * the tray icon's colour.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    /// <summary>The tray menu (jobs 8, 13) and the error log (job 16).</summary>
    public class TrayTests
    {
        static void Perform(frmMain main, string item)
        {
            // Ampersands are stripped so text with an accelerator marker matches; Single fails
            // unless exactly one item matches.
            Ui.Run(() => ((ContextMenu)Ui.Get(main, "TrayMenu")).MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "") == item).PerformClick());
        }

        static Color TrayColour()
        {
            // Samples one pixel of the static tray icon, enough to tell its blue and red variants
            // apart.
            return Ui.Run(() => ((NotifyIcon)Ui.Get(typeof(frmMain), "TrayIcon")).Icon.ToBitmap().GetPixel(16, 16));
        }

        [Fact]
        public void TakeLCDShot_SavesTheFrameAsPng()
        {
            frmMain main = Ui.Start(("A", 1, null));
            string folder = Path.Combine(Ui.Dir, "LCD Shots");
            // Emptying the folder first lets Single below find only this click's shot.
            foreach (string f in Directory.GetFiles(folder)) File.Delete(f);

            Perform(main, "Take LCD Shot");

            string shot = Directory.GetFiles(folder, "LCD Shot-*.png").Single();
            using (var image = new Bitmap(shot))
                Assert.Equal(new Size(320, 240), image.Size);
        }

        [Fact]
        public void PreferencesAndRedownload_FromTheTray()
        {
            frmMain main = Ui.Start(("A", 1, null));
            Ui.Captions.Clear();

            Perform(main, "Preferences");
            Assert.StartsWith("Preferences - Version ", Ui.Captions.Single());

            // Rewrites A's feed with two items, which only a fresh download can pick up.
            Ui.Feed("A", 2);
            Perform(main, "Redownload Channels");
            Assert.Equal(2, RSSMgr.Instance.ActiveChannel.Items.Count);
        }

        [Fact]
        public void Redownload_KeepsTheShownChannelAndItem_AndLeavesOutAFeedNowGoneOrEmpty()
        {
            frmMain main = Ui.Start(("A", 1, null), ("B", 1, null), ("C", 3, null));
            // Channels start sorted at A, so two downs reach C and right moves to its second item.
            Ui.Press("down", "down", "right");
            File.Delete(Path.Combine(Ui.Dir, "feed-A.rss"));
            // A loses its feed file and B keeps a feed with zero items.
            Ui.Feed("B", 0);

            Perform(main, "Redownload Channels");
            Perform(main, "Redownload Channels");

            Assert.Equal(new[] { "C" }, RSSMgr.Instance.Channels.Select(c => c.ChannelName));
            Assert.Equal("C item 2", RSSMgr.Instance.ActiveChannel.ActiveItem.Title);
        }

        [Fact]
        public void ErrorLog_NewestFirst_TrayShowsErrorIcon_NoLogSaysSo()
        {
            frmMain main = Ui.Start(("A", 1, null));
            string log = Path.Combine(Ui.Dir, Util.ErrorLogFileName);
            File.Delete(log);
            Ui.Captions.Clear();

            Perform(main, "Show Error Log");
            Assert.Equal("No error log", Ui.Captions.Single());
            Assert.True(TrayColour().B > TrayColour().R);

            Ui.Run(() => { Util.LogError("first fault"); Util.LogError("second fault"); });

            string text = File.ReadAllText(log);
            Assert.True(text.IndexOf("second fault") < text.IndexOf("first fault"));
            Assert.True(TrayColour().R > TrayColour().B);
        }
    }
}
