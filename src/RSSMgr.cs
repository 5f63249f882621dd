using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace G19_RSS_Reader
{
    public class RSSMgr
    {
        #region Properties /////////////////////////////////////////////////////
        /// <summary>
        /// Created when the type is first used, and the constructor loads delayed items. Channels
        /// stays null until DownloadChannels runs.
        /// </summary>
        public static RSSMgr Instance = new RSSMgr();
        private static readonly string DelayedItemsPath = string.Format("{0}/Data/DelayedItems.xml", System.Windows.Forms.Application.StartupPath);
        /// <summary>
        /// -1 means no channel is active.
        /// </summary>
        private int m_ActiveChannelIdx = -1;

        public List<RSSChannel> Channels;
        public List<string> DelayedItems;

        public int ActiveChannelIdx
        {
            get
            {
                return m_ActiveChannelIdx;
            }
            set
            {
                // The side effects run only when the index actually changes. Assigning the same
                // index keeps the current timer interval and background.
                if (m_ActiveChannelIdx != value)
                {
                    m_ActiveChannelIdx = value;

                    //Use per-channel item cycling interval if one is set, else the global one
                    if (value != -1 && GroupMgr.Instance.GroupedChannels[value].ChannelOptions.ItemCycleInterval != 0)
                    {
                        frmMain.timCycleItems.Interval = GroupMgr.Instance.GroupedChannels[value].ChannelOptions.ItemCycleInterval * 1000;
                    }
                    else
                    {
                        frmMain.timCycleItems.Interval = SettingsMgr.Instance.ItemCycleInterval * 1000;
                    }

                    // A channel switch also loads a new item, so OnItemSwitch changes the
                    // background here as well.
                    if (SettingsMgr.Instance.BGCycleType == eBGCycleType.OnChannelSwitch || SettingsMgr.Instance.BGCycleType == eBGCycleType.OnItemSwitch)
                    {
                        BGMgr.Instance.SetRandomBGImage();
                    }
                }
            }
        }
        public RSSChannel ActiveChannel
        {
            get
            {
                // Callers must make sure ActiveChannelIdx is not -1 first, otherwise the list
                // indexer throws.
                return GroupMgr.Instance.GroupedChannels[ActiveChannelIdx];
            }
        }
        #endregion /////////////////////////////////////////////////////////////

        #region Methods ////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes the mediator and loads delayed RSS items
        /// </summary>
        private RSSMgr()
        {
            LoadDelayedItems();
        }

        /// <summary>
        /// Redownloads all channels while maintaining their current configurations and active items
        /// </summary>
        public void RefreshChannels()
        {
            // This is the same lock that rendering takes, so no frame is drawn while channels are
            // being replaced.
            lock (frmMain.LockRenderAndDownload)
            {
                //Dispose channels that will be refreshed
                Channels.ForEach(c => c.Dispose());

                // ActiveChannel reads GroupedChannels, which holds the old channels until the
                // groups are rebuilt below.
                RSSChannel oldActive = ActiveChannelIdx != -1 ? ActiveChannel : null;
                RSSChannel newActive = null;
                int cNr;
                string guid;
                for (cNr = 0; cNr < Channels.Count; cNr++)
                {
                    // The GUID is read before the channel object is replaced, while the old item
                    // is still reachable.
                    guid = Channels[cNr].ActiveItem.GUID;
                    bool wasActive = Channels[cNr] == oldActive;
                    Channels[cNr] = RSSChannel.Download(Channels[cNr].ChannelOptions);

                    //Get item name and select that item after download again
                    if (wasActive && Channels[cNr] != null)
                    {
                        newActive = Channels[cNr];
                        newActive.SetActiveItemByGUID(guid);
                    }
                }
                // A channel whose download failed (null) or that has no items is left out, as at
                // start, so every kept channel has an item to show.
                Channels.RemoveAll(c => c == null || c.Items.Count == 0);

                // Groups are rebuilt after all channels are replaced; that selects the first
                // channel, so the refreshed active channel is selected again.
                GroupMgr.Instance.AssignGroup();
                if (GroupMgr.Instance.GroupedChannels.Contains(newActive))
                    ActiveChannelIdx = GroupMgr.Instance.GroupedChannels.IndexOf(newActive);
            }
        }

        /// <summary>
        /// Sets the active channel by its index. If index is -1, no active channel exists.
        /// </summary>
        public void SetActiveChannelByIdx(int newIdx)
        {
            ActiveChannelIdx = newIdx;
        }

        /// <summary>
        /// Plays the next item in the active channel.
        /// Switches channels if its the active channels last item
        /// </summary>
        public void NextChannelItem()
        {
            if (GroupMgr.Instance.HasChannels)
            {
                //If reached end of channel, switch to next
                if (ActiveChannel.NextItem())
                    NextChannel();

                if (SettingsMgr.Instance.BGCycleType == eBGCycleType.OnItemSwitch)
                {
                    BGMgr.Instance.SetRandomBGImage();
                }

                // The scroll is reset last so that it applies to whichever item is active after
                // any channel switch.
                ActiveChannel.ActiveItem.TextScroller.ResetScroll();
            }
        }

        /// <summary>
        /// Plays the previous item in the active channel.
        /// Switches channels if its the active channels first item
        /// </summary>
        public void PreviousChannelItem(bool activateLastItem)
        {
            if (GroupMgr.Instance.HasChannels)
            {
                //If reached start of channel, switch to previous
                if (ActiveChannel.PreviousItem())
                    PreviousChannel(activateLastItem);


                if (SettingsMgr.Instance.BGCycleType == eBGCycleType.OnItemSwitch)
                {
                    BGMgr.Instance.SetRandomBGImage();
                }

                ActiveChannel.ActiveItem.TextScroller.ResetScroll();
            }
        }

        public void RandomizeActiveChannel()
        {
            if (GroupMgr.Instance.HasChannels && ActiveChannelIdx != -1)
            {
                // This goes through the property, so the per-channel interval and background rules
                // apply.
                ActiveChannelIdx = Util.RandomNr(0, GroupMgr.Instance.GroupedChannels.Count - 1);
                ActiveChannel.SetActiveItemIdx(0);
                ActiveChannel.ActiveItem.TextScroller.ResetScroll();
            }
        }

        /// <summary>
        /// Switches to the next channel.
        /// </summary>
        public void NextChannel()
        {
            if (GroupMgr.Instance.HasChannels && ActiveChannelIdx != -1)
            {
                //Next channel
                if (ActiveChannelIdx >= GroupMgr.Instance.GroupedChannels.Count - 1)
                    ActiveChannelIdx = 0;
                else
                    ActiveChannelIdx += 1;

                ActiveChannel.SetActiveItemIdx(0);
                ActiveChannel.ActiveItem.TextScroller.ResetScroll();
            }
        }

        /// <summary>
        /// Switches to the previous channel.
        /// </summary>
        /// <param name="activateLastItem">Switches to the last item in new channel</param>
        public void PreviousChannel(bool activateLastItem)
        {
            if (GroupMgr.Instance.HasChannels && ActiveChannelIdx != -1)
            {
                //Previous channel
                if (ActiveChannelIdx < 1)
                    ActiveChannelIdx = GroupMgr.Instance.GroupedChannels.Count - 1;
                else
                    ActiveChannelIdx -= 1;

                //activate last item or first
                if (activateLastItem)
                    ActiveChannel.ActivateLastItem();
                else
                    ActiveChannel.SetActiveItemIdx(0);

                ActiveChannel.ActiveItem.TextScroller.ResetScroll();
            }
        }

        /// <summary>
        /// Saves delayed items to file.
        /// </summary>
        public void SaveDelayedItems()
        {
            XElement doc = new XElement("DelayedItems");
            XDocument delayedXml = new XDocument(new XDeclaration("1.0", "utf-8", null), doc);

            foreach (string item in DelayedItems)
            {
                doc.Add(new XElement("DelayedItem", item));
            }

            // The whole file is overwritten with the current list.
            delayedXml.Save(DelayedItemsPath);
        }

        /// <summary>
        /// Loads delayed items from file.
        /// </summary>
        private void LoadDelayedItems()
        {
            DelayedItems = new List<string>();

            // A missing file leaves the list empty. An existing file that is not valid XML makes
            // XDocument.Load throw during construction.
            if (File.Exists(DelayedItemsPath))
            {
                XDocument doc = XDocument.Load(DelayedItemsPath);

                foreach (XElement item in doc.Root.Elements("DelayedItem"))
                {
                    DelayedItems.Add(item.Value);
                }
            }
        }

        /// <summary>
        /// Downloads all channels from StoredChannels and sorts them
        /// by name
        /// </summary>
        public void DownloadChannels()
        {
            lock (frmMain.LockRenderAndDownload)
            {
                // Setting -1 through the property skips the GroupedChannels lookup in its setter.
                ActiveChannelIdx = -1;
                Channels = new List<RSSChannel>();
                foreach (StoredChannel storedChannel in StoredChannelMgr.Instance.Channels)
                {
                    Channels.Add(RSSChannel.Download(storedChannel));
                }
                // Channels that could not be downloaded (null) or have no items are dropped, so
                // every kept channel has an item to show.
                Channels.RemoveAll(c => c == null || c.Items.Count == 0);
                // Names are compared with a culture-sensitive, case-sensitive string.Compare.
                Channels.Sort((a, b) => string.Compare(a.ChannelName, b.ChannelName));

                // Instance is null only while its static field initializer is still running.
                if (Instance != null)
                    GroupMgr.Instance.AssignGroup();
            }
        }
        #endregion /////////////////////////////////////////////////////////////
    }
}
