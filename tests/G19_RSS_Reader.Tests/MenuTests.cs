/*
 * Tests opening items and the LCD menu by pressing keyboard buttons through Ui.Press, then reading
 * state from RSSMgr, SettingsMgr, LCDMenuMgr and the channel files on disk. Choices returns the
 * private choice list of the active menu. ReadMarks lists the guids saved under ReadItems in a
 * channel's file, which is how a test sees which items were marked read. Menu entries are reached
 * by counting presses, so the order of the main menu's entries is part of what these tests fix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    /// <summary>Opening items (job 4) and the LCD menu (job 7).</summary>
    public class MenuTests
    {
        static List<string> Choices() { return (List<string>)Ui.Get(LCDMenuMgr.ActiveMenu, "Choices"); }

        static IEnumerable<string> ReadMarks(string channel)
        {
            return XDocument.Load(Path.Combine(Ui.Channels, channel + ".xml")).Root.Element("ReadItems").Elements("Item").Select(e => e.Attribute("guid").Value);
        }

        [Fact]
        public void OpenItem_NonWebLink_IsNeitherOpenedNorQueued_AndAnEmptiedChannelDropsOut()
        {
            Ui.Start(("A", 1, null), ("B", 1, null));
            // A file URL is not a web link: it must not be queued even in delay mode, yet the item
            // is still marked read and removed; A had only that item, so A leaves the channel list
            // and B's item shows.
            RSSMgr.Instance.ActiveChannel.ActiveItem.ItemUrl = "file:///etc/passwd";
            SettingsMgr.Instance.DelayModeIsActive = true;
            try
            {
                Ui.Press("ok");
            }
            finally
            {
                SettingsMgr.Instance.DelayModeIsActive = false;
            }

            Assert.Empty(RSSMgr.Instance.DelayedItems);
            Assert.Equal(new[] { "A-1" }, ReadMarks("A"));
            Assert.Equal(new[] { "B" }, RSSMgr.Instance.Channels.Select(c => c.ChannelName));
            Assert.Equal("B item 1", RSSMgr.Instance.ActiveChannel.ActiveItem.Title);
        }

        [Fact]
        public void Menu_ReturnAndItemsList_JumpToTheChosenItem()
        {
            Ui.Start(("A", 3, null));

            Ui.Press("menu", "ok");
            Assert.False(LCDMenuMgr.MenuIsActive);

            Ui.Press("menu", "down", "down", "ok");
            Assert.Equal(new[] { "<< Back", "A item 1", "A item 2", "A item 3" }, Choices());
            Ui.Press("up", "ok");

            Assert.False(LCDMenuMgr.MenuIsActive);
            Assert.Equal("A item 3", RSSMgr.Instance.ActiveChannel.ActiveItem.Title);
        }

        [Fact]
        public void Menu_ResetReadItems_ThisChannelThenAllChannels_WithoutChannelsNothingToResetOrList()
        {
            Ui.Start(("A", 2, null), ("B", 2, null));
            SettingsMgr.Instance.DelayModeIsActive = true;
            try
            {
                // OK on A item 1, down to channel B, then OK on B item 1: each OK marks the item
                // read in its own channel's file.
                Ui.Press("ok", "down", "ok");
                Assert.Equal(new[] { "B-1" }, ReadMarks("B"));

                // The fifth entry resets the active channel only: B's marks go and its two items
                // come back, while A keeps its mark.
                Ui.Press("menu", "down", "down", "down", "down", "ok");
                Assert.Empty(ReadMarks("B"));
                Assert.Equal(new[] { "B item 1", "B item 2" }, RSSMgr.Instance.ActiveChannel.Items.Select(i => i.Title));
                Assert.Equal(new[] { "A-1" }, ReadMarks("A"));

                // The second entry resets every channel; its effect is checked after the finally
                // block.
                Ui.Press("menu", "down", "ok");
            }
            finally
            {
                SettingsMgr.Instance.DelayModeIsActive = false;
                RSSMgr.Instance.DelayedItems.Clear();
            }

            Assert.Empty(ReadMarks("A"));
            Assert.Equal(new[] { 2, 2 }, RSSMgr.Instance.Channels.Select(c => c.Items.Count));

            // With no channels the Items List entry still opens, and down twice plus OK closes the
            // menu instead of failing.
            Ui.Start();
            Ui.Press("menu", "down", "down", "ok");
            Assert.Equal("Items List", Choices()[LCDMenuMgr.ActiveMenu.SelChoiceIdx]);
            Ui.Press("down", "down", "ok");
            Assert.False(LCDMenuMgr.MenuIsActive);
        }

        [Fact]
        public void Menu_DelayItems_StartsFromAndTogglesDelayMode_AndOpenDelayedItemsEmptiesTheList()
        {
            Ui.Start(("A", 1, null));
            SettingsMgr.Instance.DelayModeIsActive = true;
            // A freshly built LCDMainMenu labels its seventh entry from DelayModeIsActive at the
            // time it is built.
            Assert.Equal("Delay Items: Yes", ((List<string>)Ui.Get(new LCDMainMenu(), "Choices"))[6]);
            SettingsMgr.Instance.DelayModeIsActive = false;

            Ui.Press("menu", "up", "up", "up", "up", "ok");
            Assert.Equal("Delay Items: Yes", Choices()[6]);
            Assert.True(SettingsMgr.Instance.DelayModeIsActive);
            Ui.Press("ok");
            Assert.False(SettingsMgr.Instance.DelayModeIsActive);

            // A link that is not a web link is dropped without being opened, yet Open Delayed
            // Items still empties the list and closes the menu.
            RSSMgr.Instance.DelayedItems.Add("mailto:someone@localhost");
            Ui.Press("down", "ok");

            Assert.Empty(RSSMgr.Instance.DelayedItems);
            Assert.False(LCDMenuMgr.MenuIsActive);
        }

        [Fact]
        public void Menu_Settings_OpensPreferences()
        {
            Ui.Start(("A", 1, null));
            Ui.Captions.Clear();

            Ui.Press("menu", "up", "up", "ok");

            Assert.StartsWith("Preferences - Version ", Ui.Captions.Single());
            Assert.False(LCDMenuMgr.MenuIsActive);
        }

        [Fact]
        public void ListMenus_WrapAround_AndKeepTheSelectedRowInView()
        {
            Ui.Start(("A", 12, null));
            var menu = new LCDItemMenu(LCDMenuMgr.ActiveMenu);

            // Below 0 wraps to the last row, index 12, since the back row comes before the 12
            // items; the scroll moves 15 per row, giving -12 * 15. Past the end wraps to 0 and the
            // scroll returns to 0.
            menu.SelChoiceIdx = -1;
            Assert.Equal(12, menu.SelChoiceIdx);
            Assert.Equal(-12 * 15, (int)Ui.Get(menu, "ScrollValueY"));
            menu.SelChoiceIdx = 13;
            Assert.Equal(0, menu.SelChoiceIdx);
            Assert.Equal(0, (int)Ui.Get(menu, "ScrollValueY"));

            var channels = new LCDChannelMenu(LCDMenuMgr.ActiveMenu);
            // One channel gives two rows, back and A, so index 2 wraps to 0.
            channels.SelChoiceIdx = 2;
            Assert.Equal(0, channels.SelChoiceIdx);

            var added = Enumerable.Range(1, 7).Select(i => new Group("G" + i) { Categories = { "c" } }).ToList();
            GroupMgr.Instance.Groups.AddRange(added);
            var groups = new LCDGroupMenu(LCDMenuMgr.ActiveMenu);
            // The rows are fixed when the menu is built, so the 7 groups removed afterwards still
            // count: with back and [All] the last index is 8, giving a scroll of -8 * 15.
            GroupMgr.Instance.Groups.RemoveAll(added.Contains);
            groups.SelChoiceIdx = -1;
            Assert.Equal(-8 * 15, (int)Ui.Get(groups, "ScrollValueY"));
        }
    }
}
