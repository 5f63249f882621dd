/*
 * Tests that cross several parts of the program: saving on exit, the feed refresh timer, opening
 * an item in delay mode, per-channel item cycle intervals and choosing a channel inside a group.
 * Each test starts the main window through Ui.Start with named channels and item counts, then
 * drives it by button presses or by calling private timer and event handlers by name. Values
 * changed on the shared singletons are put back in finally blocks, since they would otherwise
 * carry into later tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    public class JoinTests
    {
        [Fact]
        public void Close_FromTrayExit_SavesSettingsAndDelayedItems()
        {
            frmMain main = Ui.Start(("News", 2, null));
            // Deleting the file first makes the later existence check prove that OnExit wrote it
            // again.
            File.Delete(Path.Combine(Ui.Dir, "Settings.xml"));
            Ui.Run(() => RSSMgr.Instance.DelayedItems.Add("http://localhost/later"));

            Ui.Call(main, "OnExit", main, EventArgs.Empty);
            Ui.Revive();

            Assert.True(File.Exists(Path.Combine(Ui.Dir, "Settings.xml")));
            XDocument delayed = XDocument.Load(Path.Combine(Ui.Dir, "Data/DelayedItems.xml"));
            Assert.Contains("http://localhost/later", delayed.Root.Elements("DelayedItem").Select(e => e.Value));
            Ui.Run(() => RSSMgr.Instance.DelayedItems.Clear());
        }

        [Fact]
        public void FeedRefresh_TimerRunsAndPicksUpNewItems()
        {
            frmMain main = Ui.Start(("News", 1, null));
            var timer = (Timer)Ui.Get(main, "timRSSDownload");
            Assert.True(timer.Enabled);
            Assert.Equal(SettingsMgr.Instance.RSSDownloadInterval * 1000, timer.Interval);

            // The feed now holds three items where the channel loaded one, so the count reaches 3
            // only if the tick fetches it again.
            Ui.Feed("News", 3);
            Ui.Call(main, "timRSSDownload_Tick", main, EventArgs.Empty);

            Assert.Equal(3, RSSMgr.Instance.ActiveChannel.Items.Count);
        }

        [Fact]
        public void OpenItem_InDelayMode_QueuesLinkAndMarksItemReadInItsFile()
        {
            Ui.Start(("News", 2, null));
            SettingsMgr.Instance.DelayModeIsActive = true;
            try
            {
                // In delay mode OK queues the active item's link instead of opening it, drops the
                // item from the channel and records its guid under ReadItems in the channel file.
                Ui.Press("ok");

                Assert.Contains("http://localhost/News/1", RSSMgr.Instance.DelayedItems);
                Assert.Equal(new[] { "News item 2" }, RSSMgr.Instance.ActiveChannel.Items.Select(i => i.Title));
                XDocument file = XDocument.Load(Path.Combine(Ui.Channels, "News.xml"));
                Assert.Equal("News-1", file.Root.Element("ReadItems").Element("Item").Attribute("guid").Value);
            }
            finally
            {
                SettingsMgr.Instance.DelayModeIsActive = false;
                Ui.Run(() => RSSMgr.Instance.DelayedItems.Clear());
            }
        }

        [Fact]
        public void NextChannel_WithItsOwnCycleInterval_SetsTimerInSeconds_AChannelWithoutOneTheGlobalInterval()
        {
            Ui.Start(("A", 1, null), ("B", 1, null));
            // The stored interval is in seconds: 5 must give a timer interval of 5000 ms once B is
            // active; moving on to A, which has none, falls back to the global setting times 1000.
            StoredChannelMgr.Instance.Channels.Single(c => c.ChannelUrl.Contains("feed-B")).ItemCycleInterval = 5;

            Ui.Press("down");

            Assert.Equal("B", RSSMgr.Instance.ActiveChannel.ChannelName);
            Assert.Equal(5000, frmMain.timCycleItems.Interval);
            Ui.Press("down");
            Assert.Equal(SettingsMgr.Instance.ItemCycleInterval * 1000, frmMain.timCycleItems.Interval);
        }

        [Fact]
        public void Start_FirstChannelWithItsOwnCycleInterval_SetsTimerToIt()
        {
            Ui.Start();
            string channel = Ui.Channel("A", Ui.Feed("A", 2));
            XDocument doc = XDocument.Load(channel);
            // Editing the stored file before Launch checks that the first channel's own interval
            // is applied at startup, not only on a channel switch.
            doc.Root.Element("ItemCycleInterval").Value = "2";
            doc.Save(channel);

            Ui.Launch();

            Assert.Equal(2000, frmMain.timCycleItems.Interval);
        }

        [Fact]
        public void ChannelList_AfterGroupChosen_ListsAndSelectsTheGroupsChannels()
        {
            Ui.Start(("A", 1, new[] { "tech" }), ("B", 1, null), ("C", 1, new[] { "tech" }));
            GroupMgr.Instance.Groups.Add(new Group("Tech") { Categories = { "tech" } });
            try
            {
                // The second entry of the menu opens the group list; down twice passes "<< Back"
                // and "[All]" to select Tech.
                Ui.Press("menu", "down", "ok", "down", "down", "ok");
                Assert.Equal("Tech", GroupMgr.Instance.ActiveGroup);

                Ui.Press("menu", "down", "down", "ok");
                var choices = (System.Collections.Generic.List<string>)Ui.Get(LCDMenuMgr.ActiveMenu, "Choices");
                // B has no tech category, so only A and C are listed; up followed by OK must land
                // on C.
                Assert.Equal(new[] { "<< Back", "A", "C" }, choices);
                Ui.Press("up", "ok");

                Assert.Equal("C", RSSMgr.Instance.ActiveChannel.ChannelName);
            }
            finally
            {
                GroupMgr.Instance.Groups.Clear();
            }
        }
    }
}
