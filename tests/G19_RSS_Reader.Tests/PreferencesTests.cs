using System;
using System.Collections.Generic;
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

        static XElement Stored(string channel) { return XDocument.Load(Path.Combine(Ui.Channels, channel + ".xml")).Root; }

        [Fact]
        public void General_EditsClampedSettings_AndSaveAndCloseWritesThem()
        {
            Ui.Start(("A", 1, null));
            Assert.Same(SettingsMgr.Instance, Control<PropertyGrid>("pgGeneral").SelectedObject);
            SettingsMgr s = SettingsMgr.Instance;
            s.ItemCycleInterval = 5000; s.LCDInputInterval = 5; s.RSSDownloadInterval = 10;
            s.BGCycleInterval = 1; s.ScrollDelayInMS = -3; s.StartupDelayInSec = 601;
            Assert.Equal(new[] { 999, 30, 60, 10, 0, 600 }, new[] { s.ItemCycleInterval, s.LCDInputInterval, s.RSSDownloadInterval, s.BGCycleInterval, s.ScrollDelayInMS, s.StartupDelayInSec });
            s.ItemCycleInterval = 0;
            Assert.Equal(1, s.ItemCycleInterval);
            s.ItemCycleInterval = 7;

            Click("btnSaveClose_Click");

            XElement saved = XDocument.Load(Path.Combine(Ui.Dir, "Settings.xml")).Root.Element("Settings");
            Assert.Equal("7", saved.Element("ItemCycleInterval").Value);
            Assert.Equal("60", saved.Element("RSSDownloadInterval").Value);
            s.ItemCycleInterval = 20; s.StartupDelayInSec = 0; s.LCDInputInterval = 75; s.RSSDownloadInterval = 600; s.BGCycleInterval = 20;
            s.Load();
            Assert.Equal(7, s.ItemCycleInterval);
            Assert.Equal(600, s.StartupDelayInSec);
            s.ItemCycleInterval = 20; s.StartupDelayInSec = 0; s.ScrollDelayInMS = 1250;
            s.Save();
        }

        [Fact]
        public void General_RunOnWindowsStartup_WritesOrDeletesTheRunValue()
        {
            Func<object> run = () => Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").GetValue("G19 - RSS Reader");

            SettingsMgr.Instance.RunAtWindowsStartup = false;
            Assert.Null(run());
            SettingsMgr.Instance.RunAtWindowsStartup = true;
            Assert.Equal(Application.ExecutablePath, run());
        }

        [Fact]
        public void RSSFeeds_ListEditCategoriesAndDelete()
        {
            Ui.Start(("A", 1, null), ("B", 1, null));
            Click("tpRSSFeeds_Enter");
            var feeds = Control<ListBox>("lstAllRSSFeeds");
            Assert.Equal(2, feeds.Items.Count);
            int a = StoredChannelMgr.Instance.Channels.FindIndex(c => c.ChannelUrl.Contains("feed-A"));
            Ui.Run(() => feeds.SelectedIndex = a);
            var channel = (StoredChannel)Control<PropertyGrid>("pgEditRssFeed").SelectedObject;

            channel.DisplayName = "Renamed";
            Ui.Call(form, "pgEditRssFeed_PropertyValueChanged", form, null);
            Assert.Equal("Renamed", Stored("A").Element("DisplayName").Value);

            var text = Control<TextBox>("txtNewCategory");
            foreach (string category in new[] { "tech", "", "tech", "news" })
            {
                Ui.Run(() => text.Text = category);
                Click("btnAddCategory_Click");
            }
            Assert.Equal(new[] { "tech", "news" }, Stored("A").Element("Categories").Elements().Select(e => e.Value));

            Ui.Answer = DialogResult.Yes;
            Ui.Run(() => Control<ListBox>("lstCategories").SelectedIndex = 0);
            Click("btnDelCategory_Click");
            Assert.Equal(new[] { "news" }, Stored("A").Element("Categories").Elements().Select(e => e.Value));

            Click("btnDelChannel_Click");
            Assert.False(File.Exists(Path.Combine(Ui.Channels, "A.xml")));
            Assert.Equal(new[] { "B" }, RSSMgr.Instance.Channels.Select(c => c.ChannelName));
            Assert.Single(feeds.Items);
        }

        [Fact]
        public void AddRSSFeed_CreatesAChannelWithAUniqueName_ABadURLFailsAndLeavesNoFile()
        {
            Ui.Start(("Old", 1, null));
            File.Copy(Path.Combine(Ui.Channels, "Old.xml"), Path.Combine(Ui.Channels, "News.xml"));
            Ui.Captions.Clear();

            Ui.Run(() => { Control<TextBox>("txtNewChannelUrl").Text = Ui.Feed("Fresh", 3); Control<TextBox>("txtNewChannelDisplayName").Text = "News"; });
            Click("btnAddNewChannel_Click");

            Assert.Equal("Success", Ui.Captions.Last());
            Assert.Equal("News", Stored("News_0").Element("DisplayName").Value);
            Assert.Contains(RSSMgr.Instance.Channels, c => c.EffectiveChannelName == "News" && c.Items.Count == 3);
            Assert.Equal("", Control<TextBox>("txtNewChannelUrl").Text);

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
            Click("tpGroups_Enter");
            var groups = Control<ListBox>("lstGroups");
            var available = Control<ListBox>("lstAvailableCatsForGroup");
            var inGroup = Control<ListBox>("lstCatsInGroup");
            Assert.Equal(new[] { "news", "tech" }, available.Items.Cast<string>().OrderBy(c => c));

            foreach (string name in new[] { "Tech", "", "Tech" })
            {
                Ui.Run(() => Control<TextBox>("txtNewGroup").Text = name);
                Click("btnAddGroup_Click");
            }
            Assert.Equal(new[] { "Tech" }, GroupMgr.Instance.Groups.Select(g => g.Name));

            Ui.Run(() => { groups.SelectedIndex = 0; available.SelectedItem = "tech"; });
            Click("btnAddCatToGroup_Click");
            Assert.Equal(new[] { "tech" }, inGroup.Items.Cast<string>());
            Assert.Equal("tech", XDocument.Load(groupsXml).Root.Element("Group").Element("Categories").Element("Category").Value);

            Ui.Press("menu", "down", "ok");
            Assert.Equal(new[] { "<< Back", "[All]", "Tech" }, (List<string>)Ui.Get(LCDMenuMgr.ActiveMenu, "Choices"));
            Ui.Press("down", "down", "ok");
            Assert.Equal(new[] { "A" }, GroupMgr.Instance.GroupedChannels.Select(c => c.ChannelName));

            Ui.Run(() => inGroup.SelectedIndex = 0);
            Click("btnRemoveCatFromGroup_Click");
            Assert.Empty(GroupMgr.Instance.Groups[0].Categories);

            Ui.Answer = DialogResult.Yes;
            Click("btnDeleteGroup_Click");
            Assert.Empty(GroupMgr.Instance.Groups);
            Assert.Empty(XDocument.Load(groupsXml).Root.Elements());
        }
    }
}
