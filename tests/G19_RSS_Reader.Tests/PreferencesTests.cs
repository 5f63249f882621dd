/*
 * Tests the Preferences dialog frmSettings tab by tab: the general settings grid, the RSS feed
 * list with its categories, adding a feed, and groups. The constructor opens a new dialog for each
 * test; Dispose closes it and puts Ui.Answer back to OK after tests that set Yes before a delete.
 * Controls and handlers are reached by their private names. ClickOn and ClickTab send mouse
 * clicks, so the dialog's own selection and click handling runs, while Click calls a handler
 * directly. Stored reads a channel's saved XML so tests check what reached disk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    /// <summary>The Preferences dialog's four tabs (jobs 9 to 12).</summary>
    public class PreferencesTests : IDisposable
    {
        readonly frmSettings form;

        public PreferencesTests()
        {
            form = Ui.Run(() => { var f = new frmSettings(); f.Show(); return f; });
        }

        public void Dispose()
        {
            Ui.Run(() => form.Close());
            Ui.Answer = DialogResult.OK;
        }

        T Control<T>(string name) { return (T)Ui.Get(form, name); }

        void Click(string handler) { Ui.Call(form, handler, form, EventArgs.Empty); }

        /// <summary>Clicks a control with the mouse; a list at the row of an item.</summary>
        void ClickOn(string control, object item = null)
        {
            var c = Control<Control>(control);
            // Without an item the empty default rectangle is passed; for a list, the rectangle of
            // the item's row is used so the click lands on that row.
            Ui.Click(c, item == null ? default(Rectangle) : Ui.Run(() => ((ListBox)c).GetItemRectangle(((ListBox)c).Items.IndexOf(item))));
        }

        /// <summary>Hides the main window, which lies over the dialog, and clicks the header of a tab.</summary>
        void ClickTab(int tab)
        {
            var tabs = Control<TabControl>("tabControl1");
            Ui.Run(() => Ui.Main.Hide());
            Ui.Click(tabs, Ui.Run(() => tabs.GetTabRect(tab)));
        }

        static XElement Stored(string channel) { return XDocument.Load(Path.Combine(Ui.Channels, channel + ".xml")).Root; }

        [Fact]
        public void General_EditsClampedSettings_AndSaveAndCloseWritesThem()
        {
            Ui.Start(("A", 1, null));
            Assert.Same(SettingsMgr.Instance, Control<PropertyGrid>("pgGeneral").SelectedObject);
            SettingsMgr s = SettingsMgr.Instance;
            // Each setter clamps its value: 5000 becomes 999, and 5, 10, 1 and -3 are raised to
            // 30, 60, 10 and 0, while 601 is lowered to 600.
            s.ItemCycleInterval = 5000; s.LCDInputInterval = 5; s.RSSDownloadInterval = 10;
            s.BGCycleInterval = 1; s.ScrollDelayInMS = -3; s.StartupDelayInSec = 601;
            Assert.Equal(new[] { 999, 30, 60, 10, 0, 600 }, new[] { s.ItemCycleInterval, s.LCDInputInterval, s.RSSDownloadInterval, s.BGCycleInterval, s.ScrollDelayInMS, s.StartupDelayInSec });
            // The lower bound of ItemCycleInterval is 1, so 0 becomes 1.
            s.ItemCycleInterval = 0;
            Assert.Equal(1, s.ItemCycleInterval);
            s.ItemCycleInterval = 7;

            Click("btnSaveClose_Click");

            XElement saved = XDocument.Load(Path.Combine(Ui.Dir, "Settings.xml")).Root.Element("Settings");
            Assert.Equal("7", saved.Element("ItemCycleInterval").Value);
            Assert.Equal("60", saved.Element("RSSDownloadInterval").Value);
            // Changing the values and then calling Load shows that Load takes them from the file:
            // 7 and 600 come back.
            s.ItemCycleInterval = 20; s.StartupDelayInSec = 0; s.LCDInputInterval = 75; s.RSSDownloadInterval = 600; s.BGCycleInterval = 20;
            s.Load();
            Assert.Equal(7, s.ItemCycleInterval);
            Assert.Equal(600, s.StartupDelayInSec);
            // Writes ordinary values back, so the saved file does not keep 7 and 600 for later
            // tests.
            s.ItemCycleInterval = 20; s.StartupDelayInSec = 0; s.ScrollDelayInMS = 1250;
            s.Save();
        }

        [Fact]
        public void General_RunOnWindowsStartup_WritesOrDeletesTheRunValue()
        {
            // Reads the current user's Run registry value; setting RunAtWindowsStartup writes or
            // deletes it at once, before any save.
            Func<object> run = () => Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").GetValue("G19 - RSS Reader");

            SettingsMgr.Instance.RunAtWindowsStartup = false;
            Assert.Null(run());
            Click("btnSaveClose_Click");
            // A freshly built SettingsMgr must also report false once the dialog has saved.
            Assert.False(new SettingsMgr().RunAtWindowsStartup);
            Assert.Null(run());
            SettingsMgr.Instance.RunAtWindowsStartup = true;
            Assert.Equal(Application.ExecutablePath, run());
            SettingsMgr.Instance.Save();
        }

        [Fact]
        public void RSSFeeds_ListEditCategoriesAndDelete()
        {
            Ui.Start(("A", 1, null), ("B", 1, null));
            ClickTab(1);
            var feeds = Control<ListBox>("lstAllRSSFeeds");
            Assert.Equal(2, feeds.Items.Count);
            ClickOn("lstAllRSSFeeds", StoredChannelMgr.Instance.Channels.Single(c => c.ChannelUrl.Contains("feed-A")));
            var grid = Control<PropertyGrid>("pgEditRssFeed");
            Ui.Click(grid, new Rectangle(40, 60, 1, 1));

            // The grid's converter for DisplayTitleBG must turn the text Never into
            // eOverride.Never.
            Assert.Equal(eOverride.Never, TypeDescriptor.GetProperties(grid.SelectedObject)["DisplayTitleBG"].Converter.ConvertFrom("Never"));
            ((StoredChannel)grid.SelectedObject).DisplayName = "Renamed";
            // The change handler saves the selected channel, so the new DisplayName appears in
            // A.xml.
            Ui.Call(form, "pgEditRssFeed_PropertyValueChanged", form, null);
            Assert.Equal("Renamed", Stored("A").Element("DisplayName").Value);

            // Empty and repeated names are ignored, leaving tech and news in the order first
            // added.
            foreach (string category in new[] { "tech", "", "tech", "news" })
            {
                Ui.Run(() => Control<TextBox>("txtNewCategory").Text = category);
                ClickOn("btnAddCategory");
            }
            Assert.Equal(new[] { "tech", "news" }, Stored("A").Element("Categories").Elements().Select(e => e.Value));

            // Yes answers the confirmation for both the category and channel deletions that
            // follow.
            Ui.Answer = DialogResult.Yes;
            ClickOn("lstCategories", "tech");
            ClickOn("btnDelCategory");
            Assert.Equal(new[] { "news" }, Stored("A").Element("Categories").Elements().Select(e => e.Value));

            // Deleting the selected channel removes its file and drops it from RSSMgr, from the
            // grouped channels and from the list box.
            ClickOn("btnDelChannel");
            Assert.False(File.Exists(Path.Combine(Ui.Channels, "A.xml")));
            Assert.Equal(new[] { "B" }, RSSMgr.Instance.Channels.Select(c => c.ChannelName));
            Assert.Equal(new[] { "B" }, GroupMgr.Instance.GroupedChannels.Select(c => c.ChannelName));
            Assert.Single(feeds.Items);
        }

        [Fact]
        public void AddRSSFeed_CreatesAChannelWithAUniqueName_ABadURLFailsAndLeavesNoFile()
        {
            Ui.Start(("Old", 1, null));
            // A News.xml already exists, so a new channel shown as News must be saved as
            // News_0.xml.
            File.Copy(Path.Combine(Ui.Channels, "Old.xml"), Path.Combine(Ui.Channels, "News.xml"));
            Ui.Captions.Clear();

            Ui.Run(() => { Control<TextBox>("txtNewChannelUrl").Text = Ui.Feed("Fresh", 3); Control<TextBox>("txtNewChannelDisplayName").Text = "News"; });
            Click("btnAddNewChannel_Click");

            Assert.Equal("Success", Ui.Captions.Last());
            Assert.Equal("News", Stored("News_0").Element("DisplayName").Value);
            Assert.Contains(RSSMgr.Instance.Channels, c => c.EffectiveChannelName == "News" && c.Items.Count == 3);
            Assert.Equal("", Control<TextBox>("txtNewChannelUrl").Text);

            // A missing file, a missing folder, empty text and a local HTTP URL must each report
            // Failure and leave no Bad.xml.
            foreach (string url in new[] { Path.Combine(Ui.Dir, "no-such-feed.rss"), Path.Combine(Ui.Dir, "no-such-folder/feed.rss"), "", "http://localhost:18519/none.rss" })
            {
                Ui.Run(() => { Control<TextBox>("txtNewChannelUrl").Text = url; Control<TextBox>("txtNewChannelDisplayName").Text = "Bad"; });
                Click("btnAddNewChannel_Click");

                Assert.Equal("Failure", Ui.Captions.Last());
                Assert.False(File.Exists(Path.Combine(Ui.Channels, "Bad.xml")));
            }
            Assert.DoesNotContain(StoredChannelMgr.Instance.Channels, c => c.DisplayName == "Bad");
        }

        [Fact]
        public void Groups_AddMoveCategoriesDelete_SavedAndShownInTheLCDGroupList()
        {
            Ui.Start(("A", 1, new[] { "tech" }), ("B", 1, new[] { "news" }));
            string groupsXml = Path.Combine(Ui.Dir, "Data/Groups.xml");
            ClickTab(3);
            var available = Control<ListBox>("lstAvailableCatsForGroup");
            // The available categories are gathered from the channels in no fixed order, so they
            // are sorted before comparing.
            Assert.Equal(new[] { "news", "tech" }, available.Items.Cast<string>().OrderBy(c => c));

            // Blank and duplicate group names add nothing.
            foreach (string name in new[] { "Tech", "", "Tech" })
            {
                Ui.Run(() => Control<TextBox>("txtNewGroup").Text = name);
                ClickOn("btnAddGroup");
            }
            Assert.Equal(new[] { "Tech" }, GroupMgr.Instance.Groups.Select(g => g.Name));

            ClickOn("lstGroups", GroupMgr.Instance.Groups[0]);
            ClickOn("lstAvailableCatsForGroup", "tech");
            ClickOn("btnAddCatToGroup");
            Assert.Equal(new[] { "tech" }, Control<ListBox>("lstCatsInGroup").Items.Cast<string>());
            // Adding a category to a group writes Groups.xml at once.
            Assert.Equal("tech", XDocument.Load(groupsXml).Root.Element("Group").Element("Categories").Element("Category").Value);

            // The LCD group list built after the change shows Tech; choosing Tech leaves only A,
            // the channel tagged tech.
            Ui.Press("menu", "down", "ok");
            Assert.Equal(new[] { "<< Back", "[All]", "Tech" }, (List<string>)Ui.Get(LCDMenuMgr.ActiveMenu, "Choices"));
            Ui.Press("down", "down", "ok");
            Assert.Equal(new[] { "A" }, GroupMgr.Instance.GroupedChannels.Select(c => c.ChannelName));

            ClickOn("lstCatsInGroup", "tech");
            ClickOn("btnRemoveCatFromGroup");
            Assert.Empty(GroupMgr.Instance.Groups[0].Categories);

            // Yes confirms the deletion, which also empties Groups.xml.
            Ui.Answer = DialogResult.Yes;
            ClickOn("btnDeleteGroup");
            Assert.Empty(GroupMgr.Instance.Groups);
            Assert.Empty(XDocument.Load(groupsXml).Root.Elements());
        }
    }
}
